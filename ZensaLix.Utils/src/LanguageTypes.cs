/*
 * Lists the two interface languages, each named by its locale code.
 */
namespace ZensaLix.Utils
{
	public enum LanguageTypes
	{
		zh_CN,
		en_US
	}
}
