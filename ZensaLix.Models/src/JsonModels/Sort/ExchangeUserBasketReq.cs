/*
 * POST body that moves an order line between user baskets: the order line id, the basket it comes
 * from and the basket it goes to.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 交换用户筐请求对象
    /// </summary>
    [Portal(
       ProtalName = "sortApi/sort/ExchangeUserBasket",
       PortalType = PortalTypes.Default,
       RequestMethod = RequestMethods.POST
        )]
    public class ExchangeUserBasketReq : ReqBase
    {
        public string order_commodity_id { get; set; }
        public string source_user_basket_id { get; set; }
        public string user_basket_id { get; set; }
    }
}
