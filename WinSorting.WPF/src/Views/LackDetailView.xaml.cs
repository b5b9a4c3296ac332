/*
 * Shows an order's short items in a touch list and records scale weights for them. The constructor
 * builds the header from the weight-mode settings, then subscribes to scale input and
 * sort-completed reports from ReportManager. Scale weights go to the view model unless a mark tool
 * overlay is open; the markToolIsVisible flag tracks that overlay and also hides the paging
 * buttons. Overlays (mark tool, basket chooser, table unit chooser) are built on demand and placed
 * into host grids that are cleared first, so each host shows one overlay at a time.
 */
using ZensaLix.UIResources.UIHelper;
using ZensaLix.BusinessFramework;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.LocalModels.Sorting;
using ZensaLix.Models.LocalModels.Transfer;
using ZensaLix.UIResources.Controls;
using ZensaLix.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WinSorting.WPF.Controls;
using WinSorting.WPF.Utils;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// LackDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class LackDetailView : UserControl
    {
        /// <summary>
        /// Set from the current mark tool's IsVisibleChanged; while true, incoming weights are
        /// ignored and the paging buttons stay hidden.
        /// </summary>
        bool markToolIsVisible = false;
        public LackDetailView()
        {
            InitializeComponent();
            InitPage();
            // The report listeners are registered once per view instance, so each constructed view
            // receives every balance and sort-completed report.
            this.IsVisibleChanged += CustomerSortingDetailView_IsVisibleChanged;
            ReportManager.Instance.AddListener<BalanceInputArgs>(handelBalanceInput);
            ReportManager.Instance.AddListener<CommoditySortingCompletedArgs>(handelCommoditySortingCompleted);
        }
        /// <summary>
        /// Settings are read only here, from the constructor, so a later change of scale type or
        /// weight mode does not change the header until a new view is built.
        /// </summary>
        private void InitPage()
        {
            if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().IsMode1)
            {
                txtWeightNumber.Visibility = System.Windows.Visibility.Visible;
                // The tare and zero panel appears only for the three listed scale types;
                // clear-tare is then hidden for two of them, so it stays visible only for 二代秤.
                if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "二代秤" || BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀"
                    || BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒"
                    )
                {
                    spBtn.Visibility = System.Windows.Visibility.Visible;
                    if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀" || BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒")
                    {// 越秀秤没有清除皮重  首恒都有这个功能
                        btnClearTare.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    spBtn.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                txtWeightNumber.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Fills the basket label from GlobalContext.BasketList at startup instead of leaving
            // the XAML placeholder.
            updateSelectedBasket();
        }
        /// <summary>
        /// Resets per-visit state each time the view is shown again, for example after btnReturn
        /// collapsed it.
        /// </summary>
        private void CustomerSortingDetailView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                if (this.DataContext is LackDetailViewModel customerSortingVM)
                {
                    // Clears the last shown weight so a weight from an earlier visit is not reused
                    // by a tap on an item.
                    customerSortingVM.ComWeightTitle = "None";
                    updateSelectedBasket();
                    // Unchecks every line filter option so each visit starts unfiltered.
                    VisualHelper.GetChildObjects<OptionalRadioButton>(ctrlFilter.lbLines, null).ForEach(p => p.IsChecked = false);
                }
            }
        }
        /// <summary>
        /// Reports are ignored while the view is not shown, so a hidden view never stores weights.
        /// </summary>
        private void handelBalanceInput(BalanceInputArgs info)
        {
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }
            var weightModeInfo = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
            switch (info.Type)
            {
                case BalanceInputArgs.BalanceInputType.MockKeyboard:
                    // Weights arriving while a mark tool is open are left to that tool and not
                    // saved against the current item.
                    if (!markToolIsVisible)
                    {
                        if (this.DataContext is LackDetailViewModel customerSortingVM)
                        {
                            customerSortingVM.SaveCurrentCommodityWeight(info.Weight);
                        }
                    }
                    break;
                // ShutDown reports carry a weight and unit that are only displayed and kept in
                // ComWeight, which a later tap on an item saves.
                case BalanceInputArgs.BalanceInputType.Com:
                    //处于关机状态预先显示
                    if (!markToolIsVisible && weightModeInfo.IsMode1)
                    {
                        // The update goes through DispatcherUtils.BeginInvoke, unlike the Weight
                        // case, which calls the view model directly.
                        DispatcherUtils.BeginInvoke(() =>
                        {
                            if (this.DataContext is LackDetailViewModel customerSortingVM)
                            {
                                customerSortingVM.ComWeightTitle = info.Weight + " " + info.ShowUnit;
                                customerSortingVM.ComWeight = info.Weight;
                            }
                        });
                    }
                    break;
            }
        }
        /// <summary>
        /// Only reports with the Lack mode move the selection; any other mode leaves the list where
        /// it is.
        /// </summary>
        private void handelCommoditySortingCompleted(CommoditySortingCompletedArgs info)
        {
            //非自动模式不处理
            if (info.Mode != CommoditySortingCompletedArgs.SortingMode.Lack)
            {
                return;
            }
            DispatcherUtils.BeginInvoke(() => { SwtichNextUnSortingCommodity(); });
        }
        /// <summary>
        /// Selects the view model's next unsorted item, forces layout so its container exists, then
        /// focuses that container; it does nothing when no unsorted item is left.
        /// </summary>
        private void SwtichNextUnSortingCommodity()
        {
            if (DataContext is LackDetailViewModel customerSortingVM)
            {
                CommodityDetail commodity = customerSortingVM.GetNextUnSortingCommodity();
                if (commodity == null)
                {
                    return;
                }
                lbCustomers.SelectedItem = commodity;
                // Without this layout pass ContainerFromItem can return no container for a newly
                // selected item.
                lbCustomers.UpdateLayout();
                var lbi = lbCustomers.ItemContainerGenerator.ContainerFromItem(lbCustomers.SelectedItem) as ListBoxItem;
                lbi.Focus();
            }
        }
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
            Index.WinMainPoint.Return();
        }
        private void markTool_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is SortingMarkTool sortingTool)
            {
                markToolIsVisible = sortingTool.IsVisible;
            }
        }
        /// <summary>
        /// Builds a fresh mark tool for one item and replaces any tool already in gridMarkTool. It
        /// only works when the DataContext implements ISorttingOperate, and it passes the 自动 mode,
        /// the same mode handelCommoditySortingCompleted reacts to.
        /// </summary>
        private void ShowMarkTool(CommodityInfo commodity)
        {
            commodity.IsSelected = true;
            if (this.DataContext is ISorttingOperate sortingContext)
            {
                var model = new SortingMarkViewModel(commodity, sortingContext, CommoditySortingCompletedArgs.SortingMode.Lack);
                model.CommodityList = sortingContext.CommodityList;
                SortingMarkTool sortingMarkTool = new SortingMarkTool();
                sortingMarkTool.DataContext = model;
                sortingMarkTool.rdoSingleSort.IsChecked = true;
                sortingMarkTool.Visibility = Visibility.Visible;
                // Hooked so markToolIsVisible follows this tool, which gates both weight saving
                // and the paging buttons.
                sortingMarkTool.IsVisibleChanged += markTool_IsVisibleChanged;
                gridMarkTool.Children.Clear();
                gridMarkTool.UpdateLayout();
                gridMarkTool.Children.Add(sortingMarkTool);
            }
        }
        /// <summary>
        /// The XAML template binds the row's item to Tag, so the button opens the mark tool for
        /// that row's item.
        /// </summary>
        private void btnOperation_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.Tag!=null)
            {
                if (button.Tag is CommodityInfo commodity)
                {
                    ShowMarkTool(commodity);
                }
            }
        }

        /// <summary>
        /// Wired to MouseDown in the template. With click mode refClickModeList[0] it needs a
        /// double click (ClickCount 2); with refClickModeList[1] or no mode set, one press saves.
        /// It saves the last displayed ComWeight, not a fresh reading.
        /// </summary>
        private void gridCommodityInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var weightModeInfo = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
            if (weightModeInfo.IsMode1)
            {
                if ((weightModeInfo.SelectedClickMode == PrinterSettingViewModel.refClickModeList[0] && e.ClickCount == 2) || weightModeInfo.SelectedClickMode == PrinterSettingViewModel.refClickModeList[1] || weightModeInfo.SelectedClickMode == null)
                {
                    if (sender is Grid grid && grid.Tag != null)
                    {
                        if (grid.Tag is CommodityDetail commodity)
                        {
                            // Items whose sort_status already equals GeneralYesNo.Yes, formatted as
                            // a number string, are skipped so their weight is not overwritten.
                            if (commodity.sort_status == ((int)GeneralYesNo.Yes).ToString("d"))
                            {
                                return;
                            }
                            if (this.DataContext is LackDetailViewModel customerSortingVM)
                            {
                                customerSortingVM.SaveCommodityWeight(commodity, customerSortingVM.ComWeight);
                            }
                        }
                    }
                }
            }
        }

        private void txtCommodityName_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        private void txtCommodityName_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Reloads the list on every text change, so each keystroke starts a new load.
        /// </summary>
        private void txtCommodityName_TextChanged(object sender, TextChangedEventArgs e)
        {
            (this.DataContext as LackDetailViewModel).GetCommodityListAsyn();
        }
        private void PageBtnPre_Click(object sender, RoutedEventArgs e)
        {
            // Each page press moves the scroll position by a fixed 200 units up or down.
            scrollCommoditys.ScrollToVerticalOffset(scrollCommoditys.VerticalOffset - 200);
        }

        private void PageBtnNext_Click(object sender, RoutedEventArgs e)
        {
            scrollCommoditys.ScrollToVerticalOffset(scrollCommoditys.VerticalOffset + 200);

        }
        /// <summary>
        /// Runs after each layout pass of the list. The page buttons show only while the scroll
        /// viewer shows its bar and no mark tool covers the list.
        /// </summary>
        private void LbCustomers_LayoutUpdated(object sender, EventArgs e)//滑动条是否显示
        {
            if (scrollCommoditys.ComputedVerticalScrollBarVisibility == Visibility.Visible && markToolIsVisible==false)
            {
                pageButtons.Visibility = Visibility.Visible;
            }
            else
            {
                pageButtons.Visibility = Visibility.Collapsed;
            }
        }

        private void BtnChooseBasket_Click(object sender, RoutedEventArgs e)
        {
            ShowBasketChoose();
        }
        /// <summary>
        /// The chooser refreshes the basket label when its selection ends; clearing the host first
        /// drops any earlier chooser or table unit chooser.
        /// </summary>
        private void ShowBasketChoose()
        {
            gridBasketChoose.Children.Clear();
            gridBasketChoose.UpdateLayout();
            BasketChoose basketChoose = new BasketChoose();
            basketChoose.SelectFinished += delegate
            {
                updateSelectedBasket();
            };
            gridBasketChoose.Children.Add(basketChoose);
            basketChoose.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the total basket tare when any basket has a positive Count, summing weight times
        /// Count over the list. Example: weights 0.5 ×2 and 1.2 ×1 give 筐重：2.2; with no counted
        /// basket the label falls back to its placeholder.
        /// </summary>
        private void updateSelectedBasket()
        {
            DispatcherUtils.BeginInvoke(() => {
                var basket = GlobalContext.BasketList.FirstOrDefault(t => t.Count > 0);
                if (basket != null)
                {
                    lblBasketName.Text = "筐重：" + Convert.ToString(GlobalContext.BasketList.Sum(p => p.weight.ToDecimal() * p.Count));
                }
                else
                {
                    lblBasketName.Text = "选择称重筐";
                }
            });
        }

        /// <summary>
        /// Opens the filter overlay; choosing a filter reloads the list through
        /// ctrlFilter_SelectFinished.
        /// </summary>
        private void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            ctrlFilter.Visibility = Visibility.Visible;
            ctrlFilter.lines.Visibility = Visibility.Visible;
        }

        private void ctrlFilter_SelectFinished()
        {
            (this.DataContext as LackDetailViewModel).GetCommodityListAsyn();
        }

        /// <summary>
        /// The clear-tare button is only visible for 二代秤, so this always goes to OnePlusOneScale.
        /// </summary>
        private void btnClearTare_Click(object sender, RoutedEventArgs e)
        {
            OnePlusOneScale.GetInstance().ClearTare();
        }

        /// <summary>
        /// Sends tare by scale type: 二代秤 through OnePlusOneScale, 越秀 as a fixed serial frame, 首恒
        /// through SeTAQBoard.ZeroClear. Any other type sends nothing.
        /// </summary>
        private void btnTare_Click(object sender, RoutedEventArgs e)
        {
            if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "二代秤")
            { 
                OnePlusOneScale.GetInstance().Tare();
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀")
            {
                MainWindow.serialPortUtil.WriteData(new byte[] { 0xAB, 0, 0, 0, 0, 0x80, 0x04, 0, 0, 0, 0, 0, 0x2F });
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒")
                SeTAQBoard.Instance().ZeroClear();
        }

        /// <summary>
        /// Zero uses the same routing; for 首恒 it makes the same ZeroClear call as tare, while 越秀
        /// uses a different frame.
        /// </summary>
        private void btnZero_Click(object sender, RoutedEventArgs e)
        {
            if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "二代秤")
                OnePlusOneScale.GetInstance().Zero();
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀")
            {
                MainWindow.serialPortUtil.WriteData(new byte[] { 0xAB, 0, 0, 0, 0, 0x80, 0x07, 0, 0, 0, 0, 0, 0x32 });
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒")
            {
                SeTAQBoard.Instance().ZeroClear();
            }
        }

        /// <summary>
        /// Shares gridBasketChoose with the basket chooser, so opening one replaces the other.
        /// </summary>
        private void AiButton_Click_2(object sender, RoutedEventArgs e)
        {
            gridBasketChoose.Children.Clear();
            gridBasketChoose.UpdateLayout();
            TableWeightUnitChoose tableChoose = new TableWeightUnitChoose();
            gridBasketChoose.Children.Add(tableChoose);
            tableChoose.Visibility = Visibility.Visible;
        }
    }
}
