/*
 * Builds the header collections the client attaches to its requests: one general set for API calls
 * and two sets for downloads and uploads. Each method starts a new WebHeaderCollection and fills
 * it at call time. The values come from the first network card's MAC address, the login state in
 * ContextService.GlobalContext and the local clock. Nothing is cached, so a header always reflects
 * the state at the moment it is built. HttpTransceiver later reads the Content-Type set here to
 * decide how a request body is encoded.
 */
using System;
using System.Text;
using ZensaLix.Models;
using ZensaLix.Utils;
using System.Net;

namespace ZensaLix.BusinessFramework.RemoteHelpers
{
    /// <summary>
    /// http请求头帮助类
    /// </summary>
    public class HttpHeaderHelper
    {
        /// <summary>
        /// Recomputed on every read as the first network card MAC followed by the local time to the
        /// millisecond (a 17-digit yyyyMMddHHmmssfff stamp), so two reads in the same millisecond
        /// give the same value.
        /// </summary>
        private static string  FID
        {
            get
            {
                return NetworkHelper.GetFirstNetWorkCardMac() +  DateTime.Now.ToString("yyyyMMddHHmmssfff");
            }
        }
        /// <summary>
        /// 获取包含 公用数据的头文件
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public static WebHeaderCollection GetHeaderCollection(string contentType)
        {
            WebHeaderCollection ret = new WebHeaderCollection();

            ret.Set("X-Api-Version", "V1.2");
            // The device id prefers the MAC address. The configured DeviceID is used only when no
            // MAC is found and a user is logged in. With neither, the header is left out.
            if (!string.IsNullOrEmpty(NetworkHelper.GetFirstNetWorkCardMac()))
            {
                ret.Set("X-Device-Id", NetworkHelper.GetFirstNetWorkCardMac());
            }
            else if (ContextService.GlobalContext.CurrentLoginUser.HasLogin)
            {
                ret.Set("X-Device-Id", ContextService.GlobalContext.PortalSeting.DeviceID);
            }
            ret.Set("X-Device-SN", "1");

            // User headers are added only after login, and the same sid is sent under two keys.
            if (ContextService.GlobalContext.CurrentLoginUser.HasLogin)
            {
                ret.Set("X-Client-UserId", ContextService.GlobalContext.CurrentLoginUser.data.sid);
                // Add appends rather than replaces, but the key is new in this fresh collection,
                // so the result is the same as Set.
                ret.Add("user-code", ContextService.GlobalContext.CurrentLoginUser.data.sid);
            }

            ret.Set("X-Client-Version", "V1.2");
            ret.Set("X-Requested-With", "XMLHttpRequest");
            ret.Set("X-User-Agent", "PC");
            ret.Set("X-User-OrgID", "1");
            ret.Set("platform", "windows");
            ret.Set("Client-Id", MqttHelper.client_id);

            // Local time at second precision, not UTC.
            ret.Set("X-Request-Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ret.Set("X-Client-Language", "chs");

            // The content type is set only when one is passed. HttpTransceiver.Send checks this
            // header for application/json to choose between a JSON body and a form-encoded body.
            if (!string.IsNullOrEmpty(contentType))
            {
                ret.Set(HttpRequestHeader.ContentType, contentType);
            }

            return ret;
        }
        /// <summary>
        /// 获取下载http header
        /// </summary>
        /// <returns></returns>
        public static WebHeaderCollection GetDownloadHttpHead()
        {
            WebHeaderCollection ret = new WebHeaderCollection();
            // Only checks that sid is non-empty, with no HasLogin check as in GetHeaderCollection.
            if (!string.IsNullOrEmpty(ContextService.GlobalContext.CurrentLoginUser.data.sid))
            {
                ret.Set("X-User-Account", ContextService.GlobalContext.CurrentLoginUser.data.sid);
            }
            // Each call gets a fresh FID, so every download request carries its own X-Uid.
            ret.Set("X-Uid", FID);

            ret.Set("X-Request-Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ret.Set("X-Client-Agent", "Dincat_PC/1.0");
            ret.Set("X-PC-Authenticate-key", "AAAAAAAAAA");
            ret.Set("X-Request-Platform", "001");
            return ret;
        }
        /// <summary>
        /// 获取上传http header
        /// </summary>
        /// <returns></returns>
        public static WebHeaderCollection GetUploadHttpHead()
        {
            WebHeaderCollection ret = new WebHeaderCollection();
            if (!string.IsNullOrEmpty(ContextService.GlobalContext.CurrentLoginUser.data.sid))
            {
                ret.Set("X-User-Account", ContextService.GlobalContext.CurrentLoginUser.data.sid);
            }
            ret.Set("X-Uid", FID);

            ret.Set("X-Request-Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ret.Set("X-Client-Agent", "Movee_PC/1.0");
            ret.Set("X-PC-Authenticate-key", "AAAAAAAAAA");
            ret.Set("X-Request-Platform", "001");
            // Besides the client agent value, this header is the only difference from the download
            // headers.
            ret.Set("Accept-Encoding", "*");
            return ret;
        }
    }
}
