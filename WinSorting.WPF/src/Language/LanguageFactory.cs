/*
 * Resolves localized text either from WPF resources by key or from one lazily created StringKey
 * instance shared through LanguageKeys.
 */
using System.Windows;

namespace WinSorting.WPF.Language
{
    public static class LanguageFactory
    {

        private static StringKey _languageKeys;


        /// <summary>
        /// 获取语言文件中的语言
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string GetStringByKey(string keyName)
        {
            if(string.IsNullOrEmpty(keyName))
                return "";

            // A detached element has no parent, so the lookup reaches only application and theme
            // resources; null, empty or unknown keys give "".
            FrameworkElement fe = new FrameworkElement();
            object obj = fe.TryFindResource(keyName);

            if (obj != null)
                return obj.ToString();

            return "";
        }

        public static StringKey LanguageKeys
        {
            get { return _languageKeys ?? (_languageKeys = new StringKey()); }
        }
    }
}
