/*
 * Fetches MQTT connection settings with a GET from sortApi/sort/MqttConfig. The request adds
 * nothing to ReqBase, and the response puts the settings in data. MqttConfig carries topic, port,
 * point, the credentials and client id as received, plus a flag string for external sorting status
 * synchronization.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;

namespace ZensaLix.Models.JsonModels.Public
{
    [Portal(ProtalName = "sortApi/sort/MqttConfig", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class MqttConfigReq : ReqBase
    {
        public MqttConfigReq()
        {

        }
    }

    [Portal(ProtalName = "sortApi/sort/MqttConfig", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class MqttConfigResp : RespBase
    {
        public MqttConfig data { get; set; }
    }

    /// <summary>
    /// mqtt配置
    /// </summary>
    public class MqttConfig : ModelBase
    {
        /// <summary>
        /// Values are stored exactly as the server sends them, with no defaults or checks here; a
        /// missing port deserializes as 0.
        /// </summary>
        public string topic { get; set; }

        /// <summary>
        /// mqtt端口
        /// </summary>
        public int port { get; set; }

        public string point { get; set; }

        /// <summary>
        /// mqtt连接用户名
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// mqtt连接密码
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// mqtt连接client_id
        /// </summary>
        public string client_id { get; set; }

        /// <summary>
        /// 开启集货区外部分拣系统状态同步（外部分拣系统同步集货区订单内容和状态）
        /// </summary>
        public string sort_status_synchronization { get; set; }
    }
}
