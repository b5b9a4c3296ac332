using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.Generic;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取用户框商品明细 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UserBasketOrderCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetUserBasketOrderCommodityDetailReq : ReqBase
    {
        /// <summary>
        /// 用户框Id
        /// </summary>
        public string user_basket_id { get; set; }

        /// <summary>
        /// page
        /// </summary>
        public int page { get; set; }

        /// <summary>
        /// pageSize
        /// </summary>
        public int pageSize { get; set; } = 10;
    }
    /// <summary>
    /// 获取用户框商品明细 响应 response
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UserBasketOrderCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetUserBasketOrderCommodityDetailResp : RespBase
    {
        /// <summary>
        /// data
        /// </summary>
        public UserBasketOrderCommodityDetail data { get; set; }
    }
    /// <summary>
    /// 商品明细
    /// </summary>
    public class UserBasketOrderCommodityDetail
    {
        /// <summary>
        /// 客户名称
        /// </summary>
        public string user_name { get; set; }

        /// <summary>
        /// 用户框号
        /// </summary>
        public string basket_num { get; set; }

        /// <summary>
        /// 条形码
        /// </summary>
        public string bar_code { get; set; }

        /// <summary>
        /// 用户框Id
        /// </summary>
        public string user_basket_id { get; set; }

        /// <summary>
        /// 客户名称-用户框号
        /// </summary>
        public string user_name_and_code => user_name + "-" + basket_num;

        /// <summary>
        /// 商品数据
        /// </summary>
        public List<BasketCommodity> list { get; set; }
        /// <summary>
        /// 分页信息
        /// </summary>
        public PageParam pageParams { get; set; }
    }
}
