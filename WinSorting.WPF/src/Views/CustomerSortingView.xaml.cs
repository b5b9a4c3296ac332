/*
 * Drives the customer list screen of the sorting app, where every refresh goes through the view
 * model's GetCustomerListAsyn(null) after one of the following: showing the screen, a 500 ms pause
 * in typing, the filter or display-setting choosers finishing, the refresh button, or the detail
 * view closing. While the screen is visible it listens to the shared barcode scanner, and a scan
 * only fills the name box, which then starts the same typing delay. Clicking a customer's radio
 * button opens the detail view on a new detail view model that shares the customer list. Clicking
 * the basket area loads that customer's deposit baskets and shows them in an overlay control.
 */
using ZensaLix.UIResources.UIHelper;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using WinSorting.WPF.ViewModels;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.Models;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// CustomerSortingView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerSortingView : UserControl
    {
        /// <summary>
        /// Created on first read of ViewModel and then reused, so the list, the detail view and the
        /// basket overlay all work on the same instance unless the setter replaces it.
        /// </summary>
        CustomerSortingViewModel _viewModel;
        /// <summary>
        /// Typing delay: each text change restarts it, and it fires once after 500 ms with no
        /// further change.
        /// </summary>
        DispatcherTimer timer;

        public CustomerSortingViewModel ViewModel {
            get {
                if (_viewModel == null)
                    _viewModel = new CustomerSortingViewModel();
                return _viewModel;
            }
            set
            {
                _viewModel = value;
            }
        }

        public CustomerSortingView()
        {
            InitializeComponent();
            // Disabled at first, so no reload runs until the first text change starts it.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.IsEnabled = false;
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Stops itself after one reload, so typing "abc" at 200 ms intervals gives a single reload
        /// 500 ms after the "c".
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            ViewModel.GetCustomerListAsyn(null);
            this.timer.Stop();
        }

        private void customerSortingView_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = ViewModel;
        }

        /// <summary>
        /// Each show adds the scanner handler once and each hide removes it once, so only a visible
        /// screen reacts to scans and handlers do not pile up across repeated shows.
        /// </summary>
        private void customerSortingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Convert.ToBoolean(e.NewValue))
            {
                this.DataContext = ViewModel;
                ViewModel.GetCustomerListAsyn(null);
                BarCodeScanner.globalCodeScanner.BarCodeInput += GlobalCodeScanner_BarCodeInput;
            }
            else {
                BarCodeScanner.globalCodeScanner.BarCodeInput -= GlobalCodeScanner_BarCodeInput;
            }
        }

        /// <summary>
        /// Scans are ignored unless the name box has focus, and the Text set here raises
        /// TextChanged, which leads to the delayed reload.
        /// </summary>
        private void GlobalCodeScanner_BarCodeInput(object sender, BarCodeEventArgs e)
        {
            if (this.txtCustomerName.IsFocused) {
                this.txtCustomerName.Clear();
                this.txtCustomerName.Text = e.BarCode;
            }
        }

        private void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            CustomerSortingViewModel vm = this.DataContext as CustomerSortingViewModel;
            if (vm == null) return;
            this.ctrlFilter.Visibility = Visibility.Visible;
        }

        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
            Index.WinMainPoint.Return();
        }

        private void ctrlFilter_SelectFinished()
        {
            ViewModel.GetCustomerListAsyn(null);
        }

        private void txtCustomerName_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Stop before Start resets the countdown, so the reload waits until typing pauses.
        /// </summary>
        private void txtCustomerName_TextChanged(object sender, TextChangedEventArgs e)
        {
            timer.Stop();
            timer.Start();
        }

        /// <summary>
        /// This reads the detail view's Visibility rather than e.NewValue, so the list is reloaded
        /// when the detail view has been collapsed, which is the way back from the details to this
        /// list.
        /// </summary>
        private void detailView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.detailView.Visibility == Visibility.Collapsed)
                ViewModel.GetCustomerListAsyn(null);
        }

        private void PageBtnPre_Click(object sender, RoutedEventArgs e)
        {
            // Offset changes of 200 are relative to the current position of the list's inner
            // ScrollViewer.
            var s = lbCustomers.GetChildObjects<ScrollViewer>().First();
            s.ScrollToVerticalOffset(s.VerticalOffset - 200);

        }

        private void PageBtnNext_Click(object sender, RoutedEventArgs e)
        {
            var s = lbCustomers.GetChildObjects<ScrollViewer>().First();
            s.ScrollToVerticalOffset(s.VerticalOffset + 200);
        }

        /// <summary>
        /// Runs on every layout pass. FirstOrDefault returns nothing until the list's template has
        /// built its ScrollViewer, and the page buttons show only while the list overflows
        /// vertically.
        /// </summary>
        private void LbCustomers_LayoutUpdated(object sender, EventArgs e)
        {
            var s = lbCustomers.GetChildObjects<ScrollViewer>().FirstOrDefault();
            if (s == null) return;
            if (s.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                pageButtons.Visibility = Visibility.Visible;
            }
            else {
                pageButtons.Visibility = Visibility.Collapsed;
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid g = sender as Grid;
            CustomerInfo customer = g.Tag as CustomerInfo;
            ShowCustomerDeliveryBasketView(customer);
        }

        /// <summary>
        /// The overlay is built only after the async basket request calls back. Basket options
        /// start with amount 0, and the order baskets keep their actual amounts.
        /// </summary>
        void ShowCustomerDeliveryBasketView(CustomerInfo customer)
        {
            CustomerDeliveryBasketViewModel vm = new CustomerDeliveryBasketViewModel();
            vm.OrderBasketList = new List<CustomerOrderDeliveryBasket>();
            vm.BasketOptions = new List<CustomerDeliveryBasket>();
            _viewModel.GetCustomerDeliveryBasketsAsyn(customer.user_id, (data, basketOptions) => {
                var view = new WinSorting.WPF.Controls.CustomerDeliveryBasketCtl();
                view.SortingViewModel = _viewModel;
                if (basketOptions != null && basketOptions.Count > 0)
                {
                    basketOptions.ForEach(p => vm.BasketOptions.Add(new CustomerDeliveryBasket(p.id, p.basket_name, 0, false)));
                }
                if (data != null && data.Count > 0)
                {
                    data.ForEach(p => {
                        CustomerOrderDeliveryBasket customerOrderDeliveryBasket = new CustomerOrderDeliveryBasket();
                        customerOrderDeliveryBasket.OrderId = p.order_id;
                        customerOrderDeliveryBasket.OrderNo = p.order_no;
                        customerOrderDeliveryBasket.CreatedDate = p.create_date;
                        customerOrderDeliveryBasket.mode = p.mode;
                        customerOrderDeliveryBasket.BasketList = new System.Collections.ObjectModel.ObservableCollection<CustomerDeliveryBasket>();
                        // After the order's own baskets, a final entry with id "0" and the true
                        // flag is appended as the add-basket item, so every order's list ends with
                        // it.
                        p.Baskets.ForEach(k => customerOrderDeliveryBasket.BasketList.Add(new CustomerDeliveryBasket(k.id, k.name, k.actual_amount, false)));
                        customerOrderDeliveryBasket.BasketList.Add(new CustomerDeliveryBasket("0", "添加押金筐", 0, true));
                        vm.OrderBasketList.Add(customerOrderDeliveryBasket);
                    });

                    view.DataContext = vm;
                    view.Visibility = Visibility.Visible;
                    // Clearing first keeps at most one basket control in the grid. A new control
                    // replaces any earlier one.
                    this.gridDeliveryBasket.Children.Clear();
                    this.gridDeliveryBasket.UpdateLayout();
                    this.gridDeliveryBasket.Children.Add(view);
                }
                else
                {

                    // With no orders, no control is shown, even when basket options came back.
                    MsgBoxService.ShowPopupMsg("该客户没有押金筐");
                }
            });
        }

        private void AiRadioButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            if (btn == null || btn.Tag == null) return;
            // The detail model gets the clicked customer's id and the list's current request. It
            // shares the same CustomerList object, so marking the customer selected here also
            // changes the list bound on this screen.
            CustomerSortingDetailViewModel vm = new CustomerSortingDetailViewModel(btn.Tag.ToString(),this.ViewModel.SortUserListReq);
            vm.ParentModel = ViewModel;
            vm.CustomerList = ViewModel.CustomerList;
            vm.CustomerList.FirstOrDefault(p => p.user_id == btn.Tag.ToString()).IsSelected = true;
            this.detailView.DataContext = vm;
            this.detailView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Each click makes a new chooser, and the earlier one is removed from the grid first.
        /// </summary>
        private void btnDisplaySetting_Click(object sender, RoutedEventArgs e)
        {
            this.gridBasketChoose.Children.Clear();
            this.gridBasketChoose.UpdateLayout();
            WinSorting.WPF.Controls.TableHeaderChooseCustomerSorting headerChoose = new WinSorting.WPF.Controls.TableHeaderChooseCustomerSorting();
            headerChoose.SelectFinished += TableHeaderChoose_SelectFinished;
            this.gridBasketChoose.Children.Add(headerChoose);
            headerChoose.Visibility = Visibility.Visible;
        }
        private void TableHeaderChoose_SelectFinished()
        {
            CustomerSortingViewModel vm = this.DataContext as CustomerSortingViewModel;
            if (vm == null) return;
            vm.GetCustomerListAsyn(null);
        }

        /// <summary>
        /// Refresh button. It reloads only when the DataContext is the customer sorting view model.
        /// </summary>
        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
            CustomerSortingViewModel vm = this.DataContext as CustomerSortingViewModel;
            if (vm == null) return;
            vm.GetCustomerListAsyn(null);
        }
    }
}
