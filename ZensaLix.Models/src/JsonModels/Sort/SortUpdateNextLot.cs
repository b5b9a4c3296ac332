/*
 * Models the check made before moving a delivery date's work to the next batch. The request
 * carries only the delivery date. The reply's flag says whether the move happens at once ("0") or
 * produces a confirmation dialog ("1"), and message supplies the text.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 验证采购单信息 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/CheckUpdateNextLot", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class CheckUpdateNextLotReq : ReqBase
    {
        /// <summary>
        /// 配送日期
        /// </summary>
        public string delivery_date { get; set; }
    }

    /// <summary>
    /// 验证采购单信息 响应 response
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/CheckUpdateNextLot", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class CheckUpdateNextLotResp : RespBase
    {
        /// <summary>
        /// Null when the reply has no data object. message and flag are public fields rather than
        /// properties, and Newtonsoft.Json still fills them by name.
        /// </summary>
        public CheckUpdateNextLotData data { get; set; }

    }
    /// <summary>
    /// data
    /// </summary>
    public class CheckUpdateNextLotData
    {
        /// <summary>
        /// message
        /// </summary>
        public string message;
        /// <summary>
        /// 是否需要升级下一批次
        /// 不产生升级交互，0：直接升级，1:产生了升级交互（产生弹框）
        /// </summary>
        public string flag;
    }
}
