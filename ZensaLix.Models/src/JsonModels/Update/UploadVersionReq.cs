using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.Update
{
    /// <summary>
    /// 上传更新安装报告请求对象
    /// </summary>
    [Portal(
       ProtalName = "client/v1/collection",
       Host = "http://client-update.example",
       PortalType= PortalTypes.Default,
       RequestMethod =RequestMethods.POST
        )]
    public class UploadVersionReq : ReqBase
    {
        /// <summary>
        /// 事件储存标识
        /// DYNAMIC_RELEASED_SUCCESS -动态库升级成功
        /// DYNAMIC_RELEASED_FAIL -动态库升级失败
        /// CLIENT_RELEASED_SUCCESS -系统主版本升级成功
        /// CLIENT_RELEASED_FAIL -系统主版本升级失败
        /// </summary>
        public string event_code { get; set; }
        /// <summary>
        /// 项目域名缩写:必传
        /// </summary>
        public string project_domain { get; set; }
        /// <summary>
        /// 客户端编码:必传
        /// </summary>
        public string app_code { get; set; }
        /// <summary>
        /// 当前客户端对外版本
        /// </summary>
        public string app_version { get; set; }
        /// <summary>
        /// 当前客户端对内版本
        /// </summary>
        public int app_inside_version { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string expand { get; set; }
    }
}
