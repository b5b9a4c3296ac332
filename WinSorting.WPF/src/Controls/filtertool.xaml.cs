/*
 * A filter panel that writes the user's choices straight into the request object set as its
 * DataContext, a GetSortCommodityListReq, GetStockCommodityListReq or GetDiffCommodityListReq.
 * Delivery times, lines and the supplier are written as soon as they change. Picking warehouses rebuilds the
 * storage area list. Typing a supplier keyword restarts a 500 ms timer whose tick loads matching
 * providers into the global config. Each time the panel becomes visible it re-applies the role and
 * config rules for which controls show. Confirm raises SelectFinished and then hides the panel.
 * Cancel only hides it.
 */
using ZensaLix.BusinessFramework;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.Models;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.LocalModels.Filter;
using ZensaLix.UIResources.Controls;
using ZensaLix.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WinSorting.WPF.Controls
{
    /// <summary>
    /// FilterTool.xaml 的交互逻辑
    /// </summary>
    public partial class FilterTool : UserControl
    {
        /// <summary>
        /// Raised only by confirm. Cancel does not undo edits, because the handlers have already
        /// written them into the DataContext request.
        /// </summary>
        public delegate void SelectFinishedEvent();
        public event SelectFinishedEvent SelectFinished;
        /// <summary>
        /// Debounce timer for the supplier search. It starts disabled and only runs after the
        /// supplier text changes.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// The default value is one FilterInfo created at registration and shared by every
        /// FilterTool that never sets its own.
        /// </summary>
        public static readonly DependencyProperty FilterInfoProperty = DependencyProperty.Register(
         "FilterInfo", typeof(FilterInfo), typeof(FilterTool), new PropertyMetadata(new FilterInfo()));
        /// <summary>
        /// Bound in XAML to sortingStatusStack's visibility. The default of false keeps that row
        /// collapsed.
        /// </summary>
        public static readonly DependencyProperty ShowSortingStatusProperty = DependencyProperty.Register(
         "ShowSortingStatus", typeof(bool), typeof(FilterTool));
        public FilterTool()
        {
            InitializeComponent();
            timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(500),
                IsEnabled = false,
            };
            timer.Tick += Timer_Tick;
            // Visibility rules are applied on every show, not once in the constructor, so they
            // follow the current DataContext and config.
            IsVisibleChanged += FilterTool_IsVisibleChanged;
            Loaded += FilterTool_Loaded;

        }

        private void FilterTool_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 每次显示时初始化
        /// </summary>
        private void FilterTool_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible matters; hiding leaves the controls as they are.
            if ((bool)e.NewValue)
            {
                // For non-sorters the supplier search and storage area are collapsed, and nothing
                // here makes them visible again.
                if (!ZensaLix.Models.CommonSettings.Instance.IsSorter)
                {
                    selectSuppiler.Visibility = Visibility.Collapsed;
                    cboStorageArea.Visibility = Visibility.Collapsed;
                }
                // Shown only when is_open_purchase_task is exactly "1" and the DataContext is a
                // sort request. A stock request always hides it.
                cboPurchaseStockType.Visibility = ContextService.GlobalContext.GlobalConfig.is_open_purchase_task == "1" && DataContext is GetSortCommodityListReq ?
                    Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fires 500 ms after the last keystroke. GetProviders gets no argument, so it searches by
        /// SupplierKeyword, which the binding updates on every change. Stopping the timer limits
        /// each pause to one search.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            GetProviders();
            timer.Stop();
        }

        /// <summary>
        /// 获取FilterInfo，用于各个业务页面的事件通知
        /// </summary>
        public FilterInfo FilterInfo
        {
            get { return (FilterInfo)GetValue(FilterInfoProperty); }
            set { SetValue(FilterInfoProperty, value); }
        }
        public bool ShowSortingStatus
        {
            get { return (bool)GetValue(ShowSortingStatusProperty); }
            set { SetValue(ShowSortingStatusProperty, value); }
        }
        public StackPanel LinesPanel
        {
            get
            {
                return lines;
            }
        }
        #region 界面相关

        /// <summary>
        /// The event fires while the panel is still visible, and the panel collapses afterwards.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {

            if (SelectFinished != null)
            {
                SelectFinished();
            }
            Visibility = Visibility.Collapsed;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }



        private void filterTool_Loaded(object sender, RoutedEventArgs e)
        {

        }


        #endregion 界面相关





        #region 仓库、库区的显示

        /// <summary>
        /// The list is cleared first, so no warehouse or more than one warehouse leaves the area
        /// list empty. For example, picking two warehouses gives houseIds.Count 2 and returns with
        /// ItemsSource null.
        /// </summary>
        private void SetStorageAreaSource()
        {
            cboStorageArea.ItemsSource = null;
            var houseIds = cboStorageHouse.SelectedItems.OfType<IdName>().Select(p => p.id).ToList();
            if (CollectionUtils.IsEmpty(houseIds))
            {
                return;
            }
            if (houseIds.Count > 1)
            {
                return;
            }

            // A deferred query: it runs once for Any and again when turned into the collection.
            var tempList = ContextService.GlobalContext.StorageAreaList.Where(a => houseIds.Contains(a.storage_id));
            if (!tempList.Any())
            {
                return;
            }
            DispatcherUtils.Invoke(new Action(() =>
            {
                var items = new ObservableCollection<StorageArea>();
                if (tempList != null)
                {
                    items = tempList.ToObservableCollection();
                }

                // A pseudo-area "全部" with id "0" is inserted at the top and preselected. One
                // warehouse with three areas therefore shows four entries.
                var allHouse = new StorageArea { name = "全部", id = "0", IsSelected = true };
                items.Insert(0, allHouse);

                cboStorageArea.ItemsSource = items;
            }));




        }


        #endregion 仓库、库区的显示

        #region 客户端仓库的处理

        /// <summary>
        /// 选择客服仓的响应事件
        /// </summary>
        private void OptionalRadioButton_Checked(object sender, RoutedEventArgs e)
        {

            // The provider radio's Tag item becomes the selected Provider of the request.
            var radio = (sender as OptionalRadioButton).Tag as IdName;
            (this.DataContext as ReqSearchBase).Provider = radio;

        }
        /// <summary>
        /// ReqSearchBase is the common type of the requests here; the checked line's item is added
        /// to its Lines.
        /// </summary>
        private void OptionalRadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            var radio = (sender as OptionalRadioButton).Tag as IdName;
            (this.DataContext as ReqSearchBase).Lines.Add(radio);
        }

        /// <summary>
        /// Removes the same Tag item that checking added, so Lines tracks the checked radios.
        /// </summary>
        private void OptionalRadioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            var radio = (sender as OptionalRadioButton).Tag as IdName;
            (this.DataContext as ReqSearchBase).Lines.Remove(radio);
        }
        /// <summary>
        /// Enter searches at once instead of waiting for the timer.
        /// </summary>
        private void txtSupplierName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                GetProviders();
                return;
            }

        }

        /// <summary>
        /// A null searchText falls back to the request's SupplierKeyword. pageSize 9999 fetches the
        /// matches in one page. A non-sort DataContext, a failed call or null data returns quietly
        /// and keeps the previous provider list.
        /// </summary>
        private void GetProviders(string searchText = null)
        {
            var context = this.DataContext as GetSortCommodityListReq;
            if (context == null)
            {
                return;
            }
            GetProviderListReq req = new GetProviderListReq()
            {
                pageSize = 9999,
                name_or_code = searchText == null ? context.SupplierKeyword : searchText,
            };

            if (!BusinessFactory.GetInstance().GetJsonDataService<GetProviderListReq, GetProviderListResp>().GetJsonData(req, out var resp, out var error)
                || resp.data == null || resp == null || resp.data == null)
            {
                return;
            }
            var providers = resp.data.ToList();
            // The results replace the global provider collection, and Provider is cleared so no
            // choice from the old list stays selected.
            ContextService.GlobalContext.GlobalConfig.provider = new ObservableCollection<IdName>(providers);
            context.Provider = null;
        }

        /// <summary>
        /// Each keystroke resets the 500 ms wait. Typing "abc" quickly therefore triggers one
        /// search, not three.
        /// </summary>
        private void txtSupplierName_TextChanged(object sender, TextChangedEventArgs e)
        {
            timer.Stop();
            timer.Start();
        }





        #endregion 客户端仓库的处理

        /// <summary>
        /// Delivery times are stored as selected ids joined by commas. Ids "1" and "3" give "1,3",
        /// and no selection gives "". This applies only when the DataContext is a sort request.
        /// </summary>
        private void CheckComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var body = this.DataContext as GetSortCommodityListReq;
            if (body == null) return;
            body.delivery_time = "";
            var cb = sender as HandyControl.Controls.CheckComboBox;
            var items = cb.SelectedItems.OfType<IdName>().ToList();
            string joinString = string.Join(",", items.Select(p => p.id));
            body.delivery_time = joinString;
        }

        /// <summary>
        /// Makes the tags single-choice by clearing IsSelected on every other tag, matched by name,
        /// so tags sharing the checked tag's name stay selected.
        /// </summary>
        private void OptionalRadioButton_Checked_2(object sender, RoutedEventArgs e)
        {
            var radio = (sender as OptionalRadioButton).Tag as IdName;
            var items = ContextService.GlobalContext.GlobalConfig.commodity_tag_list;
            foreach (var tag in items.Where(p => p.name != radio.name))
            {
                tag.IsSelected = false;
            }
        }

        /// <summary>
        /// Each warehouse change marks the checked warehouses IsSelected, which store_id reads, and
        /// rebuilds the storage area choices.
        /// </summary>
        private void cboStorageHouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var house in cboStorageHouse.Items.OfType<IdName>())
                house.IsSelected = cboStorageHouse.SelectedItems.Contains(house);
            SetStorageAreaSource();
        }
    }
}
