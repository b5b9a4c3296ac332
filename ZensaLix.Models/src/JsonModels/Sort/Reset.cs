/*
 * Holds the request and reply for resetting the sort of one order goods line, identified by
 * order_commodity_id. The reply class adds no fields, so the outcome rests on what RespBase
 * carries.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 分拣-重置分拣
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/reset", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SortResetReq : ReqBase
    {
        /// <summary>
        /// 订单货品id
        /// </summary>
        public string order_commodity_id { get; set; }
    }

    [Portal(ProtalName = "sortApi/sort/reset", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SortResetResp : RespBase
    {
    }
}
