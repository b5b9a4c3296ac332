using ZensaLix.Utils;

namespace ZensaLix.HttpCommon.Language
{
    /// <summary>
    /// 语言类型存储对象
    /// </summary>
    public class LanguageTypeStroage
    {
        /// <summary>
        /// 语言类型
        /// </summary>
        public static LanguageTypes LanguageType { get; set; }
    }
}
