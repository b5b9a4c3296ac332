/*
 * Starts the application and routes raw keyboard input. Startup ends other WinSorting processes,
 * unpacks a waiting AiUpdate.zip beside the app, and starts a keyboard hook window. The hook's
 * handler raises GlobalKeyDown for every key press, and forwards key presses to the barcode
 * scanner and raises the other static events only while the Index window is active. Startup then
 * loads config values into GlobalContext, migrating the older login-account JSON when no
 * other-settings JSON exists. It constructs the login and index windows
 * and shows either the portal setup or the login window, depending on the run count read
 * beforehand.
 */
using ZensaLix.BusinessFramework;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.Models;
using ZensaLix.Utils;
using Linearstar.Windows.RawInput;
using SevenZip;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Threading;
using WinSorting.WPF.Manager;
using WinSorting.WPF.Utils;
using WinSorting.WPF.ViewModels;
using WinSorting.WPF.Views;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.Remoting.Channels;
using System.Security.Principal;

namespace WinSorting.WPF
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// GlobalKeyDown fires for every accepted key press. Its sender is the matching
        /// RawInputKeyboard, or null when none matches.
        /// </summary>
        public static event EventHandler<RawInputEventArgs> GlobalKeyDown;
        public static event EventHandler<RawInputEventArgs> ScannerKeyDown;
        /// <summary>
        /// Fires for every accepted key except an Enter that the barcode scanner accepted.
        /// </summary>
        public static event EventHandler<RawInputEventArgs> ScaleKeyDown;
        public static string VERSION = "V001";
        public static ExceptionManager exceptionManager;
        /// <summary>
        /// Set during startup. The input handler passes no key to the scanner or the scale while this
        /// window is null or inactive.
        /// </summary>
        public static Index WinIndex;
        public static Login loginView;
        public App()
        {
            InitializeComponent();
            exceptionManager = new ExceptionManager();
            // A failed partial initialisation is only logged, and startup continues.
            if (!exceptionManager.PartInit(out string message))
            {
                Log.Write(Log.LogType.INFO, message);
            }
            //系统环境是否系Window XP或2002的，如果是，跳出强制使用软件绘制的代码
            if (Environment.OSVersion.Version.Major < 6)
            {
                // Major version below 6 is earlier than Windows Vista. Rendering is switched to
                // software for the whole process.
                DisableEnableHWAcceleration();
            }
        }

        public static IEnumerable<RawInputKeyboard> GetKeyboards()
        {
            // Enumerates the raw input devices on every call, so the device list is current for
            // each key press.
            return RawInputDevice.GetDevices().OfType<RawInputKeyboard>();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var ps = System.Diagnostics.Process.GetProcessesByName("WinSorting");
            // Kills every other process with this name, so the instance starting now is the one
            // that keeps running.
            if (ps != null && ps.Length > 1)
            {
                foreach (var p in ps)
                {
                    if (p.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
                    {
                        try
                        {
                            p.Kill();
                        }
                        catch (Exception exc)
                        {
                            Log.Write(Log.LogType.INFO, "结束进程失败", exc.ToString());
                        }
                    }
                }
            }
            var rootPath = AppDomain.CurrentDomain.BaseDirectory;
            // Points SevenZipSharp at the 7z32.dll shipped in the application folder before any
            // archive is opened.
            SevenZipBase.SetLibraryPath(rootPath + "7z32.dll");
            SevenZipBase.SetLibraryPath(rootPath + "7z32.dll");
            if (!File.Exists(rootPath + "AiUpdate.zip"))
            {
                Log.Write(Log.LogType.WARING, "未找到升级文件");
            }
            else
            {

                // Stops any running updater before its files are replaced by the extraction.
                Utils.Utils.KillProcess("AiUpdate");
                try
                {
                    using (var tmp = new SevenZipExtractor(rootPath + "AiUpdate.zip"))
                    {
                        // Resolves to an AiUpdate folder beside the application folder, one level
                        // above the base directory.
                        FileInfo upInfo = new FileInfo(rootPath + @"..\AiUpdate");
                        try
                        {
                            tmp.ExtractArchive(upInfo.FullName);
                            // The archive is deleted only after a successful extraction, so a
                            // failed extraction is tried again on the next start.
                            File.Delete(rootPath + "AiUpdate.zip");
                        }
                        catch (Exception exc)
                        {
                            // Extraction errors are logged and the archive is kept. Errors opening
                            // the archive are caught below and logged, and startup continues.
                            Log.Write(Log.LogType.INFO, "升级升级文件解压失败-----------文件路径：", exc.ToString());
                        }
                    }
                }
                catch (Exception exc)
                {
                    Log.Write(Log.LogType.INFO, "升级文件打开失败", exc.ToString());
                }
            }

            //键盘钩子监听
            KeyboardHookView kHook = new KeyboardHookView();
            kHook.Show();
            kHook.Input += (sender, eArg) =>
            {
                if (eArg.Data is RawInputKeyboardData rawKeyboard)
                {
                    // Flags of 0 is a key press without the break or E0/E1 prefix bits, so key
                    // releases and extended-prefix keys are dropped.
                    if (rawKeyboard.Keyboard.Flags == 0)
                    {
                        RawInputKeyboard keyBoard = null;
                        if (eArg.Data.Device != null)
                        {
                            // Matches the event's device handle against the current keyboards to
                            // tell which physical device sent the key.
                            keyBoard = GetKeyboards().FirstOrDefault(p => p.Handle == eArg.Data.Device.Handle);
                        }

                        GlobalKeyDown?.Invoke(keyBoard, eArg);

                        // The scanner and scale keys are dropped unless the Index window exists
                        // and is the active window.
                        if (WinIndex == null)
                        {
                            return;
                        }
                        if (!WinIndex.IsActive)
                        {
                            return;
                        }

                        var isScanner = false;
                        if (eArg.Key == System.Windows.Input.Key.Return)
                        {
                            // Enter is passed as the word "Enter", and the scanner's return value
                            // decides whether ScaleKeyDown is raised.
                            isScanner = BarCodeScanner.globalCodeScanner.KeyInput("Enter");
                        }
                        else
                        {
                            string key = ConvertKeyToChar(eArg.Key);
                            System.Diagnostics.Trace.WriteLine("keyDown:" + key);
                            // Keys that ConvertKeyToChar cannot map give an empty string and are
                            // not sent to the scanner.
                            if (!string.IsNullOrEmpty(key))
                            {
                                BarCodeScanner.globalCodeScanner.KeyInput(key);
                            }
                        }
                        if (!isScanner)
                        {
                            ScaleKeyDown?.Invoke(keyBoard, eArg);
                        }


                    }
                }
            };

            // Read before Login is constructed, because the Login constructor updates the run
            // count.
            var runTimes = BusinessFactory.GetInstance().GetAppConfigService().GetRunTimes();
            GlobalContext.Precision = (Models.Precision)BusinessFactory.GetInstance().GetAppConfigService().GetPrecision();
            GlobalContext.RoundType = (Models.RoundType)BusinessFactory.GetInstance().GetAppConfigService().GetRoundType();
            GlobalContext.ScannerName = BusinessFactory.GetInstance().GetAppConfigService().GetScannerName();
            GlobalContext.EnableAutoSorting = BusinessFactory.GetInstance().GetAppConfigService().GetEnableAutoSorting();
            GlobalContext.EnableSwitchAccount = BusinessFactory.GetInstance().GetAppConfigService().GetEnableSwichAccount();
            GlobalContext.EnableSwitchCustomer = BusinessFactory.GetInstance().GetAppConfigService().GetEnableSwichCustomer();
            // These flags are true only when the stored value equals 是. Missing values default to
            // 是 for ShowCustomerUserCode and 否 for both manufacture-date flags.
            GlobalContext.ShowCustomerUserCode = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowCustomerUserCode", "是") == "是" ? true : false;
            GlobalContext.EnableMfgDate = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("EnableMfgDate", "否") == "是" ? true : false;
            GlobalContext.EnableMfgDateOptions = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("EnableMfgDateOptions", "否") == "是" ? true : false;
            var oldOtherSettingsJson = BusinessFactory.GetInstance().GetAppConfigService().GetOtherSettingsJson();
            // With no other-settings JSON yet, a fresh OtherSettings is built and fills its
            // accounts from the older login-accounts JSON, if that exists.
            if (string.IsNullOrEmpty(oldOtherSettingsJson))
            {
                var model = new Models.OtherSettings();
                var oldLoginAccountsJson = BusinessFactory.GetInstance().GetAppConfigService().GetLoginAccountsJson();
                if (!string.IsNullOrEmpty(oldLoginAccountsJson))
                {
                    var accounts = oldLoginAccountsJson.JsonToObject<System.Collections.ObjectModel.ObservableCollection<Models.LoginAccount>>();
                    model.LoginAccounts = accounts;
                }
                GlobalContext.OtherSettings = model;
            }
            else
            {
                GlobalContext.OtherSettings = oldOtherSettingsJson.JsonToObject<Models.OtherSettings>();
            }
            // The template saved by the printer settings window is the one login loads.
            GlobalContext.SelectedPrintTemplate = GlobalContext.OtherSettings.SelectedPrintTemplate;
            GlobalContext.SortingAndPrintTiming = BusinessFactory.GetInstance().GetAppConfigService().GetSortingAndPrintTiming();
            // Must follow the OtherSettings assignment, since it reads the saved login user type.
            CommonSettings.Instance.IsSorter = GlobalContext.OtherSettings.LoginUserType == Models.LoginUserType.Sorter;

            // Both windows are created up front, and the hook handler starts routing keys once
            // WinIndex is set.
            loginView = new Login();
            WinIndex = new Index();

            // A count below 1 shows the portal setup window instead of login, and MainWindow is
            // not set on that path.
            if (runTimes < 1)
            {
                ProtalSetting proSetting = new ProtalSetting();
                proSetting.Show();
            }
            else
            {
                Current.MainWindow = loginView;
                loginView.Show();
                loginView.Activate();
            }            
        }

        /// <summary>
        /// Maps WPF Key values to scanner characters. D0–D9 (34–43) and NumPad0–NumPad9 (74–83)
        /// become digits: Key.D7 (41) gives 41−34 = "7", and NumPad3 (77) gives "3". A–Z (44–69)
        /// return the key name, always upper case whatever the Shift state. Decimal (88) and
        /// OemPeriod (144) give ".", and any other key gives an empty string.
        /// </summary>
        private string ConvertKeyToChar(System.Windows.Input.Key key)
        {
            int i = (int)key;
            if (i >= 34 && i <= 43)
            {
                return ((int)(key - 34)).ToString();
            }
            if (i >= 74 && i <= 83)
            {
                return ((int)(key - 74)).ToString();
            }
            if (i >= 44 && i <= 69)
            {
                return key.ToString();
            }
            if (i == 88 || i == 144)
            {
                return ".";
            }

            return string.Empty;
        }


        protected override void OnExit(ExitEventArgs e)
        {
            // Unregisters raw keyboard input before the application exits.
            RawInputDevice.UnregisterDevice(HidUsageAndPage.Keyboard);
            base.OnExit(e);
        }
        ///强制使用软件绘制
        public static void DisableEnableHWAcceleration()
        {
            // Applies to every window in the process, not only to new ones.
            System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
        }
    }
}
