using ZensaLix.Utils;

namespace ZensaLix.Models.Enums.General
{
    /// <summary>
    /// 常规启用状态
    /// </summary>
    public enum GeneralStatus
    {
        /// <summary>
        /// 启用
        /// </summary>
        [EnumDescription("启用")]
        Enable = 1,

        /// <summary>
        /// 禁用
        /// </summary>
        [EnumDescription("禁用")]
        Disable = 2
    }
}
