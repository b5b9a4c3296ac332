/*
 * The one entry through which screens reach the business services: the local config service and
 * the JSON data service for a request/response pair.
 */
using ZensaLix.BusinessFramework.Services;
using ZensaLix.BusinessFramework.Services.JsonData;
using ZensaLix.Models.Interfaces.BusinessFramework;
using ZensaLix.Models.Interfaces.Json;

namespace ZensaLix.BusinessFramework
{
    public class BusinessFactory
    {
        private static readonly BusinessFactory _instance = new BusinessFactory();
        private readonly IAppConfigService _appConfigService = new AppConfigService();

        public static BusinessFactory GetInstance()
        {
            return _instance;
        }

        public IAppConfigService GetAppConfigService()
        {
            return _appConfigService;
        }

        public IJsonDataService<TReq, TResp> GetJsonDataService<TReq, TResp>()
            where TReq : IReqBase
            where TResp : IRespBase
        {
            return new JsonDataService<TReq, TResp>();
        }
    }
}
