/*
 * Sends one request to the backend and reads the answer. The address comes from the request type's
 * Portal attribute through PortalUriHelper, the headers from HttpHeaderHelper, and HttpTransceiver
 * does the call and the parsing. The session fields of the request are filled from the logged-in
 * user when the caller left them empty. The call is always made on the calling thread.
 */
using ZensaLix.BusinessFramework.BaseBusiness;
using ZensaLix.BusinessFramework.RemoteHelpers;
using ZensaLix.Models.Interfaces.BusinessFramework;
using ZensaLix.Models.Interfaces.Json;

namespace ZensaLix.BusinessFramework.Services.JsonData
{
    public class JsonDataService<TReq, TResp> : IJsonDataService<TReq, TResp>
        where TReq : IReqBase
        where TResp : IRespBase
    {
        public bool GetJsonData(TReq req, out TResp resp, out string returnMsg, bool isSynced = true, string contentType = "application/json; charset=UTF-8", int retryCounts = 0)
        {
            var loginUser = ContextService.GlobalContext.CurrentLoginUser;
            if (loginUser.HasLogin)
            {
                if (string.IsNullOrEmpty(req.sid))
                    req.sid = loginUser.data.sid;
                if (string.IsNullOrEmpty(req.token))
                    req.token = loginUser.data.token;
            }
            if (string.IsNullOrEmpty(req.device_id))
                req.device_id = ServerUriService.MAC;

            string portalUrl = new PortalUriHelper().GetPortalUri(req);
            var factor = new TransceiverFactor
            {
                Headers = HttpHeaderHelper.GetHeaderCollection(contentType),
                WebProxy = HttpProxyHelper.GetInstance().GetwWebProxy()
            };
            return new HttpTransceiver().GetJsonData(req, portalUrl, out resp, factor, ServerLinkHelper.CanLinkToService, out returnMsg, retryCounts);
        }
    }
}
