/*
 * Finds goods for sorting on the delivery date held by PrepareSortingViewModel, either from a
 * scanned code or from a name picked in an autocomplete list, and opens the product sorting page
 * through Index.ShowMainView. The search box has two modes. In scan mode it is cleared, disabled
 * and unfocused, and scans are accepted. In name mode it is enabled and focused, which makes the
 * scan handler ignore scans. Typed text and backspaces query the view model, and the bound
 * suggestion list shows the results.
 */
using ZensaLix.BusinessCommon.CommonService;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSorting.WPF.ViewModels;
using ZensaLix.Utils;
using ZensaLix.Models;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// ScanSortingView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanSortingView : UserControl
    {
        PrepareSortingViewModel vm;
        /// <summary>
        /// Set to true when the view is shown and false by the return button.
        /// </summary>
        public static bool IsShown = false;
        public ScanSortingView()
        {
            InitializeComponent();
            this.Loaded += ScanSortingView_Loaded;
            this.IsVisibleChanged += ScanSortingView_IsVisibleChanged;
        }

        /// <summary>
        /// Every show resets the screen to scan mode and subscribes to the shared scanner, and
        /// hiding unsubscribes.
        /// </summary>
        private void ScanSortingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Convert.ToBoolean(e.NewValue))
            {
                vm = this.DataContext as PrepareSortingViewModel;
                IsShown = true;
                this.tbSearch.Clear();
                this.tbSearch.NullText = "请使用扫描枪进行扫码";
                this.tbSearch.IsEnabled = false;
                Keyboard.ClearFocus();
                this.autoPanel.Visibility = Visibility.Collapsed;
                BarCodeScanner.globalCodeScanner.BarCodeInput += GlobalCodeScanner_BarCodeInput;
            }
            else
                BarCodeScanner.globalCodeScanner.BarCodeInput -= GlobalCodeScanner_BarCodeInput;
        }

        private void GlobalCodeScanner_BarCodeInput(object sender, BarCodeEventArgs e)
        {
            if (this.Visibility != Visibility.Visible)
                return;
            if (this.tbSearch.IsFocused)
                return;
            // Only the 11th to 15th characters (index 10, length 5) are read as the commodity id,
            // so codes shorter than 15 characters are skipped, and an id of 0 opens nothing.
            if (e.BarCode == null || e.BarCode.Length < 15)
                return;
            int cID = e.BarCode.Substring(10, 5).ToInt();
            if (cID == 0) return;
            Index.ShowMainView(Index.WinMainPoint.productSortingView, true, null, cID.ToString(), vm.ScanDelivery_date.ToString("yyyy-MM-dd"));
        }

        private void ScanSortingView_Loaded(object sender, RoutedEventArgs e)
        {
            vm = this.DataContext as PrepareSortingViewModel;
        }

        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
            IsShown = false;
            Index.WinMainPoint.Return();
        }

        /// <summary>
        /// Back to scan mode, and the current suggestions are also cleared.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.tbSearch.Clear();
            this.tbSearch.NullText = "请使用扫描枪进行扫码";
            this.tbSearch.IsEnabled = false;
            Keyboard.ClearFocus();
            this.autoPanel.Visibility = Visibility.Collapsed;
            vm.AutoCompleteCommodities.Clear();
        }

        /// <summary>
        /// Name mode. Focusing the box also makes the scan handler ignore scans.
        /// </summary>
        private void Image_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            this.tbSearch.NullText = "请输入商品名称";
            this.tbSearch.IsEnabled = true;
            this.tbSearch.Focus();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// After opening the page, the selection is cleared so the same item can be picked again.
        /// The SelectionChanged raised by that reset stops at the null check.
        /// </summary>
        private void autoPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (vm.SelectedCommodity == null) return;
            Index.ShowMainView(Index.WinMainPoint.productSortingView, true, null, vm.SelectedCommodity.commodity_id.ToString(), vm.ScanDelivery_date.ToString("yyyy-MM-dd"));
            vm.SelectedCommodity = null;

        }
        /// <summary>
        /// Marking the click handled keeps it from bubbling past the list.
        /// </summary>
        private void autoPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Preview runs before the box takes the input, so the query is built as the current text
        /// with the new characters in place of the selection at the caret, e.g. "ap" then "p" gives "app".
        /// </summary>
        private void txtCustomerName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            this.autoPanel.Visibility = Visibility.Visible;
            if (vm != null)
            {
                string searchText = (this.tbSearch.Text ?? string.Empty).Remove(this.tbSearch.SelectionStart, this.tbSearch.SelectionLength).Insert(this.tbSearch.SelectionStart, e.Text);
                vm.GetCommodityListAsync(searchText);
            }
        }

        /// <summary>
        /// Backspace produces no text input, so it is handled on key up, after the deletion. An
        /// emptied box hides the list without sending a query.
        /// </summary>
        private void tbSearch_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                this.autoPanel.Visibility = Visibility.Visible;
                if (vm != null)
                {
                    if (string.IsNullOrEmpty(this.tbSearch.Text))
                    {
                        this.autoPanel.Visibility = Visibility.Collapsed;
                        return;
                    }
                    vm.GetCommodityListAsync(this.tbSearch.Text);
                }
            }
        }
    }
}
