/*
 * Serializable record of the logged-in user: session id, token, user and display names, version
 * and an update code.
 */
namespace ZensaLix.Models.JsonModels.System
{
    /// <summary>
    /// 登录用户信息
    /// </summary>
    [global::System.Serializable]
    public class UserInfo
    {
        public string sid { get; set; }
        public string token { get; set; }
        public string user_name { get; set; }
        public string cn_name { get; set; }
        public string version { get; set; }
        public string update_code { get; set; }
    }
}
