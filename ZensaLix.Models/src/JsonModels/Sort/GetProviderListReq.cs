/*
 * Query for the supplier list with one search text for name or code and a page size. pageSize is
 * an int, so it goes out as 0 when unset.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取供应商列表请求对象
    /// </summary>
    [Portal(
       ProtalName = "sortApi/sort/providerList",
       PortalType = PortalTypes.Default,
       RequestMethod = RequestMethods.GET
        )]
    public class GetProviderListReq : ReqBase
    {
        public string name_or_code { get; set; }

        public int pageSize { get; set; }
    }
}
