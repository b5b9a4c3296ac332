/*
 * Fetches ServerUrl and returns the body as UTF-8 text, optionally with a network credential set
 * beforehand through SetCredentials. DoWork checks the network when BCheck is set, checks for
 * cancellation once, and reports through OnDataComplete in its finally block before marking the
 * work Complete. SyncDoWork returns the same result through out parameters without any check.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using ZensaLix.Utils;

namespace ZensaLix.HttpCommon
{
    internal class HttpWeb : HttpBase
    {


        public HttpWeb(WebHeaderCollection headers,IWebProxy webProxy)
            : base(headers,webProxy)
        {
            NetPriority = NetPriority.PriorityNormal;
        }

        /// <summary>
        /// Credential pair read by SetHttpInfo.
        /// </summary>
        string _credentialsKey;
        string _credentialsValue;


        /// <summary>
        /// Call before DoWork or SyncDoWork; the pair stays for later runs.
        /// </summary>
        public void SetCredentials(string key, string value)
        {
            _credentialsKey = key;
            _credentialsValue = value;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpWeb;
        }

        protected override bool Check()
        {
            if (!NetworkHelper.NetworkAvailable)
            {
                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, "本地网络不可用，请检查网络连接", null);
                WorkState = WorkState.Complete;
                return false;
            }
            return true;
        }

        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            request.Proxy = WebProxy;
            // A credential is attached only when both parts are non-empty; otherwise the request
            // goes without one.
            if ((!string.IsNullOrEmpty(_credentialsKey)) && (!string.IsNullOrEmpty(_credentialsValue)))
            {
                request.Credentials = new NetworkCredential(_credentialsKey, _credentialsValue);
            }
        }

        public override void DoWork()
        {
            if (BCheck)
            {
                if (!Check())
                    return;
            }
            // No method is set, so HttpWebRequest uses its default GET, and WebHeaders are not
            // applied to this request.
            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;
            SetHttpInfo(ref request);

            string returnMsg = null;
            Exception exception = null;
            var isSuccess = false;
            var reported = false;
            try
            {
                // Cancellation is checked only once, before the request is sent.
                if (BCutHttp)
                {
                    request.Abort();
                    if (OnDataComplete != null)
                        OnDataComplete.Invoke(false, "停止http链接", null);
                    reported = true;
                    WorkState = WorkState.Complete;
                    return;
                }
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    using (var myResponseStream = response.GetResponseStream())
                    {
                        using (var myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8))
                        {
                            returnMsg = myStreamReader.ReadToEnd();
                            isSuccess = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is replaced by fixed text; the exception itself goes to
                // the handler and the log.
                returnMsg = "请求出现异常！";
                exception = ex;
                Log.Write(Log.LogType.Error, "HttpWeb请求失败", "serurl:" + ServerUrl + "   " + ex, "HttpWeb.DoWork");
            }
            finally
            {
                // Runs whether the request succeeded or threw, reporting isSuccess with either the
                // body or the fixed failure text.
                if (!reported && OnDataComplete != null)
                    OnDataComplete.Invoke(isSuccess, returnMsg, exception);
                WorkState = WorkState.Complete;
            }
        }


        public override bool SyncDoWork(out string retVal, out Exception ex)
        {
            // Unlike DoWork, this makes no network check and no cancellation check; it returns
            // true only when the body was read.
            ex = null;
            var ret = false;
            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;
            SetHttpInfo(ref request);
            try
            {
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    using (var myResponseStream = response.GetResponseStream())
                    {
                        using (var myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8))
                        {
                            retVal = myStreamReader.ReadToEnd();
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                ex = ex1;
                ret = false;
                retVal = "请求出现异常！";
                Log.Write(Log.LogType.Error, "HttpWeb请求失败", "serurl:" + ServerUrl + "   " + ex1, "HttpWeb.DoWork");
            }
            return ret;
        }
    }
}
