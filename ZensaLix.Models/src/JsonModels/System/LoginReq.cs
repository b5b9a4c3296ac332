/*
 * Login request body with user name, password and a numeric account type. The Portal attribute
 * sets the path and portal type and leaves the request method at the attribute's default.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.System
{
    /// <summary>
    /// 登录验证请求对象
    /// </summary>
    [Portal(
       ProtalName = "sortApi/login/login",
       PortalType= PortalTypes.Default
        )]
    public class LoginReq : ReqBase
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }

        public int account_type { get; set; }
    }
}
