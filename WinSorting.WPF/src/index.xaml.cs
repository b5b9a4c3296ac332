/*
 * Drives the station's start screen. The constructor publishes the embedded MainWindow through the
 * static WinMainPoint, so the static ShowMainView and ClearSubViewsContext can switch or reset its
 * views from anywhere. Menu buttons give a MainWindow view its data context and then call
 * ShowMainView, which collapses that view's siblings. Logout and quick account switching both end
 * by clearing the product and customer view contexts. The production-date panel writes into two
 * shared lists on ContextService.GlobalContext. Calendar one fills the offered options, while
 * calendar two and the option tags fill the selected dates, and the mfgDateComplete callback
 * decides when the calendars are reset.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using WinSorting.WPF.ViewModels;
using WinSorting.WPF.Views;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.UIResources.Enums;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.UIResources.Controls;
using HandyControl.Controls;
using ZensaLix.BusinessFramework.Models;
using ZensaLix.Models;

namespace WinSorting.WPF
{
    /// <summary>
    /// Interaction logic for index.xaml
    /// </summary>
    public partial class Index : System.Windows.Window
    {
        /// <summary>
        /// Set to lbDetail in the constructor, so the quick-switch account list can be reached
        /// through this property.
        /// </summary>
        public Grid accountsGrid { get; set; }
        /// <summary>
        /// Callback used by the date panel. Cancel calls it with true and ignores the result.
        /// Confirm calls it with false and resets the calendars only when it returns true.
        /// </summary>
        public static Func<bool, bool> mfgDateComplete { get; set; }
        /// <summary>
        /// Static handle to this window's embedded MainWindow, reassigned by each new Index. The
        /// static view helpers rely on it, so it must be set before they run.
        /// </summary>
        public static MainWindow WinMainPoint { get; set; }
        public Index()
        {
            InitializeComponent();
            this.Loaded += Index_Loaded;
            this.IsVisibleChanged += Index_IsVisibleChanged;
            this.accountsGrid = this.lbDetail;
            WinMainPoint = this.WinMain;
            this.KeyDown += Index_KeyDown;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.WindowState = WindowState.Maximized;
        }
        private void Index_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// The window's own Visibility is checked, not the event value. When the window becomes
        /// visible again, the user name is refreshed from the current login and the account list is
        /// hidden.
        /// </summary>
        private void Index_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                this.ShowOrHideAccounts();
                txtUserName.Text = ContextService.GlobalContext.CurrentLoginUser.data.cn_name;
                lbDetail.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The version text and user name are filled once at load. The updater is started on a
        /// background task so the UI thread does not wait for the process launch. It runs from the
        /// AiUpdate folder one level above the base directory, with shell execution and the "runas"
        /// verb, which asks Windows for elevation.
        /// </summary>
        private void Index_Loaded(object sender, RoutedEventArgs e)
        {
            txtVersion.Text = "版本号:" + AppConsts.AppVersion;
            txtUserName.Text = ContextService.GlobalContext.CurrentLoginUser.data.cn_name;
            ShowOrHideAccounts();
            Task.Run(() =>
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../AiUpdate", "AiUpdate.exe")) { UseShellExecute = true, Verb = "runas" });
            });
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // ClearSubViewsContext nulls this DataContext, so it is rebound to the view's
            // ViewModel on every click before the view is shown.
            this.WinMain.productSortingView.DataContext = this.WinMain.productSortingView.ViewModel;
            ShowMainView(this.WinMain.productSortingView);
        }

        private void btnCustomer_Click(object sender, RoutedEventArgs e)
        {
            ShowMainView(this.WinMain.customerSorttingView);
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // Shown modally, with this window passed as prePage, so the start screen stays blocked
            // until the settings dialog closes.
            new PrinterSetting()
            {
                prePage = this
            }.ShowDialog();
        }

        /// <summary>
        /// Order matters here. The current main window is hidden and the login user and config are
        /// cleared. Application.MainWindow then points to the login view, the sorting view contexts
        /// are dropped, and only then is the login view shown.
        /// </summary>
        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.MainWindow.Hide();
            ZensaLix.BusinessFramework.ContextService.GlobalContext.CurrentLoginUser = null;
            ZensaLix.BusinessFramework.ContextService.GlobalContext.GlobalConfig = null;
            System.Windows.Application.Current.MainWindow = App.loginView;
            ClearSubViewsContext();
            App.loginView.Show();
        }

        /// <summary>
        /// Nulls both the ViewModel and the DataContext of the product and customer sorting views,
        /// so stale data from the previous user cannot stay bound.
        /// </summary>
        public static void ClearSubViewsContext()
        {
            WinMainPoint.productSortingView.ViewModel = null;
            WinMainPoint.productSortingView.DataContext = null;
            WinMainPoint.customerSorttingView.ViewModel = null;
            WinMainPoint.customerSorttingView.DataContext = null;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Ends the process at once with exit code 0, without closing windows one by one.
            Environment.Exit(0);
        }

        private void btnLack_Click(object sender, RoutedEventArgs e)
        {
            // A new view model is made on each click, so nothing from an earlier visit to the
            // shortage view carries over.
            WinSorting.WPF.ViewModels.LackDetailViewModel dt = new LackDetailViewModel();
            this.WinMain.lackDetailView.DataContext = dt;
            ShowMainView(this.WinMain.lackDetailView);
        }

        private void btnDiff_Click(object sender, RoutedEventArgs e)
        {
            // As with the shortage view, each click binds a fresh difference view model.
            WinSorting.WPF.ViewModels.DiffDetailViewModel dt = new DiffDetailViewModel();
            this.WinMain.diffDetailView.DataContext = dt;
            ShowMainView(this.WinMain.diffDetailView);
        }

        /// <summary>
        /// Makes MainWindow visible and collapses every UserControl child of mainGrid except view.
        /// The optional arguments only take effect when showDetail is true and view is a
        /// ProductSortingView.
        /// </summary>
        public static void ShowMainView(UserControl view, bool showDetail = false, string name = null, string id = null, string delivery_date = null)
        {
            WinMainPoint.Visibility = Visibility.Visible;
            foreach (var child in LogicalTreeHelper.GetChildren(WinMainPoint.mainGrid).OfType<UserControl>())
            {
                if (child != view)
                {
                    child.Visibility = Visibility.Collapsed;
                }
            }
            view.Visibility = Visibility.Visible;
            if (showDetail)
            {
                if (view is ProductSortingView productSortingView)
                {
                    if (productSortingView.DataContext == null)
                    {
                        // The DataContext is filled from the view's ViewModel only when it has
                        // been cleared. The existing context is kept otherwise.
                        productSortingView.DataContext = WinMainPoint.productSortingView.ViewModel;
                    }
                    (productSortingView.DataContext as ProductSorttingViewModel).UserCommodityListReq.delivery_date = delivery_date;
                    // delivery_date is written to the request first, so ShowDetail works with that
                    // date for the given name and id.
                    productSortingView.ShowDetail(name, id);
                }
            }
        }

        private void btnPrepare_Click(object sender, RoutedEventArgs e)
        {
            // The prepare and scan views each get their own new PrepareSortingViewModel instance,
            // so they do not share state.
            WinSorting.WPF.ViewModels.PrepareSortingViewModel dt = new PrepareSortingViewModel();
            this.WinMain.prepareSortingDetailView.DataContext = dt;
            ShowMainView(this.WinMain.prepareSortingDetailView);
        }

        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            WinSorting.WPF.ViewModels.PrepareSortingViewModel dt = new PrepareSortingViewModel();
            this.WinMain.scanSortingView.DataContext = dt;
            ShowMainView(this.WinMain.scanSortingView);
        }

        private void switchAccount_Click(object sender, RoutedEventArgs e)
        {
            // The list toggles only when the app config enables switching and the current settings
            // mark the user as a sorter. Otherwise the click does nothing.
            if (!BusinessFactory.GetInstance().GetAppConfigService().GetEnableSwichAccount() || !CommonSettings.Instance.IsSorter)
                return;
            this.lbDetail.Visibility = this.lbDetail.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Tag is bound to the whole list item in the template, so it carries the LoginAccount
            // that was clicked.
            var account = (sender as Grid).Tag as LoginAccount;
            App.loginView._vm.UserCode = account.Account;
            App.loginView._vm.CurrentPassWord = account.Password;
            Loading.Visibility = Visibility.Visible;
            // The login runs through the login view's view model. A null or empty errMsg counts as
            // success. The loading overlay is hidden in both branches.
            App.loginView._vm.ExcuteLogin(errMsg =>
            {
                Loading.Visibility = Visibility.Collapsed;
                if (string.IsNullOrEmpty(errMsg))
                {
                    // After a successful switch, the sorting view contexts are dropped so they can
                    // be rebuilt for the new account.
                    ClearSubViewsContext();
                    txtUserName.Text = account.UserName;
                    lbDetail.Visibility = Visibility.Collapsed;
                }
                else
                {
                    MsgBoxService.ShowMsg(errMsg, "提示", ShowModes.Error);
                }
            });
        }

        private void ShowOrHideAccounts()
        {
            bool enableSwitchAccount = BusinessFactory.GetInstance().GetAppConfigService().GetEnableSwichAccount();
            // The switch icon follows GlobalContext.EnableSwitchAccount.
            switchAccount.Visibility = ContextService.GlobalContext.EnableSwitchAccount ? Visibility.Visible : Visibility.Collapsed;
        }

        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ContextService.GlobalContext.ShowMfgDate = false;
            // The handlers are detached while both calendars are reset to today. Otherwise the
            // reset would raise SelectedDatesChanged and add today's date to the option or
            // selection lists.
            calendar1.SelectedDatesChanged -= Calendar1_SelectedDatesChanged;
            calendar2.SelectedDatesChanged -= Calendar2_SelectedDatesChanged;
            calendar1.DisplayDate = DateTime.Now;
            calendar1.SelectedDate = DateTime.Now;
            calendar2.DisplayDate = DateTime.Now;
            calendar2.SelectedDate = DateTime.Now;
            calendar1.SelectedDatesChanged += Calendar1_SelectedDatesChanged;
            calendar2.SelectedDatesChanged += Calendar2_SelectedDatesChanged;
            // The callback is called with true after the reset, and its return value is not used.
            Index.mfgDateComplete(true);
        }

        /// <summary>
        /// 点击确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The reset below, with its detach and reattach of the handlers, runs only when the
            // callback accepts the confirmation. If it returns false, the panel keeps its state.
            if (Index.mfgDateComplete(false))
            {
                ContextService.GlobalContext.ShowMfgDate = false;
                calendar1.SelectedDatesChanged -= Calendar1_SelectedDatesChanged;
                calendar2.SelectedDatesChanged -= Calendar2_SelectedDatesChanged;
                calendar1.DisplayDate = DateTime.Now;
                calendar1.SelectedDate = DateTime.Now;
                calendar2.DisplayDate = DateTime.Now;
                calendar2.SelectedDate = DateTime.Now;
                calendar1.SelectedDatesChanged += Calendar1_SelectedDatesChanged;
                calendar2.SelectedDatesChanged += Calendar2_SelectedDatesChanged;
            }

        }


        /// <summary>
        /// 选择日历控件1的日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Calendar1_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as Calendar).ReleaseStylusCapture();
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                string selectedText = (e.AddedItems[0] as DateTime?)?.ToString("yyyy-MM-dd");
                // Options are stored as yyyy-MM-dd strings. At most 10 options are kept, so an
                // eleventh pick is ignored. Picking a date that is already listed adds nothing.
                if (ContextService.GlobalContext.MfgDateOptions.Count >= 10)
                {
                    return;
                }
                if (ContextService.GlobalContext.MfgDateOptions.Contains(selectedText))
                {
                    return;
                }
                ContextService.GlobalContext.MfgDateOptions.Add(selectedText);//加入日历控件1的日期
            }
        }




        /// <summary>
        /// 点击日期标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The limit is 3 selected dates when is_multi_mfg_date is "1", and 1 otherwise. For
            // example, with the flag set to "0" and one date already selected, clicking another
            // tag does nothing.
            int max = 3;
            Tag tag = sender as Tag;
            if (ContextService.GlobalContext.GlobalConfig.is_multi_mfg_date != "1")
            {
                max = 1;
            }

            if (ContextService.GlobalContext.SelectedMfgDateOptions.Count >= max)
            {
                return;
            }
            // The tag's content is the option string bound from MfgDateOptions, so duplicates are
            // caught by plain string comparison.
            if (ContextService.GlobalContext.SelectedMfgDateOptions.Contains(tag.Content.ToString()))
            {
                return;
            }

            ContextService.GlobalContext.SelectedMfgDateOptions.Add(tag.Content.ToString());
        }



        /// <summary>
        /// 选择日历控件2的日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Calendar2_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as Calendar).ReleaseStylusCapture();
            // Dates picked here go straight into the selected list, bypassing the option tags. The
            // same limit of 3, or 1, and the same duplicate check apply.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                int max = 3;
                string selectedText = (e.AddedItems[0] as DateTime?)?.ToString("yyyy-MM-dd");
                if (ContextService.GlobalContext.GlobalConfig.is_multi_mfg_date != "1")
                {
                    max = 1;
                }
                if (ContextService.GlobalContext.SelectedMfgDateOptions.Count >= max)
                {
                    return;
                }
                if (ContextService.GlobalContext.SelectedMfgDateOptions.Contains(selectedText))
                {
                    return;
                }
                ContextService.GlobalContext.SelectedMfgDateOptions.Add(selectedText);//加入日历控件2的日期
            }
        }

    }
}
