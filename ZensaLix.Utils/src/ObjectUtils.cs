/*
 * Object helpers: a deep copy through JSON, and the query string built from an object's public
 * properties and public instance fields for GET requests.
 */
using System;
using System.Linq;
using System.Reflection;

namespace ZensaLix.Utils
{
	public static class ObjectUtils
	{
		public static T Copy<T>(this T source)
		{
			return source == null ? default(T) : JsonConvertUtils.JsonToObject<T>(JsonConvertUtils.ObjToJson(source));
		}

		/// <summary>
		/// 转为以?开头的url参数（公共属性和公共字段），值为null的不列出，如 ?id=1&amp;name=a
		/// </summary>
		public static string ObjectToUrlParams(object obj)
		{
			var pairs = obj.GetType().GetProperties()
				.Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
				.Select(p => new { p.Name, Value = p.GetValue(obj) })
				.Concat(obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => new { f.Name, Value = f.GetValue(obj) }))
				.Where(p => p.Value != null)
				.Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(p.Value.ToString()));
			return "?" + string.Join("&", pairs);
		}
	}
}
