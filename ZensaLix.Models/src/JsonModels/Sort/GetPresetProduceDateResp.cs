/*
 * Response to the preset-date query. data is the date as a single string and is not parsed here.
 * It pairs with the request through the same Portal path.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Public;


namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取生产日期响应结果
    /// </summary>
    [Portal(
       ProtalName = "sortApi/sort/getPresetProduceDate",
       PortalType = PortalTypes.Default,
       RequestMethod = RequestMethods.POST
        )]
    public class GetPresetProduceDateResp : RespBase
    {
        public string data { get; set; }
    }
}
