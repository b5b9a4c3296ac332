using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 生成用户筐号
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/CreateBasketNum", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class CreateBasketNumReq : ReqBase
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
    /// 生成用户筐号响应类
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/CreateBasketNum", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class CreateBasketNumResp : RespBase
    {
        /// <summary>
        /// 用户筐
        /// </summary>
        public BasketEntity data { get; set; }
    }
    /// <summary>
    /// 用户筐信息
    /// </summary>
    public class BasketEntity
    {
        /// <summary>
        /// 筐号
        /// </summary>
        public string basket_num { get; set; }

        /// <summary>
        /// 业务编号
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 标签条码
        /// </summary>
        public string bar_code { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string user_name { get; set; }
    }
}
