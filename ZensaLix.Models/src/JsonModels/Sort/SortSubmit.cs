/*
 * Holds the request and reply for submitting the sorted amount of one order goods line, optionally
 * with a basket and a start date. The multi-submit reply reuses the SortSubmit reply object. The
 * amount and date are strings and are sent exactly as set.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 分拣-提交
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/submit", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SortSubmitReq : ReqBase
    {
        /// <summary>
        /// 订单货品id
        /// </summary>
        public string order_commodity_id { get; set; }
        
        /// <summary>
        /// 实际数量
        /// </summary>
        public string amount { get; set; }

        /// <summary>
        /// 筐号id
        /// </summary>
        public string user_basket_id { get; set; }
        /// <summary>
        /// 保质期起
        /// </summary>
        public string mfg_date { get; set; }
    }

    /// <summary>
    /// 分拣-提交
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/submit", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SortSubmitResp : RespBase
    {
        public SortSubmit data { get; set; }
    }

    /// <summary>
    /// sort_print_ticket and order_commodity_codes arrive as strings and are passed on as received;
    /// this class does not parse them.
    /// </summary>
    public class SortSubmit
    {
        public string order_commodity_id { get; set; }
        public string sort_print_ticket { get; set; }
        /// <summary>
        /// 订单客户货品编码
        /// </summary>
        public string order_commodity_codes { get; set; }
    }
}
