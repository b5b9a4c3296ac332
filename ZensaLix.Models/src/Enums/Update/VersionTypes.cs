using ZensaLix.Utils;

namespace ZensaLix.Models.Enums.Update
{
    /// <summary>
    /// 版本类型
    /// </summary>
    public enum VersionTypes
    {
        /// <summary>
        /// 可升级包
        /// </summary>
        [EnumDescription("升级包")]
        Update = 1,

        /// <summary>
        /// 可安装包
        /// </summary>
        [EnumDescription("安装包")]
        Setup = 2,

        /// <summary>
        /// 资源数据包
        /// </summary>
        [EnumDescription("数据包")]
        Data = 3
    }
}
