/*
 * POST asking for the preset production date of one commodity on one delivery date. Both values
 * are plain strings with no format checked here.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取生产日期请求对象
    /// </summary>
    [Portal(
       ProtalName = "sortApi/sort/getPresetProduceDate",
       PortalType = PortalTypes.Default,
       RequestMethod = RequestMethods.POST
        )]
    public class GetPresetProduceDateReq : ReqBase
    {
        public string delivery_date { get; set; }
        public string commodity_id { get; set; }
    }
}
