/*
 * Common response envelope: status and message are read from the backend reply, and ResultStatus
 * maps status onto GeneralYesNo for callers.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.Interfaces.Json;

namespace ZensaLix.Models.JsonModels.Public
{
    /// <summary>
    /// 基础返回报文
    /// </summary>
    public class RespBase : ModelBase, IRespBase
    {
        /// <summary>
        /// 状态值判断
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 返回消息体
        /// </summary>
        public string message { get; set; }

        private GeneralYesNo _resultStatus;

        public GeneralYesNo ResultStatus
        {
            get
            {
                // Only the exact text "1" gives Yes; null, empty or any other code gives No. The
                // value is recomputed on every read.
                if (status == "1")
                {
                    _resultStatus = GeneralYesNo.Yes;
                }
                else
                {
                    _resultStatus = GeneralYesNo.No;
                }
                return _resultStatus;
            }
        }
    }
}
