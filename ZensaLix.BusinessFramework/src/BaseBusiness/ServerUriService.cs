/*
 * Static properties answer on each read. The IP address and portal address are passed straight
 * through from helper classes, while the hardware address is looked up once and kept in a shared
 * static field.
 */
using ZensaLix.BusinessFramework.Models;
using ZensaLix.BusinessFramework.RemoteHelpers;
using ZensaLix.Utils;
using System;
using System.Net.NetworkInformation;

namespace ZensaLix.BusinessFramework.BaseBusiness
{
    public class ServerUriService
    {
        private static string _Mac = "";
        public static string IP
        {
            get
            {
                return NetworkHelper.CurrentIPAddressClearText;
            }
        }
        public static string MAC
        {
            get
            {

                // An empty field means a fresh scan. If no adapter is up, the field stays empty
                // and every later read scans the adapters again.
                if (String.IsNullOrEmpty(_Mac))
                {
                    foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (ni.OperationalStatus == OperationalStatus.Up)
                        {
                            _Mac = ni.GetPhysicalAddress().ToString();
                            if (!String.IsNullOrEmpty(_Mac))
                                break;
                        }
                    }
                }
                return _Mac;
            }
        }

        public static string ConfigPortalUrl
        {
            get
            {
                return PortalUriHelper.DefaultPortalUri;
            }
        }
    }
}
