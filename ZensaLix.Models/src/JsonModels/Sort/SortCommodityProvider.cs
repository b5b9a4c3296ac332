using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取商品供应商或代理 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/SortCommodityProviderOrAgent", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SortCommodityProviderOrAgentReq : ReqBase
    {
        /// <summary>
        /// 订单子项商品OrderCommodityId
        /// </summary>
        public string order_commodity_id { get; set; }
    }

    /// <summary>
    /// 获取商品供应商或代理 响应 response
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/SortCommodityProviderOrAgent", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SortCommodityProviderOrAgentResp : RespBase
    {
        /// <summary>
        /// data
        /// </summary>
        public ProviderOrAgent data { get; set; }
    }
    /// <summary>
    /// 商品自动匹配数据
    /// </summary>
    public class ProviderOrAgent
    {
        /// <summary>
        /// 匹配方式
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 要匹配的名称
        /// </summary>
        public string name { get; set; }
    }
}
