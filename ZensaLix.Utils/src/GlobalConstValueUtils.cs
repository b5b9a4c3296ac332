/*
 * Values fixed for the running program: its folder, the Windows version label for request logs,
 * and the settings read from the program's config file (appSettings).
 */
using System;
using System.Configuration;

namespace ZensaLix.Utils
{
	public static class GlobalConstValueUtils
	{
		/// <summary>
		/// 程序所在目录，以目录分隔符结尾
		/// </summary>
		public static readonly string CURRENT_PATH = AppDomain.CurrentDomain.BaseDirectory;

		public static string osVersionName = "";

		/// <summary>
		/// appSettings中的LanguageType，如"English"
		/// </summary>
		public static string LanguageType => ConfigurationManager.AppSettings["LanguageType"];

		/// <summary>
		/// appSettings中的IsSendExceptionEmail，"false"时不发送异常邮件
		/// </summary>
		public static string IsSendExceptionEmail => ConfigurationManager.AppSettings["IsSendExceptionEmail"];

		public static void SetOsVersion()
		{
			osVersionName = WindowsVersion.GetWindowsVersionStr();
		}
	}
}
