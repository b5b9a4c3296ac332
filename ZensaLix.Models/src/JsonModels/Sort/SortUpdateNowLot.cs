using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 确认进行批量升级  的词条数据 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UpdateNextLot", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class UpdateNextLotReq : ReqBase
    {
        /// <summary>
        /// 配送日期
        /// </summary>
        public string delivery_date { get; set; }
    }

    /// <summary>
    /// 确认进行批量升级 响应 response
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UpdateNextLot", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class UpdateNextLotResp : RespBase
    {
    }
}
