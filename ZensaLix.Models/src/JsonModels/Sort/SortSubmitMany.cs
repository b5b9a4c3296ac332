/*
 * Holds the request and reply for submitting a sorted amount for one order goods line over several
 * passes, adding sort_times to the fields of the single submit. The reply reuses SortSubmit, so
 * code that reads either reply can handle their data the same way.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 分拣-多次提交
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/submitMany", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SortSubmitManyReq : ReqBase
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
        /// 时间数量 5为跳过
        /// </summary>
        public string sort_times { get; set; }
        /// <summary>
        /// mfg_date has the same name and type as the field in the single submit request.
        /// </summary>
        public string mfg_date { get; set; }
    }

    /// <summary>
    /// 分拣-多次提交
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/submitMany", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SortSubmitManyResp : RespBase
    {
        public SortSubmit data { get; set; }
    }
}
