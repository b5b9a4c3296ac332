/*
 * Filter panel that edits a GetSortUserListReq taken from DataContext. Delivery times, selected
 * lines and the chosen supplier are written into that object as the user clicks, so Cancel only
 * hides the panel and does not undo them. Typing in the supplier box restarts a 500 ms timer. When
 * the timer fires, or when Enter is pressed, the supplier list is reloaded from the service into
 * the global config. OK raises SelectFinished and hides the panel.
 */
using ZensaLix.BusinessFramework;
using ZensaLix.Models.JsonModels.Public;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.LocalModels.Filter;
using System.Collections.ObjectModel;
using System;
using HandyControl.Controls;
using ZensaLix.UIResources.Controls;

namespace WinSorting.WPF.Controls
{
    public partial class CustomerFilterTool : UserControl
    {
        /// <summary>
        /// One-shot delay. Each keystroke restarts it and Timer_Tick stops it after one fetch, so a
        /// search runs only after 500 ms without typing.
        /// </summary>
        private DispatcherTimer timer;

        public CustomerFilterTool()
        {
            InitializeComponent();
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.IsEnabled = false;
            timer.Tick += Timer_Tick;
            this.IsVisibleChanged += CustomerFilterTool_IsVisibleChanged;
        }

        private async void CustomerFilterTool_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs only when the panel becomes visible. The purchase stock type box is shown only
            // when is_open_purchase_task is "1".
            if ((bool)e.NewValue)
            {
                cboPurchaseStockType.Visibility = ContextService.GlobalContext.GlobalConfig.is_open_purchase_task == "1" ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // One second after showing, the storage-house drop-down is opened and closed
                // again, even if the panel has been hidden in the meantime.
                await System.Threading.Tasks.Task.Delay(1000);

                cboStorageHouse.IsDropDownOpen = true;
                cboStorageHouse.IsDropDownOpen = false;
            }
        }

        public delegate void SelectFinishedEvent();
        public event SelectFinishedEvent SelectFinished;


        /// <summary>
        /// The metadata default is a single FilterInfo instance shared by every control that never
        /// sets its own value.
        /// </summary>
        public FilterInfo FilterInfo
        {
            get { return (FilterInfo)GetValue(FilterInfoProperty); }
            set { SetValue(FilterInfoProperty, value); }
        }

        // Using a DependencyProperty as the backing store for FilterInfo.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FilterInfoProperty =
            DependencyProperty.Register("FilterInfo", typeof(FilterInfo), typeof(CustomerFilterTool), new PropertyMetadata(new FilterInfo()));



        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            SelectFinished?.Invoke();
            Visibility = System.Windows.Visibility.Collapsed;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = System.Windows.Visibility.Collapsed;
        }

        private void filterTool_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void OptionalRadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            // The template binds Tag to the whole item, so it carries the line's IdName.
            var linesItem = ((sender as OptionalRadioButton).Tag as IdName);
            (DataContext as GetSortUserListReq).Lines.Add(linesItem);
        }

        private void OptionalRadioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            var linesItem = ((sender as OptionalRadioButton).Tag as IdName);
            var data = DataContext as GetSortUserListReq;
            if (data.Lines.Contains(linesItem))
                data.Lines.Remove(linesItem);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            GetProviders();
            timer.Stop();
        }

        /// <summary>
        /// Without an argument it searches by the bound SupplierKeyword. It asks for up to 9999
        /// providers in one page, and the call returns through out parameters on the UI thread. A
        /// failed call leaves the previous list and the chosen supplier as they were.
        /// </summary>
        private void GetProviders(string searchText=null)
        {
            var data = DataContext as GetSortUserListReq;
            if (data == null)
                return;
            var req = new GetProviderListReq();
            req.pageSize = 9999;
            req.name_or_code = searchText == null ? data.SupplierKeyword : searchText;
            if (BusinessFactory.GetInstance().GetJsonDataService<GetProviderListReq, GetProviderListResp>().GetJsonData(req, out GetProviderListResp resp, out string errormsg))
            {
                if (resp.data != null && resp != null && resp.data != null)
                {
                    var items = resp.data.ToList();
                    ContextService.GlobalContext.GlobalConfig.provider1 = new ObservableCollection<IdName>(items);
                    // Clears the chosen supplier each time a new list arrives.
                    data.Provider = null;
                }
            }
        }

        private void txtSupplierName_KeyUp(object sender, KeyEventArgs e)
        {
            // Searches at once. The timer started by TextChanged can still fire afterwards and
            // search again.
            if (e.Key == Key.Return)
            {
                GetProviders();
            }
        }

        private void OptionalRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Unlike lines, only one supplier is kept, because each check replaces Provider.
            var item = ((sender as OptionalRadioButton).Tag as IdName);
            (DataContext as GetSortUserListReq).Provider = item;
        }

        private void txtSupplierName_TextChanged(object sender, TextChangedEventArgs e)
        {
            timer.Stop();
            timer.Start();
        }

        private void CheckComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var data = DataContext as GetSortUserListReq;
            if (data == null)
                return;
            data.delivery_time = "";
            var v = sender as CheckComboBox;
            // Joins the ids of all checked items with commas. For example, ids "1" and "3" give
            // "1,3", and with nothing checked the value is "".
            var selectedValue = string.Join(",", v.SelectedItems.OfType<IdName>().ToList().Select(p => p.id));
            data.delivery_time = selectedValue; 
        }

        /// <summary>
        /// 勾选的仓库标记为IsSelected，store_id由此取值
        /// </summary>
        private void cboStorageHouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var house in cboStorageHouse.Items.OfType<IdName>())
                house.IsSelected = cboStorageHouse.SelectedItems.Contains(house);
        }
    }
}
