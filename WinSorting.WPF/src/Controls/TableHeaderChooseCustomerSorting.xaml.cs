/*
 * Dialog with one checkbox that controls whether customer codes are shown. On load it copies the
 * global ShowCustomerUserCode flag into a fresh one-item list. OK writes the checkbox state back
 * to the global flag, stores it in app config, raises SelectFinished and hides. Cancel hides
 * without writing, and the next load discards any unsaved tick.
 */
using ZensaLix.BusinessFramework;
using ZensaLix.Models.JsonModels.Public;

using System.Collections.Generic;

using System.Windows;

namespace WinSorting.WPF.Controls
{
    public partial class TableHeaderChooseCustomerSorting
    {
        List<IdName> columns = new List<IdName>();
        public TableHeaderChooseCustomerSorting()
        {
            InitializeComponent();
        }
        public event SelectFinishedEvent SelectFinished;
        public delegate void SelectFinishedEvent();

        public string Module { get; set; }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // columns holds exactly one item after Loaded, so index 0 is the customer-code option.
            ContextService.GlobalContext.ShowCustomerUserCode = columns[0].IsSelected;
            // Stored as the text "是" or "否" (yes/no), not as a boolean.
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowCustomerUserCode", ContextService.GlobalContext.ShowCustomerUserCode?"是":"否");
            SelectFinished?.Invoke();
            Visibility = Visibility.Collapsed;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        private void basketChoose_Loaded(object sender, RoutedEventArgs e)
        {
            columns = new List<IdName>
            {
                new IdName { name = "客户编码" },
            };

            var flag = ContextService.GlobalContext.ShowCustomerUserCode;

            columns[0].IsSelected=flag;


            lbBasketList.ItemsSource = columns;
        }
    }
}
