using ZensaLix.Utils;

namespace ZensaLix.Models.Enums.System
{
    /// <summary>
    /// 运行模式
    /// </summary>
    public enum RunTypes
    {
        /// <summary>
        /// 离线
        /// </summary>
        Offline = 1,

        /// <summary>
        /// 内网在线
        /// </summary>
        IntranetOnline,

        /// <summary>
        /// 外网在线
        /// </summary>
        ExtranetOnline
    }
}
