using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取配送筐列表请求对象
    /// </summary>
    [Portal(
       ProtalName = "sortApi/sort/depositBasketList",
       PortalType = PortalTypes.Default,
       RequestMethod = RequestMethods.GET
        )]
    public class GetDeliveryBasketsReq : ReqBase
    {
    }
}
