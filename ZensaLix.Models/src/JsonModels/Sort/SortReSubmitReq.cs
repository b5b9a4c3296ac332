/*
 * Builds the request for the resubmit endpoint from an existing submit request. It inherits the
 * submit request's shape but is sent by GET to its own path.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 撤销分拣数据 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/resubmit", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SortReSubmitReq : SortSubmitReq
    {
        /// <summary>
        /// 默认构造
        /// </summary> /// <param name="sortSubmitReq"></param>
        public SortReSubmitReq(SortSubmitReq sortSubmitReq)
        {
            // Only order_commodity_id, amount and user_basket_id are copied, and other members are
            // not taken from the source. A null source throws NullReferenceException.
            this.order_commodity_id = sortSubmitReq.order_commodity_id;
            this.amount = sortSubmitReq.amount;
            this.user_basket_id = sortSubmitReq.user_basket_id;
        }
    }
}
