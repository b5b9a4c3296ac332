using ZensaLix.Utils;

namespace ZensaLix.Models.Enums.General
{
    /// <summary>
    /// 布尔过滤器
    /// </summary>
    public enum BooleanFilterEnum
    {
        /// <summary>
        /// 全部
        /// </summary>
        All = 0,

        /// <summary>
        /// 是
        /// </summary>
        True,

        /// <summary>
        /// 否
        /// </summary>
        False,
    }
}
