/*
 * Base class for requests. It carries session fields, a tag filter, and goods_tag_names, which is
 * built from a tag collection shared by every request.
 */
using ZensaLix.Models.Interfaces.Json;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZensaLix.Models.JsonModels.Public
{
    public class ReqBase : IReqBase
    {
        public string sid { get; set; }
        public string token { get; set; }
        public string device_id { get; set; }

        /// <summary>
        /// 订单商品标签id，#app请入参"无"表示全部，"不需要”不需要打印标签
        /// </summary>
        public string order_commodity_tag { get; set; }
        /// <summary>
        /// 已选标签选项
        /// </summary>
        public static ObservableCollection<IdName> SelectedGoodsTags { get; set; }

        public string goods_tag_names
        {
            get
            {
                var selectedItems = SelectedGoodsTags?.Where(p => p.IsSelected);
                // Returns null when the collection is null, when nothing is selected, or when a
                // selected item is named 全部. Otherwise it joins the selected names with commas:
                // Fruit and Meat give "Fruit,Meat".
                return selectedItems?.Any() != true || selectedItems.Any(p => p.name == "全部" && p.IsSelected) ? null : string.Join(",", selectedItems.Select(p => p.name));
            }
        }
    }
}
