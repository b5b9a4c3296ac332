/*
 * Supplier list response that uses the shared IdName shape for each entry, the same shape as
 * OrderLabels. data is null if the reply omits it.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.Generic;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取供应商列表响应结果
    /// </summary>
    [Portal(
       ProtalName = "sortApi/sort/providerList",
       PortalType = PortalTypes.Default,
       RequestMethod = RequestMethods.GET
        )]
    public class GetProviderListResp : RespBase
    {
        public List<IdName> data { get; set; }
    }
    
}
