/*
 * Holds the request and reply for the list of customers to sort, plus CustomerInfo, the row model
 * the list screen binds to. The request mixes goods filters inherited from CommodityInfo with its
 * own paging and session fields, and its search text raises change notification so a search box
 * can bind to it. Each CustomerInfo row builds display values from its raw fields: a name-or-code
 * label, a bracketed code label, a status text, a SortStatus value derived from total_status, and
 * a stock-out flag derived from is_stock_out. Some setters also raise notification for the
 * properties that depend on them.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using NewLife.Log;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取分拣客户列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getSortUserList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortUserListReq: CommodityInfo, IReqBase
    {
        /// <summary>
        /// 当前页
        /// </summary>
        public string page { get; set; }
        /// <summary>
        /// 最大 999*9
        /// </summary>
        public string pageSize { get; set; }

        /// <summary>
        /// 会话id
        /// </summary>
        public string sid { get; set; }
        /// <summary>
        /// This class does not derive from ReqBase, so it declares its own copies of the session
        /// fields sid, token and device_id that ReqBase also holds.
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 设备唯一标识
        /// </summary>
        public string device_id { get; set; }

        private string _search_value;
        /// <summary>
        /// 搜索客户名称
        /// </summary>
        public string search_value
        {
            get { return _search_value; }
            set
            {
                _search_value = value; 
                RaisePropertyChanged();
            }
        }
    
    }



    [Portal(ProtalName = "sortApi/sort/getSortUserList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortUserListResp : RespBase
    {
        public ObservableCollection<CustomerInfo> data { get; set; }
    }

    public class CustomerInfo : ModelBase
    {
        private string _total_status;
        private SortStatus _sortingStatus;

        public string user_id { get; set; }

        /// <summary>
        /// Falls back to sort_user_code only when user_name is null or empty.
        /// </summary>
        public string user_name_or_code => !string.IsNullOrEmpty(user_name) ? user_name : sort_user_code;
        public string user_name { get; set; }

        /// <summary>
        /// Checks the code for null or whitespace: code "A01" and name "Shop" give "[A01]Shop", and
        /// a blank code gives the bare name.
        /// </summary>
        public string user_code_name => string.IsNullOrWhiteSpace(sort_user_code) ? user_name : $"[{sort_user_code}]{user_name}";

        public string receive_name { get; set; }

        public string receive_tel { get; set; }

        public string address_detail { get; set; }
        public string sort_num { get; set; }
        public string user_tag_text { get; set; }
        public bool show_user_tag_text { get; set; }


        private string sort_user_code1;

        public string sort_user_code
        {
            get
            {
                return sort_user_code1;
            }
            set
            {
                sort_user_code1 = value;
                RaisePropertyChanged();
                // user_code_name is built from the code, so its binding is told to refresh as
                // well.
                RaisePropertyChanged(nameof(user_code_name));
            }
        }

        /// <summary>
        /// Reads the shared setting on each access, so every row reports the same value.
        /// </summary>
        public bool IsSorter => CommonSettings.Instance.IsSorter;

        /// <summary>
        /// 状态 未分拣/已分拣
        /// </summary>
        public string total_status_str
        {
            get
            {
                // Maps codes "0", "1" and "2" to the not-sorted, sorting and done texts. Any other
                // value, including null, gives an empty string.
                switch (total_status)
                {
                    case "0":
                        return "未分拣";
                    case "1":
                        return "分拣中";
                    case "2":
                        return "已完成";
                    default:
                        return "";
                }
            }
 
        }

        public string total_status
        {
            get
            {
                return _total_status;
            }
            set
            {
                _total_status = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(total_status_str));
                RaisePropertyChanged(nameof(SortingStatus));
            }
        }

        /// <summary>
        /// JsonIgnore keeps this derived value out of serialized JSON.
        /// </summary>
        [JsonIgnore]
        public SortStatus SortingStatus
        {
            get
            {
                // The getter works out the status from total_status on each read: "1" is Sorting,
                // "2" is Sorted, and anything else, including null, is NotSorted.
                if (total_status == "1")
                {
                    _sortingStatus = SortStatus.Sorting;
                }
                else if (total_status == "2")
                {
                    _sortingStatus = SortStatus.Sorted;
                }
                else
                {
                    _sortingStatus = SortStatus.NotSorted;
                }
                return _sortingStatus;
            }
            set
            {
                _sortingStatus = value;
                RaisePropertyChanged();
            }
        }

        private int is_stock_out1;

        public string logo { get; set; } = "";
        public int is_stock_out
        {
            get
            {
                return is_stock_out1;
            }
            set
            {
                is_stock_out1 = value;
                // Only the value 2 marks the row as out of stock; any other value clears the flag.
                IsStockOut = value == 2;
                RaisePropertyChanged(nameof(IsStockOut));
            }
        }
        /// <summary>
        /// 订单详情：当前配送单是否在分拣页面置顶显示
        /// 关联参数：ORDER_DETAIL_NO_1；详情：0-非分拣页面置顶显示规则，1-分拣页面置顶显示
        /// </summary>
        public string focus_on_sorting { get; set; }

        /// <summary>
        /// True only when focus_on_sorting is exactly "1".
        /// </summary>
        public bool focusOnSorting => focus_on_sorting=="1" ?true : false;
        
        public bool IsStockOut { get; set; }
        private bool isSelected;

        /// <summary>
        /// Selection state for the list screen; it raises notification so bound controls update.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged();
            }
        }

       

    }

}
