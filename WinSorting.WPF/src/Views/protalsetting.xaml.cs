/*
 * Runs the settings window that takes a server address and tests it on a background worker by
 * sending a fixed login request. Only after the check passes does it save the address, the
 * sorter-or-customer role and the run counter, then open printer setup. The view model bound as
 * DataContext holds the entered address. On a first run (run count below 1) the buttons read
 * "Next" and "Close", and Close then ends the whole process instead of only this window. Alt+F4 is
 * swallowed in both key preview handlers, so the window is left only through its buttons.
 */
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.BusinessFramework;
using ZensaLix.Models;
using ZensaLix.Models.JsonModels.System;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// ProtalSetting.xaml 的交互逻辑
    /// </summary>
    public partial class ProtalSetting : Window
    {
        /// <summary>
        /// Bound as DataContext in the constructor; btnSave_Click reads the address from its
        /// ProtalSetting and later saves that same object.
        /// </summary>
        private ProtalSettingViewModel _vm = new ProtalSettingViewModel();
        public ProtalSetting()
        {
            InitializeComponent();
            this.DataContext = _vm;
            chkSorter.IsChecked = CommonSettings.Instance.IsSorter;

            // A run count below 1 marks the first launch; the relabelled button text is what
            // btnReturn_Click tests to choose between exiting and closing.
            if (BusinessFactory.GetInstance().GetAppConfigService().GetRunTimes() < 1)
            {
                this.btnSave.Text = "下一步";
                this.btnReturn.Text = "关闭";
            }
        }

        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Compares against the label set in the constructor, so on a first run the button ends
            // the process instead of closing only this window.
            if (this.btnReturn.Text.Equals("关闭"))
            {
                Environment.Exit(0);//退出整个程序 
            }
            this.Close();

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null or empty address stops here before any network call, with focus moved to
                // the input box.
                if (String.IsNullOrEmpty(_vm.ProtalSetting.Address))
                {
                    txtAddress.Focus();
                    CommonService.MsgBoxService.ShowMsg("请输入企业域名或企业编码", "提示", ShowModes.Modal);
                    return;
                }
                // Shown while the check runs and hidden again in RunWorkerCompleted.
                loading_check.Visibility = Visibility.Visible;
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += (s, ee) =>
                {
                    LoginReq loginReq = new LoginReq();
                    loginReq.name = "xxxxxxxxx";
                    loginReq.password = "xxxxxxxxx";
                    // Runs on a worker thread so the window stays responsive during the request.
                    if (BusinessFactory.GetInstance().GetJsonDataService<LoginReq, LoginResp>()
                    .GetJsonData(loginReq, out var loginResp, out var strReturnMessage, true))
                    {
                        ee.Result = true;
                    }
                    else
                    {
                        // A failed login still counts as a connection when any return message came
                        // back; only a null or empty message yields false.
                        ee.Result = !String.IsNullOrEmpty(strReturnMessage);
                    }
                    // Result is a bool on both branches above, so the parse succeeds and the run
                    // counter is raised only when the check passed.
                    if (Boolean.TryParse(ee.Result.ToString(), out bool isConn))
                    {
                        if (isConn == true)
                        {
                            BusinessFactory.GetInstance().GetAppConfigService().UpdateRunTimes();
                        }
                    }
                };
                backgroundWorker.RunWorkerCompleted += (s, ee) =>
                {
                    loading_check.Visibility = Visibility.Hidden;
                    // Runs back on the UI thread; on failure nothing is saved and the window stays
                    // open for another try.
                    if (((Boolean)ee.Result) == false)
                    {
                        CommonService.MsgBoxService.ShowMsg("连接服务器失败，请检测域名是否设置正确!", "提示", ShowModes.Modal);
                        return;
                    }
                    CommonService.MsgBoxService.ShowMsg("设置成功", "提示", ShowModes.Modal);

                    // Reached only after a successful check, so an address that failed the check
                    // is not stored.
                    BusinessFactory.GetInstance().GetAppConfigService().SavePortSettingInfos(_vm.ProtalSetting);

                    //保存工具类型
                    CommonSettings.Instance.IsSorter = chkSorter.IsChecked.GetValueOrDefault();

                    // The role follows the checkbox: sorter if checked, customer otherwise,
                    // including an unset checkbox. It is then persisted with the other settings.
                    ContextService.GlobalContext.OtherSettings.LoginUserType =
                        CommonSettings.Instance.IsSorter ? ZensaLix.BusinessFramework.Models.LoginUserType.Sorter : ZensaLix.BusinessFramework.Models.LoginUserType.Supplier;
                    BusinessFactory.GetInstance().GetAppConfigService().UpdateOtherSettingsJson();

                    BusinessFactory.GetInstance().GetAppConfigService().GetRunTimes();
                    // Printer setup opens before this window closes, with the login view passed as
                    // its previous page.
                    new PrinterSetting() { prePage = App.loginView }.Show();
                    this.Close();
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex);
            }
        }

        /// <summary>
        /// The Up and Down previews both mark Alt+F4 handled, so the key combination does not close
        /// the window.
        /// </summary>
        private void protalSetting_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            //禁用alt+F4
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true; // alt+F4 ： 关闭
            }
        }

        private void protalSetting_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //禁用alt+F4
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true; // alt+F4 ： 关闭
            }
        }
    }
}
