/*
 * Lists prepared sorting details from the shared PrepareSortingViewModel and reprints a package
 * label when a row's print text is tapped. On load, it resets the view model's entry fields and
 * asks it to fetch the detail list. The close mark only collapses the control.
 */
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.Models.JsonModels.Sort;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSorting.WPF.ViewModels;


namespace WinSorting.WPF.Controls
{
    public partial class PrepareSortingDetail : UserControl
    {
        /// <summary>
        /// vm
        /// </summary>
        PrepareSortingViewModel vm;
        public PrepareSortingDetail()
        {
            InitializeComponent();
            this.Loaded += PrepareSortingMarkTool_Loaded;
        }

        private void PrepareSortingMarkTool_Loaded(object sender, RoutedEventArgs e)
        {
            vm = DataContext as PrepareSortingViewModel;
            vm.Package_num = null;
            vm.Num = null;
            vm.IsMultiplePackage = false;
            vm.GetPrepareDetailListAsync();
        }

        private void Path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(vm != null)
            {
                // Each row's Tag is bound to its whole PrepareSortingDetailModel, so the tapped
                // item supplies the id, num, package_num and commodity_id that the reprint uses.
                PrepareSortingDetailModel model = (sender as TextBlock).Tag as PrepareSortingDetailModel;
                 PrintService.PrintPackage(model.id, model.num, model.package_num, model.commodity_id);
            }  
        }
    }
}
