/*
 * Finds the IP address of the main server name (PortalUriHelper.DefaultAddress) through the
 * machine's name resolution; used when a portal address is a bare host name without a dot.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace ZensaLix.BusinessFramework.RemoteHelpers
{
    static class HttpDns
    {
        /// <summary>
        /// 主服务器的IPv4地址；解析失败时抛出异常
        /// </summary>
        public static string GetMainIp()
        {
            return Dns.GetHostAddresses(PortalUriHelper.DefaultAddress)
                .First(a => a.AddressFamily == AddressFamily.InterNetwork).ToString();
        }
    }
}
