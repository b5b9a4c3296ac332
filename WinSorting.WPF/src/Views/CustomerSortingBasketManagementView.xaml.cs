/*
 * Code-behind for a basket management screen: each event handler forwards its click to the
 * CustomerSortingBasketManagementViewModel taken from DataContext and reacts in a callback, mostly
 * by showing or hiding the detailDialog and basketsDialog overlays. Choosing a basket loads its
 * commodity detail page by page. Choosing a commodity sets SelectedCommodity and opens the basket
 * list, and ExchangeUserBasket then completes the move. vm.Detail is the shared state: the detail
 * load sets it, the move, print and paging handlers read it, and closing the detail dialog clears
 * it.
 */
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.JsonModels.System;
using ZensaLix.Utils;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// CustomerSortingBasketManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerSortingBasketManagementView : UserControl
    {
        public CustomerSortingBasketManagementView()
        {
            this.InitializeComponent();
            this.IsVisibleChanged += CustomerSortingBasketManagementView_IsVisibleChanged;
        }

        private void CustomerSortingBasketManagementView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        //自定义返回按钮执行完毕则触发此事件
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Only collapses this control, which makes CustomerSortingDetailView reload its list;
            // view-model state such as Detail is left unchanged.
            this.Visibility = Visibility.Collapsed;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
           
            // Raised by buttons from the UserBasketTemplate resource. The clicked basket's detail
            // is loaded from the first page, and the dialog opens after loading even when Detail
            // comes back null; in that case the barcode image keeps its previous source.
            var button = sender as Button;
            if (button != null)
            {
                var line = button.Tag as UserBasket;
                var vm = DataContext as CustomerSortingBasketManagementViewModel;
                vm.CurrentPage = 1;
                vm.GetCommodityDetailAsyn(line.user_basket_id,vm.CurrentPage, () => {
                    detailDialog.Visibility = Visibility.Visible;
                    if (vm.Detail != null)
                    {
                        imageBarcode.Source = ImageUtils.CreateBarcodeImageSource(vm.Detail.bar_code);
                    }
                });
                
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Clearing Detail turns the print and paging buttons into no-ops, and makes
            // AiButton_Click treat the next move as having no source basket.
            detailDialog.Visibility = Visibility.Hidden;
            (DataContext as CustomerSortingBasketManagementViewModel).Detail = null;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CustomerSortingBasketManagementViewModel;
            // Only Cancel stops the delete; any other result proceeds, and the dialog hides once
            // the view model calls back.
            var ret = CommonService.MsgBoxService.ShowMsg("确定删除此框？删除后框中的商品会自动进入到未分配框商品列表中", ZensaLix.UIResources.Enums.MsgButton.OkCancel,"提示");
            if(ret == ZensaLix.UIResources.Enums.MsgResult.Cancel)
            {
                return;
            }
            vm.DeleteBasket(() => {
                detailDialog.Visibility = Visibility.Hidden;
            });
        }

        //调换
        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CustomerSortingBasketManagementViewModel;
            if (vm == null)
                return;
            var button = sender as Button;
            if (button != null)
            {
                string sourceId = null;
                // sourceId is passed only when the viewed basket is absent from BasketList. That
                // is the case after Button_Click_4 has filtered it out. When the picker is opened
                // from the main list through AiButton_Click_1, the list is unfiltered, so sourceId
                // stays null unless the detail basket was not among those loaded.
                if (vm.Detail != null && vm.BasketList.Any(p=> p.id == vm.Detail.user_basket_id)==false)
                {
                    sourceId=vm.Detail.user_basket_id;
                }
                var basket = button.Tag as BasketEntity;             

                vm.ExchangeUserBasket(basket.id,() => {
                    basketsDialog.Visibility = Visibility.Hidden;
                },sourceId);
            }

            
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CustomerSortingBasketManagementViewModel;
            if (vm == null)
                return;
            // Closing the basket picker resets paging to the first page without reloading
            // anything.
            vm.CurrentPage = 1;
            basketsDialog.Visibility = Visibility.Hidden;
        }

        private void AiButton_Click_1(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CustomerSortingBasketManagementViewModel;
            if (vm == null)
                return;
            var button = sender as Button;
            if (button != null)
            {
                var commodity = button.Tag as BasketCommodity;
                vm.SelectedCommodity = commodity;
            }
            // SelectedCommodity is set before the list loads; if the sender is not a Button, the
            // previous selection is kept.
            vm.GetBasketListAsyn(() => {
                basketsDialog.Visibility = Visibility.Visible;
            });
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CustomerSortingBasketManagementViewModel;
            if (vm == null)
                return;
            var button = sender as Button;
            if (button != null)
            {
                var commodity = button.Tag as BasketCommodity;
                vm.SelectedCommodity = commodity;
            }
            vm.GetBasketListAsyn(() => {
                //去掉当前框子
                var c = vm.BasketList.Where(p => p.id == vm.Detail.user_basket_id);
                if (c != null)
                {
                    vm.BasketList = vm.BasketList.Except(c).ToList();
                }
                if (vm.BasketList.Any())
                {
                    basketsDialog.Visibility = Visibility.Visible;
                }
                else
                {
                    CommonService.MsgBoxService.ShowMsg("没有多余的框子，请先增加框子","提示");
                }
            });
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CustomerSortingBasketManagementViewModel;
            if (vm == null)
                return;
            var button = sender as Button;
            if (button != null)
            {
                var commodity = button.Tag as BasketCommodity;
                // Removes the line by its order_commodity_id, with no confirmation prompt.
                vm.RemoveUserBasket(commodity.order_commodity_id, null);
            }
        }

        private void PageBtnPre_Click(object sender, RoutedEventArgs e)
        {
            // Paging here just scrolls the commodity list by 200 device-independent units per
            // click.
            scrollCommoditys.ScrollToVerticalOffset(scrollCommoditys.VerticalOffset - 200);
        }

        private void PageBtnNext_Click(object sender, RoutedEventArgs e)
        {
            scrollCommoditys.ScrollToVerticalOffset(scrollCommoditys.VerticalOffset +200);
        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CustomerSortingBasketManagementViewModel;
            if (vm == null)
                return;
            if (vm.Detail == null)
                return;
            // Printing reuses the static label routine of CustomerSortingDetailView, with the
            // delivery date taken from the view model.
            CustomerSortingDetailView.PrintBasketBarcode(vm.Detail.user_name, vm.DeliveryDate, vm.Detail.basket_num, vm.Detail.bar_code);
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CustomerSortingBasketManagementViewModel;
            if (vm == null)
                return;
            if (vm.Detail == null)
                return;

            // The prefix decrement updates vm.CurrentPage before the call, so the view model keeps
            // the new page: from page 3 it requests and stores page 2. No callback is passed, so
            // the dialogs stay as they are.
            vm.GetCommodityDetailAsyn(vm.Detail.user_basket_id, --vm.CurrentPage, null);

        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CustomerSortingBasketManagementViewModel;
            if (vm == null)
                return;
            if (vm.Detail == null)
                return;

            // Mirrors the previous-page handler with a prefix increment: page 3 becomes 4 both in
            // the request and in vm.CurrentPage.
            vm.GetCommodityDetailAsyn(vm.Detail.user_basket_id, ++vm.CurrentPage, null);
        }
    }
}
