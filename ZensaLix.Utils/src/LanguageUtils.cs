/*
 * Merges a component's language dictionary (Language/{language}.xaml in that assembly) into the
 * application's resources. A component that ships no dictionary for the language is skipped.
 */
using System;
using System.Windows;

namespace ZensaLix.Utils
{
	public static class LanguageUtils
	{
		public static void LoadLanguage(string assemblyName, LanguageTypes language)
		{
			try
			{
				var dictionary = new ResourceDictionary
				{
					Source = new Uri("pack://application:,,,/" + assemblyName + ";component/Language/" + language + ".xaml", UriKind.Absolute)
				};
				Application.Current.Resources.MergedDictionaries.Add(dictionary);
			}
			catch (Exception ex)
			{
				Log.Write(Log.LogType.DEBUG, assemblyName + "没有" + language + "语言资源：" + ex.Message, "LanguageUtils.LoadLanguage");
			}
		}
	}
}
