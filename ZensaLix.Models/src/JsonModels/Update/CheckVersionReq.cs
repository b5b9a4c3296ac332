using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Update
{
    /// <summary>
    /// 版本检测请求对象
    /// </summary>
    [Portal(
       ProtalName = "client/v1/version/compare",
       Host = "http://client-update.example",
       PortalType= PortalTypes.Default,
       RequestMethod =RequestMethods.GET
        )]
    public class CheckVersionReq : ReqBase
    {
        /// <summary>
        /// 项目域名缩写:必传
        /// </summary>
        public string project_domain { get; set; }
        /// <summary>
        /// 客户端编码:必传
        /// </summary>
        public string app_code { get; set; }
        /// <summary>
        /// 客户端对内版本号:必传
        /// </summary>
        public int app_inside_version { get; set; }
    }
}
