/*
 * Response for the basket list. data holds one id and basket name per entry. It is not initialised
 * here, so it stays null when the reply omits it.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.Generic;


namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取配送筐列表响应结果
    /// </summary>
    [Portal(
       ProtalName = "sortApi/sort/depositBasketList",
       PortalType = PortalTypes.Default,
       RequestMethod = RequestMethods.GET
        )]
    public class GetDeliveryBasketsResp : RespBase
    {
        public List<GetDeliveryBasketData> data { get; set; }
    }

    public class GetDeliveryBasketData
    {   
        public string id { get; set; }
        public string basket_name { get; set; }
    }
}
