/*
 * Network facts of this machine that requests and logs carry: whether any network is up, the MAC
 * of the first working network card, and the first IPv4 address of the host.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace ZensaLix.Utils
{
	public static class NetworkHelper
	{
		public static bool NetworkAvailable => NetworkInterface.GetIsNetworkAvailable();

		/// <summary>
		/// 第一块已连接网卡（非回环）的MAC，没有时为空串
		/// </summary>
		public static string GetFirstNetWorkCardMac()
		{
			var card = NetworkInterface.GetAllNetworkInterfaces()
				.FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
			return card == null ? "" : card.GetPhysicalAddress().ToString();
		}

		public static string CurrentIPAddressClearText
		{
			get
			{
				var address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
				return address == null ? "" : address.ToString();
			}
		}
	}
}
