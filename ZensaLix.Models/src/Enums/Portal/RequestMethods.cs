/*
 * Defines the GET and POST methods that PortalAttribute.RequestMethod takes.
 */
namespace ZensaLix.Models.Enums.Portal
{
    /// <summary>
    /// 请求方式
    /// </summary>
    public enum RequestMethods
    {
        GET,
        POST
    }
}
