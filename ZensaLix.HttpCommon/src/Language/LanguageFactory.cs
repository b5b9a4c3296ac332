/*
 * Lazily creates one StringKey on the first read of LanguageKeys and returns that same instance on
 * every later read.
 */
namespace ZensaLix.HttpCommon.Language
{
    /// <summary>
    /// 语言工厂
    /// </summary>
    public static class LanguageFactory
    {
        /// <summary>
        /// 语言类型存储器
        /// </summary>
        private static StringKey _languageKeys;

        

        /// <summary>
        /// 语言键
        /// </summary>
        public static StringKey LanguageKeys
        {
            get { return _languageKeys ?? (_languageKeys = new StringKey()); }
        }

    }
}
