/*
 * Lists the session, device and tag fields that any request given to IJsonDataService must expose.
 */
namespace ZensaLix.Models.Interfaces.Json
{
    public interface IReqBase
    {
        string sid { get; set; }
        string token { get; set; }
        string device_id { get; set; }
        string order_commodity_tag { get; set; }
    }
}
