/*
 * Dialog for picking one sort order for an order list, with a different set of options and config
 * key for product sorting and for customer sorting. Module must be set before the control loads,
 * because both Loaded and OK branch on it. Loaded rebuilds the options, checks the stored one and
 * binds them to radio buttons that share one group. OK saves the checked option's id under the
 * module's key and raises SelectFinished with the same id before hiding.
 */
using System.Collections.Generic;

using System.Linq;
using System.Windows;

using ZensaLix.BusinessFramework;
using ZensaLix.Models.JsonModels.Public;


namespace WinSorting.WPF.Controls
{
    public partial class TableOrderChoose
    {
        List<IdName> columns = new List<IdName>();
        public TableOrderChoose()
        {
            InitializeComponent();
        }
        public event SelectFinishedEvent SelectFinished;
        /// <summary>
        /// Receives the id of the chosen option; for the default option that is whatever id it was
        /// created with, since none is assigned.
        /// </summary>
        public delegate void SelectFinishedEvent(string columnName);

        public ModuleNames Module { get; set; }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.Module == ModuleNames.ProductSorting)
            {
                // The radio buttons share a group, so at most one IsSelected is true and
                // FirstOrDefault picks it.
                BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue( "ShowOrderColumnProduct", columns.FirstOrDefault(p => p.IsSelected).id);
            }
            else if (this.Module == ModuleNames.CustomerSorting)
            {
                BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowOrderColumnCustomer", columns.FirstOrDefault(p=>p.IsSelected).id);
            }
          
            

            // For example, checking the order-quantity option passes "order_amount" here, the same
            // value just saved to config.
            SelectFinished?.Invoke(columns.FirstOrDefault(p => p.IsSelected).id);
            Visibility = Visibility.Collapsed;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        private void basketChoose_Loaded(object sender, RoutedEventArgs e)
        {
            // Stays "" if Module matches neither branch.
            string showOrderColumn = "";
            if (this.Module == ModuleNames.ProductSorting)
            {
                showOrderColumn = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowOrderColumnProduct");
                columns = new List<IdName>
                {
                    new IdName { name = "默认排序" },
                    new IdName { id = "user_name", name = "按客户名称" },
                    new IdName { id = "user_code", name = "按客户编码" },
                    new IdName { id = "order_amount", name = "按下单数量" },
                    new IdName { id = "line", name = "按线路" }
                };
            }
            else if (this.Module == ModuleNames.CustomerSorting)
            {
                showOrderColumn = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowOrderColumnCustomer");

                columns = new List<IdName>
                {
                    new IdName { name = "默认排序" },
                    new IdName { id = "order_commodity_sort", name = "按订单排序" },
                    new IdName { id = "order_amount", name = "按下单数量" },
                    new IdName { id = "commodity_category", name = "按商品分类" }
                };
            }
            // A stored "line" in product mode checks the last option. An id that no option has,
            // such as a customer-mode id under the product key, makes the first option the one
            // checked.
            var column=columns.FirstOrDefault(p => p.id==showOrderColumn);
            if (column == null)
            {
                columns[0].IsSelected = true;
            }
            else
            {
                column.IsSelected = true;
            }
            // The list is bound only after IsSelected is set, so the radio buttons start with the
            // stored choice.
            lbBasketList.ItemsSource = columns;
        }
    }
}
