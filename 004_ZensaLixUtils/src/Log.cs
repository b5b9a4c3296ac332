/*
 * Writes log entries, one line each, to a dated file in the Log folder beside the program.
 */
using System;
using System.IO;

namespace ZensaLix.Utils
{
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
			Append(type.ToString().ToUpper(), message + (string.IsNullOrEmpty(detail) ? "" : " | " + detail) + (string.IsNullOrEmpty(source) ? "" : " | " + source));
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
