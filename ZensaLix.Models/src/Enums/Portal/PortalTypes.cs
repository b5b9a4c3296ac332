using ZensaLix.Utils;

namespace ZensaLix.Models.Enums.Portal
{
    /// <summary>
    /// 业务入口类型
    /// </summary>
    public enum PortalTypes
    {
        /// <summary>
        /// 默认
        /// </summary>
        [EnumDescription("Default")]
        Default = 0,

        /// <summary>
        /// 主入口，如AiPosMobile为主入口
        /// </summary>
        [EnumDescription("MainPortal")]
        MainPortal = 1,

        /// <summary>
        /// 分拣入口，本地服务器配置中未写PortalType的条目
        /// </summary>
        [EnumDescription("YPSSORTING")]
        YPSSORTING = 2
    }
}
