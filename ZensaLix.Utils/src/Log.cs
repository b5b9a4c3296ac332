/*
 * Writes log entries, one line each, to a dated file in the Log folder beside the program.
 * An exception, also one carried in event args, is written with its message and stack, and other
 * objects as JSON.
 */
using System;
using System.IO;

namespace ZensaLix.Utils
{
	/// <summary>
	/// Write and WriteJsonLog each build one text line and pass it to Append, which holds a lock so
	/// concurrent callers do not interleave, creates LogDirectory when missing and appends to that
	/// day's file; any failure while writing is swallowed.
	/// </summary>
	public static class Log
	{
		public enum LogType
		{
			Normal,
			Info,
			INFO,
			Debug,
			DEBUG,
			WARING,
			Error,
			ERROR
		}

		public enum JsonLogType
		{
			BefRequestJson,
			EndRequestJson
		}

		private static readonly object locker = new object();

		public static string LogDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

		public static void Write(LogType type, object message, string detail = "", string source = "")
		{
			// The level is uppercased, so Info and INFO, Debug and DEBUG, and Error and ERROR get
			// the same tag; detail and source are added only when not empty, each after " | ".
			Append(type.ToString().ToUpper(), Describe(message) + (string.IsNullOrEmpty(detail) ? "" : " | " + detail) + (string.IsNullOrEmpty(source) ? "" : " | " + source));
		}

		/// <summary>
		/// 异常，或事件参数里的异常（ThreadExceptionEventArgs.Exception、UnhandledExceptionEventArgs.ExceptionObject 等），
		/// 写出类型、消息和堆栈；字符串和简单值原样写出，其他对象写成JSON
		/// </summary>
		private static string Describe(object message)
		{
			if (message == null || message is string || message.GetType().IsPrimitive)
				return message + "";
			var error = message as Exception;
			if (error == null && message is EventArgs)
			{
				foreach (var property in message.GetType().GetProperties())
				{
					// Takes the first non-indexed property, typed as Exception or named
					// ExceptionObject, whose value is an Exception; a non-Exception value leaves
					// error null, so later properties are still checked.
					if (error == null && property.GetIndexParameters().Length == 0 && (typeof(Exception).IsAssignableFrom(property.PropertyType) || property.Name == "ExceptionObject"))
						error = property.GetValue(message) as Exception;
				}
			}
			if (error != null)
				return error.ToString();
			try
			{
				// Serialization can throw, for example on self-referencing objects, so ToString is
				// the fallback.
				return message.ObjToJson();
			}
			catch (Exception)
			{
				return message.ToString();
			}
		}

		public static void WriteJsonLog(JsonLogType type, string url, string json, string remark, string fid)
		{
			Append(type.ToString(), "[" + fid + "] " + url + " " + json + " " + remark);
		}

		private static void Append(string type, string text)
		{
			try
			{
				lock (locker)
				{
					Directory.CreateDirectory(LogDirectory);
					File.AppendAllText(Path.Combine(LogDirectory, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), DateTime.Now.ToString("HH:mm:ss.fff") + " [" + type + "] " + text + Environment.NewLine);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
