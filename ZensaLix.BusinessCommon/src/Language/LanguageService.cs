/*
 * Persists the chosen interface language as one line in a config file and applies it by swapping
 * WPF merged resource dictionaries. LoadingLanguageResource reads the stored name and parses it
 * into LanguageTypes. If the file is missing, a default is first written from
 * GlobalConstValueUtils.LanguageType. Assigning LanguageType stores the value through LanguageBiz
 * and removes the dictionary of the previously applied language. It then loads resources for each
 * component listed in BaseComponentLanguage and records the value as the last applied one. These
 * calls go through Application.Current, so they need a running WPF application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using ZensaLix.Models.Attributes.CultureInfo;
using ZensaLix.Utils;
using ZensaLix.BusinessFramework.Language;

namespace ZensaLix.BusinessCommon.Language
{
    public class LanguageService
    {
        /// <summary>
        /// The parts are joined without a separator, so CURRENT_PATH must already end with one for
        /// the file to land in its Config folder.
        /// </summary>
        private static readonly string LanguageFile = GlobalConstValueUtils.CURRENT_PATH + @"Config\language.lgg";


        public static LanguageTypes LanguageType
        {
            get { return LanguageBiz.LanguageType; }
            // Order matters: RemoveResource finds the old dictionary through _lastLangugaeType, so
            // that field is updated last; updating it first would make the lookup target the new
            // language.
            set
            {
                LanguageBiz.LanguageType = value;
                RemoveResource();
                LoadLanguage();
                NotifyProperties();
                _lastLangugaeType = value;
            }
        }

        public static string ReadLanguage()
        {
            // With no config file, GlobalConstValueUtils.LanguageType decides the default:
            // "English" gives en_US and anything else gives zh_CN. The choice is written so later
            // reads find the file.
            if (File.Exists(LanguageFile) == false)
            {
                string outLangType = GlobalConstValueUtils.LanguageType;
                var result = "zh_CN";
                if (outLangType == "English")
                    result = "en_US";
                WriteLanguage(result);
                return result;
            }
            // Returned only if the read throws; an empty file makes ReadLine return null instead.
            string language = "Chinese";
            try
            {
                using (StreamReader streamReader = new StreamReader(LanguageFile, Encoding.Default))
                {
                    language = streamReader.ReadLine();
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.ERROR, ex, " 读取多语言文件配置文件失败!", "");
            }
            return language;
        }

        private static void RemoveResource()
        {
            ResourceDictionary lastResourceDictionary = GetActualResourceDictionary(_lastLangugaeType);
            // Nothing is removed when no merged dictionary matches, for example on the first
            // assignment.
            if (lastResourceDictionary == null) return;
            Application.Current.Resources.MergedDictionaries.Remove(lastResourceDictionary);
        }

        private static ResourceDictionary GetActualResourceDictionary(LanguageTypes langugage)
        {
            // Matching is by substring of the Source URI, so en_US looks for "en_US.xaml", and the
            // first dictionary whose source contains it is taken.
            string fileName = langugage + ".xaml";
            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                if (dictionary.Source != null && dictionary.Source.ToString().Contains(fileName))
                    return dictionary;
            }
            return null;
        }

        private static void LoadBaseLanguage()
        {
            // Each BaseComponentLanguage member is turned into a string by EnumUtils.EnumToString
            // and passed with the current LanguageType to LanguageUtils.LoadLanguage, in
            // declaration order.
            foreach (BaseComponentLanguage baseComponentLanguage in
                Enum.GetValues(typeof(BaseComponentLanguage)))
            {
                LanguageUtils.LoadLanguage(EnumUtils.EnumToString(baseComponentLanguage), LanguageType);
            }
        }
        /// <summary>
        /// Starts at the enum's default value, so the first RemoveResource searches for that
        /// value's dictionary.
        /// </summary>
        private static LanguageTypes _lastLangugaeType;
        private static void LoadLanguage()
        {
            LoadBaseLanguage();
        }

        private static void NotifyProperties()
        {
            Type stringConstType = typeof(StringKey);
            Type notifyRequired = typeof(NotifyAttribute);
            var objProperties = stringConstType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo propInfo in objProperties)
            {
                object[] objAttrs = propInfo.GetCustomAttributes(notifyRequired, false);
                int theAttrLen = objAttrs.Length;
                if (theAttrLen > 0)
                {
                }
            }
        }

        public static void LoadingLanguageResource()
        {
            Log.Write(Log.LogType.DEBUG, "读取多语言配置文件;", "", "");
            var language = LanguageService.ReadLanguage();
            Log.Write(Log.LogType.DEBUG, "开始加载多语言;", "", "");
            // Enum.Parse is case-sensitive and throws when the stored text is not a LanguageTypes
            // member name.
            LanguageType = (LanguageTypes)Enum.Parse(typeof(LanguageTypes), language);
            Log.Write(Log.LogType.DEBUG, "加载多语言完毕;", "", "");
        }

        public static void WriteLanguage(string language)
        {
            // A null or empty name is ignored, leaving any existing file as it was.
            if (string.IsNullOrEmpty(language))
                return;
            try
            {
                FileInfo fileInfo = new FileInfo(LanguageFile);
                if (fileInfo.Directory != null && !fileInfo.Directory.Exists)
                    fileInfo.Directory.Create();
                // FileMode.Create truncates an existing file, so it holds only the latest name;
                // failures are logged, not thrown.
                using (FileStream fileStream = new FileStream(LanguageFile, FileMode.Create))
                {
                    using (StreamWriter streamWriter = new StreamWriter(fileStream, Encoding.Default))
                    {
                        streamWriter.WriteLine(language);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.ERROR, ex, " 写入多语言文件配置文件失败!", "");
            }
        }

        /// <summary>
        /// The members here decide which components' language resources LoadBaseLanguage loads.
        /// </summary>
        private enum BaseComponentLanguage
        {
            [EnumDescription("AiTeacher.GlobalLanguage")]
            CommonAssembleName,
            [EnumDescription("AiTeacher.BusinessCommon")]
            BusinessCommonAssembleName,
            [EnumDescription("AiTeacher.CustomControls")]
            CustomControlsAssembleName,
            [EnumDescription("AiTeacher.CommonUIControl")]
            CommonUIControlAssembleName,
            [EnumDescription("AiTeacher.UIResources")]
            UIResource
        }
    }
}
