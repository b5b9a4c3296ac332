/*
 * ResultCode and ResultMessage are two views of one value. Reading the message recomputes it from
 * the enum text of ResultCode. Writing a message that names a ServerResults value sets that code;
 * null or other text leaves the code as it is.
 */
using System;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Utils;

namespace ZensaLix.Models.JsonModels.Update
{
    public class ServerResult
    {
        #region Property

        private ServerResults _resultCode;
        /// <summary>
        /// 结果编码
        /// </summary>
        public ServerResults ResultCode { get => _resultCode; set => _resultCode = value; }
        /// <summary>
        /// 结果消息
        /// </summary>
        public string ResultMessage
        {
            get
            {

                _resultMessage = EnumUtils.EnumToString(ResultCode);
                return _resultMessage;
            }
            set
            {
                var code = EnumUtils.StringToEnum<ServerResults>(value);
                if (Enum.IsDefined(typeof(ServerResults), code))
                    ResultCode = code;
                // The getter overwrites _resultMessage on every read, so the text stored here is
                // not what is returned.
                _resultMessage = value;

            }
        }
        private string _resultMessage = "";


        #endregion
    }
}
