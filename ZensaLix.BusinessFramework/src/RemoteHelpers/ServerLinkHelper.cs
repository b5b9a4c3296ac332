/*
 * Checks whether the default server answers by POSTing to DefaultPortalUri plus "getCurrentTime"
 * with a 5000 ms timeout. The result goes into the static CanLinkToService flag, and the caller is
 * blocked until the probe ends. The response callback sets the flag and signals an AutoResetEvent.
 * A thread-pool wait on the request handle aborts the request if the timeout passes, which makes
 * EndGetResponse throw and sets the flag to false.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using ZensaLix.BusinessFramework.Language;
using ZensaLix.Utils;

namespace ZensaLix.BusinessFramework.RemoteHelpers
{
    /// <summary>
    /// 本地网络检查帮助类
    /// </summary>
    internal class ServerLinkHelper
    {
        /// <summary>
        /// 是否能连通服务 标识标致
        /// </summary>
        public static bool CanLinkToService = true;

        /// <summary>
        /// True while a probe is running. It is set before the request starts and cleared in the
        /// callback's finally block.
        /// </summary>
        public static bool IsTryingLink = false;

        public static void TryLinkServer()
        {
            // The result is discarded here; callers read CanLinkToService afterwards.
            TryLinkServerUrl(PortalUriHelper.DefaultPortalUri + "getCurrentTime", 5000);
        }
        public static bool TryLinkPortal()
        {
            
            return TryLinkServerUrl(PortalUriHelper.DefaultPortalUri + "getCurrentTime", 5000);
        }
        /// <summary>
        /// 判断本地网络 是否和 服务器 能连通
        /// </summary>
        /// <param name="url"></param>
        /// <param name="timeOut">连接请求 超时的时间</param>
        /// <returns></returns>
        private static bool TryLinkServerUrl(string url, int timeOut)
        {
            // With no network interface available, the method returns false at once and leaves
            // CanLinkToService unchanged.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            AutoResetEvent netStateAutoResetEvent = new AutoResetEvent(false);
            IsTryingLink = true;
            // When Create does not give an HttpWebRequest, no probe runs and the previous
            // CanLinkToService value is returned.
            if (request != null)
            {
                request.Timeout = timeOut;
                request.ReadWriteTimeout = timeOut;
                request.Method = "POST";
                request.Proxy = HttpProxyHelper.GetInstance().GetwWebProxy();

                //设定超时回调
                ThreadPool.RegisterWaitForSingleObject(request.BeginGetResponse(ar =>
                    {
                        HttpWebRequest webRequest = (HttpWebRequest)ar.AsyncState;
                        HttpWebResponse webResponse = null;
                        try
                        {
                            // Any failure, including an error status or an abort, lands in the
                            // catch block and marks the server unreachable.
                            webResponse = (HttpWebResponse)webRequest.EndGetResponse(ar);
                            CanLinkToService = true;
                        }
                        catch (WebException ex)
                        {
                            if (ex.Response != null)
                                ex.Response.Close();
                            CanLinkToService = false;
                        }
                        catch
                        {
                            CanLinkToService = false;
                        }
                        finally
                        {
                            if (webResponse != null)
                                webResponse.Close();
                            IsTryingLink = false;
                            // The event is set in finally, so the waiting thread is released on
                            // success, on failure and after an abort.
                            netStateAutoResetEvent.Set();
                        }
                    },
                    request).AsyncWaitHandle,
                    (state, timedOut) =>
                    {
                        // Aborting on timeout makes the pending EndGetResponse throw, which ends
                        // the callback and sets the event.
                        if (timedOut && state is HttpWebRequest)
                        {
                            request.Abort();
                        }
                    },
                    request,
                    timeOut,
                    true);

                // No timeout of its own here; the wait depends on the callback running, and the
                // abort above makes sure it does.
                netStateAutoResetEvent.WaitOne();

            }
            netStateAutoResetEvent.Close();
            return CanLinkToService;
        }
    }
}
