/*
 * Lazily creates one shared HttpProxyHelper that hands out the proxy for requests. GetwWebProxy
 * returns null, so a caller such as ServerLinkHelper sets HttpWebRequest.Proxy to null, and the
 * request then connects without a proxy.
 */
using System.Net;
using ZensaLix.Utils;

namespace ZensaLix.BusinessFramework.RemoteHelpers
{
    /// <summary>
    /// http 请求代理帮助类
    /// </summary>
    internal class HttpProxyHelper
    {
        #region fields
        private static HttpProxyHelper httpProxyHelper;

        #endregion

        #region props
        /// <summary>
        /// http web 请求代理
        /// </summary>
        public IWebProxy WebProxy { get; set; }
        #endregion

        private HttpProxyHelper()
        {

        }
        //获取实例化对象
        public static HttpProxyHelper GetInstance()
        {
            if (httpProxyHelper == null)
            {
                httpProxyHelper = new HttpProxyHelper();
            }
            return httpProxyHelper;
        }
        //获取代理
        public IWebProxy GetwWebProxy()
        {
            return null;

        }

    }
}
