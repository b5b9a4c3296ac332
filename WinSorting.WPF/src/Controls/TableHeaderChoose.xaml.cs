/*
 * Lets the user choose which optional columns the order table shows and saves each choice in the
 * app config as the string "是" or "否". On Loaded the control rebuilds its list of IdName entries
 * from the stored values and binds it to check boxes, which write straight into each entry's
 * IsSelected. OK reads those flags back by id, saves them, copies the customer-code choice into
 * the global context, raises SelectFinished and hides the panel. Cancel only hides it, so nothing
 * is saved. The store-area flag and Module decide which entries exist, and OK checks them again
 * when saving.
 */
using ZensaLix.BusinessFramework;
using ZensaLix.Models;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.UIResources.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WinSorting.WPF.Controls
{
    public partial class TableHeaderChoose : UserControl
    {
        /// <summary>
        /// Rebuilt on every Loaded and empty until then, so GetColumn returns null for every id
        /// before the first load.
        /// </summary>
        private List<IdName> columns = new List<IdName>();
        public TableHeaderChoose()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Raised after the config has been written, so handlers can read the saved values.
        /// </summary>
        public delegate void SelectFinishedEvent();
        public event SelectFinishedEvent SelectFinished;

        /// <summary>
        /// Compared with "customer". That value leaves the customer-code column out of the list and
        /// skips saving it.
        /// </summary>
        public string Module { get; set; }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowColumnRemark", GetColumn("ShowColumnRemark").IsSelected ? "是" : "否");
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowColumnTag", GetColumn("ShowColumnTag").IsSelected ? "是" : "否");
            // The provider/agent entry is removed for non-sorters, so GetColumn returns null here
            // and the ?. check stores "否" instead of throwing.
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowColumnProviderOrAgent", GetColumn("ShowColumnProviderOrAgent")?.IsSelected == true ? "是" : "否");
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowColumnInnerRemark", GetColumn("ShowColumnInnerRemark").IsSelected ? "是" : "否");
            // Uses the same condition as basketChoose_Loaded, which adds the shelf entry only
            // under it. The ?. also covers non-sorters, whose shelf entry was removed.
            if (ContextService.GlobalContext.GlobalConfig.is_open_store_area_location == "1")
                BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowColumnShelfCode", GetColumn("ShowColumnShelfCode")?.IsSelected == true ? "是" : "否");
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowColumnOrderRemark", GetColumn("ShowColumnOrderRemark").IsSelected ? "是" : "否");
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowColumnCommidityDesc", GetColumn("ShowColumnCommidityDesc").IsSelected ? "是" : "否");
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowUserTag", GetColumn("ShowUserTag").IsSelected ? "是" : "否");
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowLastSortingUser", GetColumn("ShowLastSortingUser").IsSelected ? "是" : "否");
            BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowCustomFields", GetColumn("ShowCustomFields").IsSelected ? "是" : "否");
            if (Module != "customer")
            {
                BusinessFactory.GetInstance().GetAppConfigService().SetConfigValue("ShowCustomerUserCode", GetColumn("ShowCustomerUserCode").IsSelected ? "是" : "否");
                // Also sets the in-memory flag, so the choice takes effect without reading the
                // config again.
                ContextService.GlobalContext.ShowCustomerUserCode = GetColumn("ShowCustomerUserCode").IsSelected;
            }
            SelectFinished?.Invoke();
            Visibility = System.Windows.Visibility.Collapsed;
        }
        private IdName GetColumn(string id)
        {
            // Returns the first entry with a matching id, or null when that entry was never added
            // or was removed.
            return columns.Where(p => p.id == id).FirstOrDefault();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = System.Windows.Visibility.Collapsed;
        }
        private void basketChoose_Loaded(object sender, RoutedEventArgs e)
        {
            columns = new List<IdName>
            {
                new IdName{ id= "ShowColumnRemark",name="商品备注"},
                new IdName{ id= "ShowColumnTag",name="订单标签"},
                new IdName{ id= "ShowColumnProviderOrAgent",name="供应商/采购员"},
                new IdName{ id= "ShowColumnInnerRemark",name="内部备注"}
            };
            // Unset settings fall back to different defaults. The first four columns, the shelf
            // code and the customer code start shown ("是"), and the rest start hidden ("否").
            var ShowColumnRemark = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnRemark", "是") == "是" ? true : false;
            var ShowColumnTag = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnTag", "是") == "是" ? true : false;
            var ShowColumnInnerRemark = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnInnerRemark", "是") == "是" ? true : false;
            var ShowColumnProviderOrAgent = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnProviderOrAgent", "是") == "是" ? true : false;
            var ShowColumnOrderRemark = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnOrderRemark", "否") == "是" ? true : false;
            var ShowColumnCommidityDesc = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnCommidityDesc", "否") == "是" ? true : false;
            var ShowUserTag = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowUserTag", "否") == "是" ? true : false;
            var ShowLastSortingUser = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowLastSortingUser", "否") == "是" ? true : false;
            var ShowCustomFields = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowCustomFields", "否") == "是" ? true : false;
            var ShowCustomerUserCode = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowCustomerUserCode", "是") == "是" ? true : false;
            // These fixed indexes hold only because the initializer above always puts these four
            // entries at 0 to 3 in this order.
            columns[0].IsSelected = ShowColumnRemark;
            columns[1].IsSelected = ShowColumnTag;
            columns[2].IsSelected = ShowColumnProviderOrAgent;
            columns[3].IsSelected = ShowColumnInnerRemark;
            if (ContextService.GlobalContext.GlobalConfig.is_open_store_area_location == "1")
            {
                columns.Add(new IdName { id = "ShowColumnShelfCode", name = "库区库位" });
                var ShowColumnShelfCode = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnShelfCode", "是") == "是" ? true : false;
                // Index 4 is the entry just added, since the list held exactly four entries before
                // it.
                columns[4].IsSelected = ShowColumnShelfCode;
            }
            columns.Add(new IdName { id = "ShowColumnOrderRemark", name = "订单备注" });
            // Count - 1 always points at the entry just added, whether or not the shelf entry was
            // inserted before it.
            columns[columns.Count - 1].IsSelected = ShowColumnOrderRemark;
            columns.Add(new IdName { id = "ShowColumnCommidityDesc", name = "商品描述" });
            columns[columns.Count - 1].IsSelected = ShowColumnCommidityDesc;
            columns.Add(new IdName { id = "ShowUserTag", name = "客户标签" });
            columns[columns.Count - 1].IsSelected = ShowUserTag;
            columns.Add(new IdName { id = "ShowLastSortingUser", name = "最后分拣" });
            columns[columns.Count - 1].IsSelected = ShowLastSortingUser;
            columns.Add(new IdName { id = "ShowCustomFields", name = "自定义字段" });
            columns[columns.Count - 1].IsSelected = ShowCustomFields;
            if (Module != "customer")
            {
                columns.Add(new IdName { id = "ShowCustomerUserCode", name = "客户编码" });
                columns[columns.Count - 1].IsSelected = ShowCustomerUserCode;
            }
            if (CommonSettings.Instance.IsSorter == false)
                columns.RemoveAll(p => p.name == "供应商/采购员" || p.name == "库区库位");
            lbBasketList.ItemsSource = columns;
        }
    }
}
