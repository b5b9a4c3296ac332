using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;

namespace ZensaLix.Models.JsonModels.Update
{
    /// <summary>
    /// 版本检测响应数据
    /// </summary>
    [Portal(
       ProtalName = "client/v1/version/compare",
       Host = "http://client-update.example",
       PortalType= PortalTypes.Default,
       RequestMethod =RequestMethods.GET
        )]
    public class CheckVersionRespData
    {
        /// <summary>
        /// 版本更新码:000000无更新，111111可更新，222222需强制更新
        /// </summary>
        public string update_code { get; set; }
        /// <summary>
        /// 下载路径
        /// </summary>
        public string app_url { get; set; }
        /// <summary>
        /// 更新描述
        /// </summary>
        public string update_desc { get; set; }
        /// <summary>
        /// 客户端版本对应的对内版本:客户端在对比版本时用此版本进行对比
        /// </summary>
        public int app_inside_version { get; set; }
    }

    /// <summary>
    /// 版本检查响应结果
    /// </summary>
    public class CheckVersionResp : IRespBase
    {
        /// <summary>
        /// 响应编码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 请求是否成功
        /// </summary>
        public bool success { get; set; }
        /// <summary>
        /// 响应结果
        /// </summary>
        public CheckVersionRespData Result { get; set; }
        /// <summary>
        /// 数据状态码:0请求成功，400失败(有错误信息)
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 请求消息
        /// </summary>
        public string message { get; set; }
    }
}
