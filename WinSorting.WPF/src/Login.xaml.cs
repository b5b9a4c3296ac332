/*
 * Runs the login window: it binds the form to a LoginViewModel and keeps the saved-account list
 * and the Caps Lock hint current. The constructor also records a run in the config service, and
 * Loaded wires the visibility and printer-settings handlers. Key handlers move focus from user
 * name to password on Enter and otherwise run the view model's login command. Account rows carry
 * their LoginAccount in Tag: clicking a row fills the form, and its × button removes the account
 * and saves the settings. Closing the window ends the whole process.
 */
using ZensaLix.BusinessFramework;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.BusinessFramework.Models;
using ZensaLix.Models;
using ZensaLix.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WinSorting.WPF.ViewModels;
using WinSorting.WPF.Views;
using Image = System.Windows.Controls.Image;

namespace WinSorting.WPF
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login
    {
        public LoginViewModel _vm = new LoginViewModel();
        [DllImport("user32.dll", EntryPoint = "GetKeyboardState")]
        public static extern int GetKeyboardState(byte[] pbKeyState);
        public Login()
        {
            InitializeComponent();
            DataContext = _vm;
            // Publishes this view model through a static field so other code can reach it.
            LoginViewModel.staticInstance = _vm;
            // App.OnStartup reads the run count before it constructs this window, so on first
            // launch the check there still sees the earlier count.
            BusinessFactory.GetInstance().GetAppConfigService().UpdateRunTimes();
            // Draws a thick, round-capped dashed strikethrough with zero-length dashes, which
            // shows as a row of dots over the typed text in this plain text box.
            PwdUser.TextDecorations = new TextDecorationCollection() { { new TextDecoration() { Location = TextDecorationLocation.Strikethrough, Pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 10) { DashCap = System.Windows.Media.PenLineCap.Round, StartLineCap = System.Windows.Media.PenLineCap.Round, EndLineCap = System.Windows.Media.PenLineCap.Round, DashStyle = new System.Windows.Media.DashStyle(new List<double>() { 0, 1.2 }, 0.6f) } } } };
            this.Loaded += Login_Loaded;
        }
        private void Login_Loaded(object sender, RoutedEventArgs e)
        {
            this.IsVisibleChanged += Login_IsVisibleChanged;
            // Detach before attaching so the static event holds only one subscription for this
            // window, even if Loaded fires again.
            PrinterSetting.settingsChanged -= PrinterSetting_settingsChanged;
            PrinterSetting.settingsChanged += PrinterSetting_settingsChanged;
        }
        private void PrinterSetting_settingsChanged() {
            accountsAV.Visibility = Visibility.Hidden;
        }
        private void Login_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Checks the window's Visibility rather than the event value, and reloads the accounts
            // from global settings each time the window shows.
            if (Visibility == Visibility.Visible)
            {
                _vm.LoginAccounts = ContextService.GlobalContext.OtherSettings.LoginAccounts;
            }
        }

        private void LoginWnd_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The Caps Lock hint is refreshed only while the password box has focus.
            if (!PwdUser.IsFocused)
            {
                return;
            }
            CheckCaps();
        }

        private void PwdUser_OnGotFocus(object sender, RoutedEventArgs e)
        {
            CheckCaps();
            // Builds the path to osk.exe in the Windows system folder and starts it, so the
            // on-screen keyboard opens when the password box gets focus.
            var systemPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            var filepath = $"{systemPath}{System.IO.Path.DirectorySeparatorChar}osk.exe";
            System.Diagnostics.Process.Start(filepath);
        }

        public string Getdevice()
        {
            StringBuilder sb = new StringBuilder();
            // Queries WMI Win32_Keyboard and returns each keyboard's Name, followed by a blank
            // line.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Keyboard"))
            using (ManagementObjectCollection shares = searcher.Get())
            foreach (ManagementObject share in shares)
            {
                sb.AppendLine(Convert.ToString(share["Name"]));
                sb.AppendLine("");
            }
            return sb.ToString();
        }

        private void PwdUser_OnLostFocus(object sender, RoutedEventArgs e)
        {
            this.img_Cap.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 弹出区分大小写图片
        /// </summary>
        private void CheckCaps()
        {
            //根据大小写的四种状态选择提示图片
            switch (CapsLockState)
            {
                // Low bit set means Caps Lock is toggled on: 1 is on and released, 129 is on while
                // the key is held down.
                case 129:
                case 1:
                    this.img_Cap.Visibility = Visibility.Visible;
                    break;
                // 128 is the key held down while Caps Lock is off. A state of 0 matches no case,
                // so the icon keeps its current visibility.
                case 128:
                    this.img_Cap.Visibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// 判断是否区分大小写
        /// </summary>
        private byte CapsLockState
        {
            get
            {
                // GetKeyboardState fills one byte per virtual-key code, and index 20 is
                // VK_CAPITAL.
                byte[] b = new byte[256];
                GetKeyboardState(b);
                return b[20];
            }
        }

        private void LoginWnd_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!e.Key.Equals(System.Windows.Input.Key.Return))
            {
                return;
            }

            // Enter in the user-name box only moves focus to the password box. Enter anywhere else
            // submits the login.
            if (txtUserName.IsFocused)
            {
                PwdUser.Focus();
            }
            else
            {
                BtnLogin.Command.Execute(null);
            }
        }

        /// <summary>
        /// 打开登录前的设置界面
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            PrinterSetting view = new PrinterSetting();
            // Passes this window to the settings dialog before it is shown modally.
            view.prePage = this;
            view.ShowDialog();
        }

        private void CommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled, so the bound command can open the portal setup dialog at any time.
            e.CanExecute = true;
        }

        private void CommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var portitorIpconfig = new ProtalSetting();
            portitorIpconfig.ShowDialog();
        }

        /// <summary>
        /// Login界面被关闭触发，用于关闭整个程序
        /// </summary>
        private void LoginWnd_Closed(object sender, EventArgs e)
        {
            // Ends the process immediately, whichever way the login window is closed.
            Environment.Exit(0);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Stores the date in the view model as a yyyy-MM-dd string.
            _vm.delivery_date = DateTime.Today.ToString("yyyy-MM-dd");
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Tomorrow is today's date plus one day, in the same format.
            _vm.delivery_date = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
        }

        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The row's Tag is bound to its LoginAccount item, so picking a row fills both user
            // code and password.
            var item = (LoginAccount)((FrameworkElement)sender).Tag;
            _vm.UserCode = item.Account;
            _vm.CurrentPassWord = item.Password;
        }

        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
            var item = (LoginAccount)((FrameworkElement)sender).Tag;
            // After removing the account, the list visibility is re-evaluated, so removing the
            // last account hides the list, and then the other-settings JSON is saved.
            _vm.LoginAccounts.Remove(item);
            ShowAccountsCtl();
            BusinessFactory.GetInstance().GetAppConfigService().UpdateOtherSettingsJson();
        }
        private void ShowAccountsCtl() {
            // The list is shown only when account switching is enabled in config and the current
            // user type is sorter.
            var enableA = BusinessFactory.GetInstance().GetAppConfigService().GetEnableSwichAccount() && CommonSettings.Instance.IsSorter;
            accountsAV.Visibility = enableA ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // With no accounts the list is Hidden rather than Collapsed, so it still keeps its
            // layout space.
            if (_vm.LoginAccounts == null || _vm.LoginAccounts.Count == 0)
            {
                accountsAV.Visibility = Visibility.Hidden;
            }
        }

        private void txtUserName_GotFocus(object sender, RoutedEventArgs e)
        {
            ShowAccountsCtl();

        }
    }
}
