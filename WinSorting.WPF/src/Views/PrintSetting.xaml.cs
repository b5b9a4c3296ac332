/*
 * Code-behind for the station settings window: a column of radio buttons selects which of five
 * panels is shown, and the view model holds the settings being edited. Scanner detection listens
 * for the first Enter key from any raw input keyboard and records that device's product name. Save
 * asks the view model to save, copies precision and rounding into the global context, persists the
 * global flags and template, writes the ini file, then returns to prePage or exits the process. A
 * hidden strip on the initialisation panel resets the first-run state after ten quick taps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.BaseBusiness;
using ZensaLix.BusinessFramework.Models;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.UIResources.Controls;

using static WinSorting.WPF.ViewModels.PrinterSettingViewModel;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// PrintSetting.xaml 的交互逻辑
    /// </summary>
    public partial class PrinterSetting : Window
    {
        /// <summary>
        /// Window that Save and Return show again and make the application main window; Save exits
        /// the process when it is null.
        /// </summary>
        public Window prePage { set; get; }
        /// <summary>
        /// The default collection in this metadata is one instance shared by every PrinterSetting
        /// that never sets the property.
        /// </summary>
        public static readonly DependencyProperty PrinterListProperty =
           DependencyProperty.Register("PrinterList", typeof(ObservableCollection<string>), typeof(PrinterSetting), new PropertyMetadata(new ObservableCollection<string>()));

        /// <summary>
        /// Bound by nothing: icComPortList shows the view model's SystemComList.
        /// </summary>
        public static readonly DependencyProperty ComListProperty =
          DependencyProperty.Register("ComList", typeof(ObservableCollection<string>), typeof(PrinterSetting), new PropertyMetadata(new ObservableCollection<string>()));

        public ObservableCollection<string> PrinterList
        {
            get { return (ObservableCollection<string>)GetValue(PrinterListProperty); }
            set { SetValue(PrinterListProperty, value); }
        }
        public ObservableCollection<string> ComList
        {
            get { return (ObservableCollection<string>)GetValue(ComListProperty); }
            set { SetValue(ComListProperty, value); }
        }
        /// <summary>
        /// Serves as the DataContext and holds the printer and weight mode settings that Save
        /// persists.
        /// </summary>
        private ViewModels.PrinterSettingViewModel _vm = new WinSorting.WPF.ViewModels.PrinterSettingViewModel();

        public PrinterSetting()
        {
            // InitializeComponent can already raise rdoPrint's Checked, so the constructor sets
            // Printer again afterwards to be sure of the starting panel.
            InitializeComponent();
            this._vm.CurrentSetting = SettingType.Printer;
            this.DataContext = this._vm;

            // Wired here rather than in XAML, so no listener is attached while the markup is being
            // loaded.
            rdoScanner.Checked += RdoScanner_Checked;
            rdoScanner.Unchecked += RdoScanner_Unchecked;
        }

        private void RdoScanner_Unchecked(object sender, RoutedEventArgs e)
        {
            App.GlobalKeyDown -= App_GlobalKeyEvent;
            // Clearing the name means Save persists an empty scanner name when detection is turned
            // off.
            ContextService.GlobalContext.ScannerName = "";
        }

        private void RdoScanner_Checked(object sender, RoutedEventArgs e)
        {
            App.GlobalKeyDown += App_GlobalKeyEvent;
        }

        /// <summary>
        /// The scanner is taken to be whichever device sends the first Return key; its raw input
        /// handle is matched against the current keyboard list.
        /// </summary>
        private void App_GlobalKeyEvent(object sender, Utils.RawInputEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var kbs = App.GetKeyboards();
                // If no keyboard matches the handle, ScannerName becomes null.
                ContextService.GlobalContext.ScannerName = kbs.FirstOrDefault(p => p.Handle == e.Data.Device.Handle)?.ProductName;
                // Detaching after the first Return means later Enter presses cannot replace the
                // detected device.
                App.GlobalKeyDown -= App_GlobalKeyEvent;
            }
        }

        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // A run count below 1 means the station has not finished first-run setup, so the
            // portal setup window is opened instead of going back.
            if (BusinessFactory.GetInstance().GetAppConfigService().GetRunTimes() < 1)
            {
                var winProtalSetting = new ProtalSetting();
                winProtalSetting.Show();
            }
            else
            {
                Application.Current.MainWindow?.Hide();
                Application.Current.MainWindow = prePage;
                prePage.Show();
                prePage.Activate();
                // Listeners are told to reload even though nothing was saved here; on the
                // first-run branch no event is raised.
                settingsChanged?.Invoke();
            }
            this.Close();
        }
        /// <summary>
        /// Static, so other windows can subscribe without holding a reference to this window.
        /// </summary>
        public static event Action settingsChanged;

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this._vm.SavePrinterSetting();
            this._vm.SaveWeightModeSetting();

            // The first true flag wins: Precision1 gives OneInt, otherwise Precision2 gives
            // TwoDecimalPlace, and with neither set the result is ThreeDecimalPlace.
            ContextService.GlobalContext.Precision = this._vm.WeightModeSetting.Precision1 ? Precision.One : this._vm.WeightModeSetting.Precision2 ? Precision.Two : Precision.None;
            ContextService.GlobalContext.RoundType = this._vm.WeightModeSetting.RoundType1 ? RoundType.NegativeInfinity : RoundType.AwayFromZero;


            BusinessFactory.GetInstance().GetAppConfigService().UpdateScannerName(ContextService.GlobalContext.ScannerName);
            BusinessFactory.GetInstance().GetAppConfigService().UpdateEnableAutoSorting(ContextService.GlobalContext.EnableAutoSorting);
            BusinessFactory.GetInstance().GetAppConfigService().UpdateEnableSwitchAccount(ContextService.GlobalContext.EnableSwitchAccount);
            // These two flags are stored as the literal strings 是 and 否 instead of booleans.
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("EnableMfgDate", ContextService.GlobalContext.EnableMfgDate ? "是" : "否");
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("EnableMfgDateOptions", ContextService.GlobalContext.EnableMfgDateOptions ? "是" : "否");
            BusinessFactory.GetInstance().GetAppConfigService().UpdateSortingAndPrintTiming(ContextService.GlobalContext.SortingAndPrintTiming);
            // Copied into OtherSettings before UpdateOtherSettingsJson runs, so that call happens
            // after the chosen template is set.
            ContextService.GlobalContext.OtherSettings.SelectedPrintTemplate = ContextService.GlobalContext.SelectedPrintTemplate;

            BusinessFactory.GetInstance().GetAppConfigService().UpdateOtherSettingsJson();
            // An id of "0" is treated as no real template, and the previously loaded PrintTemplate
            // is kept.
            if (ContextService.GlobalContext.SelectedPrintTemplate != null && ContextService.GlobalContext.SelectedPrintTemplate.id != "0")
            {
                ContextService.GlobalContext.PrintTemplate = ContextService.GetPrintTemplate(ContextService.GlobalContext.SelectedPrintTemplate.id);
            }


            // Written after every config service update, so the ini file follows the values saved
            // above.
            ZensaLix.Utils.IniUtils.save();

            //关闭当前窗口
            Application.Current.MainWindow?.Hide();

            if (this.prePage != null)
            {
                //回到提前保存的页面
                Application.Current.MainWindow = prePage;
                prePage.Show();
                prePage.Activate();
            }
            else
            {
                // Environment.Exit does not return, so the settingsChanged event and Close below
                // never run on this path.
                System.Environment.Exit(0);
            }
            settingsChanged?.Invoke();
            this.Close();
        }

        private void printSetting_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // The key-up is marked handled only when its key states equal F4's current states and
            // Alt is the only modifier held.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rolling window of the latest tap times on the hidden strip; it never holds more than ten
        /// entries.
        /// </summary>
        private List<DateTime> clickTimes = new List<DateTime>();
        /// <summary>
        /// The strip has a Transparent background, not none, so it receives mouse hits even though
        /// nothing is drawn.
        /// </summary>
        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Drop the oldest time first, so that after the Add the list has exactly ten taps.
            if (clickTimes.Count >= 10)
            {
                clickTimes.RemoveAt(0);
            }
            clickTimes.Add(DateTime.Now);
            if (clickTimes.Count < 10)
            {
                return;
            }
            // Example: taps at 0.0, 0.5, … 4.5 s give a span of 4.5 s, so the reset runs; one slow
            // tap pushes the span past 5 s until it slides out of the window.
            if ((clickTimes[clickTimes.Count - 1] - clickTimes[0]).TotalSeconds <= 5)
            {
                MsgBoxService.ShowMsg("重置系统初始化状态成功");
                // The run count is reset so the next start takes the first-run path that
                // btnReturn_Click checks.
                BusinessFactory.GetInstance().GetAppConfigService().ResetRunTimes();
                System.Environment.Exit(0);
            }
        }

        private void RdoPrint_Checked(object sender, RoutedEventArgs e)
        {
            this._vm.CurrentSetting = SettingType.Printer;
            switchType();
        }

        private void RdoWeight_Checked(object sender, RoutedEventArgs e)
        {
            this._vm.CurrentSetting = SettingType.WeightMode;
            switchType();
        }

        private void RdoBasket_Checked(object sender, RoutedEventArgs e)
        {
            this._vm.CurrentSetting = SettingType.Basket;
            switchType();
        }

        /// <summary>
        /// The null checks cover Checked events raised while the XAML is still loading, before the
        /// later panels have been created.
        /// </summary>
        private void switchType()
        {
            if (this.panelPrinter == null) { return; }
            if (this.panelWeightMode == null) { return; }
            if (this.panelBasket == null) { return; }
            if (this.panelProduct == null) { return; }
            if (this.panelInitial == null) { return; }
            // Each case shows one panel and collapses the other four, so exactly one is visible
            // for every known setting type.
            switch (this._vm.CurrentSetting)
            {
                case SettingType.Printer:
                    this.panelPrinter.Visibility = Visibility.Visible;
                    this.panelWeightMode.Visibility = Visibility.Collapsed;
                    this.panelBasket.Visibility = Visibility.Collapsed;
                    this.panelProduct.Visibility = Visibility.Collapsed;
                    this.panelInitial.Visibility = Visibility.Collapsed;
                    break;
                case SettingType.WeightMode:
                    this.panelPrinter.Visibility = Visibility.Collapsed;
                    this.panelWeightMode.Visibility = Visibility.Visible;
                    this.panelBasket.Visibility = Visibility.Collapsed;
                    this.panelInitial.Visibility = Visibility.Collapsed;
                    this.panelProduct.Visibility = Visibility.Collapsed;
                    break;
                case SettingType.Basket:
                    this.panelPrinter.Visibility = Visibility.Collapsed;
                    this.panelWeightMode.Visibility = Visibility.Collapsed;
                    this.panelProduct.Visibility = Visibility.Collapsed;
                    this.panelInitial.Visibility = Visibility.Collapsed;
                    this.panelBasket.Visibility = Visibility.Visible;
                    break;
                case SettingType.Product:
                    this.panelPrinter.Visibility = Visibility.Collapsed;
                    this.panelWeightMode.Visibility = Visibility.Collapsed;
                    this.panelBasket.Visibility = Visibility.Collapsed;
                    this.panelInitial.Visibility = Visibility.Collapsed;
                    this.panelProduct.Visibility = Visibility.Visible;
                    break;
                case SettingType.Initial:
                    this.panelPrinter.Visibility = Visibility.Collapsed;
                    this.panelWeightMode.Visibility = Visibility.Collapsed;
                    this.panelBasket.Visibility = Visibility.Collapsed;
                    this.panelInitial.Visibility = Visibility.Visible;
                    this.panelProduct.Visibility = Visibility.Collapsed;
                    break;
                default: break;
            }
        }

        private void BtnAddBasket_Click(object sender, RoutedEventArgs e)
        {
        }

        private void rdoProduct_Checked(object sender, RoutedEventArgs e)
        {
            this._vm.CurrentSetting = SettingType.Product;
            switchType();
        }

        private void rdoInitial_Checked(object sender, RoutedEventArgs e)
        {
            this._vm.CurrentSetting = SettingType.Initial;
            switchType();
        }

        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
            // The reset steps below run only when the dialog result is OK.
            if (MsgBoxService.ShowMsg("初始化配置之后，需要填写企业域名或者企业编码，是否确定？", ZensaLix.UIResources.Enums.MsgButton.OkCancel) == ZensaLix.UIResources.Enums.MsgResult.OK)
            {
                // Clears the saved address and saves default portal settings with device id "1",
                // so the portal setup window opens with an empty address.
                LocalConfigService.SaveRealAddress("");
                string deviceId = "1";
                var portalSettingInfo = BusinessFactory.GetInstance().GetAppConfigService().GetDefaultPortalSettingInfo();
                portalSettingInfo.DeviceID = deviceId;
                portalSettingInfo.Address = "";
                //保存到数据库
                BusinessFactory.GetInstance().GetAppConfigService().SavePortSettingInfos(portalSettingInfo);
                // The run count is reset as well, so a later Return goes to portal setup.
                BusinessFactory.GetInstance().GetAppConfigService().ResetRunTimes();

                //显示新的
                ProtalSetting proSetting = new ProtalSetting();
                //保存为当前窗体
                Application.Current.MainWindow = proSetting;

                //删除模板
                ContextService.GlobalContext.OrderLabels = null;
                //保存到数据库
                var wsInfo = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
                // The weight mode settings just read are saved back unchanged.
                BusinessFactory.GetInstance().GetAppConfigService().SaveWeightModeSettingInfo(wsInfo);
                ContextService.GlobalContext.GlobalConfig.is_open_order_commodity_tag = null;
                proSetting.Show();
                proSetting.Activate();
                // The portal window is made the main window before this window closes.
                this.Close();
            }


        }

        private void TextBlock_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any run of non-digits rejects the whole input, so "12" is accepted and "1a" or "."
            // is blocked.
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void AiRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the global flag changes here; it is written to the config store when Save is
            // clicked.
            ContextService.GlobalContext.EnableAutoSorting = true;
        }

        private void AiRadioButton_Click_1(object sender, RoutedEventArgs e)
        {
            ContextService.GlobalContext.EnableAutoSorting = false;
        }

        private void btnNewUnit_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the container first means only one add-unit dialog is ever in it.
            this.dialogContainer.Children.Clear();
            this.dialogContainer.UpdateLayout();
            var addWu = new WinSorting.WPF.Controls.AddWieghtUnit();
            // Returns false to reject the entry with a message, or true after the unit is added to
            // the list.
            addWu.okAction = (p) =>
            {
                if (string.IsNullOrEmpty(p.Unit) || !p.Factor.HasValue || p.Factor.Value <= 0)
                {
                    MessageBox.Show("换算系数必须填写大于0，且最多支持小数点后2位的数值");
                    return false;
                }
                // Accepts 0 or an integer with no leading zero, with up to two decimals: "2.5" and
                // "10.25" pass, "1.255" fails.
                Regex re = new Regex("^(([1-9]{1}\\d*)|(0{1}))(\\.\\d{1,2})?$");
                // Units longer than 20 characters or factors whose text is longer than 10
                // characters are rejected.
                if (p.Unit.Length > 20|| p.Factor.ToString().Length > 10|| !re.IsMatch(p.Factor.ToString()))
                {
                    MessageBox.Show("换算系数必须填写大于0，且最多支持小数点后2位的数值");
                    return false;
                }

                // Unit names are compared with ordinal, case-sensitive string equality, so "Kg"
                // and "kg" count as different units.
                if (this._vm.WeightModeSetting.WeightUnitKVs.Any(k => k.Unit == p.Unit))
                {
                    MessageBox.Show("单位已经存在");
                    return false;
                }
                this._vm.WeightModeSetting.WeightUnitKVs.Add(p);
                return true;
            };
            this.dialogContainer.Children.Add(addWu);
            addWu.Visibility = System.Windows.Visibility.Visible;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The Tag is bound to the row's WeightUnitKV item, which lets the handler find the
            // unit to remove.
            var weight = (sender as System.Windows.Controls.Image).Tag as WeightUnitKV;
            // A unit that is currently selected cannot be deleted.
            if (weight.IsSelected)
            {
                MessageBox.Show("不能删除勾选的换算单位");
                return;
            }

            if (MessageBox.Show(($"确定删除计量单位：{weight.Unit}"), "系统提示",
                MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
            {
                this._vm.WeightModeSetting.WeightUnitKVs.Remove(weight);
            }
        }

       

        private void AiListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing the 自适应 entry hides rows 4 and 5, the COM port tip and list, by giving them
            // zero height.
            if (e.AddedItems.Contains("自适应"))
            {
                this.scaleContainer.RowDefinitions[4].Height = new GridLength(0);
                this.scaleContainer.RowDefinitions[5].Height = new GridLength(0);
            }
            else
            {
                // Any other choice gives both rows Auto height again, so the port list is shown.
                this.scaleContainer.RowDefinitions[4].Height = new GridLength(0, GridUnitType.Auto);
                this.scaleContainer.RowDefinitions[5].Height = new GridLength(0, GridUnitType.Auto);
            }
        }
    }
}
