/*
 * Holds the request and reply for the basket list, plus Basket, a row model with a counter the
 * screen can step up and down. The reply creates its data collection empty on first read, so
 * readers never get null from it, and replacing the collection raises change notification.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Public
{
    /// <summary>
    /// 分拣-筐列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/BasketList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class BasketListReq : ReqBase
    {
    }
    /// <summary>
    /// 分拣-筐列表
    /// </summary>
    [Portal(ProtalName = "/sortApi/sort/BasketList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class BasketListResp : RespBase
    {
        private ObservableCollection<Basket> _data;
        public ObservableCollection<Basket> data { 
            get { 
                if(_data == null)
                {
                    _data = new ObservableCollection<Basket>();
                }
                return _data; 
            } 
            set { 
                _data = value;
                RaisePropertyChanged();
            } 
        }
    }

    public class Basket: ModelBase
    {
        public int id { get; set; }
        public string name { get; set; }

        public string unit { get; set; }
        public string unit_desc { get; set; }
        public string weight { get; set; }
        private int count;
        /// <summary>
        /// 筐号数量，默认为0
        /// </summary>
        public int Count { get
            { 
                return count; 
            }
            set
            {
                count = value;
                RaisePropertyChanged();
            }
        
        }

        public bool ShowButton { get; set; } = true;
        /// <summary>
        /// Stops at zero, so this method never takes the count below 0. Add has no upper limit.
        /// </summary>
        public void Substract()
        {
            if (Count == 0) return;
            Count--;
        }

        public void Add()
        {
            Count++;
        }

        /// <summary>
        /// id 0 shows only the name; any other id appends the weight: name "Large" and weight "2kg"
        /// give "Large 2kg".
        /// </summary>
        public string displayName => id == 0 ? name : name + " " + weight;
        /// <summary>
        /// Height is 40 when the buttons show and 0 otherwise. ShowButton raises no change
        /// notification, so later changes to it do not refresh this value.
        /// </summary>
        public int ShowHeight => ShowButton ? 40 : 0;
    }
}
