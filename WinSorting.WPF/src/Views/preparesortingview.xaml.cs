/*
 * Hosts the pre-sorting goods list and reloads it through the view model whenever a filter
 * changes: the customer-name box, the send date picker, the warehouse combo box, or the visibility
 * of the inner detail view. Each reload goes through GetPrepareCommodityListAsync and happens only
 * while this control is visible. Row buttons store the chosen commodity from their Tag on the view
 * model, then open the mark or detail dialog inside dialogContainer, which holds one dialog at a
 * time. The add button opens the add dialog the same way. Return hides the control instead of
 * removing it, so its view model and filters are kept.
 */
using ZensaLix.Models.JsonModels.Sort;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSorting.WPF.Controls;
using WinSorting.WPF.ViewModels;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// PrepareSortingView.xaml 的交互逻辑
    /// </summary>
    public partial class PrepareSortingView : UserControl
    {
        /// <summary>
        /// Cached copy of DataContext, refreshed by the visibility and filter handlers; the row
        /// button handlers use whatever value it was last given.
        /// </summary>
        PrepareSortingViewModel vm;
        public PrepareSortingView()
        {
            InitializeComponent();
            // The view model is created here and reached later only through DataContext.
            this.DataContext = new PrepareSortingViewModel();
            this.sortingDetailView.Loaded += PrepareSortingView_Loaded;
            this.sortingDetailView.IsVisibleChanged += PrepareSortingView_IsVisibleChanged;
            this.cboStorageHouse.SelectionChanged += CboStorageHouse_SelectionChanged;
        }

        private void PrepareSortingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            vm = this.DataContext as PrepareSortingViewModel;
            if (vm != null)
            {
                // The event belongs to sortingDetailView, but the check is on this control's own
                // visibility, so no load runs while the whole screen is hidden.
                if (this.IsVisible)
                {
                    vm.GetPrepareCommodityListAsync();
                }
            }
        }

        private void CboStorageHouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void PrepareSortingView_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btnChooseBasket_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a single dialog in the container; UpdateLayout forces a layout
            // pass after the removal, before the new dialog is added.
            this.dialogContainer.Children.Clear();
            this.dialogContainer.UpdateLayout();
            var taskView = new AddPrepareSorting();
            this.dialogContainer.Children.Add(taskView);
            taskView.Visibility = Visibility.Visible;
        }

        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Hidden rather than removed, so the same instance and state come back when shown
            // again. Becoming visible again changes the inner view's visibility and so triggers a
            // reload.
            this.Visibility = Visibility.Hidden;
            Index.WinMainPoint.Return();
        }

        private void pageBtnPre_Click(object sender, RoutedEventArgs e)
        {

        }

        private void pageBtnNext_Click(object sender, RoutedEventArgs e)
        {

        }

        private void cboStorageHouse_DropDownClosed(object sender, EventArgs e)
        {

        }

        private void dpkSendDate_TimeChangeRouted(object sender, RoutedEventArgs e)
        {
            // A date change reloads with no customer-name argument, unlike the text and warehouse
            // handlers.
            vm = this.DataContext as PrepareSortingViewModel;
            if (vm != null)
            {
                if (this.IsVisible)
                {
                    vm.GetPrepareCommodityListAsync();
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The Tag carries the row's commodity, and "as" gives null when it holds another type.
            // The selection is stored on the view model before the dialog is built.
            vm.SelectedPrepareCommodity = (sender as Button).Tag as PrepareSortingCommodity;
            this.dialogContainer.Children.Clear();
            this.dialogContainer.UpdateLayout();
            var taskView = new PrepareSortingMarkTool();
            this.dialogContainer.Children.Add(taskView);
            taskView.Visibility = Visibility.Visible;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Same flow as the mark button, but it opens the detail dialog for the tagged
            // commodity.
            vm.SelectedPrepareCommodity = (sender as Button).Tag as PrepareSortingCommodity;
            this.dialogContainer.Children.Clear();
            this.dialogContainer.UpdateLayout();
            var taskView = new PrepareSortingDetail();
            this.dialogContainer.Children.Add(taskView);
            taskView.Visibility = Visibility.Visible;
        }

        private void txtCustomerName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            vm = this.DataContext as PrepareSortingViewModel;
            if (vm != null)
            {
                if (this.IsVisible)
                {
                    // Reloads filtered by the box's Text on each typed character, once that character is in Text.
                    var model = vm;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var v = this.txtCustomerName.Text;
                        model.GetPrepareCommodityListAsync(v);
                    }));
                }
            }
        }

        private void txtCustomerName_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Backspace is handled on key up because it raises no text input, and by then Text no
            // longer has the removed character.
            if (Key.Back == e.Key)
            {
                vm = this.DataContext as PrepareSortingViewModel;
                if (vm != null)
                {
                    if (this.IsVisible)
                    {
                        var v = this.txtCustomerName.Text;
                        vm.GetPrepareCommodityListAsync(v);
                    }
                }
            }
        }

        private void cboStorageHouse_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            vm = this.DataContext as PrepareSortingViewModel;
            if (vm != null)
            {
                if (this.IsVisible)
                {
                    // A warehouse change keeps the customer-name filter by passing the current
                    // text.
                    var v = this.txtCustomerName.Text;
                    vm.GetPrepareCommodityListAsync(v);
                }
            }
        }
    }
}
