/*
 * Holds one saved login: a display name, an account and its password.
 */
namespace ZensaLix.BusinessFramework.Models
{
    public class LoginAccount
    {
        public string UserName { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
    }
}
