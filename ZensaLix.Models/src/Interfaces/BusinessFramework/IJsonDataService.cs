using ZensaLix.Models.Interfaces.Json;

namespace ZensaLix.Models.Interfaces.BusinessFramework
{
    /// <summary>
    /// 通用的Json数据请求，带范型.
    /// </summary>
    /// <typeparam name="TReq">请求.</typeparam>
    /// <typeparam name="TResp">响应.</typeparam>
    public interface IJsonDataService<in TReq, TResp>
        where TReq : IReqBase
        where TResp : IRespBase
    {
        /// <summary>
        /// 获取Json数据
        /// </summary>
        /// <param name="req">请求对象</param>
        /// <param name="resp">响应对象</param>
        /// <param name="returnMsg">返回消息</param>
        /// <param name="isSynced">默认为True</param>
        /// <returns></returns>
        bool GetJsonData(TReq req, out TResp resp, out string returnMsg, bool isSynced = true, string contentType = "application/json; charset=UTF-8", int retryCounts = 0);

    }
}
