/*
 * Holds a sort field and a direction. The nested enum tags its values with the texts ASC and DESC,
 * and Method is a separate string that this class does not link to the enum.
 */
using ZensaLix.Utils;

namespace ZensaLix.Models.JsonModels.Public
{
    public class OrderMethod
    {
        public enum MethodEnum
        {
            /// <summary>
            /// 升序
            /// </summary>
            [EnumDescription("ASC")]
            Asc,
            /// <summary>
            /// 降序
            /// </summary>
            [EnumDescription("DESC")]
            Desc,
        }

        public string field { get; set; }
        public string Method { get; set; }
    }
}
