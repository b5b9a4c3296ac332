/*
 * Conversions of setting and input texts to values; text that does not parse gives the default.
 */
using System.Globalization;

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

		/// <summary>
		/// 转为int，无法解析时为0
		/// </summary>
		public static int ToInt(this string value)
		{
			int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result);
			return result;
		}

		/// <summary>
		/// 转为decimal，无法解析时为0
		/// </summary>
		public static decimal ToDecimal(this string value)
		{
			decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal result);
			return result;
		}
	}
}
