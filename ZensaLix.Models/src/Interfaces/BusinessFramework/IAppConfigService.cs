/*
 * Declares the contract for reading and saving the workstation's local settings. These cover the
 * saved login, the default API endpoint, printer and weighing modes, display precision and
 * rounding, and the launch count. They also cover the scanner port, auto sorting with its print
 * delay, and account or customer switching. GetConfigValue and SetConfigValue give generic
 * key-value access, with an optional default returned for reads. Most Update methods return bool,
 * while the Save methods for whole setting objects, UpdateOtherSettingsJson and UpdateRoundType
 * return nothing.
 */
using ZensaLix.Models.JsonModels.System;
using ZensaLix.Models.LocalModels.BusinessFramework;

namespace ZensaLix.Models.Interfaces.BusinessFramework
{
    /// <summary>
    /// 应用服务配置
    /// </summary>
    public interface IAppConfigService
    {
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        LoginReq GetUserInfo();

        /// <summary>
        /// 保存用户信息
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="pwd">密码</param>
        /// <returns></returns>
        bool SaveUserInfo(string userName, string pwd);


        /// <summary>
        /// 获取Api请求默认地址
        /// </summary>
        /// <returns></returns>
        PortalSetitingInfo GetDefaultPortalSettingInfo();

        /// <summary>
        /// 保存接口设置信息
        /// </summary>
        /// <param name="setitingInfo"></param>
        void SavePortSettingInfos(PortalSetitingInfo setitingInfo);


        /// <summary>
        /// Printer settings and print settings are read separately, but only PrinterSettingInfo has
        /// a matching save method in this contract.
        /// </summary>
        PrinterSettingInfo GetPrinterSettingInfo();
        PrintSettingInfo GetPrintSettingInfo();
        void SavePrinterSettingInfo(PrinterSettingInfo printerSettingInfo);
        /// <summary>
        /// Weighing mode settings are read and saved as a single object through this pair.
        /// </summary>
        WeightModeSettingInfo GetWeightModeSettingInfo();
        void SaveWeightModeSettingInfo(WeightModeSettingInfo weightModeSettingInfo);


        /// <summary>
        /// 获取启动次数
        /// </summary>
        /// <returns></returns>
        int GetRunTimes();

        /// <summary>
        /// 是否显示图片
        /// </summary>
        /// <param name="value"></param>
        bool UpdateShowImage(string value);
        /// <summary>
        /// 更新UI小数点位数
        /// </summary>
        /// <param name="value"></param>
        bool UpdatePrecision(int value);
        /// <summary>
        /// 分拣小数点位数
        /// </summary>
        int GetPrecision();
        /// <summary>
        /// Unlike the other getters it returns nothing, so whatever it reads is not handed back to
        /// the caller through this call.
        /// </summary>
        void ReadShowImage();

        /// <summary>
        /// 累加启动次数
        /// </summary>
        /// <returns></returns>
        bool UpdateRunTimes();

        /// <summary>
        /// 重置启动次数
        /// </summary>
        bool ResetRunTimes();

        /// <summary>
        /// 获取扫描枪名称
        /// </summary>
        /// <returns></returns>
        string GetScannerName();

        /// <summary>
        /// 更新扫描枪串口名称
        /// </summary>
        /// <param name="scannerName"></param>
        bool UpdateScannerName(string scannerName);

        /// <summary>
        /// 获取是否启用自动分拣
        /// </summary>
        /// <returns></returns>
        bool GetEnableAutoSorting();

        /// <summary>
        /// 获取是否启用切换账户
        /// </summary>
        /// <returns></returns>
        bool GetEnableSwichAccount();

        /// <summary>
        /// 获取是否启用切换客户
        /// </summary>
        /// <returns></returns>
        bool GetEnableSwichCustomer();

        /// <summary>
        /// 获取登录账号配置
        /// </summary>
        /// <returns></returns>
        string GetLoginAccountsJson();

        /// <summary>
        /// 获取其他配置
        /// </summary>
        /// <returns></returns>
        string GetOtherSettingsJson();

        /// <summary>
        /// 更新其他配置
        /// </summary>
        void UpdateOtherSettingsJson();

        /// <summary>
        /// 获取自动分拣打印的延时时间
        /// </summary>
        /// <returns></returns>
        int GetSortingAndPrintTiming();

        /// <summary>
        /// 更新是否开启自动分拣
        /// </summary>
        /// <param name="enableAutoSorting"></param>
        /// <returns></returns>
        bool UpdateEnableAutoSorting(bool enableAutoSorting);

        /// <summary>
        /// 更新是否开启自动切换账户
        /// </summary>
        /// <param name="enableSwitchAccount"></param>
        /// <returns></returns>
        bool UpdateEnableSwitchAccount(bool enableSwitchAccount);

        /// <summary>
        /// 更新是否开启自动切换客户
        /// </summary>
        /// <param name="enableSwitchCustomer"></param>
        /// <returns></returns>
        bool UpdateEnableSwitchCustomer(bool enableSwitchCustomer);

        /// <summary>
        /// 更新自动分拣打印的延时时间
        /// </summary>
        /// <param name="sortingAndPrintTiming"></param>
        /// <returns></returns>
        bool UpdateSortingAndPrintTiming(int sortingAndPrintTiming);

        /// <summary>
        /// 读取配置项
        /// </summary>
        /// <param name="key">按键名</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        string GetConfigValue(string key, string defaultValue = null);

        /// <summary>
        /// 设置配置项
        /// </summary>
        /// <param name="key">键名</param>
        /// <param name="value">值</param>
        void SetConfigValue(string key, string value);

        /// <summary>
        /// The rounding type is a plain int, read by GetRoundType and written by UpdateRoundType,
        /// which returns no success flag, unlike most Update methods here.
        /// </summary>
        int GetRoundType();
        void UpdateRoundType(int value);
    }
}
