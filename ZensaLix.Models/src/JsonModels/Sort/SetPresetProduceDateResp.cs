using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Public;


namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 设置生产日期响应结果
    /// </summary>
    [Portal(
       ProtalName = "sortApi/sort/setPresetProduceDate",
       PortalType = PortalTypes.Default,
       RequestMethod = RequestMethods.POST
        )]
    public class SetPresetProduceDateResp : RespBase
    {
    }
}
