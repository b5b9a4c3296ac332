/*
 * Base for HTTP jobs. A caller sets the URLs and body with SetParam and wires the callbacks, then
 * runs DoWork on a pool thread or SyncDoWork inline. Derived classes validate in Check and
 * configure each HttpWebRequest in SetHttpInfo. They report through OnDataProcess and
 * OnDataComplete and mark WorkState Complete when they finish. BCutHttp is a cancel flag that the
 * transfer code polls.
 */
using System;
using System.Net;
using System.Threading;
using ZensaLix.Utils;

namespace ZensaLix.HttpCommon
{
    public abstract class HttpBase
    {
        protected HttpBase(WebHeaderCollection headers, IWebProxy webProxy)
        {
            WebHeaders = headers;
            WebProxy = webProxy;

            // Defaults are normal priority, POST, checking on, no cancel, and 10-second timeouts
            // in milliseconds.
            NetPriority = NetPriority.PriorityNormal;
            WorkState = WorkState.Init;
            StrHttpMethod = "POST";
            BCheck = true;
            BCutHttp = false;

            Timeout = 10000;
            ReadWriteTimeout = 10000;
        }
        #region property

        public Action<string> BussinessTimeUpdate { get; set; }

        /// <summary>
        /// Receives the percent done, the bytes read so far and the response ContentLength.
        /// </summary>
        public Action<float, long, long> OnDataProcess { get; set; }

        /// <summary>
        /// Receives the success flag, a message or result text, and the exception if one was
        /// caught.
        /// </summary>
        public Action<bool, string, Exception> OnDataComplete { get; set; }

        public NetPriority NetPriority { get; set; }

        public WorkState WorkState { get; set; }

        public string ServerUrl { get; set; }

        public string LocalUrl { get; set; }

        public string JsonBody { get; set; }

        public bool BCheck { get; set; }

        public bool BCutHttp { get; set; }

        public string StrHttpMethod { get; set; }

        public int Timeout { get; set; }

        public int ReadWriteTimeout { get; set; }

        /// <summary>
        /// Recomputed on every read from the first network card's MAC plus the current time to the
        /// millisecond, so two reads can differ.
        /// </summary>
        public string FID => NetworkHelper.GetFirstNetWorkCardMac() + DateTime.Now.ToString("yyyyMMddHHmmssfff");

        /// <summary>
        /// Chunk of 4096 bytes used by the download read loops.
        /// </summary>
        public readonly int FileBuffSize = 1024 * 4;
        // 依赖注入的请求头
        protected WebHeaderCollection WebHeaders;
        // 依赖注入的代理
        protected IWebProxy WebProxy;

        #endregion

        #region interface

        protected abstract bool Check();
        protected abstract void SetHttpInfo(ref HttpWebRequest request);
        public abstract void DoWork();
        public abstract bool SyncDoWork(out string returnMsg, out Exception ex);

        #endregion


        #region Protect

        /// <summary>
        /// Leaves WebHeaders and WebProxy null, so the derived SetHttpInfo methods assign null
        /// headers and proxy to the request.
        /// </summary>
        protected HttpBase()
        {
            NetPriority = NetPriority.PriorityNormal;
            WorkState = WorkState.Init;
            StrHttpMethod = "POST";
            BCheck = true;
            BCutHttp = false;
            Timeout = 10000;
        }



        #endregion

        public virtual NetType GetNetType()
        {
            return NetType.HttpBase;
        }

        public virtual void SetParam(string serverUrl, string localUrl, string jsonBody)
        {
            ServerUrl = serverUrl;
            LocalUrl = localUrl;
            JsonBody = jsonBody;
        }
    }
}
