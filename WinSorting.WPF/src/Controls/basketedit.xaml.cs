/*
 * A centered white dialog over a half-transparent black mask, with one text box and Cancel/OK
 * buttons. Both buttons only collapse the control, so the code that shows it must set Visibility
 * back to Visible. Nothing here reads or clears the text box, so typed text stays when the dialog
 * is hidden.
 */
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.Models;
using ZensaLix.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.LocalModels.Filter;
using ZensaLix.BusinessFramework;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.UIResources.Controls;

namespace WinSorting.WPF.Controls
{
    /// <summary>
    /// BasketEdit.xaml 的交互逻辑
    /// </summary>
    public partial class BasketEdit : UserControl
    {
        public BasketEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Confirm does not read txtUserName; like cancel, it only hides the overlay.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        private void filterTool_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void cboStorageHouse_DropDownClosed(object sender, EventArgs e)
        {
            
        }
    }
}
