using ZensaLix.Models.Enums.Portal;
using System;
using System.Linq;

namespace ZensaLix.Models.Attributes.Portal
{
    /// <summary>
    /// 业务请求入口定义特性，
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public class PortalAttribute : Attribute
    {
        /// <summary>
        /// 业务请求地址
        /// </summary>
        public string ProtalName { get; set; }

        /// <summary>
        /// 业务入口类型
        /// </summary>
        public PortalTypes PortalType { get; set; }

        /// <summary>
        /// 请求方式
        /// </summary>
        public RequestMethods RequestMethod { get; set; }

        /// <summary>
        /// 跨域业务的域名
        /// </summary>
        public string Host { get; set; }
    }
}
