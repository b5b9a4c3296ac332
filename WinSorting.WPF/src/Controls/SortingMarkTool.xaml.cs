/*
 * Weighing overlay for one ordered commodity, driven by the SortingMarkViewModel set as its
 * DataContext. The radio buttons pick single, multi or fixed-count weighing and copy the choice
 * into the view model's mode flags; the touch keypad types into the focused text box the same way
 * PrepareSortingMarkTool does. Confirm, record-weight, reset and stock-out are handed to the view
 * model, and its ViewVisible is mirrored onto this control's Visibility, so the view model closes
 * the overlay when it collapses the dialog. Pre and next only call SwitchCommodity; the host
 * decides what to open. The control starts collapsed until the host sets it visible. The
 * tare-last and real-time weight switches start from the weight mode settings, after which the
 * view model saves each change; while real-time weight is on and the tool is visible, the scale's
 * latest weight is written to Amount every GetRealWeightPeriod milliseconds. The remark and inner
 * remark are saved through the view model, and the production date is picked in the shared date
 * panel and submitted by the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ZensaLix.BusinessFramework;
using ZensaLix.Models.LocalModels.Transfer;
using ZensaLix.UIResources.Controls;
using WinSorting.WPF.Utils;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Controls
{
    public partial class SortingMarkTool : UserControl
    {
        /// <summary>
        /// 切换上一个/下一个商品，参数为 "pre" 或 "next"
        /// </summary>
        public Action<string> SwitchCommodity { get; set; }

        /// <summary>
        /// The view model whose PropertyChanged is currently hooked; null when DataContext is
        /// something else.
        /// </summary>
        SortingMarkViewModel vm;

        /// <summary>
        /// 实时称重：秤最近一次的重量，由一个共用的监听记下
        /// </summary>
        static string realTimeWeight;
        static SortingMarkTool()
        {
            ReportManager.Instance.AddListener<BalanceInputArgs>(info =>
            {
                if (info.Type == BalanceInputArgs.BalanceInputType.Com)
                    realTimeWeight = info.Weight;
            });
        }

        /// <summary>
        /// 实时称重定时器，间隔为 GetRealWeightPeriod
        /// </summary>
        DispatcherTimer realTimeWeightTimer = new DispatcherTimer();

        public SortingMarkTool()
        {
            InitializeComponent();
            realTimeWeightTimer.Tick += (s, e) =>
            {
                if (vm == null || realTimeWeight == null)
                    return;
                vm.Amount = realTimeWeight;
                vm.HasRealTimeWeight = true;
            };
            this.DataContextChanged += SortingMarkTool_DataContextChanged;
            this.IsVisibleChanged += SortingMarkTool_IsVisibleChanged;
        }

        private void SortingMarkTool_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (vm != null)
            {
                vm.PropertyChanged -= Vm_PropertyChanged;
            }
            vm = DataContext as SortingMarkViewModel;
            if (vm != null)
            {
                vm.PropertyChanged += Vm_PropertyChanged;
                // The switches are filled from the stored settings before Loaded, so only the
                // operator's later changes are saved back.
                var weightSetting = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
                vm.GetRealWeightPeriod = weightSetting.GetRealWeightPeriod;
                realTimeWeightTimer.Interval = TimeSpan.FromMilliseconds(vm.GetRealWeightPeriod);
                vm.EnableRealTimeWeightChanged = on => realTimeWeightTimer.IsEnabled = on && IsVisible;
                vm.EnableTareLast = weightSetting.EnableTareLast;
                vm.EnableRealTimeWeight = weightSetting.EnableRealTimeWeight;
                vm.Loaded = true;
            }
            else
            {
                // A tool declared in markup inherits the page's view model; without a mark view
                // model it has nothing to show, so it stays hidden.
                this.Visibility = Visibility.Collapsed;
            }
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "ViewVisible")
                return;
            // ViewVisible can be set from a BackgroundWorker thread.
            if (Dispatcher.CheckAccess())
            {
                this.Visibility = vm.ViewVisible;
            }
            else
            {
                var model = vm;
                Dispatcher.BeginInvoke(new Action(() => this.Visibility = model.ViewVisible));
            }
        }

        private void SortingMarkTool_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            realTimeWeightTimer.IsEnabled = IsVisible && vm != null && vm.EnableRealTimeWeight;
            if (this.IsVisible)
            {
                // Focus waits for layout so the amount box can take scale or keypad input.
                Dispatcher.BeginInvoke(new Action(() => tbAmount.Focus()), System.Windows.Threading.DispatcherPriority.Input);
            }
        }

        private void rdoSingleSort_Checked(object sender, RoutedEventArgs e)
        {
            if (vm == null)
                return;
            vm.IsMultiSort = false;
            vm.IsConstSort = false;
            vm.MultipleSortingInputIsChecked = false;
            vm.SingleSortingInputIsChecked = true;
            tbAmount?.Focus();
        }

        private void rdoMultiSort_Checked(object sender, RoutedEventArgs e)
        {
            if (vm == null)
                return;
            vm.IsConstSort = false;
            vm.IsMultiSort = true;
            vm.SingleSortingInputIsChecked = false;
            vm.MultipleSortingInputIsChecked = true;
            tbAmount?.Focus();
        }

        private void rdoConstSort_Checked(object sender, RoutedEventArgs e)
        {
            if (vm == null)
                return;
            vm.IsMultiSort = false;
            vm.IsConstSort = true;
            vm.SingleSortingInputIsChecked = false;
            vm.MultipleSortingInputIsChecked = false;
            // 固定数量：默认份数和每份数量，Amount 由两者相乘得出
            vm.SetConstNumber();
            tbConstNumber?.Focus();
        }

        private void btnKeyDown_Click(object sender, RoutedEventArgs e)
        {
            string content = (sender as AiButton).Text;
            switch (content)
            {
                case "退格":
                    PrepareSortingMarkTool.Send("Back");
                    break;
                case "清空":
                    if (Keyboard.FocusedElement is TextBox textBox)
                    {
                        textBox.Text = "";
                    }
                    break;
                default:
                    PrepareSortingMarkTool.Send(content);
                    break;
            }
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            SwitchCommodity?.Invoke("pre");
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            SwitchCommodity?.Invoke("next");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (vm != null)
            {
                // Collapsing through the view model also resets the commodity's ticket count.
                vm.ViewVisible = Visibility.Collapsed;
            }
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 多次称重：提交本次重量并保留窗口，继续称下一次
        /// </summary>
        private void btnRecordWeight_Click(object sender, RoutedEventArgs e)
        {
            if (vm == null || string.IsNullOrEmpty(vm.Amount))
                return;
            vm.IsRecordWeight = true;
            vm.ComfirmAsyn();
        }

        /// <summary>
        /// 确认：提交后由 view model 收起窗口并通知主界面
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (vm == null)
                return;
            vm.IsRecordWeight = false;
            vm.ComfirmAsyn();
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            vm?.SortingResetAsyn();
        }

        private void btnStockOut_Click(object sender, RoutedEventArgs e)
        {
            vm?.RemarkStockOut();
        }

        /// <summary>
        /// 保存备注
        /// </summary>
        private void btnRemark_Click(object sender, RoutedEventArgs e)
        {
            vm?.UpdateRemark(tbRemark.Text, null);
        }

        /// <summary>
        /// 保存内部备注
        /// </summary>
        private void btnInnerRemark_Click(object sender, RoutedEventArgs e)
        {
            vm?.UpdateInnerRemark(tbInnerRemark.Text, null);
        }

        /// <summary>
        /// 生产日期：在共用的生产日期面板选择，确认时由 view model 提交，取消不提交
        /// </summary>
        private void btnMfgDate_Click(object sender, RoutedEventArgs e)
        {
            if (vm == null)
                return;
            var model = vm;
            ContextService.GlobalContext.IsMfgOptionsSetting = false;
            ContextService.GlobalContext.MfgOptionsSettingTitle = "生产日期";
            ContextService.GlobalContext.ShowMfgDate = true;
            Index.mfgDateComplete = isClosed => !isClosed && model.SubmitDateAsyn();
        }
    }
}
