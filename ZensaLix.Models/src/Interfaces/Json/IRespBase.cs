/*
 * Lists the status and message that any IJsonDataService response must expose.
 */
namespace ZensaLix.Models.Interfaces.Json
{
    public interface IRespBase
    {
        string status { get; set; }
        string message { get; set; }
    }
}
