using ZensaLix.Utils;

namespace ZensaLix.Models.Enums.Resources
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceTypes
    {
        /// <summary>
        /// 所有可用资源
        /// </summary>
        [EnumDescription("all")]
        All,

        /// <summary>
        /// 预备日志
        /// </summary>
        [EnumDescription("CNBJTW0100000000001")]
        PrepareLog,

        /// <summary>
        /// 动画
        /// </summary>
        [EnumDescription("CNBJTW0100000000003")]
        Animation,

        /// <summary>
        /// 音视频
        /// </summary>
        [EnumDescription("CNBJTW0100000000002")]
        AudioVideo,

        /// <summary>
        /// 标签纸
        /// </summary>
        [EnumDescription("CNBJTW0100000000006")]
        Paper,

        /// <summary>
        /// 电子书
        /// </summary>
        [EnumDescription("CNBJTW0100000000000")]
        EBook,

        /// <summary>
        /// 图片
        /// </summary>
        [EnumDescription("CNBJTW0100000000004")]
        Image,

        /// <summary>
        /// 文本
        /// </summary>
        [EnumDescription("CNBJTW0100000000005")]
        Text,

        /// <summary>
        /// 其他类型
        /// </summary>
        [EnumDescription("CNBJTW0100000009999")]
        Other
    }
}
