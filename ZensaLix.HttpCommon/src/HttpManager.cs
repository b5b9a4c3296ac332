/*
 * Singleton front end that creates HTTP job objects by type and queues them through the inherited
 * QueueWorkItem. Each job's NetPriority is mapped to a SmartThreadPool work-item priority. A
 * queued job runs its own DoWork on a pool thread and reports only through its callbacks.
 * SyncAddHttp runs a job on the caller's thread instead.
 */
using Amib.Threading;
using System;
using System.Collections.Generic;
using System.Net;
using ZensaLix.Utils;

namespace ZensaLix.HttpCommon
{
    public class HttpManager : ThreadPoolService
    {
        static readonly HttpManager Instance = new HttpManager();

        HttpManager()
        {
            MaxThread = 5;
        }

        public static HttpManager GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Returns null for a NetType that has no case here, such as HttpBase.
        /// </summary>
        public HttpBase CreateHttp(WebHeaderCollection headers, IWebProxy webProxy, NetType netType = NetType.HttpJson)
        {
            HttpBase http = null;
            switch(netType)
            {
                case NetType.HttpJson:
                    http = new HttpJson(headers, webProxy);
                    break;
                case NetType.HttpUpload:
                    http = new HttpUpLoad(headers, webProxy);
                    break;
                case NetType.HttpDownload:
                    http = new HttpDownload(headers, webProxy);
                    break;

                case NetType.HttpWebDownload:
                    http = new HttpWebDownload(headers, webProxy);
                    break;
                case NetType.HttpWeb:
                    http = new HttpWeb(headers, webProxy);
                    break;
            }

            return http;
        }

        public void AddHttp(HttpBase http)
        {
            WorkItemPriority priority;
            switch (http.NetPriority)
            {
                case NetPriority.PriorityHigh:
                    // Only HttpJson jobs reach Highest; other high-priority types get AboveNormal,
                    // so JSON calls are taken ahead of them.
                    priority = (http is HttpJson) ? WorkItemPriority.Highest : WorkItemPriority.AboveNormal;
                    break;
                case NetPriority.PriorityNormal:
                    priority = WorkItemPriority.Normal;
                    break;
                case NetPriority.PriorityLow:
                    priority = WorkItemPriority.BelowNormal;
                    break;
                default:
                    priority = WorkItemPriority.Normal;
                    break;
            }
            // ThreadDoWork receives the job as the work item's state object.
            QueueWorkItem(ThreadDoWork, http, priority);
        }

        public void AddHttp(List<HttpBase> list)
        {
            // The lock only excludes other code that locks the same list object while its items
            // are queued.
            lock (list)
            {
                foreach (var http in list)
                {
                    AddHttp(http);
                }
            }
        }

        public bool SyncAddHttp(HttpBase http, out string retVal, out Exception ex)
        {
           // Blocks the caller; the pool and priority play no part.
           return http.SyncDoWork(out retVal, out ex);
        }

        private object ThreadDoWork(object name)
        {
            // A state object that is not an HttpBase is ignored, and the method returns null in
            // every case.
            HttpBase http = name as HttpBase;
            if(http != null)
            {
                http.DoWork();
            }
            return null;
        }
    }
}
