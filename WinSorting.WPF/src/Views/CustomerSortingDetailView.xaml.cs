/*
 * Code-behind for the customer sorting screen. It takes ReportManager events for scale input,
 * sorting completion and list loading, plus MQTT messages for goods sorted elsewhere, and passes
 * them to the CustomerSortingDetailViewModel held in DataContext. It also opens overlays for the
 * mark tool, basket handling and column, sort-order and unit choosers. A list-loaded event fills
 * lbCustomers, groups it by category and selects the first commodity. A free-scale weight, or a
 * click using the 1+1 scale's last weight, saves a commodity weight, and a single-mode completion
 * moves the selection to the next unsorted commodity. Shared state lives in the view model, in the
 * global basket list in ContextService, and in the markToolIsVisible flag.
 */
using ZensaLix.UIResources.UIHelper;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.BaseBusiness;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.Models;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Print;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.JsonModels.System;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.Models.LocalModels.Sorting;
using ZensaLix.Models.LocalModels.Transfer;
using ZensaLix.UIResources.Controls;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using WinSorting.WPF.Controls;
using WinSorting.WPF.Utils;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// CustomerSortingDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerSortingDetailView : UserControl
    {
        /// <summary>
        /// True while a SortingMarkTool created by ShowMarkTool is visible. handelBalanceInput
        /// reads it to ignore free-scale weights, so a weight arriving while the tool is open is
        /// not saved to the current commodity.
        /// </summary>
        private bool markToolIsVisible = false;

        public CustomerSortingDetailView()
        {
            InitializeComponent();
            // InitPage runs after InitializeComponent because it sets the visibility of named XAML
            // elements, which do not exist before then.
            InitPage();
            this.IsVisibleChanged += CustomerSortingDetailView_IsVisibleChanged;
            // The three listeners are added once, for the life of the control. The balance and
            // list-loaded handlers check Visibility themselves, so events that arrive while the
            // view is hidden are dropped there.
            ReportManager.Instance.AddListener<BalanceInputArgs>(handelBalanceInput);
            ReportManager.Instance.AddListener<CommoditySortingCompletedArgs>(handelCommoditySortingCompleted);
            ReportManager.Instance.AddListener<CommodityListLoadedArgs>(handelCommodityListLoaded);
        }

        /// <summary>
        /// Marks every listed commodity whose order_commodity_id appears in the message as
        /// MqttSorted. btnOperation_Click then refuses to open the mark tool for those items. The
        /// work runs through DispatcherUtils.Invoke so the flags change on the UI dispatcher.
        /// </summary>
        private void MqttHelper_mqttReceived(object sender, MqttMsg e)
        {
            DispatcherUtils.Invoke(() =>
            {
                var vm = this.DataContext as CustomerSortingDetailViewModel;
                // A message with no id list changes nothing.
                if (e.order_commodity_ids!=null)
                {
                    foreach (var item in vm.CommodityList.Where(p=> e.order_commodity_ids.Contains(p.order_commodity_id)))
                    {
                        item.MqttSorted = true;
                    }
                }
            });
          
        }

        private void InitPage()
        {
            // Mode 1 uses a scale whose weight is shown live in ComWeightTitle. In that mode the
            // weight panel is shown, and the tare and zero buttons appear only for the three
            // scale-type strings tested below.
            bool isMode1 = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().IsMode1;
            if (isMode1)
            {
                txtWeightNumber.Visibility = System.Windows.Visibility.Visible;
                var selectType = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType;
                if (selectType == "二代秤"|| selectType == "越秀" || selectType == "首恒")
                {
                    spBtn.Visibility = Visibility.Visible;
                    // For these two scale types, btnTare_Click and btnZero_Click already handle
                    // tare and zero, and btnClearTare_Click only drives OnePlusOneScale, so the
                    // clear-tare button is hidden for them.
                    if (selectType == "越秀" || selectType == "首恒")
                        btnClearTare.Visibility = Visibility.Collapsed;
                }
                else
                {
                    spBtn.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                txtWeightNumber.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Sets the basket label text from the global basket counts as soon as the page is
            // built.
            updateSelectedBasket();
        }

        private void CustomerSortingDetailView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Tests the Visibility property, not IsVisible, so only changes to this control's own
            // Visibility count, such as the collapse done by btnReturn_Click.
            if (this.Visibility == Visibility.Visible)
            {
                var vm = this.DataContext as CustomerSortingDetailViewModel;
                if (vm == null) return;
                // Resets the weight caption on each showing so a weight from a previous session is
                // not displayed.
                vm.ComWeightTitle = "None";
                updateSelectedBasket();
                // The basket management menu item is shown only when the global config has
                // open_scan_loading_unloading equal to "1" and frame_loading_mode equal to "0".
                // This branch never hides it again.
                if (ContextService.GlobalContext.GlobalConfig.open_scan_loading_unloading == "1" && ContextService.GlobalContext.GlobalConfig.frame_loading_mode == "0")
                {
                    btnShowBasket.Visibility = Visibility.Visible;
                }
                vm.DisablePrinterTicket = ContextService.GlobalContext.PrinterSeting.DisablePrinterTicket;
                // Subscribes on every show. The hide branch calls
                // ClearAllDelegatesOfTheEventHandler, so each showing adds this handler again
                // after a hide.
                MqttHelper.mqttReceived += MqttHelper_mqttReceived;
            }
            else
            {
                MqttHelper.ClearAllDelegatesOfTheEventHandler();
            }
        }

        #region Event Handler

        /// <summary>
        /// 处理地磅输入事件
        /// </summary>
        /// <param name="info">地磅输入事件携带的自定义参数</param>
        void handelBalanceInput(BalanceInputArgs info)
        {
            // Weights arriving while the view is hidden are dropped so they cannot be saved
            // against this customer's goods.
            if (this.Visibility != Visibility.Visible) return;
            var settingInfo = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
            switch (info.Type)
            {
                case BalanceInputArgs.BalanceInputType.MockKeyboard: // 自由秤
                    // While the mark tool is open, a free-scale weight is dropped instead of being
                    // saved against the current commodity.
                    if (markToolIsVisible) return;
                    var vm1 = this.DataContext as CustomerSortingDetailViewModel;
                    if (vm1 == null) return;
                    // Saves straight to whichever commodity the view model treats as current; no
                    // click is needed on a free scale.
                    vm1.SaveCurrentCommodityWeight(info.Weight);
                    break;
                case BalanceInputArgs.BalanceInputType.Com: //1+1秤
                    // The 1+1 scale only updates the displayed weight and ComWeight here. The
                    // value is saved later when a commodity tile is clicked (see
                    // gridCommodityInfo_MouseLeftButtonUp).
                    if (settingInfo.IsMode1)
                    {
                        DispatcherUtils.BeginInvoke(() =>
                        {
                            var vm = this.DataContext as CustomerSortingDetailViewModel;
                            if (vm == null) return;
                            // Example: a weight of 1.25 with ShowUnit "kg" shows as "1.25 kg".
                            vm.ComWeightTitle = info.Weight.ToString() + " " + info.ShowUnit;
                            vm.ComWeight = info.Weight;
                        });
                    }
                    break;
            }
        }

        private void handelCommoditySortingCompleted(CommoditySortingCompletedArgs info)
        {
            // Only single-commodity completions move the selection; completions in any other mode
            // leave it where it is.
            if (info.Mode != CommoditySortingCompletedArgs.SortingMode.Customer)
            {
                return;
            }

            DispatcherUtils.BeginInvoke(() => { SwtichNextUnSortingCommodity(); });
        }

        /// <summary>
        /// Selects the commodity that GetNextUnSortingCommodity returns and gives its list item
        /// keyboard focus. If the view model returns null, nothing changes.
        /// </summary>
        private void SwtichNextUnSortingCommodity()
        {
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;

            var willSwitchCommodity = vm.GetNextUnSortingCommodity();
            if (willSwitchCommodity == null)
            {
                return;
            }

            lbCustomers.SelectedItem = willSwitchCommodity;
            var item = lbCustomers.ItemContainerGenerator.ContainerFromItem(lbCustomers.SelectedItem);
            // The item container may not be generated yet for an item off screen. ScrollIntoView
            // brings it into view and the lookup is retried. If it is still null, the item stays
            // selected but focus does not move.
            if (item == null)
            {
                lbCustomers.ScrollIntoView(willSwitchCommodity);
                item = lbCustomers.ItemContainerGenerator.ContainerFromItem(lbCustomers.SelectedItem);
            }

            var container = item as ListBoxItem;
            if (container == null) return;

            container.Focus();
        }



        /// <summary>
        /// 处理商品加载完已毕事件
        /// </summary>
        /// <param name="args">商品加载完毕事件携带的自定义参数</param>
        void handelCommodityListLoaded(CommodityListLoadedArgs args)
        {
            if (this.Visibility != Visibility.Visible) return;

            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;

            // Rebinds the list on each load so the grouped view reflects the newly loaded
            // CommodityList.
            lbCustomers.ItemsSource = vm.CommodityList;
            var view = CollectionViewSource.GetDefaultView(lbCustomers.ItemsSource);
            // Groups the default collection view by category_name. The GroupStyle in the XAML then
            // draws a category heading above each group's tiles.
            view.GroupDescriptions.Add(new PropertyGroupDescription("category_name"));
            // Deferred with BeginInvoke so the first selection runs after the dispatcher has
            // handled the rebinding.
            DispatcherUtils.BeginInvoke(() => { SwtichFirstCommodity(); });
        }

        private void SwtichFirstCommodity()
        {
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            var firstCommodity = vm.CommodityList.FirstOrDefault();
            if (firstCommodity == null)
            {
                return;
            }
            lbCustomers.SelectedItem = firstCommodity;
            // UpdateLayout forces container generation so that ContainerFromItem can return the
            // first item's ListBoxItem.
            lbCustomers.UpdateLayout();
            var container = (ListBoxItem)lbCustomers.ItemContainerGenerator.ContainerFromItem(lbCustomers.SelectedItem);
            if (container == null) return;
            // Focus moves only when the search box is not focused, so a reload caused by typing
            // does not take the caret away from txtCommodityName.
            if (!txtCommodityName.IsFocused)
                container.Focus();
        }

        #endregion

        #region UI event handlers


        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Leaving the screen sets every global basket count to zero, so the next showing
            // starts with no baskets chosen. Collapsing the view then triggers the hide branch of
            // the visibility handler.
            foreach (var item in ContextService.GlobalContext.BasketList)
            {
                item.Count = 0;
            }
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 分拣工具可见状态改变
        /// </summary>
        private void markTool_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var markTool = sender as SortingMarkTool;
            if (markTool == null) return;
            markToolIsVisible = markTool.IsVisible;
        }

        /// <summary>
        /// 显示分拣工具
        /// </summary>
        /// <param name="commodity"></param>
        private void ShowMarkTool(CommodityInfo commodity)
        {
            // Builds a new mark tool in single-sort mode for this commodity and replaces any tool
            // already in gridMarkTool. It also passes on the current basket and the full commodity
            // list.
            commodity.IsSelected = true;
            var service = this.DataContext as ISorttingOperate;
            if (service == null) return;
            var markVM = new SortingMarkViewModel(commodity, service, CommoditySortingCompletedArgs.SortingMode.Customer);
            if (this.DataContext != null)
            {
                var vm = this.DataContext as CustomerSortingDetailViewModel;
                if (vm.CurrentBasket != null)
                {
                    markVM.CurrentBasket = vm.CurrentBasket;
                }
            }
            markVM.CommodityList = service.CommodityList;
            var markTool = new SortingMarkTool { DataContext = markVM};
            markTool.rdoSingleSort.IsChecked = true;
            markTool.Visibility = Visibility.Visible;


            // Subscribed before the tool is added, so the tool becoming visible in the tree
            // already sets markToolIsVisible.
            markTool.IsVisibleChanged += markTool_IsVisibleChanged;

            // Clearing first means only one mark tool exists at a time, including the placeholder
            // tool declared in the XAML.
            gridMarkTool.Children.Clear();
            gridMarkTool.UpdateLayout();
            gridMarkTool.Children.Add(markTool);
        }

        /// <summary>
        /// 商品操作按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOperation_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null || btn.Tag == null)
            {
                return;
            }
            var commodity = btn.Tag as CommodityInfo;
            if (commodity == null)
            {
                return;
            }

            // Goods marked as sorted elsewhere through MQTT cannot be opened for marking.
            if (commodity.MqttSorted)
            {
                return;
            }

            ShowMarkTool(commodity);
        }

        /// <summary>
        /// 点击鼠标，选择并称重
        /// </summary>
        private void gridCommodityInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var settingInfo = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
            if (settingInfo.IsMode1)
            {
                // The && binds tighter than the ||. With the first click mode, a double click is
                // needed. With the second mode, or no mode set, a single press saves the weight.
                // The XAML wires this handler to PreviewMouseDown, so the tile's Button cannot
                // swallow the press first, and ClickCount is the press count.
                if (settingInfo.SelectedClickMode == PrinterSettingViewModel.refClickModeList[0] && e.ClickCount == 2 ||
                (settingInfo.SelectedClickMode == PrinterSettingViewModel.refClickModeList[1] || settingInfo.SelectedClickMode == null))
                {
                    var grid = sender as Grid;
                    if (grid == null || grid.Tag == null) return;
                    var commodity = grid.Tag as CommodityDetail;
                    if (commodity == null) return;


                    // The weight is saved only when the tag is a CommodityDetail whose sort_status
                    // is not the numeric string of GeneralYesNo.Yes, so already-sorted goods are
                    // skipped.
                    if (commodity.sort_status == GeneralYesNo.Yes.ToString("d"))
                    {
                        return;
                    }

                    var vm = this.DataContext as CustomerSortingDetailViewModel;
                    if (vm == null) return;
                    // Saves the last weight the 1+1 scale reported in handelBalanceInput, not a
                    // fresh reading taken at click time.
                    vm.SaveCommodityWeight(commodity, vm.ComWeight);
                }
            }
        }



        #endregion

        private void txtCommodityName_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void txtCommodityName_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }


        private void PageBtnPre_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls by a fixed 200 units using the ScrollViewer from the ListBox template; WPF
            // limits the offset to the scrollable range.
            var scroll = lbCustomers.GetChildObjects<ScrollViewer>().First();
            scroll.ScrollToVerticalOffset(scroll.VerticalOffset - 200);
        }

        private void PageBtnNext_Click(object sender, RoutedEventArgs e)
        {
            var scroll = lbCustomers.GetChildObjects<ScrollViewer>().First();
            scroll.ScrollToVerticalOffset(scroll.VerticalOffset + 200);
        }

        /// <summary>
        /// Shows the previous-row and next-row buttons only while the list's ScrollViewer reports a
        /// visible vertical scrollbar, and collapses them otherwise.
        /// </summary>
        private void LbCustomers_LayoutUpdated(object sender, EventArgs e)
        {
            var scroll = lbCustomers.GetChildObjects<ScrollViewer>().FirstOrDefault();
            if (scroll == null) return;
            if (scroll.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                pageButtons.Visibility = Visibility.Visible;
                return;
            }
            pageButtons.Visibility = Visibility.Collapsed;
        }

        private void BtnChooseBasket_Click(object sender, RoutedEventArgs e)
        {
            ShowBasketChoose();
        }

        /// <summary>
        /// Replaces whatever overlay is in gridBasketChoose with a BasketChoose control. When the
        /// user finishes choosing, the basket label is refreshed from the global counts.
        /// </summary>
        private void ShowBasketChoose()
        {
            gridBasketChoose.Children.Clear();
            gridBasketChoose.UpdateLayout();
            var control = new BasketChoose();
            control.SelectFinished += () =>
            {
                updateSelectedBasket();
            };
            gridBasketChoose.Children.Add(control);
            control.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Computes the basket label on the dispatcher. If any basket has a count above zero, the
        /// label shows the total tare, the sum of weight times count. Example: baskets of 0.5 × 2
        /// and 1.2 × 1 show "筐重：2.2".
        /// </summary>
        private void updateSelectedBasket()
        {
            DispatcherUtils.BeginInvoke(() =>
            {
                if (ContextService.GlobalContext.BasketList.FirstOrDefault(t => t.Count > 0) != null)
                {
                    lblBasketName.Text = "筐重：" + ContextService.GlobalContext.BasketList.Sum(p => p.weight.ToDecimal() * p.Count);
                }
                else
                {
                    lblBasketName.Text = "选择称重筐";
                }
            });
        }

        private void btnClearTare_Click(object sender, RoutedEventArgs e)
        {
            OnePlusOneScale.GetInstance().ClearTare();
        }

        private void btnTare_Click(object sender, RoutedEventArgs e)
        {
            // The tare action depends on the scale type. The first type calls OnePlusOneScale. The
            // second writes a fixed byte frame to MainWindow's serial port. The third calls
            // SeTAQBoard's ZeroClear, the same call its zero button makes. Any other type does
            // nothing.
            if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "二代秤")
            {
                OnePlusOneScale.GetInstance().Tare();
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀")
            {
                byte[] buffer = new byte[] { 0xAB, 0x00, 0x00, 0x00, 0x00, 0x80, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x2F };
                MainWindow.serialPortUtil.WriteData(buffer);
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒")
            {
                SeTAQBoard.Instance().ZeroClear();
            }
        }

        private void btnZero_Click(object sender, RoutedEventArgs e)
        {
            // The zero action follows the same split by scale type as tare, with its own fixed
            // serial frame for the second type.
            if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "二代秤")
            {
                OnePlusOneScale.GetInstance().Zero();
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "越秀")
            {
                byte[] buffer = new byte[] { 0xAB, 0x00, 0x00, 0x00, 0x00, 0x80, 0x07, 0x00, 0x00, 0x00, 0x00, 0x00, 0x32 };
                MainWindow.serialPortUtil.WriteData(buffer);
            }
            else if (BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().SelectedScaleType == "首恒")
            {
                SeTAQBoard.Instance().ZeroClear();
            }
        }

        /// <summary>
        /// Opens the column chooser for the "customer" module. When it closes, remarks and tags are
        /// applied again to the loaded commodity list.
        /// </summary>
        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
            gridBasketChoose.Children.Clear();
            gridBasketChoose.UpdateLayout();
            var control = new TableHeaderChoose();
            control.SelectFinished += TableHeaderChoose_SelectFinished;
            control.Module = "customer";
            gridBasketChoose.Children.Add(control);
            control.Visibility = Visibility.Visible;
        }

        private void TableHeaderChoose_SelectFinished()
        {
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;
          
            vm.SetCommodityRemarkAndTag(vm.CommodityList);
          
        }

      

        #region 客户切换
        /// <summary>
        /// A press on the dimmed backdrop of the basket operation overlay closes it.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            basketOperation.Visibility = System.Windows.Visibility.Collapsed;
        }
        private void AiButton_Click_1(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;
            // The overlay is shown only in the callback, after GetBasketListAsyn finishes, so it
            // opens with the basket list already loaded.
            vm.GetBasketListAsyn(() => { basketOperation.Visibility = System.Windows.Visibility.Visible; });
        }

        private void AiButton_Click_2(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;
            basketOperation.Visibility = System.Windows.Visibility.Collapsed;
            // Prints a barcode label for vm.CurrentBasket in the callback. It uses the customer
            // name, the request's delivery date, the basket number and the bar code.
            vm.CreateBasket(() =>
            {
                var basket = vm.CurrentBasket;
                PrintBasketBarcode(basket.user_name, vm.GetSortUserListReq.delivery_date, basket.basket_num, basket.bar_code);
            });
        }

        /// <summary>
        /// Builds a fixed label layout and sends it to PrintService. The left column holds three
        /// captions at top 2, 25 and 50. The right column, at left 45, holds the matching values in
        /// bold. Below them is the barcode at top 80. It is static, so it can print a label without
        /// a view instance.
        /// </summary>
        public static void PrintBasketBarcode(string customerName, string date, string basketNum, string barCode)
        {
            var templateDatas = new List<PrintTemplateData>
                {
                    new PrintTemplateData
                    {
                        field = "tx",
                        pre = "cus_define",
                        title = "客户：",
                        type = "tx",
                        style = new PrintTemplateStyle { top = 2, left = 3, width = 41, height = 23, font_weight = 400, font_size = 13, font_family = "微软雅黑" },
                    },
                    new PrintTemplateData
                    {
                        field = "tx",
                        pre = "cus_define",
                        title = "框号：",
                        type = "tx",
                        style = new PrintTemplateStyle { top = 25, left = 3, width = 41, height = 23, font_weight = 400, font_size = 13, font_family = "微软雅黑" },
                    },
                    new PrintTemplateData
                    {
                        field = "tx",
                        pre = "cus_define",
                        title = "日期：",
                        type = "tx",
                        style = new PrintTemplateStyle { top = 50, left = 3, width = 41, height = 23, font_weight = 400, font_size = 13, font_family = "微软雅黑" },
                    },
                     new PrintTemplateData
                    {
                        field = "tx",
                        pre = "cus_define",
                        title = customerName,
                        type = "tx",
                        style = new PrintTemplateStyle { top = 2, left = 45, width = 41, height = 23, font_weight = 700, font_size = 15, font_family = "微软雅黑" },
                    },
                    new PrintTemplateData
                    {
                        field = "tx",
                        pre = "cus_define",
                        title = basketNum,
                        type = "tx",
                        style = new PrintTemplateStyle { top = 25, left = 45, width = 41, height = 23, font_weight = 700, font_size = 15, font_family = "微软雅黑" },
                    },
                    new PrintTemplateData
                    {
                        field = "tx",
                        pre = "cus_define",
                        title = date,
                        type = "tx",
                        style = new PrintTemplateStyle { top = 50, left = 45, width = 41, height = 23, font_weight = 700, font_size = 15, font_family = "微软雅黑" },
                    },
                      new PrintTemplateData
                    {
                        field = "tx",
                        pre = "cus_define",
                        title = barCode,
                        type = "barcode",
                        style = new PrintTemplateStyle { top = 80, left = -30, width = LocalConfigService.Read<int>("BarcodeW", "PrinterInfo", 320), height = LocalConfigService.Read<int>("BarcodeH", "PrinterInfo", 60), font_weight = 700, font_size = 12, font_family = "微软雅黑" },
                    },
                };
            PrintService.Print(templateDatas);
        }


        private void AiButton_Click_3(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;
            // Opens basket management scoped to this customer's UserID and the delivery date of
            // the current request, then closes the operation overlay.
            var basketManagementVM = new CustomerSortingBasketManagementViewModel(vm.UserID,vm.GetSortUserListReq.delivery_date);      
            baseketManagement.DataContext = basketManagementVM;
            baseketManagement.Visibility = System.Windows.Visibility.Visible;
            basketOperation.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void AiButton_Click_4(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;
            var btn = sender as Button;
            if (btn!=null)
            {
                // Each list button's Tag is the bound item. If it is not a BasketEntity,
                // CurrentBasket becomes null.
                vm.CurrentBasket = btn.Tag as BasketEntity;
                basketOperation.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void baseketManagement_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When basket management closes, the commodity list is reloaded.
            if (baseketManagement.Visibility == System.Windows.Visibility.Collapsed)
            {
                var vm = this.DataContext as CustomerSortingDetailViewModel;
                if (vm == null) return;
                vm.GetCommodityListAsyn();
            }
        }
        #endregion

        private void AiButton_Click_5(object sender, RoutedEventArgs e)
        {
            gridBasketChoose.Children.Clear();
            gridBasketChoose.UpdateLayout();
            var control = new TableOrderChoose { Module = ModuleNames.CustomerSorting };
            control.SelectFinished += TableOrderChoose_SelectFinished;
            gridBasketChoose.Children.Add(control);
            control.Visibility = Visibility.Visible;
        }

        private void TableOrderChoose_SelectFinished(string columnName)
        {
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;
            // A null column name is stored as an empty SortBy before the list is reloaded.
            vm.SortBy = columnName??"";
            vm.GetCommodityListAsyn();
        }

        private void AiButton_Click_6(object sender, RoutedEventArgs e)
        {
            gridBasketChoose.Children.Clear();
            gridBasketChoose.UpdateLayout();
            // Opens the weight-unit chooser. No completion callback is attached, so nothing on
            // this screen is refreshed when it closes.
            var control = new TableWeightUnitChoose { };
            gridBasketChoose.Children.Add(control);
            control.Visibility = Visibility.Visible;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Bulk printing is refused with a message while the printer service is turned off.
            if (!ContextService.GlobalContext.PrinterSeting.IsPrinterOpened)
            {
                MsgBoxService.ShowMsg("打印服务已关闭，请在打印机设置开启打印服务", "提示", ShowModes.Simple);
                return;
            }
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            try
            {
                vm.ShowLoading = true;
                var ids = new List<string>();
                // GetOneKeyPrintData runs on the BackgroundWorker's thread. RunWorkerCompleted
                // then runs on the WPF dispatcher, so hiding the loading spinner and showing
                // message boxes there is done on the UI thread.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += (s, eArgs) =>
                {
                    ids = vm.GetOneKeyPrintData();
                };

                worker.RunWorkerCompleted += (s, eArgs) =>
                {
                    vm.ShowLoading = false;

                    if (eArgs.Error != null)
                    {
                        MsgBoxService.ShowMsg(eArgs.Error.Message, "", ShowModes.Simple);
                        return;
                    }

                    // An empty or null id list ends with a "nothing to print" message.
                    if (ids == null || ids.Count == 0)
                    {
                        MsgBoxService.ShowMsg("没有要打印的商品", "", ShowModes.Simple);
                        return;
                    }
                    if (MsgBoxService.ShowMsg($"总共有 {ids.Count} 个标签需要打印，是否确定打印？",
                        MsgButton.OkCancel, "提示", ShowModes.Simple) == MsgResult.OK)
                    {
                        // Example: ids a, b and c first show the confirmation with 3, then print
                        // "a,b,c" in the current SortBy order.
                        PrintService.Print(string.Join(",", ids), false, vm.SortBy, null, null);
                    }
                };

                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // This catch covers only setting up the worker. Exceptions thrown inside DoWork
                // are not caught here.
                MsgBoxService.ShowMsg(ex.Message, "", ShowModes.Simple);
            }
        }

        private void btnOneKeySort_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as CustomerSortingDetailViewModel).CheckOneKeySortAsyn();
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is the Border from CustomerItemTemplate, and its Tag is the bound
            // CustomerInfo. Selecting one sets UserID and reloads the customer list.
            var userInfo = (sender as Border).Tag as CustomerInfo;
            if (userInfo == null) return;
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;
          
            vm.UserID = userInfo.user_id;
            vm.GetCustomerListAsyn();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as CustomerSortingDetailViewModel;
            if (vm == null) return;
            // Refreshes the list through GetCustomerListAsyn without changing UserID.
            vm.GetCustomerListAsyn();
        }
    }
}
