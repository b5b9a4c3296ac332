/*
 * Exposes the current interface language as a static property that reads and writes the value held
 * in LanguageTypeStroage.
 */
using ZensaLix.HttpCommon.Language;

namespace ZensaLix.BusinessCommon.Language
{
    internal class LanguageBiz
    {
        public static Utils.LanguageTypes LanguageType
        {
            get { return LanguageTypeStroage.LanguageType; }
            set { LanguageTypeStroage.LanguageType = value; }
        }
    }
}
