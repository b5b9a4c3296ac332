/*
 * Posts JSON to a service and returns the response text. DoWork is the pooled path: it validates
 * with Check, sends JsonBody, reads the whole reply, and finishes through OnDataComplete and
 * WorkState Complete. SyncDoWork does the same send and read inline and returns the result through
 * out parameters. Both log the request before sending and the reply with its elapsed milliseconds,
 * tagged with FID, and pass any X-Bussiness-Time response header to BussinessTimeUpdate.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using ZensaLix.Models;
using ZensaLix.Utils;

namespace ZensaLix.HttpCommon
{
    // ReSharper disable InconsistentNaming
    internal class HttpJson : HttpBase
    {
        /// <summary>
        /// Encoded JsonBody of the latest call; both send methods overwrite it.
        /// </summary>
        private byte[] _postData;

        public HttpJson(WebHeaderCollection headers, IWebProxy webProxy)
            : base(headers, webProxy)
        {
            // HttpManager maps this priority to the pool's Highest level for this class only.
            NetPriority = NetPriority.PriorityHigh;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpJson;
        }

        /// <summary>
        /// Does nothing when BCheck is false. Otherwise it fails through OnDataComplete when the
        /// network is down or ServerUrl is empty, and turns a null JsonBody into "" so the UTF-8
        /// encoding below receives a string.
        /// </summary>
        protected override bool Check()
        {
            if(BCheck)
            {
                if(!NetworkHelper.NetworkAvailable)
                {
                    if(OnDataComplete != null)
                    {
                        OnDataComplete(false, "本地网络不可用，请检查网络连接?", null);
                    }

                    WorkState = WorkState.Complete;
                    return false;
                }

                if(string.IsNullOrEmpty(ServerUrl))
                {
                    if(OnDataComplete != null)
                    {
                        OnDataComplete(false, "服务器地址为空?", null);
                    }

                    WorkState = WorkState.Complete;
                    return false;
                }

                if(JsonBody == null)
                {
                    JsonBody = "";
                }
            }
            return true;
        }

        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            request.Proxy = WebProxy;
            request.Headers = WebHeaders;

            request.Timeout = Timeout;
            request.Accept = "*/*";
            request.Method = StrHttpMethod;

            request.AllowAutoRedirect = true;
            request.KeepAlive = false;
            request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
            var cookie = new CookieContainer();
            request.CookieContainer = cookie;

            // Timeout covers obtaining the request stream and response, while ReadWriteTimeout
            // bounds each stream read and write.
            request.ContentType = "application/json; charset=UTF-8";

            request.ReadWriteTimeout = ReadWriteTimeout;
        }

        public override void DoWork()
        {
            if(BCheck && !Check())
            {
                return;
            }

            // 设置参数
            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;

            SetHttpInfo(ref request);

            var watch = new Stopwatch();
            watch.Start();
            Log.WriteJsonLog(Log.JsonLogType.BefRequestJson, ServerUrl, JsonBody, "", FID);
            // ContentLength must be the UTF-8 byte count, not the string length; for example, the
            // one-character string "é" is 2 bytes.
            _postData = Encoding.UTF8.GetBytes(JsonBody);
            // 使用Post方法时需要设置
            request.ContentLength = _postData.Length;

            string retValue = null;
            Exception retError = null;
            bool bSuccess = false;
            bool bNotified = false;
            //request
            try
            {
                //Post
                using (Stream newStream = request.GetRequestStream())
                {
                    newStream.Write(_postData, 0, _postData.Length);
                }
                // Cancellation is checked only once, after the body is written and before the
                // response is requested, and it aborts the request.
                if (BCutHttp)
                {
                    request.Abort();

                    if (OnDataComplete != null)
                    {
                        OnDataComplete(false, "停止http链接", null);
                    }

                    WorkState = WorkState.Complete;
                    bNotified = true;
                    return;
                }

                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    using (Stream streamResponse = response.GetResponseStream())
                    {   //如果更改了，系统时间，则更新业务时间
                        // The header is read before the body, so the business time is updated even
                        // if reading the body then fails.
                        string headerXBussinessTime = response.Headers["X-Bussiness-Time"];
                        if (!string.IsNullOrEmpty(headerXBussinessTime) && BussinessTimeUpdate != null)
                        {
                            BussinessTimeUpdate(headerXBussinessTime);
                        }   //如果更改了，系统时间，则更新业务时间
                        using (StreamReader streamRead = new StreamReader(streamResponse, Encoding.UTF8))
                        {
                            retValue = streamRead.ReadToEnd();

                            // bSuccess becomes true only after the full body is read, so a failure
                            // while reading reports false.
                            bSuccess = true;

                            watch.Stop();
                            Log.WriteJsonLog(Log.JsonLogType.EndRequestJson, ServerUrl, retValue,
                          "(post)耗时: " + watch.ElapsedMilliseconds + " ms", FID);
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                watch.Stop();
                // On failure the callback gets this fixed text plus the exception, and the URL,
                // body and exception go to the log.
                retValue = "请求出现异常！";
                retError = ex;
                Log.Write(Log.LogType.Info, "HttpJson请求失败", "serurl:" + ServerUrl + "   jsonBody:" + JsonBody + "   " + ex, "HttpJson.DoWork");
            }
            finally
            {
                // The finally block ensures the callback runs and the state becomes Complete after
                // both success and failure.
                if (!bNotified && OnDataComplete != null)
                {
                    OnDataComplete(bSuccess, retValue, retError);
                }

                WorkState = WorkState.Complete;
            }
        }

        /// <summary>
        /// Skips Check, so the caller must make sure ServerUrl and JsonBody are set. Otherwise it
        /// mirrors DoWork without cancellation or callbacks. It returns the reply in retVal with
        /// true, or the fixed error text, the exception and false.
        /// </summary>
        public override bool SyncDoWork(out string retVal, out Exception ex)
        {
            ex = null;

            // 设置参数
            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;            

            SetHttpInfo(ref request);

            var watch = new Stopwatch();
            watch.Start();
            Log.WriteJsonLog(Log.JsonLogType.BefRequestJson, ServerUrl, JsonBody, "", FID);
            _postData = Encoding.UTF8.GetBytes(JsonBody);
            // 使用Post方法时需要设置
            request.ContentLength = _postData.Length;

            bool bSuccess;
            //Post
         

            try
            {
                using (Stream newStream = request.GetRequestStream())
                {
                    newStream.Write(_postData, 0, _postData.Length);
                }

                //Response
                using (var response = (request.GetResponse() as HttpWebResponse))
                {
                    using (var streamResponse = response.GetResponseStream())
                    {   //如果更改了，系统时间，则更新业务时间
                        string headerXBussinessTime = response.Headers["X-Bussiness-Time"];
                        if (!string.IsNullOrEmpty(headerXBussinessTime) && BussinessTimeUpdate != null)
                        {
                            BussinessTimeUpdate(headerXBussinessTime);
                        }   //如果更改了，系统时间，则更新业务时间
                        using (var streamRead = new StreamReader(streamResponse, Encoding.UTF8))
                        {
                            retVal = streamRead.ReadToEnd();

                            bSuccess = true;

                            watch.Stop();
                            Log.WriteJsonLog(Log.JsonLogType.EndRequestJson, ServerUrl, retVal,
                          "(post)耗时: " + watch.ElapsedMilliseconds + " ms", FID);
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                watch.Stop();
                bSuccess = false;
                retVal = "请求出现异常！";

                Log.Write(Log.LogType.Info, "HttpJson请求失败", "serurl:" + ServerUrl + "   jsonBody:" + JsonBody + "   " + ex1, "HttpJson.DoWork");
                ex = ex1;
            }

            return bSuccess;
        }
    }
    // ReSharper restore InconsistentNaming
}
