using ZensaLix.Utils;

namespace ZensaLix.Models.Enums.General
{
    /// <summary>
    /// 日期范围
    /// </summary>
    public enum DeliveryDateSelectedMode
    {
        /// <summary>
        /// 昨天
        /// </summary>
        Yesterday = 1,

        /// <summary>
        /// 今天
        /// </summary>
        Today = 2,

        /// <summary>
        /// 明天
        /// </summary>
        Tomorrow = 3,

        /// <summary>
        /// 自定义
        /// </summary>
        Custom = 4,
    }
}
