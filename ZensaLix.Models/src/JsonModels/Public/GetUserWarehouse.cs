/*
 * Holds the request and reply for the warehouse list. The request adds no fields beyond ReqBase,
 * and the reply returns IdName pairs.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using System.Collections.Generic;

namespace ZensaLix.Models.JsonModels.Public
{
    /// <summary>
    /// 分拣-库房列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getUserWarehouse", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetUserWarehouseReq: ReqBase
    {
    }
    /// <summary>
    /// 分拣-库房列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getUserWarehouse", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetUserWarehouseResp: RespBase
    {
        private List<IdName> _data;
        /// <summary>
        /// Created empty on first read, so readers never get null. Unlike the basket reply, setting
        /// this raises no change notification.
        /// </summary>
        public List<IdName> data { 
            get { 
                if(_data == null)
                {
                    _data = new List<IdName>();
                }
                return _data;
            } 
            set { 
                _data = value;
            } 
        }
    }
}
