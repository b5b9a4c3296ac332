/*
 * Holds the request and reply for a paged goods list. The request inherits its goods filter fields
 * from CommodityInfo and adds paging and a search text, and the reply wraps the list in a data
 * object.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// Page size and page are strings, so they are sent as text, not numbers.
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getStockCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetStockCommodityListReq : CommodityInfo
    {
        /// <summary>
        /// 查询每页数量
        /// </summary>
        public string pageSize { get; set; }
        /// <summary>
        /// 当前页
        /// </summary>
        public string page { get; set; }
        /// <summary>
        /// 搜索条件
        /// </summary>
        public string search_value { get; set; }
    }
    [Portal(ProtalName = "sortApi/sort/getStockCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetStockCommodityListResp : RespBase
    {
        /// <summary>
        /// 返回值
        /// </summary>
        public GetStockCommodityList data { get; set; }
    }
    /// <summary>
    /// The list stays null when the reply omits it.
    /// </summary>
    public class GetStockCommodityList
    {
        /// <summary>
        /// 返回值
        /// </summary>
        public ObservableCollection<CommodityDetail> list { get; set; }
    }
}
