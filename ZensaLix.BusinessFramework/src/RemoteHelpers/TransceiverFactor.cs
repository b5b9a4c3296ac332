/*
 * Carries the headers and proxy that HttpTransceiver passes on to each request.
 */
using System.Net;

namespace ZensaLix.BusinessFramework.RemoteHelpers
{
    /// <summary>
    /// http 请求参数（请求头及代理）
    /// </summary>
    public class TransceiverFactor
    {
        public WebHeaderCollection Headers { get; set; }

        public IWebProxy WebProxy { get; set; }
    }
}
