/*
 * Loads and saves the application's local settings from two stores. One is an XML file beside the
 * executable that lists portal server entries. The other is an INI file, reached by a relative
 * path, that holds login, printer, print, weighing-mode, device, run-count and other flags through
 * IniUtils. Portal entries are read into a dictionary keyed by portal type and cached in a static
 * field until SavePortSettingInfos rewrites the XML and clears the cache. Most INI readers turn
 * missing or unparsable text into a fixed default, while most writers catch and log exceptions and
 * return false or nothing. The Get*SettingInfo readers also publish their results into
 * ContextService.GlobalContext, and the matching Save methods call them again so that shared state
 * follows the file.
 */
using ZensaLix.HttpCommon;
using ZensaLix.Models;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.System;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.BusinessFramework.BaseBusiness
{
    /// <summary>
    /// All members are static and share the two file paths and the portal cache below; the class
    /// holds no per-instance state.
    /// </summary>
    public class LocalConfigService
    {
        /// <summary>
        /// Resolved against the application base directory, so the portal XML is found regardless
        /// of the process working directory; every XML read and write in this class uses this one
        /// path.
        /// </summary>
        private static readonly string _serverConfigFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "AppPortalConfig.xml");
        /// <summary>
        /// Relative path, so File.Exists resolves it against the current working directory rather
        /// than the executable folder; every INI reader and writer in this class passes this same
        /// path.
        /// </summary>
        public static readonly string _appConfigFilePath = $"..\\WinSorting\\Config\\AppConfig.ini"; 


        /// <summary>
        /// Lazily filled cache behind PotalDictionary; SavePortSettingInfos sets it back to null so
        /// the next access reloads from the XML.
        /// </summary>
        private static Dictionary<PortalTypes, PortalSetitingInfo> _portalDictionary;

        public static Dictionary<PortalTypes, PortalSetitingInfo> PotalDictionary
        {
            get
            {
                // A null from GetPortalSettingInfos leaves the cache empty, so the next access
                // tries loading again instead of keeping a failed result.
                if (_portalDictionary == null)
                {
                    _portalDictionary = GetPortalSettingInfos();
                }
                return _portalDictionary;
            }
        }


        /// <summary>
        /// Builds one entry per child element of the XML root, keyed by portal type, and returns a
        /// single built-in default entry when the file is absent. Any exception while reading one
        /// element discards everything and returns null, while a parse failure in XElement.Load
        /// itself is not caught here and reaches the caller.
        /// </summary>
        public static Dictionary<PortalTypes, PortalSetitingInfo> GetPortalSettingInfos()
        {
            var result = new Dictionary<PortalTypes, PortalSetitingInfo>();

            if (File.Exists(_serverConfigFilePath))
            {
                var doc = XElement.Load(_serverConfigFilePath);

                var ele = doc.Elements();
                // Every child of the root is read, whatever its element name, so the PortInfo
                // elements written by SavePortSettingInfos and any other children are treated
                // alike.
                foreach (XElement elem in doc.Elements())
                {
                    try
                    {
                        var setitingInfo = new PortalSetitingInfo();
                        var portalTypeNode = elem.Element("PortalType");
                        // An element without PortalType counts as the YPSSORTING entry; text that
                        // is present is converted by StringToEnum, and an exception from that
                        // conversion lands in the catch below.
                        setitingInfo.PortalType = portalTypeNode == null
                            ? PortalTypes.YPSSORTING
                            : portalTypeNode.Value.StringToEnum<PortalTypes>();

                        // First occurrence wins: if two elements both convert to the same portal
                        // type, only the first is kept and the later one is skipped without
                        // reading its fields.
                        if (result.Keys.Contains(setitingInfo.PortalType))
                        {
                            continue;
                        }

                        var deviceIDNode = elem.Element("DeviceID");
                        // Each optional field falls back to an empty string when its element is
                        // missing, so callers see empty text rather than null for DeviceID,
                        // Address, Port and BasePath.
                        setitingInfo.DeviceID = deviceIDNode == null ? string.Empty : deviceIDNode.Value;

                        var addressNode = elem.Element("Address");
                        setitingInfo.Address = addressNode == null ? string.Empty : addressNode.Value;

                        var portNode = elem.Element("Port");
                        setitingInfo.Port = portNode == null ? string.Empty : portNode.Value;

                        var basePathNode = elem.Element("BasePath");
                        setitingInfo.BasePath = basePathNode == null ? string.Empty : basePathNode.Value;

                        result.Add(setitingInfo.PortalType, setitingInfo);

                    }
                    catch (Exception ex)
                    {

                        Log.Write(Log.LogType.Info, ex, "载入历史服务器配置失败,用户信息为" + elem, "GetPortalSettingInfos");
                        // Returning null here abandons the entries already collected from earlier
                        // elements; PotalDictionary then stays uncached.
                        return null;
                    }


                }
            }
            else
            {
                // The file is absent on this branch, so GetDefaultPortalSettingInfo returns its
                // built-in values early without setting ContextService.GlobalContext.PortalSeting.
                result.Add(PortalTypes.YPSSORTING, GetDefaultPortalSettingInfo());
            }
            return result;
        }

        /// <summary>
        /// 读取是否开启“自动分拣”的配置信息
        /// </summary>
        /// <returns></returns>
        internal static bool ReadEnableAutoSorting()
        {
            // TryParse leaves the out value false on failure, so a missing key, empty text or
            // anything other than true or false in any letter case reads as disabled.
            bool.TryParse(IniUtils.Read(_appConfigFilePath, "WeightMode", "EnableAutoSorting"), out bool enableAutoSorting);
            return enableAutoSorting;
        }

        /// <summary>
        /// 读取是否开启"切换账号"的配置信息
        /// </summary>
        /// <returns></returns>
        internal static bool ReadEnableSwitchAccount()
        {
            // Same rule as ReadEnableAutoSorting: missing or unparsable text yields false.
            bool.TryParse(IniUtils.Read(_appConfigFilePath, "WeightMode", "EnableSwitchAccount"), out bool enableSwitchAccount);
            return enableSwitchAccount;
        }

        /// <summary>
        /// 读取"切换客户"的配置信息
        /// </summary>
        /// <returns></returns>
        internal static bool ReadEnableSwitchCustomer()
        {
            var enableSwitchCustomerStr = IniUtils.Read(_appConfigFilePath, "WeightMode", "EnableSwitchCustomer");
            // Only empty or missing text takes the true default; non-empty text that is not a
            // boolean, such as 'yes', falls through to TryParse and yields false.
            if (string.IsNullOrEmpty(enableSwitchCustomerStr))
                return true;  // 没有数据,提供默认值
            bool.TryParse(enableSwitchCustomerStr, out bool enableSwitchCustomer);
            return enableSwitchCustomer;
        }

        /// <summary>
        /// 更新是否开启“自动分拣”的配置信息
        /// </summary>
        /// <returns></returns>
        internal static bool UpdateEnableAutoSorting(bool enableAutoSorting)
        {
            try
            {
                // The final false argument is passed through to IniUtils.Write, as in the other
                // WeightMode flag writers; success is reported only by the absence of an
                // exception.
                IniUtils.Write(_appConfigFilePath, "WeightMode", "EnableAutoSorting", enableAutoSorting.ToString(), false);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }

        /// <summary>
        /// 更新是否开启"切换账号"的配置信息
        /// </summary>
        /// <returns></returns>
        internal static bool UpdateEnableSwitchAccount(bool enableSwitchAccount)
        {
            try
            {
                IniUtils.Write(_appConfigFilePath, "WeightMode", "EnableSwitchAccount", enableSwitchAccount.ToString(), false);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }

        /// <summary>
        /// 更新"切换客户"的配置信息
        /// </summary>
        /// <returns></returns>
        internal static bool UpdateEnableSwitchCustomer(bool enableSwitchCustomer)
        {
            try
            {
                IniUtils.Write(_appConfigFilePath, "WeightMode", "EnableSwitchCustomer", enableSwitchCustomer.ToString(), false);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }

        /// <summary>
        /// 更新“分拣和打印时机”的配置信息
        /// </summary>
        /// <returns></returns>
        internal static bool UpdateSortingAndPrintTiming(int sortingAndPrintTiming)
        {
            try
            {
                // Stored as the integer's decimal text, which ReadSortingAndPrintTiming parses
                // back.
                IniUtils.Write(_appConfigFilePath, "WeightMode", "SortingAndPrintTiming", sortingAndPrintTiming.ToString(), false);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }
        /// <summary>
        /// 更新包含缺货“包含缺货:普通商品是否可以进行分拣”的配置信息
        /// </summary>
        /// <returns></returns>
        public static bool UpdateIncludeLacks(bool includeLacks)
        {
            // Public, unlike the neighbouring WeightMode writers, but it writes with the same
            // final false argument; ReadIncludeLacks reads the value back.
            try
            {
                IniUtils.Write(_appConfigFilePath, "WeightMode", "IncludeLacks", includeLacks.ToString(), false);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }


        /// <summary>
        /// 读取“分拣和打印时机”的配置信息
        /// </summary>
        /// <returns></returns>
        internal static int ReadSortingAndPrintTiming()
        {
            // Missing or non-numeric text gives 0, because TryParse sets the out value to 0 on
            // failure.
            int.TryParse(IniUtils.Read(_appConfigFilePath, "WeightMode", "SortingAndPrintTiming"), out int sortingAndPrintTiming);
            return sortingAndPrintTiming;
        }

        /// <summary>
        /// 读取包含缺货的配置信息
        /// </summary>
        /// <returns></returns>
        public static bool ReadIncludeLacks()
        {
            // Defaults to true for both missing and unparsable text, unlike ReadEnableAutoSorting,
            // so an INI file without this key treats lacks as included.
            if (!bool.TryParse(IniUtils.Read(_appConfigFilePath, "WeightMode", "IncludeLacks"), out bool includeLacks))
            {
                includeLacks = true;
            }
            return includeLacks;
        }



        /// <summary>
        /// Helper for SavePortSettingInfos: creates an element without a namespace, sets value as
        /// its text and appends it under parentNode.
        /// </summary>
        private static void CreateNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, null); node.InnerText = value;
            parentNode.AppendChild(node);
        }

        /// <summary>
        /// Rewrites the portal XML from scratch from the given list and clears the PotalDictionary
        /// cache; a null list returns before anything is deleted or cleared.
        /// </summary>
        public static void SavePortSettingInfos(List<PortalSetitingInfo> setitingInfos)
        {
            if (setitingInfos == null)
            {
                return;
            }

            if (File.Exists(_serverConfigFilePath))
            {
                // The old file is deleted before the new document is built and outside the try, so
                // if building or saving then fails the file stays gone and the next
                // PotalDictionary read falls back to the single built-in default entry.
                File.Delete(_serverConfigFilePath);
            }

            try
            {

                var xmlDoc = new XmlDocument();
                XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "");

                xmlDoc.AppendChild(node);

                XmlElement root = xmlDoc.CreateElement("PortInfos");
                xmlDoc.AppendChild(root);

                foreach (var setitingInfo in setitingInfos)
                {
                    XmlNode portInfo = xmlDoc.CreateNode(XmlNodeType.Element, "PortInfo", null);

                    // Every entry is written with the PortalType text 'Default', whatever its own
                    // PortalType; GetDefaultPortalSettingInfo then picks the first such element,
                    // and because all entries share one type text, GetPortalSettingInfos keeps
                    // only the first when reading them back.
                    CreateNode(xmlDoc, portInfo, "PortalType", "Default");
                    CreateNode(xmlDoc, portInfo, "DeviceID", setitingInfo.DeviceID);
                    CreateNode(xmlDoc, portInfo, "Port", setitingInfo.Port);
                    CreateNode(xmlDoc, portInfo, "Address", setitingInfo.Address);
                    CreateNode(xmlDoc, portInfo, "BasePath", setitingInfo.BasePath);

                    root.AppendChild(portInfo);

                }
                // The saved file starts with the utf-8 declaration added above, and the PortInfos
                // root holds one PortInfo per list entry in list order.
                xmlDoc.Save(_serverConfigFilePath);

            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex, "保存服务器配置出错");

            }
            // Cleared even after a logged save failure, so the next PotalDictionary access
            // re-reads whatever is on disk.
            _portalDictionary = null;
        }




        #region 账户信息

        /// <summary>
        /// 登录信息
        /// </summary>
        public static LoginReq GetUserInfo()
        {
            LoginReq userInfo = new LoginReq();
            try
            {
                // A missing INI file means no stored login, signalled by null rather than by an
                // empty request.
                if (File.Exists(_appConfigFilePath))
                {
                    string name = IniUtils.Read(_appConfigFilePath, "LoginInfo", "UserName");
                    string password = IniUtils.Read(_appConfigFilePath, "LoginInfo", "Password");
                    // Both the name and the stored password must be non-empty; otherwise null is
                    // returned and no decryption is attempted.
                    if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
                        return null;
                    userInfo.name = name;
                    // Decrypts with the same fixed key that SaveUserInfo encrypts with; changing
                    // the key in only one of the two places makes stored passwords unreadable.
                    userInfo.password = EncryptUtils.DecryptDes(password, "CHANGEME");
                    if (!string.IsNullOrEmpty(userInfo.password))
                    {
                        // Strips NUL characters that the decrypted text may carry, e.g. 'abc\0\0'
                        // becomes 'abc'; a null or empty result is left unchanged.
                        userInfo.password = userInfo.password.Replace("\0", "");
                    }
                    return userInfo;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from decryption, is logged and turned into null, so
                // callers see the same result as for no stored login.
                Log.Write(Log.LogType.Info, ex, "写入服务器配置异常", "Program.Main()");
                return null;
            }
        }

        /// <summary>
        /// 保存账户账号
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pwd"></param>
        public static bool SaveUserInfo(string userName, string pwd)
        {
            try
            {
                // Writes only into an existing INI file; when it is absent nothing is stored and
                // false is returned.
                if (File.Exists(_appConfigFilePath))
                {
                    // Encrypted with the key that GetUserInfo decrypts with, so the two must stay
                    // in step; the plain password is not written.
                    pwd = EncryptUtils.EncryptDes(pwd, "CHANGEME");
                    IniUtils.Write(_appConfigFilePath, "LoginInfo", "UserName", userName);
                    // If this second write throws after the first succeeded, the new user name is
                    // already stored alongside the old password, and false is returned.
                    IniUtils.Write(_appConfigFilePath, "LoginInfo", "Password", pwd);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex, "写入服务器配置异常", "Program.Main()");
                return false;
            }
        }

        /// <summary>
        /// 保存当前系统的IP
        /// </summary>
        public static void SaveRealAddress(string realAddress)
        {
            try
            {
                // The write is skipped without any signal when the INI file is absent, since the
                // method returns nothing.
                if (File.Exists(_appConfigFilePath))
                {
                    IniUtils.Write(_appConfigFilePath, "LoginInfo", "RealAddress", realAddress);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex, "写入服务器配置异常", "Program.Main()");
            }
        }

        /// <summary>
        /// 读取当前系统的IP
        /// </summary>
        public static string ReadRealAddress()
        {
            // No file-existence check here, unlike SaveRealAddress; the result is whatever
            // IniUtils.Read returns for a missing key or file.
            return IniUtils.Read(_appConfigFilePath, "LoginInfo", "RealAddress");
        }

        #endregion

        #region 打印机设置
        /// <summary>
        /// 获取打印机信息
        /// </summary>
        /// <returns></returns>
        public static PrinterSettingInfo GetPrinterSettingInfo()
        {
            // A fresh object is the fallback for every early exit, so callers never receive null.
            PrinterSettingInfo printerSettingInfo = new PrinterSettingInfo();
            try
            {
                // Without the INI file the default object is returned and
                // GlobalContext.PrinterSeting is left as it was.
                if (!File.Exists(_appConfigFilePath))
                {
                    return printerSettingInfo;
                }

                string address = IniUtils.Read(_appConfigFilePath, "PrinterInfo", "Address");
                string portStr = IniUtils.Read(_appConfigFilePath, "PrinterInfo", "Port");
                string printerName = IniUtils.Read(_appConfigFilePath, "PrinterInfo", "PrinterName");
                int port = 0;
                // Missing or unparsable port text becomes 0.
                int.TryParse(portStr, out port);
                printerSettingInfo.Address = address;
                printerSettingInfo.Port = port;
                printerSettingInfo.PrinterName = printerName;

                var isPrinterOpenedStr = IniUtils.Read(_appConfigFilePath, "PrinterInfo", "IsPrinterOpened");
                // These three booleans are assigned only when their key has text, so a missing key
                // keeps the PrinterSettingInfo default, while text that fails to parse assigns
                // false.
                if (!string.IsNullOrEmpty(isPrinterOpenedStr))
                {
                    bool isPrinterOpened = false;
                    bool.TryParse(isPrinterOpenedStr, out isPrinterOpened);
                    printerSettingInfo.IsPrinterOpened = isPrinterOpened;
                }

                var disablePrinterTicketStr = IniUtils.Read(_appConfigFilePath, "PrinterInfo", "DisablePrinterTicket");
                if (!string.IsNullOrEmpty(disablePrinterTicketStr))
                {
                    bool disablePrinterTicket = false;
                    bool.TryParse(disablePrinterTicketStr, out disablePrinterTicket);
                    printerSettingInfo.DisablePrinterTicket = disablePrinterTicket;
                }

                var enabelTicketCountStr = IniUtils.Read(_appConfigFilePath, "PrinterInfo", "EnabelTicketCount");
                if (!string.IsNullOrEmpty(enabelTicketCountStr))
                {
                    bool enabelTicketCount = false;
                    bool.TryParse(enabelTicketCountStr, out enabelTicketCount);
                    printerSettingInfo.EnabelTicketCount = enabelTicketCount;
                }

                var offsetXStr = IniUtils.Read(_appConfigFilePath, "PrinterInfo", "OffsetX");
                var offsetYStr = IniUtils.Read(_appConfigFilePath, "PrinterInfo", "OffsetY");
                var marginXStr = IniUtils.Read(_appConfigFilePath, "PrinterInfo", "MarginX");
                float offsetX = 0;
                // float.TryParse uses the current culture, as does float.ToString in
                // SavePrinterSettingInfo, so offsets round-trip only while the culture's decimal
                // separator stays the same; failures give 0.
                float.TryParse(offsetXStr, out offsetX);
                float offsetY = 0;
                float.TryParse(offsetYStr, out offsetY);
                float marginX = 0;
                float.TryParse(marginXStr, out marginX);
                printerSettingInfo.OffsetX = offsetX;
                printerSettingInfo.OffsetY = offsetY;
                printerSettingInfo.MarginX = marginX;

                // Published to the shared context only after every field is read; an exception
                // above returns the partly filled object without publishing it.
                ContextService.GlobalContext.PrinterSeting = printerSettingInfo;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex, "写入服务器配置异常", "Program.Main()");
                return printerSettingInfo;
            }
            return printerSettingInfo;
        }

        /// <summary>
        /// 保存打印机信息
        /// </summary>
        /// <param name="printerSettingInfo"></param>
        public static void SavePrinterSettingInfo(PrinterSettingInfo printerSettingInfo)
        {
            if (printerSettingInfo == null)
            {
                return;
            }
            try
            {
                // Each key is written in its own call; if one throws, the keys before it are
                // already saved and the reload at the end is skipped.
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "Address", printerSettingInfo.Address);
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "Port", printerSettingInfo.Port.ToString());
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "PrinterName", printerSettingInfo.PrinterName);
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "IsPrinterOpened", printerSettingInfo.IsPrinterOpened.ToString());
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "DisablePrinterTicket", printerSettingInfo.DisablePrinterTicket.ToString());
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "EnabelTicketCount", printerSettingInfo.EnabelTicketCount.ToString());
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "OffsetX", printerSettingInfo.OffsetX.ToString());
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "OffsetY", printerSettingInfo.OffsetY.ToString());
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "MarginX", printerSettingInfo.MarginX.ToString());
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return;
            }
            // Reloads from the INI so GlobalContext.PrinterSeting reflects exactly what was
            // stored, including the culture-formatted floats.
            GetPrinterSettingInfo();
        }

        /// <summary>
        /// 保存 是否禁用小票 的配置
        /// </summary>
        /// <param name="disablePrinterTicket"></param>
        public static void SaveDisablePrinterTicket(bool disablePrinterTicket)
        {
            try
            {
                // Passes true as the final IniUtils.Write argument, unlike the WeightMode flag
                // writers, which pass false.
                IniUtils.Write(_appConfigFilePath, "PrinterInfo", "DisablePrinterTicket", disablePrinterTicket.ToString(), true);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return;
            }

            // Patches the shared settings object in place instead of reloading; this needs
            // GlobalContext.PrinterSeting to have been set earlier, e.g. by GetPrinterSettingInfo,
            // and it runs outside the try, so an exception here reaches the caller.
            ContextService.GlobalContext.PrinterSeting.DisablePrinterTicket = disablePrinterTicket;
        }
        #endregion


        /// <summary>
        /// Starts from built-in values, then, if the portal XML exists, replaces them with the
        /// first element whose PortalType text is exactly 'Default' and publishes the result to
        /// GlobalContext.PortalSeting. Without the file it returns the built-in values unpublished,
        /// and an exception while reading an element returns null.
        /// </summary>
        public static PortalSetitingInfo GetDefaultPortalSettingInfo()
        {
            var setitingInfo = new PortalSetitingInfo();

            setitingInfo.PortalType = PortalTypes.YPSSORTING;
            setitingInfo.DeviceID = "001";
            setitingInfo.Address = "192.168.10.155";
            setitingInfo.Port = "80";
            setitingInfo.BasePath = "";

            if (!File.Exists(_serverConfigFilePath))
            {
                return setitingInfo;
            }
            // XElement.Load is outside the try, so a malformed file throws to the caller rather
            // than returning null.
            var doc = XElement.Load(_serverConfigFilePath);

            var ele = doc.Elements();

            foreach (XElement elem in doc.Elements())
            {
                try
                {
                    var portalTypeNode = elem.Element("PortalType");
                    // The comparison is ordinal and case-sensitive, so 'default' or an element
                    // without PortalType is skipped; if no element matches, the built-in values
                    // are published unchanged.
                    if (portalTypeNode == null || portalTypeNode.Value != "Default")
                        continue;
                    // PortalType becomes whatever StringToEnum makes of the text 'Default'; an
                    // exception from that conversion is caught below.
                    setitingInfo.PortalType = portalTypeNode == null
                        ? PortalTypes.YPSSORTING
                        : portalTypeNode.Value.StringToEnum<PortalTypes>();

                    var deviceIDNode = elem.Element("DeviceID");
                    // Once a match is found, a missing subelement overwrites the built-in value
                    // with an empty string rather than keeping it.
                    setitingInfo.DeviceID = deviceIDNode == null ? string.Empty : deviceIDNode.Value;

                    var addressNode = elem.Element("Address");
                    setitingInfo.Address = addressNode == null ? string.Empty : addressNode.Value;

                    var portNode = elem.Element("Port");
                    setitingInfo.Port = portNode == null ? string.Empty : portNode.Value;

                    var basePathNode = elem.Element("BasePath");
                    setitingInfo.BasePath = basePathNode == null ? string.Empty : basePathNode.Value;

                    if (portalTypeNode.Value == "Default")
                        break;
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Info, ex, "载入历史服务器配置失败,用户信息为" + elem, "GetPortalSettingInfos");
                    return null;
                }
            }

            ContextService.GlobalContext.PortalSeting = setitingInfo;
            return setitingInfo;
        }



        /// <summary>
        /// 获取打印设置信息
        /// </summary>
        /// <returns></returns>
        public static PrintSettingInfo GetPrintSettingInfo()
        {
            // The default object is returned when the file is missing or an exception occurs, and
            // only a full read publishes to GlobalContext.PrintSeting.
            PrintSettingInfo printSettingInfo = new PrintSettingInfo();
            try
            {
                if (!File.Exists(_appConfigFilePath))
                {
                    return printSettingInfo;
                }

                // The ?? guard turns a null read into empty text so the ToLower calls below cannot
                // throw.
                var printPageNo = IniUtils.Read(_appConfigFilePath, "Print", "PrintPageNo") ?? "";
                var showPreview = IniUtils.Read(_appConfigFilePath, "Print", "ShowPreview") ?? "";
                var drawBorder = IniUtils.Read(_appConfigFilePath, "Print", "DrawBorder") ?? "";

                // Only text equal to true in any letter case sets a flag, e.g. 'True' or 'TRUE';
                // '1', 'yes' or empty text all give false.
                printSettingInfo.PrintPageNo = printPageNo.ToLower() == "true";
                printSettingInfo.ShowPreview = showPreview.ToLower() == "true";
                printSettingInfo.DrawBorder = drawBorder.ToLower() == "true";

                ContextService.GlobalContext.PrintSeting = printSettingInfo;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex, "获取打印配置异常", "Program.Main()");
                return printSettingInfo;
            }
            return printSettingInfo;
        }

        /// <summary>
        /// 获取软件启动次数
        /// </summary>
        /// <returns></returns>
        public static int GetRunTimes()
        {
            // Missing text gives 0, and so does unparsable text, because TryParse writes 0 into
            // result on failure.
            string times = IniUtils.Read(_appConfigFilePath, "RunTimes", "Times");
            if (string.IsNullOrEmpty(times))
                return 0;
            int result = 0;
            int.TryParse(times, out result);
            return result;
        }

        /// <summary>
        /// 是否显示商品图片
        /// </summary>
        public static bool ReadShowImage()
        {
            // Missing or unparsable text gives false, while 'True' or 'false' in any letter case
            // parse normally.
            string times = IniUtils.Read(_appConfigFilePath, "Product", "ShowImage");
            if (string.IsNullOrEmpty(times))
                return false;
            bool result = false;
            bool.TryParse(times, out result);
            return result;
        }

        /// <summary>
        /// 读取保留精度
        /// </summary>
        public static int ReadPrecision()
        {
            string str = IniUtils.Read(_appConfigFilePath, "WeightMode", "Precision");
            // Missing text gives the default 1, but non-empty unparsable text gives 0, because
            // TryParse overwrites the initial 1 with 0 on failure; e.g. 'x' reads as 0 and '2' as
            // 2.
            if (string.IsNullOrEmpty(str))
                return 1;
            int result = 1;
            int.TryParse(str, out result);
            return result;
        }

        /// <summary>
        /// Generic INI reader whose argument order is key then section, the reverse of
        /// IniUtils.Read. Empty or missing text yields defaultValue, e.g.
        /// Read&lt;int&gt;("Precision", "WeightMode", 1) gives 1 for an absent key; otherwise
        /// Convert.ChangeType converts with the current culture and throws, uncaught, on text it
        /// cannot convert.
        /// </summary>
        public static T Read<T>(string key, string node, T defaultValue = default(T)) where T : struct, IConvertible
        {
            string value = IniUtils.Read(_appConfigFilePath, node, key);
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            return (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// Counterpart of Read&lt;T&gt; with the same key-then-section order; value.ToString() uses
        /// the current culture, and no exception is caught here.
        /// </summary>
        public static void Write<T>(string key, string node, T value) where T : struct, IConvertible
        {
            IniUtils.Write(_appConfigFilePath, node, key, value.ToString());
        }

        /// <summary>
        /// 更新保留精度
        /// </summary>
        public static bool UpdatePrecision(int value)
        {
            try
            {
                // Uses the four-argument IniUtils.Write overload, as do the Devices, RunTimes and
                // Product writers below.
                IniUtils.Write(_appConfigFilePath, "WeightMode", "Precision", value.ToString());
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }

        /// <summary>
        /// 更新扫码枪名称
        /// </summary>
        public static bool UpdateScannerName(string value)
        {
            try
            {
                IniUtils.Write(_appConfigFilePath, "Devices", "ScannerName", value);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }

        /// <summary>
        /// 读取扫码枪名称
        /// </summary>
        public static string ReadScannerName()
        {
            // Returns the stored scanner name as read, with no existence check or default.
            return IniUtils.Read(_appConfigFilePath, "Devices", "ScannerName");
        }

        /// <summary>
        /// 运行次数自动加1
        /// </summary>
        public static bool UpdateRunTimes()
        {
            try
            {
                // Reads the current count through GetRunTimes and writes it plus one, e.g. a
                // stored '7' becomes '8', and a missing or unparsable value becomes '1'.
                IniUtils.Write(_appConfigFilePath, "RunTimes", "Times", (GetRunTimes() + 1).ToString());
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }

        /// <summary>
        /// 是否显示商品图片
        /// </summary>
        public static bool UpdateShowImage(string value)
        {
            try
            {
                // Stores the given text as is; SaveWeightModeSettingInfo passes bool.ToString(),
                // i.e. 'True' or 'False', which the case-insensitive bool.TryParse in
                // ReadShowImage reads back.
                IniUtils.Write(_appConfigFilePath, "Product", "ShowImage", value);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }

        /// <summary>
        /// 运行次数清零
        /// </summary>
        /// <returns></returns>
        public static bool ResetRunTimes()
        {
            try
            {
                // Writes the literal '0', which GetRunTimes parses back as 0.
                IniUtils.Write(_appConfigFilePath, "RunTimes", "Times", "0");
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return false;
            }
        }




        /// <summary>
        ///过磅模式设置信息
        /// </summary>
        /// <returns></returns>
        public static WeightModeSettingInfo GetWeightModeSettingInfo()
        {
            // Assembles the weighing-mode settings from the WeightMode and Product INI sections
            // plus derived selection flags. It publishes the result and its ShowImage and
            // OrderLabels to GlobalContext; a missing file or an exception returns the object as
            // filled so far without publishing.
            WeightModeSettingInfo weightModeSettingInfo = new WeightModeSettingInfo();
            try
            {
                if (!File.Exists(_appConfigFilePath))
                {
                    return weightModeSettingInfo;
                }

                string modeStr = IniUtils.Read(_appConfigFilePath, "WeightMode", "Mode");
                string comName = IniUtils.Read(_appConfigFilePath, "WeightMode", "Com");
                string unitStr = IniUtils.Read(_appConfigFilePath, "WeightMode", "Unit");
                string selectedScaleType = IniUtils.Read(_appConfigFilePath, "WeightMode", "SelectedScaleType");
                string selectedClickMode = IniUtils.Read(_appConfigFilePath, "WeightMode", "SelectedClickMode");
                var precision = IniUtils.Read(_appConfigFilePath, "WeightMode", "Precision");
                var roundType = IniUtils.Read(_appConfigFilePath, "Product", "RoundType");
                var getRealWeightPeriodStr = IniUtils.Read(_appConfigFilePath, "WeightMode", "GetRealWeightPeriod");

                int mode = 0;
                int unit = 0;
                int getRealWeightPeriod = 0;
                // Mode and Unit default to 0 on missing or bad text, while GetRealWeightPeriod
                // falls back to 400 when TryParse fails.
                int.TryParse(modeStr, out mode);
                int.TryParse(unitStr, out unit);
                if (!int.TryParse(getRealWeightPeriodStr, out getRealWeightPeriod))
                    getRealWeightPeriod = 400;

                weightModeSettingInfo.Mode = mode;
                weightModeSettingInfo.ComName = comName;
                weightModeSettingInfo.SelectedScaleType = selectedScaleType;
                weightModeSettingInfo.SelectedClickMode = selectedClickMode;
                weightModeSettingInfo.Unit = unit;
                weightModeSettingInfo.WeightUnits = IniUtils.Read(_appConfigFilePath, "WeightMode", "WeightUnits");
                weightModeSettingInfo.GetRealWeightPeriod = getRealWeightPeriod;
                weightModeSettingInfo.EnableTareLast = IniUtils.Read(_appConfigFilePath, "WeightMode", "EnableTareLast").ToBool();
                weightModeSettingInfo.EnableRealTimeWeight = IniUtils.Read(_appConfigFilePath, "WeightMode", "EnableRealTimeWeight").ToBool();
                weightModeSettingInfo.ShowTareLast = IniUtils.Read(_appConfigFilePath, "WeightMode", "ShowTareLast").ToBool();
                weightModeSettingInfo.InverseScale = IniUtils.Read(_appConfigFilePath, "WeightMode", "InverseScale").ToBool();
                // Exactly one precision flag is set: '1' and '2' select the first two, and any
                // other text, including a missing key and the '0' that SaveWeightModeSettingInfo
                // writes for the third choice, selects Precision3.
                weightModeSettingInfo.Precision1 = precision == "1";
                weightModeSettingInfo.Precision2 = precision == "2";
                weightModeSettingInfo.Precision3 = precision != "1" && precision != "2";
                // '1' selects RoundType1 and anything else, including a missing key, selects
                // RoundType2, matching the '1' or '2' that SaveWeightModeSettingInfo writes.
                weightModeSettingInfo.RoundType1 = roundType == "1";
                weightModeSettingInfo.RoundType2 = roundType != "1";
                // Mode or Unit values other than 0 and 1, e.g. a stored 2, leave both flags of
                // their pair false.
                weightModeSettingInfo.IsMode0 = weightModeSettingInfo.Mode == 0;
                weightModeSettingInfo.IsMode1 = weightModeSettingInfo.Mode == 1;
                weightModeSettingInfo.IsUnit0 = weightModeSettingInfo.Unit == 0;
                weightModeSettingInfo.IsUnit1 = weightModeSettingInfo.Unit == 1;
                // With no stored unit list, two built-in units with factors 1 and 0.5 are
                // supplied; Unit 0 marks the second entry as selected, and any other Unit marks
                // the first.
                if (string.IsNullOrEmpty(weightModeSettingInfo.WeightUnits))
                {
                    weightModeSettingInfo.WeightUnitKVs = new System.Collections.ObjectModel.ObservableCollection<WeightUnitKV>()
                    {
                        new WeightUnitKV(){ Unit="公斤(kg)", Factor =1 },
                        new WeightUnitKV(){ Unit="斤", Factor =0.5 }
                    };
                    if (weightModeSettingInfo.IsUnit0)
                        weightModeSettingInfo.WeightUnitKVs[1].IsSelected = true;
                    else
                        weightModeSettingInfo.WeightUnitKVs[0].IsSelected = true;
                }
                else
                {
                    // A stored list is deserialized as is from the JSON that
                    // SaveWeightModeSettingInfo produces with ObjToJson; Unit is not applied to it
                    // here.
                    weightModeSettingInfo.WeightUnitKVs = weightModeSettingInfo.WeightUnits.JsonToObject<System.Collections.ObjectModel.ObservableCollection<WeightUnitKV>>();
                }

                var orderLabelsStr = IniUtils.Read(_appConfigFilePath, "Product", "OrderLabels");
                // Blank or whitespace-only text gives null OrderLabels rather than an empty list;
                // no method in this class writes this key.
                if (!string.IsNullOrWhiteSpace(orderLabelsStr))
                    weightModeSettingInfo.OrderLabels = JsonConvertUtils.JsonToObject<List<IdName>>(orderLabelsStr);
                else
                    weightModeSettingInfo.OrderLabels = null;

                // ShowImage is re-read through ReadShowImage, and NotShowImage is kept as its
                // negation, so exactly one of the pair is true.
                weightModeSettingInfo.ShowImage = ReadShowImage();
                weightModeSettingInfo.NotShowImage = !weightModeSettingInfo.ShowImage;
                // Publishing happens only after every step above has succeeded, so GlobalContext
                // keeps its previous settings when this method fails.
                ContextService.GlobalContext.WeightModeSetting = weightModeSettingInfo;
                ContextService.GlobalContext.ShowImage = weightModeSettingInfo.ShowImage;
                ContextService.GlobalContext.OrderLabels = weightModeSettingInfo.OrderLabels;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex, "写入服务器配置异常", "Program.Main()");
                return weightModeSettingInfo;
            }
            return weightModeSettingInfo;
        }

        /// <summary>
        /// 保存过磅模式设置信息
        /// </summary>
        /// <param name="weightModeSettingInfo"></param>
        public static void SaveWeightModeSettingInfo(WeightModeSettingInfo weightModeSettingInfo)
        {
            if (weightModeSettingInfo == null)
            {
                return;
            }
            try
            {
                // Serializes the unit list first so that the JSON stored under WeightUnits matches
                // what GetWeightModeSettingInfo will deserialize; the in-memory WeightUnits
                // property is updated as a side effect.
                weightModeSettingInfo.WeightUnits = weightModeSettingInfo.WeightUnitKVs.ObjToJson();

                // Keys that GetWeightModeSettingInfo reads but this method does not write, such as
                // GetRealWeightPeriod and the Product OrderLabels, keep their stored values.
                IniUtils.Write(_appConfigFilePath, "WeightMode", "Mode", weightModeSettingInfo.Mode.ToString());
                IniUtils.Write(_appConfigFilePath, "WeightMode", "Unit", weightModeSettingInfo.Unit.ToString());
                IniUtils.Write(_appConfigFilePath, "WeightMode", "WeightUnits", weightModeSettingInfo.WeightUnits);
                IniUtils.Write(_appConfigFilePath, "WeightMode", "EnableTareLast", weightModeSettingInfo.EnableTareLast.ToString());
                IniUtils.Write(_appConfigFilePath, "WeightMode", "InverseScale", weightModeSettingInfo.InverseScale.ToString());
                IniUtils.Write(_appConfigFilePath, "WeightMode", "EnableRealTimeWeight", weightModeSettingInfo.EnableRealTimeWeight.ToString());
                IniUtils.Write(_appConfigFilePath, "WeightMode", "ShowTareLast", weightModeSettingInfo.ShowTareLast.ToString());
                IniUtils.Write(_appConfigFilePath, "WeightMode", "Com", weightModeSettingInfo.ComName);
                IniUtils.Write(_appConfigFilePath, "WeightMode", "SelectedScaleType", weightModeSettingInfo.SelectedScaleType);
                IniUtils.Write(_appConfigFilePath, "WeightMode", "SelectedClickMode", weightModeSettingInfo.SelectedClickMode);
                IniUtils.Write(_appConfigFilePath, "Product", "RoundType", weightModeSettingInfo.RoundType1 ? "1" : "2");
                // Maps the precision flags to 1, 2 or 0, e.g. Precision3 alone stores 0.
                // UpdatePrecision and UpdateShowImage catch their own exceptions, and their false
                // results are ignored here, so such a failure does not skip the reload.
                UpdatePrecision(weightModeSettingInfo.Precision1 ? 1 : weightModeSettingInfo.Precision2 ? 2 : 0);
                UpdateShowImage(weightModeSettingInfo.ShowImage.ToString());


            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
                return;
            }
            // Reloads from the INI so the shared settings are rebuilt from what was actually
            // stored, with the derived flags recomputed.
            GetWeightModeSettingInfo();
        }



        /// <summary>
        /// 读取盘存账号信息
        /// </summary>
        /// <returns></returns>
        internal static string ReadLoginAccountsJson()
        {
            // Returns the raw JSON text stored under WeightMode; parsing it is left to the caller.
            return IniUtils.Read(_appConfigFilePath, "WeightMode", "LoginAccountsJson");
        }

        /// <summary>
        /// 保存  盘存账号信息
        /// </summary>
        /// <param name="loginAccountsJson"></param>
        internal static void UpdateLoginAccountsJson(string loginAccountsJson)
        {
            try
            {
                // Unlike UpdateOtherSettingsJson, no IniUtils.save() follows this write, and
                // failures are only logged, never reported to the caller.
                IniUtils.Write(_appConfigFilePath, "WeightMode", "LoginAccountsJson", loginAccountsJson, false);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
            }
        }



        /// <summary>
        /// 读取设置页面的  其他设置
        /// </summary>
        /// <returns></returns>
        internal static string ReadOtherSettingsJson()
        {
            // Returns the raw JSON text stored under WeightMode; parsing it is left to the caller.
            return IniUtils.Read(_appConfigFilePath, "WeightMode", "OtherSettingsJson");
        }

        /// <summary>
        /// 保存  设置页面的  其他设置
        /// </summary>
        /// <param name="otherSettingsJson"></param>
        internal static void UpdateOtherSettingsJson(string otherSettingsJson)
        {
            try
            {
                // Failures of either the write or the save are logged and swallowed, so the caller
                // cannot tell whether the settings were stored.
                IniUtils.Write(_appConfigFilePath, "WeightMode", "OtherSettingsJson", otherSettingsJson, false);
                // 登录账号快捷方式须在重启后仍在，写入后立即保存到文件
                IniUtils.save();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex);
            }
        }





    }
}
