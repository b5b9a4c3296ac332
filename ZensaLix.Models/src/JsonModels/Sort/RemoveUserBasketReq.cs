using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 解绑用户框
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/RemoveUserBasket", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class RemoveUserBasketReq : ReqBase
    {
        /// <summary>
        /// 其他订单商品Id
        /// </summary>
        public string order_commodity_id { get; set; }

        /// <summary>
        /// 用户框Id
        /// </summary>
        public string source_user_basket_id { get; set; }
    }
}
