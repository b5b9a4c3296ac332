using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.Generic;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取用户框列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UserBasket", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetUserBasketReq : ReqBase
    {
        /// <summary>
        /// 客户Id
        /// </summary>
        public string user_id { get; set; }

        /// <summary>
        /// 配送日期
        /// </summary>
        public string delivery_date { get; set; }
    }

    /// <summary>
    /// 获取用户框列表响应类
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UserBasket", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetUserBasketResp : RespBase
    {
        /// <summary>
        /// 用户框列表
        /// </summary>
        public List<BasketEntity> data { get; set; }
    }
}
