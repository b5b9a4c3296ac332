/*
 * Builds the request and reply for a customer's basket binding on a delivery date. The request
 * sends user_id and delivery_date, and the reply splits the customer's goods into items not yet in
 * a basket and baskets that already hold items. Both lists in the reply are ObservableCollections,
 * so a screen can bind to them directly, while each basket keeps its own items in a plain List.
 * BasketCommodity builds two display texts from its name, amount and unit.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using NewLife.Log;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取用户筐绑定详情
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UserBasketOrderCommodity", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetUserBasketOrderCommodityReq : ReqBase
    {
        /// <summary>
        /// 客户id
        /// </summary>
        public string user_id { get; set; }
        /// <summary>
        /// 配送日期
        /// </summary>
        public string delivery_date { get; set; }
    }
    /// <summary>
    /// 获取用户筐绑定详情
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UserBasketOrderCommodity", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetUserBasketOrderCommodityResp : RespBase
    {
        /// <summary>
        /// 返回值
        /// </summary>
        public GetUserBasketOrderCommodity data { get; set; }
    }

    /// <summary>
    /// Reply payload. Either list stays null if the JSON leaves it out, because neither property
    /// has a default.
    /// </summary>
    public class GetUserBasketOrderCommodity
    {
        public ObservableCollection<BasketCommodity> unbinding { get; set; }
        public ObservableCollection<UserBasket> binding { get; set; }
    }

    public class BasketCommodity
    {
        public string commodity_name { get; set; }
        public string amount { get; set; }
        public string unit { get; set; }
        //amount_unit
        public string amount_unit
        {
            get
            {
                // Joins with a space: amount "2" and unit "kg" give "2 kg".
                return amount + " " + unit;
            }
        }
        //name_amount_unit
        public string name_amount_unit
        {
            get
            {
                // Puts no space between amount and unit: name "Apple", amount "2" and unit "kg"
                // give "Apple-2kg".
                return commodity_name + "-" + amount + unit;
            }
        }
        public string order_commodity_id { get; set; }
    }

    public class UserBasket
    {
        public string basket_num { get; set; }
        public string user_basket_id { get; set; }
        public string bar_code { get; set; }
        public List<BasketCommodity> detail { get; set; }
    }
}
