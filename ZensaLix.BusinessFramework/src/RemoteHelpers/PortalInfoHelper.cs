/*
 * Turns the PortalAttribute on a request type into a PortalInfo holding the service name, service
 * type, HTTP method and optional host. HttpTransceiver uses it to pick the HTTP method, and
 * PortalUriHelper uses it to build the address. A type that does not implement IReqBase, is
 * abstract or has no PortalAttribute yields default(PortalInfo). Reflection errors are logged at
 * debug level and also yield the default.
 */
using System;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.Utils;

namespace ZensaLix.BusinessFramework.RemoteHelpers
{
    public class PortalInfoHelper
    {
        private static string _reqInterfaceName = "IReqBase";

        public static PortalInfo GetPortalInfo(IReqBase req)
        {
            return GetPortalInfo(req.GetType());
        }

        public static PortalInfo GetPortalInfo(Type type)
        {
            PortalInfo ret = default(PortalInfo);

            try
            {

                // Type.GetInterface matches by simple name, so any implemented interface named
                // IReqBase passes whatever its namespace.
                if (type.GetInterface(_reqInterfaceName) != null && !type.IsAbstract)
                {
                    Attribute[] attArr = Attribute.GetCustomAttributes(type);

                    bool flag = false;
                    // If more than one PortalAttribute is found, the last one enumerated wins.
                    foreach (Attribute att in attArr)
                    {
                        PortalAttribute portalAtt = att as PortalAttribute;
                        if (portalAtt != null)
                        {
                            flag = true;

                            ret = new PortalInfo
                                {

                                    PortalName = portalAtt.ProtalName,
                                    ProtalType = portalAtt.PortalType,
                                    RequestMethod = portalAtt.RequestMethod,
                                    Host = portalAtt.Host
                                };
                        }
                    }

                    // A missing attribute is only logged, and the caller still receives the
                    // default PortalInfo.
                    if (!flag)
                    {
                        Log.Write(Log.LogType.Debug, "模型.没有继承特性" + type, "PortalUriHelper.GetPortalInfo：" + _reqInterfaceName);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Debug, ex.StackTrace, "PortalUriHelper.GetPortalInfo：" + type);
            }

            return ret;
        }


    }
}
