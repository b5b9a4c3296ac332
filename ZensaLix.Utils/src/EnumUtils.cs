/*
 * Turns enum members into their EnumDescription text and back, and parses members from their
 * number or name.
 */
using System;
using System.Reflection;

namespace ZensaLix.Utils
{
	public static class EnumUtils
	{
		/// <summary>
		/// 取成员的EnumDescription文字，没有时取成员名
		/// </summary>
		public static string EnumToString(Enum value)
		{
			FieldInfo field = value.GetType().GetField(value.ToString());
			var attribute = field?.GetCustomAttribute<EnumDescriptionAttribute>();
			return attribute != null ? attribute.Description : value.ToString();
		}

		/// <summary>
		/// 由EnumDescription文字或成员名找回成员，都不符时为默认值
		/// </summary>
		public static T StringToEnum<T>(this string text) where T : struct
		{
			foreach (T value in Enum.GetValues(typeof(T)))
			{
				if (EnumToString((Enum)(object)value) == text || value.ToString() == text)
					return value;
			}
			return default(T);
		}

		/// <summary>
		/// 由数字（或成员名）转为成员
		/// </summary>
		public static T GetEnumbyNumber<T>(string number) where T : struct
		{
			return (T)Enum.Parse(typeof(T), number, true);
		}
	}
}
