/*
 * Three endpoint strings: the interface service, the interface portal and its external-network
 * variant. Nothing here checks or combines them.
 */
namespace ZensaLix.Models.LocalModels.BusinessFramework
{
    public class ServerInfo
    {
        /// <summary>
        /// 接口服务门户
        /// </summary>
        public string ServerPortal { get; set; }
        /// <summary>
        /// 接口门户
        /// </summary>
        public string Portal { get; set; }
        /// <summary>
        /// 外网接口门户
        /// </summary>
        public string Portal_WAN { get; set; }
    }
}
