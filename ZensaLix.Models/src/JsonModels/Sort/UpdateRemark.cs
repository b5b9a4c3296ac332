using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 更新商品备注 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UpdateOrderCommodity", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class UpdateRemarkReq : ReqBase
    {
        /// <summary>
        /// 要分拣的订单商品ID
        /// </summary>
        public string order_commodity_id { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 配送备注
        /// </summary>
        public string inner_remark { get; set; }
    }
    /// <summary>
    /// 更新商品备注 响应 response
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UpdateOrderCommodity", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class UpdateRemarkResp : RespBase
    {
    }
}
