/*
 * Login response whose data is created empty on first read, so readers never get null. HasLogin is
 * local state excluded from JSON by JsonIgnore. Password is a plain property with no such
 * attribute.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Public;

namespace ZensaLix.Models.JsonModels.System
{
    /// <summary>
    /// 登录验证响应结果
    /// </summary>
    [Portal(
       ProtalName = "sortApi/login/login",
       PortalType= PortalTypes.Default
        )]
    public class LoginResp : RespBase
    {
        private UserInfo _data;
        public UserInfo data { get { if (_data == null) { _data = new UserInfo(); }return _data; } set { _data = value;this.RaisePropertyChanged("data"); } }
        private bool _hasLogin;
        
        [Newtonsoft.Json.JsonIgnore]
        public bool HasLogin { get => _hasLogin; set { _hasLogin = value; this.RaisePropertyChanged("HasLogin"); } }
        private string _password;
        public string Password { get => _password; set => _password = value; }
    }

}
