/*
 * Works out the base addresses of back-office services. DefaultPortalUri builds the default server
 * address from local config once and caches it. GetPortalUri takes the setting for the request's
 * portal type, or the default setting when that type has none. An address without a dot is
 * replaced by an IP from HttpDns or by DefaultAddress, and a scheme is added when missing. An
 * attribute Host then overrides the whole result, and finally the portal name is appended.
 */
using System;
using System.Linq;
using ZensaLix.BusinessFramework.BaseBusiness;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.Utils;
using ZensaLix.BusinessFramework.Language;

namespace ZensaLix.BusinessFramework.RemoteHelpers
{
    /// <summary>
    /// 后台Portal统一入口，具体负责路由的拼接 喧染
    /// </summary>
    class PortalUriHelper
    {
        /// <summary>
        /// Set only after HttpDns.GetMainIp returns. After an exception it stays null, so the
        /// lookup is tried again on the next call.
        /// </summary>
        public static string MainIp = null;
        public static string[] HttpDnsStartIps = new string[] { "203.107.1.1", "203.107.1.33", "203.107.1.34", "203.107.1.35" };
        public static string HttpDnsAccountId = "YOUR_HTTPDNS_ACCOUNT_ID";
        public static string HttpDnsSecretKey = "YOUR_HTTPDNS_SECRET_KEY";
        public static string DefaultAddress = "api.server.example";


        /// <summary>
        /// Built on first read and never refreshed, so later config changes are not picked up.
        /// </summary>
        private static string _defaultPortalUri;

        //原通用服务器
        public static string DefaultPortalUri
        {
            get
            {
                if (string.IsNullOrEmpty(_defaultPortalUri))
                {
                    var portalSetitingInfo = LocalConfigService.GetDefaultPortalSettingInfo();
                    _defaultPortalUri = portalSetitingInfo.Address + ":" + portalSetitingInfo.Port + portalSetitingInfo.BasePath;
                    if (!_defaultPortalUri.ToLower().StartsWith("http://") && !_defaultPortalUri.ToLower().StartsWith("https://"))
                    {
                        _defaultPortalUri = "http://" + _defaultPortalUri;
                    }

                    _defaultPortalUri = _defaultPortalUri.EndsWith("/") ? _defaultPortalUri : _defaultPortalUri + "/";
                }

                return _defaultPortalUri;
            }
        }

        /// <summary>
        /// 获取门店提供的请求路由地址
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public string GetPortalUri(IReqBase req)
        {
            PortalInfo portalInfo = PortalInfoHelper.GetPortalInfo(req);

            return GetPortalUri(portalInfo);
        }

        /// <summary>
        /// 获取门店提供的请求路由地址
        /// </summary>
        /// <param name="portalInfo"></param>
        /// <returns></returns>
        public string GetPortalUri(PortalInfo portalInfo)
        {
            PortalSetitingInfo portalSetitingInfo;

            // A portal type with no entry in PotalDictionary falls back to the default portal
            // setting.
            if (!LocalConfigService.PotalDictionary.Keys.Contains(portalInfo.ProtalType))
            {
                portalSetitingInfo = LocalConfigService.GetDefaultPortalSettingInfo();
            }
            else
            {
                portalSetitingInfo = LocalConfigService.PotalDictionary[portalInfo.ProtalType];
            }

            string ip = portalSetitingInfo.Address;
            // Only an address with no '.' goes through the HttpDns lookup; any other address is
            // used as it is.
            if (!portalSetitingInfo.Address.ToLower().Contains("."))
            {
                if (MainIp == null)
                {
                    try
                    {
                        MainIp = HttpDns.GetMainIp();
                        ip = MainIp;
                    }
                    catch (Exception e)
                    {
                        Log.Write(Log.LogType.Debug, e, e.Message);
                        // When the lookup fails, only this call uses DefaultAddress; MainIp stays
                        // null.
                        ip = DefaultAddress;
                    }

                }
                else
                {
                    ip = MainIp;
                }
            }

            // As in DefaultPortalUri, the port follows the address when one is set.
            string portalUri = ip + (string.IsNullOrEmpty(portalSetitingInfo.Port) ? "" : ":" + portalSetitingInfo.Port) + portalSetitingInfo.BasePath;
            if (!portalUri.ToLower().StartsWith("http://") && !portalUri.ToLower().StartsWith("https://"))
            {
                portalUri = "http://" + portalUri;
            }
                                      
            //在这里处理Host情况
            if (portalInfo.Host != null)
            {
                portalUri = portalInfo.Host;
            }
            // The trailing slash makes sure PortalName is joined with a separator.
            portalUri = portalUri.EndsWith("/") ? portalUri : portalUri + "/";
            portalUri += portalInfo.PortalName;

            return portalUri;

        }
    }
}
