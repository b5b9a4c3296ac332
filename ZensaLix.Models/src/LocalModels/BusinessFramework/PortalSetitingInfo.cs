/*
 * PortalInfo is a small value type pairing a portal type and request method with a portal name and
 * host. PortalSetitingInfo is a bindable endpoint setting with device id, portal type, address,
 * port and base path, all kept as strings apart from the type.
 */
using ZensaLix.Models.Enums.Portal;
using ZensaLix.AiMVVM.Model;

namespace ZensaLix.Models.LocalModels.BusinessFramework
{
    public struct PortalInfo
    {
        public PortalTypes ProtalType { get; set; }
        public RequestMethods RequestMethod { get; set; }
        public string PortalName;
        public string Host { get; set; }
    }
    /// <summary>
    /// 接口设置对象
    /// </summary>
    public class PortalSetitingInfo : ModelBase
    {
        #region Property
        /// <summary>
        /// Defaults to "1" until assigned. DeviceID is the only property in this class that raises
        /// change notification.
        /// </summary>
        private string _deviceID = "1";
        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceID
        {
            get
            {
                return _deviceID;
            }
            set
            {
                _deviceID = value;

                this.RaisePropertyChanged("DeviceID");
            }
        }

        public PortalTypes PortalType { get; set; }

        /// <summary>
        /// 请求地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 请求端口
        /// </summary>
        public string Port { get; set; }
        /// <summary>
        /// 路径
        /// </summary>
        public string BasePath { get; set; }
        #endregion
    }
}
