using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;



namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 提交生产时间分拣数据 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/submitDate", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class SubmitDateReq : ReqBase
    {
        /// <summary>
        /// 要分拣的订单商品ID
        /// </summary>
        public string order_commodity_id { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string produce_date { get; set; }
    }
    /// <summary>
    /// 提交生产时间分拣数据 响应 response
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/submitDate", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SubmitDateResp : RespBase
    {
    }






}
