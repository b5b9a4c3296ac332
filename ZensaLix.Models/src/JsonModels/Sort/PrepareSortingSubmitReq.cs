using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 打包入库
    /// </summary>
    [Portal(ProtalName = "sortApi/prePackage/add", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class PrepareSortingSubmitReq : ReqBase
    {
        /// <summary>
        /// 库房id
        /// </summary>
        public string store_id { get; set; }
        /// <summary>
        /// 打包数据
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// 配送日期
        /// </summary>
        public string delivery_date { get; set; }

    }
}
