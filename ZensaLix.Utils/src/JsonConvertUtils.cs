/*
 * Turns objects into JSON text and back through Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;

namespace ZensaLix.Utils
{
	/// <summary>
	/// Extension helpers that pass objects to Newtonsoft.Json's JsonConvert with default settings,
	/// turning any object into JSON text and JSON text back into a given type.
	/// </summary>
	public static class JsonConvertUtils
	{
		public static string ObjToJson(this object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public static T JsonToObject<T>(this string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		public static object JsonToObject(string json, Type type)
		{
			return JsonConvert.DeserializeObject(json, type);
		}
	}
}
