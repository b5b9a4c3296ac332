using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取拣货分拣分组分页列表数据 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getSortCommodityGroupList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class GetSortCommodityGroupListReq : GetSortCommodityListReq
    {
        /// <summary>
        /// select_data
        /// </summary>
        public string select_data { get; set; }
    }
}
