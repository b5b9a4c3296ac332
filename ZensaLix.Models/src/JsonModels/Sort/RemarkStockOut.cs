/*
 * Holds the request and reply for marking one order goods line as out of stock, fully or in part.
 * Unlike the submit and reset requests in this set, it uses the POST method. The reply's data
 * returns an order_commodity_id.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 标注缺货
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/remarkStockout", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class RemarkStockOutReq : ReqBase
    {
        /// <summary>
        /// 订单货品id
        /// </summary>
        public string order_commodity_id { get; set; }
        /// <summary>
        /// 是否部分缺货 0 否 1 是
        /// </summary>
        public int is_part { get; set; }
    }



    /// <summary>
    /// 标注缺货
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/remarkStockout", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class RemarkStockOutResp : RespBase
    {
        /// <summary>
        /// data is null if the reply omits it.
        /// </summary>
        public RemarkStockOut data { get; set; }
    }

    public class RemarkStockOut
    {
        /// <summary>
        /// 订单客户货品id
        /// </summary>
        public string order_commodity_id { get; set; }
    }
}
