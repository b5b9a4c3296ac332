/*
 * Records weights against the order lines shown in the list box, whose data comes from
 * SortingDetailViewModel. Weights arrive through balance readings pushed by ReportManager, scanned
 * barcodes that carry either a weight or an order line code, and clicks on a list line that save
 * the view model's current ComWeight. The scanner and MQTT handlers are attached when the control
 * becomes visible and detached when it hides, and auto sorting is started and stopped on the same
 * changes. Pop-up tools (mark editor, basket, sort, header and unit choosers) are built fresh in
 * overlay grids, and their completion callbacks reload or refresh the view model.
 */
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.UIResources.UIHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZensaLix.BusinessCommon;
using ZensaLix.BusinessFramework;
using ZensaLix.Models;
using ZensaLix.Models.Enums;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.JsonModels;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.LocalModels;
using ZensaLix.Models.LocalModels.Sorting;
using ZensaLix.Models.LocalModels.Transfer;
using ZensaLix.UIResources.Controls;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using WinSorting.WPF.Controls;
using WinSorting.WPF.ViewModels;
using UserControl = System.Windows.Controls.UserControl;
using WinSorting.WPF.Utils;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// SortingDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class SortingDetailView : UserControl
    {
        /// <summary>
        /// Raised by btnReturn_Click after the view has hidden itself, with null for both sender
        /// and arguments.
        /// </summary>
        public event EventHandler ViewClosed;
        /// <summary>
        /// Mirrors the visibility of the current SortingMarkTool; while true, stable balance
        /// readings are ignored, so nothing is saved behind an open mark editor.
        /// </summary>
        private bool markToolIsVisible;
        /// <summary>
        /// Debounces typing in the customer box: each text change restarts it, and its first tick
        /// reloads the list and stops it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// The ReportManager listeners are added once per instance here, not on visibility changes,
        /// which is why the balance and list-loaded handlers check Visibility themselves. The timer
        /// starts disabled and only text changes start it.
        /// </summary>
        public SortingDetailView()
        {
            InitializeComponent();
            InitPage();

            IsVisibleChanged += SortingDetailView_IsVisibleChanged;
            ReportManager.Instance.AddListener<BalanceInputArgs>(handelBalanceInput);
            ReportManager.Instance.AddListener<CommoditySortingCompletedArgs>(handelCommoditySortingCompleted);
            ReportManager.Instance.AddListener<CommodityListLoadedArgs>(handelCommodityListLoaded);
            timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500), IsEnabled = false };
            timer.Tick += Timer_Tick;
        }

        private void MqttHelper_mqttReceived(object sender, MqttMsg e)
        {
            // The update goes through DispatcherUtils.Invoke so the bound list items are changed
            // on the UI dispatcher; lines whose order_commodity_id is in the message are flagged
            // MqttSorted, which btnOperation_Click then uses to block editing them.
            DispatcherUtils.Invoke(() =>
            {
                var viewModel = DataContext as SortingDetailViewModel;
                if (e.order_commodity_ids != null)
                {
                    foreach (var item in viewModel.CommodityList.Where(p =>
                        e.order_commodity_ids.Contains(p.order_commodity_id)))
                    {
                        item.MqttSorted = true;
                    }
                }
            });
        }

        /// <summary>
        /// Fires 500 ms after the last keystroke and reloads with the current CustomerName, which
        /// the box updates on every change; stopping the timer keeps it to one reload per pause, so
        /// typing four characters quickly gives a single reload.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            var viewModel = DataContext as SortingDetailViewModel;
            Console.WriteLine("customerName:" + viewModel.CustomerName);
            Console.WriteLine("text:" + txtCustomerName.Text);
            viewModel.GetCommodityListAsyn();
            timer.Stop();
        }

        private void SortingDetailView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Subscriptions follow visibility, so a hidden view does not react to scans or MQTT
            // messages; the weight title is reset and the basket label and ticket-printing switch
            // are refreshed on every show.
            if (Convert.ToBoolean(e.NewValue))
            {
                BarCodeScanner.globalCodeScanner.BarCodeInput += GlobalCodeScanner_BarCodeInput;
                if (!(DataContext is SortingDetailViewModel viewmodel))
                    return;
                //开启/关闭自动分拣
                RunAutoSortingRunner(true);
                viewmodel.ComWeightTitle = "None";
                updateSelectedBasket();
                viewmodel.DisablePrinterTicket = ContextService.GlobalContext.PrinterSeting.DisablePrinterTicket;
                MqttHelper.mqttReceived += MqttHelper_mqttReceived;
            }
            else
            {
                // The MQTT handlers are cleared before the DataContext check, so this step runs
                // even when no view model is set.
                MqttHelper.ClearAllDelegatesOfTheEventHandler();
                if (!(DataContext is SortingDetailViewModel viewmodel))
                    return;
                //开启/关闭自动分拣
                RunAutoSortingRunner(false);
                BarCodeScanner.globalCodeScanner.BarCodeInput -= GlobalCodeScanner_BarCodeInput;
            }

        }

        private void GlobalCodeScanner_BarCodeInput(object sender, BarCodeEventArgs e)
        {
            // While the customer search box has focus, a scan is taken as search text and replaces
            // its contents; TextChanged then restarts the debounce timer.
            if (txtCustomerName.IsFocused)
            {
                txtCustomerName.Clear();
                txtCustomerName.Text = e.BarCode;
            }
            else
            {
                //处理分拣条码
                if (e.BarCode.Length > 12)
                {
                    var commodity = lbCustomers.SelectedItem as CommodityDetail;
                    if (commodity == null)
                        return;
                    // A line already marked sorted is not overwritten by a label scan.
                    if (commodity.sort_status == GeneralYesNo.Yes.ToString("d"))
                    {
                        return;
                    }

                    // Lengths 13 to 20 cannot hold both fields, so they are dropped before
                    // Substring would run past the end.
                    if (e.BarCode.Length < 21)
                        return;

                    // Casting to decimal before dividing keeps the hundredths; integer division
                    // would turn 1250 into 12 instead of 12.5.
                    var weight = (decimal)e.BarCode.Substring(15, 6).ToInt() / 100;
                    if (weight == 0)
                        return;

                    // The id is compared as the int's string, so leading zeros are dropped:
                    // "00042" matches commodity_id "42" but not "00042"; a zero id is rejected.
                    var cmCode = e.BarCode.Substring(10, 5).ToInt();
                    if (cmCode == 0 || commodity.commodity_id != cmCode.ToString())
                    {
                        return;
                    }


                    var viewModel = DataContext as SortingDetailViewModel;
                    if (viewModel == null)
                        return;

                    // The label weight is passed formatted to two decimals, with false as the last
                    // argument as in the list-click path, while both order-code paths pass true.
                    viewModel.SaveCommodityWeight(commodity, weight.ToString("f2"), false);
                }
                else if (e.BarCode.Length == 12)
                {
                    var viewModel = DataContext as SortingDetailViewModel;
                    viewModel.Barcode = e.BarCode;
                    var find = viewModel.CommodityList.FirstOrDefault(p => p.order_commodity_code == viewModel.Barcode);
                    if (find != null)
                    {
                        find.IsSelected = true;
                        // Cleared on a local hit; the weight saved is the live ComWeight from the
                        // scale, not one from the code.
                        viewModel.Barcode = "";
                        viewModel.SaveCommodityWeight(find, viewModel.ComWeight, true);
                    }
                    else
                    {

                        //URL取商品列表
                        GetCommodityListAndSelectedItem();
                    }

                }
            }
        }

        //开启/关闭自动分拣
        private void RunAutoSortingRunner(bool startOrStop)
        {
            // Does nothing unless auto sorting is enabled globally. The runner's IsRunning and the
            // view model's AutoSortingRunning flag are set together so Button_Click toggles from
            // the same state; stopping also resets the runner.
            if (!ContextService.GlobalContext.EnableAutoSorting)
                return;
            if (!(DataContext is SortingDetailViewModel viewmodel)) return;
            viewmodel.AutoSortingRunner.IsRunning = startOrStop;
            viewmodel.AutoSortingRunning = startOrStop;
            if (!startOrStop)
                viewmodel.AutoSortingRunner.Reset();
        }

        public void GetCommodityListAndSelectedItem()
        {
            // The lookup runs on a BackgroundWorker while the loading overlay shows; started from
            // the UI thread, its RunWorkerCompleted runs back on that thread, so the completion
            // code can set bound properties and show message boxes.
            var bgWorker = new BackgroundWorker();

            var vm = DataContext as SortingDetailViewModel;
            var errMsg = "未找到商品";
            vm.ShowLoading = true;
            bgWorker.DoWork += (s, e) =>
            {
                vm.GetCommodityListByBarcode(vm.Barcode);
            };
            bgWorker.RunWorkerCompleted += (s, e) =>
            {
                vm.ShowLoading = false;
                // The code is read before Barcode is cleared because it is still needed to pick
                // the matching line out of the reloaded list.
                var barcode = vm.Barcode;
                vm.Barcode = "";
                // A failed lookup, an empty list and a list without the scanned code all end in
                // the same not-found message.
                if (e.Error != null)
                {
                    MsgBoxService.ShowMsg(errMsg, "", ShowModes.OK);
                }
                else
                {
                    if (!vm.CommodityList.Any())
                    {
                        MsgBoxService.ShowMsg(errMsg, "", ShowModes.OK);
                    }
                    else
                    {
                        //重绑定属性
                        vm.CommodityName = vm.CommodityList.FirstOrDefault().commodity_name;
                        var detail = vm.CommodityList.FirstOrDefault(p => p.order_commodity_code == barcode);
                        if (detail == null)
                        {
                            MsgBoxService.ShowMsg(errMsg, "", ShowModes.OK);
                        }
                        else
                        {
                            // The match is selected and saved with the live ComWeight, the same as
                            // a local hit in GlobalCodeScanner_BarCodeInput.
                            detail.IsSelected = true;
                            vm.SaveCommodityWeight(detail, vm.ComWeight, true);
                        }
                    }
                }
            };

            bgWorker.RunWorkerAsync();
        }
        private void InitPage()
        {
            // In weight mode 1 the weight panel is shown; the tare and zero buttons appear only
            // for the three scale type strings compared here, and two of those also hide the
            // manual tare button, whose handler only calls OnePlusOneScale. The config is fetched
            // again for each comparison.
            if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().IsMode1)
            {
                txtWeightNumber.Visibility = Visibility.Visible;
                if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "二代秤"
                 || BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀" || BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒")
                {
                    spBtn.Visibility = Visibility.Visible;

                    if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀" || BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒")
                    {
                        btnClearTare.Visibility = Visibility.Collapsed;
                    }

                }
                else
                {
                    spBtn.Visibility = Visibility.Collapsed;
                }

            }
            else
            {
                txtWeightNumber.Visibility = Visibility.Collapsed;
            }

            // Sets the basket label at construction; it is refreshed again on each show and after
            // a basket choice.
            updateSelectedBasket();
        }


        private void handelBalanceInput(BalanceInputArgs info)
        {
            // This listener stays registered from the constructor, so readings that arrive while
            // the view is not visible are dropped here.
            if (Visibility != Visibility.Visible)
                return;
            switch (info.Type)
            {
                // Stable readings are saved directly only in weight mode 0 and only while no mark
                // editor is open; in other modes they do nothing here.
                case BalanceInputArgs.BalanceInputType.MockKeyboard:
                    if (markToolIsVisible)
                        return;

                    var weightModeConfig = BusinessFactory.GetInstance().GetAppConfigService()
                         .GetWeightModeSettingInfo();
                    if (!weightModeConfig.IsMode0)
                        return;

                    if (!(DataContext is SortingDetailViewModel viewModel))
                        return;
                    viewModel.SaveCurrentCommodityWeight(info.Weight);


                    break;
                // Unstable readings matter only in mode 1: they feed the auto-sorting runner and
                // set the shown title and ComWeight, which clicks and order-code scans later save.
                // A reading of 1.25 with unit kg shows "1.25 kg". The work is posted to the
                // dispatcher with BeginInvoke.
                case BalanceInputArgs.BalanceInputType.Com:
                    var cc = BusinessFactory.GetInstance().GetAppConfigService()
                        .GetWeightModeSettingInfo();
                    if (cc.IsMode1)
                    {
                        DispatcherUtils.BeginInvoke(() =>
                        {

                            var viewModel = DataContext as SortingDetailViewModel;
                            if (viewModel == null)
                                return;
                            viewModel.AutoSortingRunner.WeightChanged(info.Weight.ToDecimal());
                            viewModel.ComWeightTitle = info.Weight + " " + info.ShowUnit;
                            viewModel.ComWeight = info.Weight;
                        });
                    }

                    break;
            }

        }



        private void handelCommoditySortingCompleted(CommoditySortingCompletedArgs info)
        {
            // Only single-commodity completions move the selection on to the next unsorted line;
            // other sorting modes leave it in place.
            if (info.Mode != CommoditySortingCompletedArgs.SortingMode.Commodity)
                return;
            DispatcherUtils.BeginInvoke(() =>
            {
                SwtichNextUnSortingCommodity();
            });

        }

        private void handelCommodityListLoaded(CommodityListLoadedArgs args)
        {
            // After a list load while visible, the first line is selected and focused on the
            // dispatcher.
            if (Visibility != Visibility.Visible)
                return;
            DispatcherUtils.BeginInvoke(() =>
            {
                SwtichFirstCommodity();
            });

        }

        private void SwtichNextUnSortingCommodity()
        {
            var viewModel = DataContext as SortingDetailViewModel;
            var commodityDetail = viewModel.GetNextUnSortingCommodity();
            if (commodityDetail == null)
                return;
            lbCustomers.SelectedItem = commodityDetail;

            // An off-screen item may have no generated container yet, so ContainerFromItem can
            // return null; scrolling it into view and asking again yields one to focus. If it is
            // still null, the selection is set but focus stays where it was.
            var item = lbCustomers.ItemContainerGenerator.ContainerFromItem(lbCustomers.SelectedItem);
            if (item == null)
            {
                lbCustomers.ScrollIntoView(commodityDetail);
                item = lbCustomers.ItemContainerGenerator.ContainerFromItem(lbCustomers.SelectedItem);
            }

            var listBoxItem = item as ListBoxItem;
            if (listBoxItem == null)
                return;

            listBoxItem.Focus();
        }

        private void SwtichFirstCommodity()
        {
            var viewModel = DataContext as SortingDetailViewModel;
            var commodityDetail = viewModel.GetFirstCommodity();
            if (commodityDetail == null)
                return;
            lbCustomers.SelectedItem = commodityDetail;
            // UpdateLayout makes the ListBox generate the container for the new selection before
            // it is looked up for focusing.
            lbCustomers.UpdateLayout();
            (lbCustomers.ItemContainerGenerator.ContainerFromItem(lbCustomers.SelectedItem) as ListBoxItem)?.Focus();
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Leaving drops the MQTT handlers and zeroes every basket count in the global context,
            // so the basket weight starts empty next time; hiding then fires IsVisibleChanged,
            // which detaches the scanner and stops auto sorting.
            MqttHelper.ClearAllDelegatesOfTheEventHandler();
            //清除当前选中的筐
            foreach (var item in ContextService.GlobalContext.BasketList)
            {
                item.Count = 0;
            }

            this.Visibility = Visibility.Collapsed;
            ViewClosed?.Invoke(null, null);

            //关闭子页面之后，要显示主页面
            if (ScanSortingView.IsShown)
            {
                Index.ShowMainView(Index.WinMainPoint.scanSortingView, false);
            }
        }

        //一键分拣
        private void btnOneKeySort_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as SortingDetailViewModel;
            vm.CheckOneKeySortAsyn();
        }

        private void markTool_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Kept in markToolIsVisible so handelBalanceInput can tell whether a mark editor is
            // open; ShowMarkTool hooks this on each tool it creates.
            var markTool = sender as SortingMarkTool;
            if (markTool == null)
                return;
            markToolIsVisible = markTool.IsVisible;
        }

        private void ShowMarkTool(CommodityInfo commodity)
        {
            commodity.IsSelected = true;
            var sortOperate = DataContext as ISorttingOperate;
            if (sortOperate == null)
                return;
            // Only one mark editor lives in the overlay at a time, because the grid is emptied
            // before a new one is built.
            gridMarkTool.Children.Clear();
            //强制刷新Grid,否则界面不会单例
            gridMarkTool.UpdateLayout();
            var vm = new SortingMarkViewModel(commodity, sortOperate, CommoditySortingCompletedArgs.SortingMode.Commodity);
            // HasPre and HasNext come from the line's index: index 0 of 5 lines gives HasPre false
            // and HasNext true, index 4 gives HasPre true and HasNext false.
            vm.HasPre = sortOperate.CommodityList.IndexOf((CommodityDetail)commodity) > 0;
            vm.HasNext = sortOperate.CommodityList.IndexOf((CommodityDetail)commodity) < sortOperate.CommodityList.Count - 1;
            vm.CommodityList = sortOperate.CommodityList;
            vm.ViewClosed = () =>
            {
                var sortVm = DataContext as SortingDetailViewModel;
                //重新分拣时，不重新获取产品列表，只刷新分拣计数
                sortVm.GetCommodityGroupListAsyn(null);
            };

            var markTool = new SortingMarkTool
            {
                SwitchCommodity = preOrNext =>
                {
                    // Moving to a neighbour calls ShowMarkTool again, which replaces this tool and
                    // marks the neighbour selected; the index is taken from the list at click
                    // time.
                    if (preOrNext == "pre")
                    {
                        var preCommodity = sortOperate.CommodityList[sortOperate.CommodityList.IndexOf((CommodityDetail)commodity) - 1];
                        ShowMarkTool(preCommodity);
                    }
                    else if (preOrNext == "next")
                    {
                        var nextCommodity = sortOperate.CommodityList[sortOperate.CommodityList.IndexOf((CommodityDetail)commodity) + 1];
                        ShowMarkTool(nextCommodity);
                    }
                }
            };
            markTool.DataContext = vm;
            markTool.rdoSingleSort.IsChecked = true;
            markTool.Visibility = Visibility.Visible;
            markTool.IsVisibleChanged += markTool_IsVisibleChanged;
            gridMarkTool.Children.Add(markTool);
        }

        private void btnOperation_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null || btn.Tag == null)
                return;

            // The edit button carries its line in Tag; lines flagged by MQTT are not opened for
            // editing.
            var commodity = btn.Tag as CommodityInfo;
            if (commodity == null)
                return;

            //如果商品已经成功分拣，那么不允许编辑商品分拣
            if (commodity.MqttSorted)
            {
                return;
            }

            ShowMarkTool(commodity);
        }

        private void gridCommodityInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var weightModeSettingInfo = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
            if (weightModeSettingInfo.IsMode1)
            {
                // Only weight mode 1 saves on click. The configured click mode picks the gesture:
                // the first entry of refClickModeList needs a double click (ClickCount 2), while
                // the second entry or an unset mode saves on a single click. The live ComWeight is
                // saved unless the line is already sorted.
                if ((weightModeSettingInfo.SelectedClickMode == PrinterSettingViewModel.refClickModeList[0]
                    && e.ClickCount == 2)
                    || (weightModeSettingInfo.SelectedClickMode == PrinterSettingViewModel.refClickModeList[1]) || weightModeSettingInfo.SelectedClickMode == null)
                {
                    var panel = sender as Grid;
                    if (panel == null || panel.Tag == null)
                        return;

                    var commodity = panel.Tag as CommodityDetail;
                    if (commodity == null)
                        return;

                    if (commodity.sort_status == GeneralYesNo.Yes.ToString("d"))
                    {
                        return;
                    }

                    var vm = DataContext as SortingDetailViewModel;
                    if (vm == null)
                        return;

                    vm.SaveCommodityWeight(commodity, vm.ComWeight, false);
                }
            }
        }

        /// <summary>
        /// 筛选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            // Only reveals the unit list; the filter is applied when a unit is picked.
            gdUnits.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 选中的单位
        /// </summary>
        private static string _selectedUnit = "";

        private void AiRadioButton_Click(object sender, RoutedEventArgs e)
        {
            var rd = sender as RadioButton;
            if (rd == null)
                return;
            // The Tag is the CommodityUnit; its bare Unit (null for 全部) is the unit filter. The
            // value goes into the static field, shared by every instance of this view, and then
            // into the view model before the reload.
            _selectedUnit = (rd.Tag as CommodityUnit)?.Unit;
            var vm = DataContext as SortingDetailViewModel;
            vm.Unit = _selectedUnit;
            vm.GetCommodityListAsyn();
        }


        private void txtCustomerName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reloads at once without waiting for the debounce timer.
                var vm = DataContext as SortingDetailViewModel;
                vm.GetCommodityListAsyn();
            }
        }

        private void txtCustomerName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop then Start restarts the 500 ms interval, so the reload waits until typing
            // pauses.
            this.timer.Stop();
            this.timer.Start();
        }

        private void PageBtnPre_Click(object sender, RoutedEventArgs e)
        {
            var scrollViewer = lbCustomers.GetChildObjects<ScrollViewer>().First();
            // Pages by a fixed 200 units of vertical offset in the list's ScrollViewer.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 200);
        }

        private void PageBtnNext_Click(object sender, RoutedEventArgs e)
        {
            var scrollViewer = lbCustomers.GetChildObjects<ScrollViewer>().First();
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 200);
        }

        private void LbCustomers_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs on every layout pass, so the paging buttons are shown exactly while the list's
            // vertical scroll bar is visible.
            var scrollViewer = lbCustomers.GetChildObjects<ScrollViewer>().FirstOrDefault();
            if (scrollViewer == null)
                return;
            // 检查Visibility属性，如果显示，则执行代码
            if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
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

        private void ShowBasketChoose()
        {
            // A new BasketChoose is created each time, and its SelectFinished refreshes the basket
            // label.
            gridBasketChoose.Children.Clear();
            //强制刷新Grid,否则界面不会单例
            gridBasketChoose.UpdateLayout();
            var ctrlBasket = new Controls.BasketChoose();
            ctrlBasket.SelectFinished += () => { updateSelectedBasket(); };
            gridBasketChoose.Children.Add(ctrlBasket);
            ctrlBasket.Visibility = Visibility.Visible;
        }

        private void updateSelectedBasket()
        {
            DispatcherUtils.BeginInvoke(() =>
            {
                // The label shows the total weight of the chosen baskets, each weight times its
                // Count summed over all baskets: baskets of 0.5 with Count 2 and 1.2 with Count 1
                // give 2.2. With no basket counted, the label returns to the choose prompt.
                var selectedBasket =
               ContextService.GlobalContext.BasketList.FirstOrDefault(t => t.Count > 0);
                if (selectedBasket != null)
                {
                    var sum = ContextService.GlobalContext.BasketList.Sum(p => p.weight.ToDecimal() * p.Count);
                    this.lblBasketName.Text = "筐重：" + sum.ToString();
                }
                else
                {
                    this.lblBasketName.Text = "选择称重筐";
                }
            });
        }

        private void CtrlBasketChoose_SelectFinished()
        {
            updateSelectedBasket();
        }

        /// <summary>
        /// 一键打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Stops before any work when the print service is switched off in the printer
            // settings.
            if (!ContextService.GlobalContext.PrinterSeting.IsPrinterOpened)
            {
                MsgBoxService.ShowMsg("打印服务已关闭，请在打印机设置开启打印服务", "提示", ShowModes.OK);
                return;
            }

            var vm = DataContext as SortingDetailViewModel;
            try
            {
                vm.ShowLoading = true;
                List<string> result = new List<string>();
                var bgWorker = new BackgroundWorker();
                bgWorker.DoWork += (s, eArgs) =>
                {
                    // The label data is gathered on a BackgroundWorker; RunWorkerCompleted returns
                    // to the UI thread for the prompt and the print call.
                    result = vm.GetOneKeyPrintData();
                };
                bgWorker.RunWorkerCompleted += (s, eArgs) =>
                {
                    // 隐藏进度条
                    vm.ShowLoading = false;
                    if (eArgs.Error != null)
                    {
                        MsgBoxService.ShowMsg(eArgs.Error.Message, "", ShowModes.OK);
                        return;
                    }
                    // 检查是否有单据需要打印
                    if (result == null || result.Count == 0)
                    {
                        MsgBoxService.ShowMsg("没有要打印的商品", "", ShowModes.OK);
                        return;
                    }

                    // The user confirms the label count first (3 labels gives a prompt for 3); the
                    // labels are then sent as one comma-joined string together with the view
                    // model's SortBy.
                    if (MsgBoxService.ShowMsg(string.Format("总共有 {0} 个标签需要打印，是否确定打印？", result.Count),
                             MsgButton.OkCancel, "提示", ShowModes.OK) != MsgResult.OK)
                    {
                        return;
                    }

                    PrintService.Print(string.Join(",", result), false, vm.SortBy, null, null);
                };
                bgWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MsgBoxService.ShowMsg(ex.Message, "", ShowModes.OK);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggles from the view model's flag; with auto sorting disabled globally,
            // RunAutoSortingRunner does nothing, so neither does this button.
            var viewModel = DataContext as SortingDetailViewModel;
            RunAutoSortingRunner(!viewModel.AutoSortingRunning);
        }

        private void ShowMask(bool showMask)
        {
            // 遍历每个项
            for (int i = 0; i < lbCustomers.Items.Count; i++)
            {
                // 获取每个项的容器
                ListBoxItem Item = lbCustomers.ItemContainerGenerator.ContainerFromItem(lbCustomers.Items[i]) as ListBoxItem;

                // 找到每个项的遮罩
                var itemMask = Item.Template.FindName("itemMask", Item as FrameworkElement) as Border;

                // 检查遮罩是否找到并设置可见性
                if (itemMask != null)
                {
                    itemMask.Visibility = showMask ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        private void itemMask_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the press from reaching the line under the mask.
            e.Handled = true;
        }

        private void ContentControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Handled here so a click on the commodity name area goes no further.
            e.Handled = true;
        }

        //手动去皮
        private void btnClearTare_Click(object sender, RoutedEventArgs e)
        {
            // Manual tare always goes to OnePlusOneScale, whatever scale type is set; InitPage
            // hides this button for two of the types.
            OnePlusOneScale.GetInstance().ClearTare();
        }

        //去皮
        private void btnTare_Click(object sender, RoutedEventArgs e)
        {
            //首先判断是什么秤
            if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "二代秤")
            {
                // Tare is routed by the configured scale type string; a type matching none of the
                // branches does nothing.
                OnePlusOneScale.GetInstance().Tare();
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀")
            {
                // This scale type is driven by writing a fixed 13-byte command frame to the main
                // window's serial port.
                var cmd = new byte[]
                        {
                                0xAB, 0x00, 0x00, 0x00, 0x00, 0x80, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x2F
                        };
                MainWindow.serialPortUtil.WriteData(cmd);
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒")
            {
                // This type uses the same ZeroClear call for both tare and zero.
                SeTAQBoard.Instance().ZeroClear();
            }
        }

        //校零
        private void btnZero_Click(object sender, RoutedEventArgs e)
        {
            //首先判断是什么秤
            if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "二代秤")
            {
                // Zero follows the same scale-type branches as btnTare_Click.
                OnePlusOneScale.GetInstance().Zero();
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀")
            {
                // Another fixed 13-byte frame, written to the serial port the same way as the tare
                // command.
                var cmd = new byte[]
                        {
                                0xAB, 0x00, 0x00, 0x00, 0x00, 0x80, 0x07, 0x00, 0x00, 0x00, 0x00, 0x00, 0x32
                        };
                MainWindow.serialPortUtil.WriteData(cmd);
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒")
            {
                SeTAQBoard.Instance().ZeroClear();
            }

        }
        private void TableHeaderChoose_SelectFinished()
        {
            var vm = DataContext as SortingDetailViewModel;
            if (vm == null)
                return;
            // After header settings change, remarks and tags are recomputed on the loaded list
            // instead of reloading it.
            vm.SetCommodityRemarkAndTag(vm.CommodityList);

        }

        private void AiButton_Click_1(object sender, RoutedEventArgs e)
        {
            // gridBasketChoose is shared with the basket, header and unit choosers, so opening one
            // removes any other left in it.
            gridBasketChoose.Children.Clear();
            //强制刷新Grid,否则界面不会单例
            gridBasketChoose.UpdateLayout();
            var ctrlBasket = new Controls.TableOrderChoose();
            ctrlBasket.Module = ModuleNames.ProductSorting;
            ctrlBasket.SelectFinished += TableOrderChoose_SelectFinished;
            gridBasketChoose.Children.Add(ctrlBasket);
            ctrlBasket.Visibility = Visibility.Visible;
        }
        private void TableOrderChoose_SelectFinished(string columnName)
        {
            var vm = DataContext as SortingDetailViewModel;
            if (vm == null)
                return;
            // A null column becomes an empty SortBy before the list reloads.
            vm.SortBy = columnName ?? "";
            vm.GetCommodityListAsyn();
        }

        private void AiButton_Click_2(object sender, RoutedEventArgs e)
        {
            gridBasketChoose.Children.Clear();
            //强制刷新Grid,否则界面不会单例
            gridBasketChoose.UpdateLayout();
            // The unit chooser gets no completion callback, so nothing on this view reloads when
            // it closes.
            var ctrlBasket = new Controls.TableWeightUnitChoose();
            gridBasketChoose.Children.Add(ctrlBasket);
            ctrlBasket.Visibility = Visibility.Visible;
        }

        private void Bd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking a user order entry refreshes the view model for that entry, but only when
            // it has a ParentViewModel.
            if (!(sender is Border border))
                return;
            if (!(border.Tag is UserOrderCommodity commodity))
                return;
            var vm = DataContext as SortingDetailViewModel;
            if (vm == null)
                return;
            if (vm.ParentViewModel == null)
            {
                return;
            }
            vm.Refresh(commodity);
        }

        private void btnMfgDateOptioins_Click(object sender, RoutedEventArgs e)
        {
            SortingDetailViewModel vm = DataContext as SortingDetailViewModel;
            if (vm == null) return;
            //初始化可选择的预设生产日期选项标题及对应日期
            ContextService.GlobalContext.MfgDateOptions = new ObservableCollection<string>(vm.MfgDateOptions);

            // These global flags open the shared production-date options page with the title set
            // below.
            ContextService.GlobalContext.ShowMfgDate = true;

            ContextService.GlobalContext.IsMfgOptionsSetting = true;

            ContextService.GlobalContext.MfgOptionsSettingTitle = "预设生产日期";//设置 标题：生产日期选项

            // Index calls this on completion: when isClosed is true, the option list is restored
            // from the view model and false is returned; otherwise the result of
            // SetPresetProductMfgDate is returned.
            Index.mfgDateComplete = (bool isClosed) =>
            {
                if (isClosed)
                {
                    //子页未做修改时，重置
                    ContextService.GlobalContext.MfgDateOptions = new ObservableCollection<string>(vm.MfgDateOptions);
                    return false;
                }
                else
                    return vm.SetPresetProductMfgDate();
            };
        }

        //排序方式菜单栏
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            // Opens a fresh header chooser, whose SelectFinished goes to
            // TableHeaderChoose_SelectFinished.
            gridBasketChoose.Children.Clear();
            gridBasketChoose.UpdateLayout();
            var ctrlBasket = new Controls.TableHeaderChoose();
            ctrlBasket.SelectFinished += TableHeaderChoose_SelectFinished;
            gridBasketChoose.Children.Add(ctrlBasket);
            ctrlBasket.Visibility = Visibility.Visible;
        }

        //拣货模式选择菜单栏
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as SortingDetailViewModel;
            if (viewModel == null) return;
            // Choosing a picking mode just reloads the list; the menu item passes no value of its
            // own.
            viewModel.GetCommodityListAsyn();
        }
    }
}
