/*
 * Code-behind for the product sorting screen, which ties UI events to a ProductSorttingViewModel
 * and to shared state in GlobalContext. Ticks on catalogues, subcategories and items are gathered
 * in GlobalContext.CheckedCategoryOrCommodityList, and that list decides the button captions and
 * whether sorting or printing goes through the print-filter confirmation first. While the view is
 * visible it listens to the global barcode scanner, and a 12-character code opens the sorting
 * detail view in barcode mode through ShowDetail. Closing the detail view clears every tick.
 * One-click printing fetches label data on a worker thread, asks the user to confirm the label
 * count, then prints on another worker while ShowLoading is on.
 */
using ZensaLix.BusinessCommon;
using ZensaLix.BusinessCommon.CommonService;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.UIResources;
using ZensaLix.UIResources.Controls;
using ZensaLix.UIResources.Enums;
using ZensaLix.UIResources.UIHelper;
using ZensaLix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// ProductSortingView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSortingView : UserControl
    {
        /// <summary>
        /// Backing field for ViewModel; the getter creates it on first read, so handlers read it
        /// through ViewModel.
        /// </summary>
        ViewModels.ProductSorttingViewModel _viewModel;
        public ViewModels.ProductSorttingViewModel ViewModel
        {
            get
            {
                if (_viewModel == null)
                {
                    _viewModel = new ViewModels.ProductSorttingViewModel();
                }
                return _viewModel;
            }
            set
            {
                _viewModel = value;
            }
        }

        /// <summary>
        /// Remembers which action the print-filter OK button runs: true prints labels, false starts
        /// one-click sorting; btnPrint_Click and BtnOneKeySort_Click set it before they show the
        /// filter.
        /// </summary>
        public bool OneKeyPrint { get; set; } = false;
        public ProductSortingView()
        {
            InitializeComponent();

            // These three handlers work together. While the box is unfocused, a mouse press is
            // swallowed and only focuses it, so the SelectAll in GotFocus survives the click. Once
            // focused, the preview handler is removed so clicks place the caret normally, and it
            // is attached again on LostFocus.
            txtCommodityName.PreviewMouseDown += TxtCommodityName_PreviewMouseDown;
            txtCommodityName.LostFocus += TxtCommodityName_LostFocus;
            txtCommodityName.GotFocus += TxtCommodityName_GotFocus;

            // The button captions follow the shared checked list through this subscription.
            GlobalContext.CheckedCategoryOrCommodityList.CollectionChanged += CheckedCategoryOrCommodityList_CollectionChanged;
        }

        /// <summary>
        /// A non-empty checked list switches both buttons to "selected items" wording; an empty
        /// list restores the one-click wording.
        /// </summary>
        private void CheckedCategoryOrCommodityList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (GlobalContext.CheckedCategoryOrCommodityList.Any())
            {
                btnPrint.Text = "打印所选项";
                btnOneKeySort.Text = "分拣所选项";
            }
            else
            {
                btnPrint.Text = "一键打印";
                btnOneKeySort.Text = "一键分拣";
            }
        }

        private void TxtCommodityName_GotFocus(object sender, RoutedEventArgs e)
        {
            txtCommodityName.SelectAll();
            txtCommodityName.PreviewMouseDown -= TxtCommodityName_PreviewMouseDown;
        }

        private void TxtCommodityName_LostFocus(object sender, RoutedEventArgs e)
        {
            txtCommodityName.PreviewMouseDown += TxtCommodityName_PreviewMouseDown;
        }

        private void TxtCommodityName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            txtCommodityName.Focus();
            e.Handled = true;
        }

        private void productSortingView_Loaded(object sender, RoutedEventArgs e)
        {

            // Loaded can fire more than once for a UserControl, so the handler is removed before
            // it is added to keep exactly one subscription.
            sortingDetailView.IsVisibleChanged -= SortingDetailView_IsVisibleChanged;
            sortingDetailView.IsVisibleChanged += SortingDetailView_IsVisibleChanged;
        }

        private void SortingDetailView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The detail view being collapsed means the user has returned from it, so the
            // commodity list is reloaded and the printer-ticket setting is read again.
            if (sortingDetailView.Visibility == Visibility.Collapsed)
            {
                ViewModel.GetCommodityListAsyn();
                ViewModel.DisablePrinterTicket = GlobalContext.PrinterSeting.DisablePrinterTicket;
            }
        }

        private void productSortingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Each time the view is shown, the ticket setting is refreshed; the search text is
            // cleared and the catalogue reloaded only when ScanSortingView is not showing.
            if (this.Visibility == Visibility.Visible)
            {
                ViewModel.DisablePrinterTicket = GlobalContext.PrinterSeting.DisablePrinterTicket;
                if (!ScanSortingView.IsShown)
                {
                    txtCommodityName.Clear();
                    ViewModel.GetCatalogAndCommodityListAsyn();//在切换界面之和调用，避免加载界面太慢再等待加载数据产生卡顿
                }
            }
            // Every show attaches the scanner handler and every hide detaches it, so barcodes
            // reach this view only while it is visible.
            if (Convert.ToBoolean(e.NewValue))
            {
                BarCodeScanner.globalCodeScanner.BarCodeInput += GlobalCodeScanner_BarCodeInput;
            }
            else
            {
                if (this.DataContext is not ViewModels.ProductSorttingViewModel vm)
                {
                    return;
                }
                BarCodeScanner.globalCodeScanner.BarCodeInput -= GlobalCodeScanner_BarCodeInput;
            }
        }

        private void GlobalCodeScanner_BarCodeInput(object sender, BarCodeEventArgs e)
        {
            // Only codes of exactly 12 characters are used; any other length is ignored. An id of
            // "0" puts ShowDetail into barcode lookup, e.g. ShowDetail("", "0", "123456789012").
            if (e.BarCode.Length == 12)
            {
                ShowDetail("", "0", e.BarCode);
                //这正是一个完整的条码，请对这个完整的条形码进行处理即可。
            }
        }

        private void btnFilter_Click(object sender, RoutedEventArgs e)
        {

            if (this.DataContext is not ViewModels.ProductSorttingViewModel vm)
            {
                return;
            }
            // The filter panel opens only when the DataContext is the sorting view model.
            ctrlFilter.Visibility = Visibility.Visible;
            
        }
        /// <summary>
        /// 左下角退出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            //退出时清空选择项
            GlobalContext.CheckedCategoryOrCommodityList.Clear(); 
            // Collapsing the view raises productSortingView_IsVisibleChanged, which detaches the
            // scanner handler.
            this.Visibility = Visibility.Collapsed;
            Index.WinMainPoint.Return();
        }

        private void btnCustomer_Click(object sender, RoutedEventArgs e)
        {
        }



        private void AiExpander_ExpandedOrCollapsed(object sender, ExpandedOrCollapsedEventArgs e)
        {
        }

        private void AiListBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new data context for the list invalidates the selected subcategory, so it is reset
            // to empty.
            ViewModel.SubCommodityCatalogID = "";
        }

        private void AiRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the id and its Content the display name; buttons without a
            // Tag are ignored.
            if (sender is not AiRadioButton rbtn || rbtn.Tag == null)
            {
                return;
            }
            ShowDetail(rbtn.Content.ToString(), rbtn.Tag.ToString());
        }

        /// <summary>
        /// Opens the sorting detail view for a catalogue id. An id of "0" means the item is looked
        /// up by the barcode. A detail view that is already visible is never replaced, so a scan or
        /// click during that time does nothing.
        /// </summary>
        public void ShowDetail(string name, string id, string barcode = null)
        {
            if (sortingDetailView.Visibility == Visibility.Visible)
            {
                return;
            }
            // When the previous detail view belonged to a different subcategory than the one now
            // selected, every basket count is reset to 0 before the new view is built.
            if (sortingDetailView.DataContext is SortingDetailViewModel vm)
            {
                //切换分类时清空篮子数量
                if (vm.SubCategoryID != ViewModel.SubCommodityCatalogID)
                {
                    if (GlobalContext.BasketList.Any())
                    {
                        GlobalContext.BasketList.ToList().ForEach(p => p.Count = 0);
                    }
                }
            }

            // Looks for the first commodity under any subcategory whose parent_id equals id. The
            // third constructor argument is true only when one is found and its status is not
            // COMPLETE. For example, an empty id finds nothing unless some item has an empty
            // parent_id, so the flag is false.
            var model = ViewModel.SubCommodityCategory.SelectMany(p => p.CommodityList).FirstOrDefault(p => p.parent_id == id);

            SortingDetailViewModel detail = new SortingDetailViewModel(id, ViewModel.UserCommodityListReq, model != null && model.SortingStatus != SortStatus.Sorted);

            detail.SubCategoryID = ViewModel.SubCommodityCatalogID;

            detail.CommodityName = name;
            detail.ParentViewModel = ViewModel;
            sortingDetailView.DataContext = detail;

            // In barcode mode the detail view loads its list and selects the scanned item itself.
            // Barcode must be set before that call.
            if (id == "0")
            {
                detail.Barcode = barcode;
                sortingDetailView.GetCommodityListAndSelectedItem();
            }
            sortingDetailView.Visibility = Visibility.Visible;

            // SortingDetailView_ViewClosed removes itself, so each opening leaves exactly one
            // subscription.
            sortingDetailView.ViewClosed += SortingDetailView_ViewClosed;

            if (ScanSortingView.IsShown)
            {
                // When the scan view is showing, this is where its loading indicator is turned off
                // once the detail view is up.
                ViewModel.ShowLoading = false;
            }
        }

        /// <summary>
        /// After the detail view closes, the basket update is queued, every catalogue and child
        /// tick is cleared, and the shared list is emptied. Emptying the list also resets the
        /// button captions through CollectionChanged.
        /// </summary>
        private void SortingDetailView_ViewClosed(object sender, EventArgs e)
        {
            updateSelectedBasket();
            foreach (var item in GlobalContext.CommodityCatalogList)
            {
                item.IsChecked = false;
                foreach (var subItem in item.children)
                {
                    subItem.IsChecked = false;
                }
            }
            GlobalContext.CheckedCategoryOrCommodityList.Clear();
            sortingDetailView.ViewClosed -= SortingDetailView_ViewClosed;
        }

        private void txtCommodityName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The search text is read from UserCommodityListReq.cnc_search, not from the box. A
            // non-empty search hides the left category pane and shrinks its column to 0; an empty
            // one restores the 270-pixel pane.
            if (!string.IsNullOrEmpty(ViewModel.UserCommodityListReq.cnc_search))
            {
                gridLeft.Visibility = Visibility.Collapsed;
                colDefLeft.Width = new GridLength(0);
            }
            else
            {
                gridLeft.Visibility = Visibility.Visible;
                colDefLeft.Width = new GridLength(270);
            }
            ViewModel.SubCommodityCatalogID = "";
            // Runs after the reload has produced the expanders. During a search each expander gets
            // its own group name ("0", "1", ...) and is expanded. Otherwise all of them share the
            // name "category".
            ViewModel.GetCatalogAndCommodityListAsyn(new Action(() =>
            {
                var list = VisualHelper.GetChildObjects<AiExpander>(lvCommodityList);
                if (!string.IsNullOrEmpty(ViewModel.UserCommodityListReq.cnc_search))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i].HeaderGroupName = i.ToString();

                        list[i].IsExpanded = true;
                    }
                }
                else
                {
                    list.ForEach(p => p.HeaderGroupName = "category");
                }
            }));
        }

        private void ctrlFilter_SelectFinished()
        {
            // Applying a filter drops all ticks and the selected subcategory, then reloads the
            // catalogue and commodities.
            GlobalContext.CheckedCategoryOrCommodityList.Clear();
            ViewModel.SubCommodityCatalogID = "";
            ViewModel.GetCatalogAndCommodityListAsyn();
        }

        private void BtnOneKeySort_Click(object sender, RoutedEventArgs e)
        {
            ViewModels.ProductSorttingViewModel vm = this.DataContext as ViewModels.ProductSorttingViewModel;
            // When items are ticked and tickets are enabled, the print filter is shown first and
            // OneKeyPrint is set false so that OK starts sorting. Otherwise sorting starts at
            // once.
            if (GlobalContext.CheckedCategoryOrCommodityList.Count>0 && !vm.DisablePrinterTicket)
            {
                vm.ShowPrintFilter = true;
                OneKeyPrint = false;
            }
            else
            {
                vm.CheckOneKeySortAsyn();
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print service to be open; otherwise the user is told to enable it
            // and nothing else happens.
            if (!GlobalContext.PrinterSeting.IsPrinterOpened)
            {
                MsgBoxService.ShowMsg("打印服务已关闭，请在打印机设置开启打印服务", "提示");
                return;
            }
            ViewModels.ProductSorttingViewModel vm = this.DataContext as ViewModels.ProductSorttingViewModel;
            // Ticked items go through the print filter with OneKeyPrint set true. With nothing
            // ticked, ExecuteOneKeyPrint runs straight away and still asks to confirm the label
            // count.
            if (GlobalContext.CheckedCategoryOrCommodityList.Count>0 )
            {
                vm.ShowPrintFilter = true;
                OneKeyPrint = true;
            }
            else
            {
                ExecuteOneKeyPrint();
            }
        }

        private void ShowBasketChoose()
        {

            // Any previous chooser is removed, so the grid holds at most one BasketChoose at a
            // time.
            gridBasketChoose.Children.Clear();
            gridBasketChoose.UpdateLayout();

            Controls.BasketChoose mnuDrawerControl = new Controls.BasketChoose();

            mnuDrawerControl.SelectFinished += () => updateSelectedBasket();

            gridBasketChoose.Children.Add(mnuDrawerControl);

            mnuDrawerControl.Visibility = Visibility.Visible;
        }

        private void updateSelectedBasket()
        {
            DispatcherUtils.BeginInvoke(() =>
            {
            });
        }

        private void AiCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckedChanged(sender);
        }

        private void AiCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckedChanged(sender);
        }

        /// <summary>
        /// Keeps tick state consistent from one commodity row up through its subcategory and
        /// catalogue, and mirrors it into the shared checked list. Rows with an empty
        /// commodity_name are skipped; these include the placeholder rows left when a group is
        /// collapsed in AiExpander_PreviewMouseLeftButtonDown.
        /// </summary>
        private void CheckedChanged(object sender)
        {
            AiCheckBox chk = sender as AiCheckBox;
            UserOrderCommodity model = chk.Tag as UserOrderCommodity;
            if (string.IsNullOrEmpty(model.commodity_name))//商品为空退出
            {
                return;
            }
            // First() requires the row's category_id2 to match a loaded subcategory.
            CategoryWithCommodities subCategory = ViewModel.SubCommodityCategory.Where(p => p.id == model.category_id2).First();
            var list = subCategory.CommodityList;
            // Three-state rollup: all rows ticked gives true, none gives false, and a mix gives
            // null. For example, 2 of 3 rows ticked makes the subcategory null.
            if (list.All(p => p.IsChecked == true))
            {
                subCategory.IsChecked = true;
            }
            else if (list.All(p => p.IsChecked == false))
            {
                subCategory.IsChecked = false;
            }
            else
            {
                subCategory.IsChecked = null;
            }
            var grandParent=GlobalContext.CommodityCatalogList.Where(p=>p.id== subCategory.parentId).FirstOrDefault();
            if (grandParent!=null)
            {
                // The catalogue entry above uses the same rule over the subcategories whose
                // parentId is its id.
                if (ViewModel.SubCommodityCategory.Where(p => p.parentId == grandParent.id).All(p => p.IsChecked == true))
                {
                    grandParent.IsChecked = true;
                }
                else if (ViewModel.SubCommodityCategory.Where(p => p.parentId == grandParent.id).All(p => p.IsChecked == false))
                {
                    grandParent.IsChecked = false;
                }
                else
                {
                    grandParent.IsChecked = null;
                }
            }

            // A tick adds the row unless an entry with its id is already present, so there are no
            // duplicates.
            if (model.IsChecked==true)
            {
                if (!GlobalContext.CheckedCategoryOrCommodityList.Any(k => k.id == model.id))
                {
                    GlobalContext.CheckedCategoryOrCommodityList.Add(model);
                }
            }
            else
            {
                // An untick removes the row and any entry whose id is the row's parentId, then
                // adds back each still-ticked sibling one by one. Example: entry S plus rows A, B,
                // C; unticking B removes S and B, then adds A and C.
                var matchIdList = GlobalContext.CheckedCategoryOrCommodityList.Where(k => k.id == model.id || k.id == model.parentId);
                for (int i = GlobalContext.CheckedCategoryOrCommodityList.Count - 1; i >= 0; i--)
                {
                    if (matchIdList.Contains(GlobalContext.CheckedCategoryOrCommodityList[i]))
                    {
                        GlobalContext.CheckedCategoryOrCommodityList.RemoveAt(i);
                    }
                }
                foreach (var item in list)
                {
                    if (item.IsChecked == true && !GlobalContext.CheckedCategoryOrCommodityList.Any(p => p.id == item.id))
                    {
                        GlobalContext.CheckedCategoryOrCommodityList.Add(item);
                    }
                }
            }
        }

        private void AiCheckBox_Checked_1(object sender, RoutedEventArgs e)
        {
            Checked1Changed(sender);
        }

        private void AiCheckBox_Unchecked_1(object sender, RoutedEventArgs e)
        {
            Checked1Changed(sender);
        }

        /// <summary>
        /// Handles a catalogue-level checkbox whose Tag is an IdName. The catalogue's new state,
        /// which can be null, is copied to every child. Ticked children are added by id. For
        /// unticked children, entries whose parentId is the catalogue id or that child's id are
        /// removed, using a list built with ToList before the loop.
        /// </summary>
        private void Checked1Changed(object sender)
        {
            AiCheckBox chk = sender as AiCheckBox;
            IdName model = chk.Tag as IdName;
            bool? newVal = model.IsChecked;
            foreach (var item in model.children)
            {
                item.IsChecked = newVal;
                if (item.IsChecked == true)
                {
                    if (!GlobalContext.CheckedCategoryOrCommodityList.Any(k => k.id == item.id))
                    {
                        GlobalContext.CheckedCategoryOrCommodityList.Add(item);
                    }
                }
                else
                {
                    var matchIdList = GlobalContext.CheckedCategoryOrCommodityList.Where(k => k.parentId == model.id || k.parentId == item.id).ToList();
                    for (int i = GlobalContext.CheckedCategoryOrCommodityList.Count - 1; i >= 0; i--)
                    {
                        if (matchIdList.Contains(GlobalContext.CheckedCategoryOrCommodityList[i]))
                        {
                            GlobalContext.CheckedCategoryOrCommodityList.RemoveAt(i);
                        }
                    }
                }
            }
            // The catalogue with id "0" acts as select-all: its state is copied to every catalogue
            // entry.
            if (model.id == "0")
            {
                foreach (var item in GlobalContext.CommodityCatalogList)
                {
                    item.IsChecked = newVal;
                }
            }
        }

        private void btnEnterSelected_Click(object sender, RoutedEventArgs e)
        {

            // At least one tick is required. ShowDetail must run before the next line reads its
            // data context, and the empty id opens the view for the selection as a whole.
            if (!GlobalContext.CheckedCategoryOrCommodityList.Any())
            {
                MsgBoxService.ShowMsg("未勾选分拣商品", "");
                return;
            }
            ShowDetail("", "");
            var vm = sortingDetailView.DataContext as SortingDetailViewModel;
            vm.ShowCommoditySelecting = true;

            //默认加载所选的第一项
            vm.InitCommodityGroupListAsyn();
        }

        private void btnPrintFilterCancel_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ShowPrintFilter = false;
        }

        private void btnPrintFilterOK_Click(object sender, RoutedEventArgs e)
        {
            // Hides the filter, then runs the action that OneKeyPrint recorded.
            ViewModel.ShowPrintFilter = false;
            if (OneKeyPrint)
            {
                ExecuteOneKeyPrint();
            }
            else
            {
                ViewModel.CheckOneKeySortAsyn();
            }
        }
        /// <summary>
        /// Two worker stages. The first fetches the label data off the UI thread. Its completion
        /// handler runs back on the calling UI thread, so it can show dialogs. After the user
        /// confirms, the second stage prints. ShowLoading is off while the dialog is open.
        /// </summary>
        private void ExecuteOneKeyPrint()//实现一键打印的功能
        {//异步方式实现打印功能
            List<string> printDatas = new List<string>();//创建空列表用于保存打印需要的数据
            try
            {
                var vm = this.DataContext as ViewModels.ProductSorttingViewModel;//获得视图模型变量
                vm.ShowLoading = true;//显示加载条
                 printDatas = new List<string>();//创建空列表用于保存打印需要的数据
                BackgroundWorker wk = new BackgroundWorker();//创建后台工作线程
                wk.DoWork += (s, eArgs) =>//执行 wk的主任务函数
                {
                    printDatas = vm.GetOneKeyPrintData();//一键打印要求的数据
                };
                wk.RunWorkerCompleted += (s, eArgs) =>//打印需要的数据处理完成之后执行该函数
                {// 隐藏加载条
                    vm.ShowLoading = false;//把页面加载需要显示的数据已经全部处理完成
                    if (eArgs.Error != null)
                    {
                        MsgBoxService.ShowMsg(eArgs.Error.Message, "");
                        return;
                    }
                    // Null or empty data ends with a message; in that case neither the print nor
                    // the second loading phase runs.
                    if (printDatas == null || printDatas.Count == 0)//打印需要数据不存在
                    {
                        MsgBoxService.ShowMsg("没有要打印的商品", "");
                        return;
                    }
                    if (MsgBoxService.ShowMsg($"总共有 {printDatas.Count} 个标签需要打印，是否确定打印？", MsgButton.OkCancel, "提示") != MsgResult.OK)//询问是否确定打印
                    {
                        return;//未确认打印时，中断执行打印流程
                    }

                    vm.ShowLoading = true;//显示加载条，打印需要数据存在继续执行打印流程，显示加载条
                    this.ExecuteActionAsync(() => //并且执行需要的打印函数 与ExecuteActionAsync的方法

                    {
                        // The labels are joined with commas, e.g. ["a","b","c"] becomes "a,b,c",
                        // together with the view model's sort order.
                        PrintService.Print(string.Join(",", printDatas), true, vm.PrintSortBy);
                    });
                };
                wk.RunWorkerAsync();


            }
            catch (Exception ex)
            {
                MsgBoxService.ShowMsg(ex.Message, "");
            }
        }

        /// <summary>
        /// Runs an action on a BackgroundWorker with the loading indicator on. RunWorkerCompleted
        /// fires even when the action throws, so the indicator is always turned off again. A null
        /// action only switches the indicator on and off.
        /// </summary>
        public void ExecuteActionAsync(Action action)//实现异步方法的执行，执行Action函数
        {
            //异步方式实现打印功能
            var vm = this.DataContext as ViewModels.ProductSorttingViewModel;//获得视图模型变量
            vm.ShowLoading = true;//显示加载条

            BackgroundWorker wk = new BackgroundWorker();//创建后台工作线程
            wk.DoWork += (s, eArgs) =>
            {
                if (action != null)
                {
                    action();//执行参数要求的函数
                }
            };
            wk.RunWorkerCompleted += (s, eArgs) =>
            {
                vm.ShowLoading = false;//隐藏加载条,把页面加载需要显示的数据已经全部处理完成
                if (eArgs.Error != null)
                {
                    MsgBoxService.ShowMsg(eArgs.Error.Message, "");
                }
            };
            wk.RunWorkerAsync();
        }



        /// <summary>
        /// 在左侧导航栏切换分类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing another entry in the left navigation resets the subcategory and reloads the
            // commodity list for it.
            ViewModel.SubCommodityCatalogID = "";
            ViewModel.CatalogChangedAndGetCommodityListAsyn();
        }

        private void AiCheckBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (((FrameworkElement)sender).Tag as IdName).IsSelected = true;
        }

        /// <summary>
        /// Expansion is driven by the view model, not by the expander's own toggle. Setting
        /// e.Handled keeps the press from reaching the expander. Opening requires at least one
        /// subcategory; it selects the item and loads its commodities.
        /// </summary>
        private void AiExpander_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is AiExpander expender)
            {
                AiExpander a = sender as AiExpander;
                if (a.Tag == null)
                {
                    return;
                }
                var item = a.Tag as CategoryWithCommodities;
                if (!a.IsExpanded)
                {
                    if (ViewModel.SubCommodityCategory.Count < 1)
                    {
                        return;
                    }
                    item.IsSelected = true;

                    ViewModel.SubCommodityCatalogID = item.id.ToString();
                    ViewModel.GetCommodityListAsyn();

                }
                else
                {
                    item.IsSelected = false;
                    // Collapsing reduces each parent_id group to one placeholder row with a null
                    // name. Example: A1 and A2 under P, B1 under Q. Walking backward, B1 is
                    // blanked, A2 is removed because A1 shares its parent, then A1 is blanked. Two
                    // placeholders remain.
                    DispatcherUtils.Invoke(() =>
                    {
                        var tmpList = ViewModel.CommodityList.ToList();
                        for (int i = tmpList.Count - 1; i >= 0; i--)
                        {
                            if (!string.IsNullOrEmpty(tmpList[i].commodity_name))
                            {
                                if (tmpList.Any(p => p.parent_id == tmpList[i].parent_id && p != tmpList[i]))
                                {
                                    tmpList.RemoveAt(i);
                                }
                                else
                                {
                                    tmpList[i].commodity_name = null;
                                }
                            }
                        }

                        // A new collection replaces the old one so bindings see the rebuilt rows.
                        ViewModel.CommodityList = new ObservableCollection<UserOrderCommodity>(tmpList);
                    });
                }
                e.Handled = true;
            }

        }
        private void Option_Click(object sender, RoutedEventArgs e)
        {
            var item = (Button)sender;
            // Shows the clicked button's content in a message box.
            MessageBox.Show("Selected option: " + item.Content?.ToString());
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Opens the basket chooser in its grid.
            ShowBasketChoose();
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            // Same reset as applying a filter: ticks and the subcategory are cleared, then the
            // data is reloaded.
            GlobalContext.CheckedCategoryOrCommodityList.Clear();
            ViewModel.SubCommodityCatalogID = "";
            ViewModel.GetCatalogAndCommodityListAsyn();
        }
    }
}
