/*
 * Dialog for queueing new goods to pre-sort, on the PrepareSortingViewModel inherited from the
 * hosting PrepareSortingView. Typing in the search box asks the view model for matching
 * commodities; the chosen commodity and the typed amount are appended to NewGoodsList, and submit
 * hands the whole queue to AddAsync, which reloads the pre-pack list. Cancel only collapses; the
 * queue stays on the view model.
 */
using System.Windows;
using System.Windows.Controls;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Controls
{
    public partial class AddPrepareSorting : UserControl
    {
        public AddPrepareSorting()
        {
            InitializeComponent();
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DataContext is PrepareSortingViewModel vm && this.IsVisible)
            {
                vm.GetCommodityListAsync(txtSearch.Text);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is PrepareSortingViewModel vm))
                return;
            if (vm.SelectedCommodity == null)
            {
                CommonService.MsgBoxService.ShowMsg("请选择商品", "提示");
                return;
            }
            if (!decimal.TryParse(txtAmount.Text, out decimal amount) || amount <= 0)
            {
                CommonService.MsgBoxService.ShowMsg("请输入正确的数量", "提示");
                return;
            }
            vm.NewGoodsList.Add(new NewGoods { Detail = vm.SelectedCommodity, Amount = txtAmount.Text });
            txtAmount.Clear();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is PrepareSortingViewModel vm && (sender as Button)?.Tag is NewGoods goods)
            {
                vm.NewGoodsList.Remove(goods);
            }
        }

        /// <summary>
        /// 提交待新增的商品
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is PrepareSortingViewModel vm))
                return;
            if (vm.NewGoodsList.Count == 0)
            {
                CommonService.MsgBoxService.ShowMsg("请先添加商品", "提示");
                return;
            }
            vm.AddAsync();
            this.Visibility = Visibility.Collapsed;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }
    }
}
