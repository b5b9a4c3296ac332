using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.Generic;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取客户订单列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/basketManagement", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetCustomerDeliveryBasketsReq : ReqBase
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
    /// 获取客户订单列表响应类
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/basketManagement", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetCustomerDeliveryBasketsResp : RespBase
    {
        /// <summary>
        /// 数据data
        /// </summary>
        public List<GetCustomerDeliveryBasketData> data { get; set; }
    }

    /// <summary>
    /// 获取客户订单列表数据
    /// </summary>
    public class GetCustomerDeliveryBasketData
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string order_id { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string order_no { get; set; }
        /// <summary>
        /// 下单时间
        /// </summary>
        public string create_date { get; set; }

        /// <summary>
        /// 订单模式 MODE_CATERING =1,MODE_MALLS = 2
        /// </summary>
        public int mode { get; set; }
        /// <summary>
        /// 用户筐列表
        /// </summary>
        public List<GetCustomerDeliveryBasket> Baskets { get; set; }
    }
    /// <summary>
    /// 用户框信息
    /// </summary>
    public class GetCustomerDeliveryBasket
    {
        /// <summary>
        /// 用户框Id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 用户筐名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 实际数量
        /// </summary>
        public int actual_amount { get; set; }
    }
}
