/*
 * Conversions of setting and input texts to values.
 */
namespace ZensaLix.Utils
{
	public static class StringUtils
	{
		/// <summary>
		/// "True"/"False"（不分大小写）转为bool，其他文字为false
		/// </summary>
		public static bool ToBool(this string value)
		{
			bool.TryParse(value, out bool result);
			return result;
		}
	}
}
