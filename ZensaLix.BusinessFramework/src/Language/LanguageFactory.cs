/*
 * Creates one shared StringKey on first read of LanguageKeys and returns that same instance on
 * every later read.
 */
namespace ZensaLix.BusinessFramework.Language
{
    public static class LanguageFactory
    {
        #region StringKeyProgram业务逻辑语言
        private static StringKey _languageKeys = null;
        public static StringKey LanguageKeys
        {
            get
            {
                if (_languageKeys == null)
                    _languageKeys = new StringKey();
                return _languageKeys;
            }
        }
        #endregion
    }
}
