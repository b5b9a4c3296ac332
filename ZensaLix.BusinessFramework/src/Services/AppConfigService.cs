/*
 * The IAppConfigService that BusinessFactory hands out. Each member hands on to LocalConfigService,
 * which keeps Config\AppPortalConfig.xml and the AppConfig.ini; plain key-value settings live in
 * the ini's [Config] section. The static members serve the weighing screens: the basket weight to
 * deduct, the weight shown with its unit, and the user name of the last login.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZensaLix.BusinessFramework.BaseBusiness;
using ZensaLix.Models.Interfaces.BusinessFramework;
using ZensaLix.Models.JsonModels.System;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.Utils;

namespace ZensaLix.BusinessFramework.Services
{
    /// <summary>
    /// Instances hold no state of their own. Every member is static or reaches LocalConfigService,
    /// ContextService or IniUtils, so any number of instances read and write the same files.
    /// </summary>
    public class AppConfigService : IAppConfigService
    {
        /// <summary>
        /// Only GetConfigValue and SetConfigValue use this section name. GetRoundType and
        /// UpdateRoundType pass their own names to LocalConfigService.Read and Write instead.
        /// </summary>
        private const string ConfigSection = "Config";

        /// <summary>
        /// 最近一次登录的账号
        /// </summary>
        public static string UserName { get; set; }

        /// <summary>
        /// 选中筐的总重：每种筐的重量乘以个数之和，重量无法解析的筐不计
        /// </summary>
        public static double ParseBasketWeight(List<Tuple<string, int>> baskets)
        {
            // An empty list gives 0. A null list throws when the foreach starts.
            double total = 0;
            foreach (var basket in baskets)
            {
                // The invariant culture makes only a dot the decimal mark, and NumberStyles.Number
                // treats a comma as a group separator. For example, ("1.5", 4), ("abc", 2) and
                // ("0.8", 10) give 6 + 0 + 8 = 14, because "abc" fails to parse and is skipped.
                if (double.TryParse(basket.Item1, NumberStyles.Number, CultureInfo.InvariantCulture, out double weight))
                    total += weight * basket.Item2;
            }
            return total;
        }

        /// <summary>
        /// 称重显示：换算成选中的计量单位（1 单位 = Factor 公斤），小数位数同传入的重量；
        /// 传入的重量在 IsUnit0 时为斤，否则为公斤。没有选中单位时重量原样返回，单位取单位名
        /// </summary>
        public static Tuple<string, string> GetShowConvertedWeightAndUnit(string weight)
        {
            // The weight mode already in the global context is used first, and the config file is
            // read only when the context holds none.
            var setting = ContextService.GlobalContext.WeightModeSetting ?? LocalConfigService.GetWeightModeSettingInfo();
            // A null Factor fails the > 0 test, so a unit found here always has a value and the
            // .Value below cannot throw.
            var picked = setting.WeightUnitKVs?.FirstOrDefault(p => p.IsSelected && p.Factor > 0);
            // If no unit is picked, or the text does not parse as a decimal in the current
            // culture, the caller gets its own text back with the setting's UnitName.
            if (picked == null || !decimal.TryParse(weight, out decimal value))
                return Tuple.Create(weight, setting.UnitName);
            // IsUnit0 halves the value, turning jin into kilograms. For example, "3.00" becomes
            // 1.50.
            decimal kg = setting.IsUnit0 ? value / 2 : value;
            // The decimal's scale lives in bits 16 to 23 of the fourth int, so "3.00" gives 2
            // places. With IsUnit0 and a Factor of 0.5, this yields 1.50 / 0.5 = 3, formatted as
            // "3.00".
            int places = (decimal.GetBits(value)[3] >> 16) & 0xFF;
            return Tuple.Create((kg / (decimal)picked.Factor.Value).ToString("F" + places), picked.Unit);
        }

        public LoginReq GetUserInfo() => LocalConfigService.GetUserInfo();
        public bool SaveUserInfo(string userName, string pwd) => LocalConfigService.SaveUserInfo(userName, pwd);
        public PortalSetitingInfo GetDefaultPortalSettingInfo() => LocalConfigService.GetDefaultPortalSettingInfo();
        /// <summary>
        /// The single setting is wrapped in a one-element list, the form
        /// LocalConfigService.SavePortSettingInfos takes.
        /// </summary>
        public void SavePortSettingInfos(PortalSetitingInfo setitingInfo) => LocalConfigService.SavePortSettingInfos(new List<PortalSetitingInfo> { setitingInfo });
        public PrinterSettingInfo GetPrinterSettingInfo() => LocalConfigService.GetPrinterSettingInfo();
        public PrintSettingInfo GetPrintSettingInfo() => LocalConfigService.GetPrintSettingInfo();
        public void SavePrinterSettingInfo(PrinterSettingInfo printerSettingInfo) => LocalConfigService.SavePrinterSettingInfo(printerSettingInfo);
        public WeightModeSettingInfo GetWeightModeSettingInfo() => LocalConfigService.GetWeightModeSettingInfo();
        public void SaveWeightModeSettingInfo(WeightModeSettingInfo weightModeSettingInfo) => LocalConfigService.SaveWeightModeSettingInfo(weightModeSettingInfo);
        public int GetRunTimes() => LocalConfigService.GetRunTimes();
        public bool UpdateShowImage(string value) => LocalConfigService.UpdateShowImage(value);
        public bool UpdatePrecision(int value) => LocalConfigService.UpdatePrecision(value);
        public int GetPrecision() => LocalConfigService.ReadPrecision();
        /// <summary>
        /// Nothing is returned. The value is stored in ContextService.GlobalContext.ShowImage, so
        /// callers read it from there after this call.
        /// </summary>
        public void ReadShowImage() => ContextService.GlobalContext.ShowImage = LocalConfigService.ReadShowImage();
        public bool UpdateRunTimes() => LocalConfigService.UpdateRunTimes();
        public bool ResetRunTimes() => LocalConfigService.ResetRunTimes();
        public string GetScannerName() => LocalConfigService.ReadScannerName();
        public bool UpdateScannerName(string scannerName) => LocalConfigService.UpdateScannerName(scannerName);
        public bool GetEnableAutoSorting() => LocalConfigService.ReadEnableAutoSorting();
        public bool GetEnableSwichAccount() => LocalConfigService.ReadEnableSwitchAccount();
        public bool GetEnableSwichCustomer() => LocalConfigService.ReadEnableSwitchCustomer();
        public string GetLoginAccountsJson() => LocalConfigService.ReadLoginAccountsJson();
        public string GetOtherSettingsJson() => LocalConfigService.ReadOtherSettingsJson();
        /// <summary>
        /// This serializes whatever OtherSettings holds in the global context, so callers change
        /// that object first and then call this to persist it.
        /// </summary>
        public void UpdateOtherSettingsJson() => LocalConfigService.UpdateOtherSettingsJson(ContextService.GlobalContext.OtherSettings.ObjToJson());
        public int GetSortingAndPrintTiming() => LocalConfigService.ReadSortingAndPrintTiming();
        public bool UpdateEnableAutoSorting(bool enableAutoSorting) => LocalConfigService.UpdateEnableAutoSorting(enableAutoSorting);
        public bool UpdateEnableSwitchAccount(bool enableSwitchAccount) => LocalConfigService.UpdateEnableSwitchAccount(enableSwitchAccount);
        public bool UpdateEnableSwitchCustomer(bool enableSwitchCustomer) => LocalConfigService.UpdateEnableSwitchCustomer(enableSwitchCustomer);
        public bool UpdateSortingAndPrintTiming(int sortingAndPrintTiming) => LocalConfigService.UpdateSortingAndPrintTiming(sortingAndPrintTiming);

        /// <summary>
        /// Uses the same file as the LocalConfigService members, under the Config section.
        /// </summary>
        public string GetConfigValue(string key, string defaultValue = null)
        {
            string value = IniUtils.Read(LocalConfigService._appConfigFilePath, ConfigSection, key);
            // A null or empty read gives defaultValue. A key written as an empty string therefore
            // reads back as the default, not as empty.
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>
        /// Writes to the same file and section that GetConfigValue reads, so a value set here is
        /// returned by the next GetConfigValue for that key.
        /// </summary>
        public void SetConfigValue(string key, string value) => IniUtils.Write(LocalConfigService._appConfigFilePath, ConfigSection, key, value);
        /// <summary>
        /// GetRoundType and UpdateRoundType pass the same two names, so a value written by one is
        /// what the other reads back.
        /// </summary>
        public int GetRoundType() => LocalConfigService.Read("RoundType", "Product", 1);
        public void UpdateRoundType(int value) => LocalConfigService.Write("RoundType", "Product", value);
    }
}
