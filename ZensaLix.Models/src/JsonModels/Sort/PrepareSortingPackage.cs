using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 打包入库
    /// </summary>
    [Portal(ProtalName = "sortApi/prePackage/package", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class PrepareSortingPackageSubmitReq : ReqBase
    {
        /// <summary>
        /// 打包数量
        /// </summary>
        public string package_num { get; set; }
        /// <summary>
        /// 打包数量
        /// </summary>
        public string num { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }

    /// <summary>
    /// 打包入库
    /// </summary>
    [Portal(ProtalName = "sortApi/prePackage/package", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class PrepareSortingPackageSubmitResp : RespBase
    {
        /// <summary>
        /// data
        /// </summary>
        public PrepareSortingPackageSubmit data { get; set; }
    }
    /// <summary>
    /// data
    /// </summary>
    public class PrepareSortingPackageSubmit
    {
        /// <summary>
        /// 日志id
        /// </summary>
        public string log_id { get; set; }
    }
}
