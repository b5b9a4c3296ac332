/*
 * POST that stores a production date. delivery_date and commodity_id select the entry and date is
 * the value to set, all kept as unchecked strings.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 设置生产日期请求对象
    /// </summary>
    [Portal(
       ProtalName = "sortApi/sort/setPresetProduceDate",
       PortalType = PortalTypes.Default,
       RequestMethod = RequestMethods.POST
        )]
    public class SetPresetProduceDateReq : ReqBase
    {
        public string delivery_date { get; set; }
        public string commodity_id { get; set; }
        public string date { get; set; }        
    }
}
