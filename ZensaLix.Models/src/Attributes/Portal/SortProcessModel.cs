/*
 * Defines the request and response shapes for the sort progress query, and tags both with a Portal
 * attribute naming the same path and the GET method. The request carries the delivery date and
 * commodity filters. The response holds an observable list of SortProcess rows, and raises a
 * change when the whole list is replaced. Each row gives a commodity's name, unit, amount to sort
 * and amount already sorted, all as strings.
 */
using System.Collections.ObjectModel;
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using Newtonsoft.Json;

namespace ZensaLix.Models.Attributes.Portal
{
    [Portal(ProtalName = "sortApi/sort/SortProcess", PortalType = PortalTypes.Default,
RequestMethod = RequestMethods.GET)]
    public class SortProcessReq : RespBase
    {
        public string delivery_date
        {
            get;
            set;
        }
        public string commodity_id
        {
            get;
            set;
        }
        public string commodity_name
        {
            get;
            set;
        }
    }

    [Portal(ProtalName = "sortApi/sort/SortProcess", PortalType = PortalTypes.Default,
   RequestMethod = RequestMethods.GET)]
    public class SortProcessRespq : RespBase
    {
        ObservableCollection<SortProcess> _data;
        public ObservableCollection<SortProcess> data
        {
            get { return _data; }
            set
            {
                _data = value;
                RaisePropertyChanged("data");
            }
        }
    }
    public class SortProcess
    {
        public string commodity_name
        {
            get;
            set;
        }

        public string commodityUnit
        {
            get;
            set;
        }

        public string sortAmount
        {
            get;
            set;
        }

        public string sortedAmount
        {
            get;
            set;
        }
    }
}
