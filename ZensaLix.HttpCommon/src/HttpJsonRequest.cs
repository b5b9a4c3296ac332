/*
 * Static helper that sends requests synchronously using shared identity state. SendRequest retries
 * SendHttpRequest until the reply looks like a recognised service response. SendHttpRequest builds
 * each request from the caller's header collection, carries a session cookie captured from a login
 * call, and writes a structured log entry for every attempt. Exceptions raised while sending or
 * reading are returned as a JSON-shaped string with status 0. The static uid, username and
 * tenantCode fields are copied into each log entry.
 */
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ZensaLix.HttpCommon
{
    public static class HttpJsonRequest
    {
        private static string environment = "fat";

        public static string uid = "";
        public static string username = "";
        public static string tenantCode = "";

        public static string address;

        /// <summary>
        /// Session cookies from the last response to a URL containing "login/login"; they are added
        /// to every later request.
        /// </summary>
        public static CookieCollection Cookie
        {
            get;
            set;
        }

        public static string FID => NetworkHelper.GetFirstNetWorkCardMac() + DateTime.Now.ToString("yyyyMMddHHmmssfff");

        public static string CloudDiskLoginUserId
        {
            get;
            set;
        }

        /// <summary>
        /// Example: retryCounts 2 allows up to three calls in total. The loop stops early once the
        /// reply contains "ServerResult":{"ResultCode" (case-insensitive) or "status":1. The reply
        /// and xBussinessTime come from the last attempt, and the 5000 ms default here overrides
        /// SendHttpRequest's 10000.
        /// </summary>
        public static string SendRequest(string reqJson, string portalUri,out string xBussinessTime, WebHeaderCollection webheader, IWebProxy proxy, RequestMethods requestMethod = RequestMethods.POST, int retryCounts = 0, int timeout = 5000)
        {
           var retValue = SendHttpRequest(portalUri, reqJson, webheader, out xBussinessTime, proxy, requestMethod, timeout);
            while (!retValue.ToLower().Contains("\"ServerResult\":{\"ResultCode\"".ToLower()) &&!retValue.Contains("\"status\":1") && retryCounts > 0)
            {
                retValue = SendHttpRequest(portalUri, reqJson, webheader, out xBussinessTime, proxy, requestMethod, timeout);
                retryCounts--;
            }
            return retValue;
        }

   

        private static string SendHttpRequest(string url, string req, WebHeaderCollection webheader, out string xBussinessTime, IWebProxy proxy, RequestMethods requestMethod = RequestMethods.POST, int timeout = 10000)
        { 
            Stopwatch watch = new Stopwatch();
            watch.Start();
            string retValue;
            int state = 0;
            string code = "";
            // A new id is made for each attempt; it becomes the traceid header only if the
            // caller's collection has none, otherwise the caller's traceid is used in the log entry.
            string traceid = Guid.NewGuid().ToString("N");
            string stackTrace = "";
            var request = WebRequest.Create(url) as HttpWebRequest;
            var begin = "";
            string result;
            Dictionary<string, string> logDic;
            try
            {
                byte[] postData = Encoding.UTF8.GetBytes(req);
                if (request != null)
                {

                    // The caller's collection is changed in place: Content-Type is taken out of
                    // it for the request and put back, and the trace headers are added when absent.
                    if (webheader != null)
                    {
                        string domain = null;
                        // HttpWebRequest rejects Content-Type and Host inside its Headers
                        // collection. They are therefore set through ContentType and Host instead,
                        // with a "domain" entry becoming the Host.
                        string keyToDeleted = webheader[HttpRequestHeader.ContentType];
                        webheader.Remove(HttpRequestHeader.ContentType);
                        if (!webheader.AllKeys.Contains("traceid"))
                            webheader.Add("traceid", traceid);
                        else
                            traceid = webheader["traceid"];
                        if (!webheader.AllKeys.Contains("terminal_trace_id"))
                            webheader.Add("terminal_trace_id", "15");

                        if (webheader.AllKeys.Contains("domain"))
                        {
                            domain = webheader["domain"];
                        }
                        request.Headers = webheader;
                        request.ContentType = keyToDeleted;
                        if (keyToDeleted != null)
                            webheader[HttpRequestHeader.ContentType] = keyToDeleted;
                        if (domain != null)
                        {
                            request.Host = domain;
                        }
                    }

                    request.Timeout = timeout;
                    request.Method = requestMethod.ToString();
                    // Unlike the HttpBase subclasses, this keeps the connection alive between
                    // calls.
                    request.KeepAlive = true;
                    request.AllowAutoRedirect = true;
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
                    request.ReadWriteTimeout = timeout;
                    // A fresh container is always empty, so the stored session Cookie is always
                    // added when it is set. Having a container also makes response.Cookies
                    // available for the login capture below.
                    var cookie = new CookieContainer();
                    request.CookieContainer = cookie;
                    if (request.CookieContainer.Count < 1 && Cookie != null)
                    {
                        request.CookieContainer.Add(Cookie);
                    }
                    // Only POST writes the body; for other methods req is encoded but not sent.
                    if (requestMethod == RequestMethods.POST)
                    {
                        request.ContentLength = postData.Length;
                        var reqStream = request.GetRequestStream();
                        reqStream.Write(postData, 0, postData.Length);
                        reqStream.Close();
                    }
                }
                // Local send time for the log; it stays empty when the failure happens before this
                // point.
                begin = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                using (var response = (request.GetResponse() as HttpWebResponse))//发送请求并获取相应回应数据
                {
                    using (var resStream = response.GetResponseStream())
                    {
                        // An unreadable stream yields a status-0 message and records the HTTP
                        // status code in state.
                        if (!response.GetResponseStream().CanRead)
                        {
                            xBussinessTime = "";
                            retValue = "{\"status\":0,\"message\":\"服务器连接失败，请检查网络是否正常！\"}";
                            state = (int)response.StatusCode;
                            Log.Write(Log.LogType.Info, "流不可读 StatusCode:" + state + "StatusDescription :" + response.StatusDescription, "", "");
                        }
                        else
                        {
                            if (url.Contains("login/login"))
                            {
                                Cookie = response.Cookies;
                            }
                            using (var streamRead = new StreamReader(resStream, Encoding.UTF8))
                            {
                                retValue = streamRead.ReadToEnd();
                            }
                            xBussinessTime = response.Headers["X-Bussiness-Time"];
                        }
                        resStream.Close();
                        // The "D" format renders the status enum as its number; for example, OK
                        // becomes "200".
                        code = response.StatusCode.ToString("D");
                    }
                }
            }
            catch (Exception e)
            {
                stackTrace = e.Message;
                Log.Write(Log.LogType.Info, e, url, "");
                // On failure the business time falls back to the local clock in invariant format,
                // and the exception message is embedded in a status-0 JSON string.
                xBussinessTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                retValue = "{\"status\":0,\"message\":\"" + e.Message.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
            }
            watch.Stop();
            // For logging, success means the reply starts exactly with {"status":1.
            string success = (retValue != null && retValue.StartsWith("{\"status\":1")) ? "1" : "0";
            logDic = new Dictionary<string, string>
            {
                {"ua", GlobalConstValueUtils.osVersionName},
                {"begin", begin},
                {"time", watch.ElapsedMilliseconds.ToString()},
                {"code", code},
                {"api", request.RequestUri.AbsoluteUri},
                {"path", request.RequestUri.AbsolutePath.ToLower().Substring(1)},
                {"traceid", traceid},
                {"uid", HttpJsonRequest.uid},
                {"username", username},
                {"tenantcode", tenantCode},
                {"success", success},
                {"msg", success == "1" ? null : (retValue == null ? stackTrace : UnicodeRegexToString(retValue))},
                {"environment", environment},
                {"device", "win-sorting"},
                {"uuid", Dns.GetHostName()},
                {"body", success=="1"?null:req},
                {"version", BaseConstants.AppVersion}
            };
            Log.Write(Log.LogType.Normal, logDic, "", "");
            result = retValue;
            return result;
        }

        private static string UnicodeRegexToString(string source)
        {
            return new Regex(@"\\u([0-9A-F]{4})", RegexOptions.IgnoreCase | RegexOptions.Compiled).Replace(
                source, x => string.Empty + Convert.ToChar(Convert.ToUInt16(x.Result("$1"), 16)));
        }
    }
}
