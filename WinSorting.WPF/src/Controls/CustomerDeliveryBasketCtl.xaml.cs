/*
 * Overlay where staff set, per order, how many deposit crates of each kind go out, then send the
 * totals to the server. Each order row holds a list of crate entries ending in a virtual
 * placeholder whose id is "0". Choosing a crate type in a row's combo box turns that placeholder
 * into a real entry and appends a fresh one. The plus/minus images and the clear/delete buttons
 * change counts in place on the bound objects. Save posts the non-virtual entries of orders in
 * mode 300 from a background worker and hides the overlay only when the server answers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ZensaLix.BusinessFramework;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Utils;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Controls
{
    public partial class CustomerDeliveryBasketCtl : UserControl
    {
        /// <summary>
        /// Must be assigned before Save runs, because Save sets and clears ShowLoading on it to
        /// show the busy state around the request.
        /// </summary>
        public CustomerSortingViewModel SortingViewModel { get; set; }
        public CustomerDeliveryBasketCtl()
        {
            InitializeComponent();
            IsVisibleChanged += BasketChoose_IsVisibleChanged;
        }

        private void BasketChoose_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Raised only by btnReset_Click, after the global basket counts have been zeroed.
        /// </summary>
        public event SelectFinishedEvent SelectFinished;
        public delegate void SelectFinishedEvent();

        public Basket SelectBasket { get; set; }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Save();
        }
        /// <summary>
        /// Runs the request on a BackgroundWorker thread, so UI changes inside DoWork go through
        /// DispatcherUtils.Invoke. RunWorkerCompleted clears the loading flag whether the call
        /// succeeded or not.
        /// </summary>
        public void Save()
        {
            var vm = DataContext as CustomerDeliveryBasketViewModel;
            SortingViewModel.ShowLoading = true;
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (s, e) =>
            {
                string msg;
                // Builds one record per entry: an order in mode 300 with two chosen crate types
                // and the trailing placeholder gives two records, (OrderId, Id, Count) each.
                // Entries whose count is 0 are still sent, and orders in any other mode are left
                // out entirely.
                SaveCustomerDeliveryBasketsReq requestJson = new SaveCustomerDeliveryBasketsReq
                {
                    content = JsonConvertUtils.ObjToJson(vm.OrderBasketList.
                    Where(p => p.mode == 300).
                    SelectMany(p => p.BasketList.Where(k => !k.VirtualItem).Select(k => new SaveCustomerDeliveryBasket(p.OrderId, k.Id, k.Count))).ToList())
                };

                bool success = BusinessFactory.GetInstance().GetJsonDataService<SaveCustomerDeliveryBasketsReq, RespBase>()
                    .GetJsonData(requestJson, out RespBase respJson, out msg, true);
                // A successful call with a null response counts as failure, so the overlay stays
                // open for another try.
                if (success && respJson != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {

                        Visibility = Visibility.Collapsed;
                    });

                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {

                        // On failure with an empty message nothing is shown, and the overlay
                        // simply stays visible.
                        if (!string.IsNullOrEmpty(msg))
                        {
                            ZensaLix.BusinessCommon.CommonService.MsgBoxService.ShowMsg(msg);
                        }
                    });
                }
            };
            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                SortingViewModel.ShowLoading = false;
            };
            backgroundWorker.RunWorkerAsync();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        public void SetBasketList(ObservableCollection<Basket> basketList)
        {

        }

        /// <summary>
        /// Copy of the global basket list, rebuilt on every Loaded, so count changes on these
        /// copies leave ContextService.GlobalContext.BasketList untouched.
        /// </summary>
        List<Basket> baskets = new List<Basket>();
        private void basketChoose_Loaded(object sender, RoutedEventArgs e)
        {
            baskets = new List<Basket>();
            foreach (var item in ContextService.GlobalContext.BasketList)
            {
                var newItem = new Basket
                {
                    id = item.id,
                    name = item.name,
                    unit_desc = item.unit_desc,
                    weight = item.weight,
                };
                newItem.Count = item.Count;
                baskets.Add(newItem);
            }
        }

        /// <summary>
        /// Zeroes the counts on the shared global list itself, not on the local copies, before
        /// notifying listeners and hiding.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in ContextService.GlobalContext.BasketList)
            {
                item.Count = 0;
            }
            SelectFinished?.Invoke();
            Visibility = Visibility.Collapsed;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Minus button: the Tag is the row's entry, and the guard keeps the count from going below
        /// 0.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CustomerDeliveryBasket model = (sender as Image).Tag as CustomerDeliveryBasket;
            if (model.Count == 0)
            {
                return;
            }
            model.Count--;
        }

        /// <summary>
        /// Plus button: the count has no upper bound here.
        /// </summary>
        private void Image_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            CustomerDeliveryBasket model = (sender as Image).Tag as CustomerDeliveryBasket;
            model.Count++;
        }

        /// <summary>
        /// Clears every count in the order's list but keeps the entries, including the placeholder,
        /// in place.
        /// </summary>
        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
            var model = ((sender as Button).Tag as CustomerOrderDeliveryBasket);
            model.BasketList.ToList().ForEach(p => { p.Count = 0; });
        }

        /// <summary>
        /// The Tag is the owning order row. If that order already has an entry with the chosen
        /// name, the selection is cleared and nothing changes, so each crate type appears at most
        /// once per order.
        /// </summary>
        private void comboBox1_DropDownClosed(object sender, EventArgs e)
        {
            var combox = sender as ComboBox;
            var selectedItem = combox.SelectedItem as CustomerDeliveryBasket;
            if (selectedItem == null)
            {
                return;
            }
            selectedItem.VirtualItem = false;
            var basketItem = combox.Tag as CustomerOrderDeliveryBasket;

            if (basketItem.BasketList.FirstOrDefault(p => p.Name == selectedItem.Name) != null)
            {
                combox.SelectedItem = null;
                return;
            }


            // The placeholder is found by its id "0" and becomes a real entry with the chosen id
            // and name, so Save will include it.
            var virtualItem = basketItem.BasketList.FirstOrDefault(p => p.Id == "0");
            virtualItem.VirtualItem = false;
            virtualItem.Id = selectedItem.Id;
            virtualItem.Name = selectedItem.Name;


            // A new virtual placeholder keeps an empty slot at the end of the list for the next
            // crate type.
            var newItem = new CustomerDeliveryBasket("0", "添加押金筐", 0, true);
            basketItem.BasketList.Add(newItem);
        }

        /// <summary>
        /// The button's DataContext is the row's entry. Setting its count to 0 leaves the entry in
        /// the list, so it is still saved with a count of 0.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var canShowSelectControl = button.DataContext as CustomerDeliveryBasket;
            canShowSelectControl.Count = 0;
        }
    }
}
