/*
 * Holds the request and reply for the list of goods lines to sort, plus UserOrderCommodity, the
 * row model those screens bind to. The request adds paging, plus contact and search fields that
 * raise change notification, and it treats a non-empty cnc_search, inherited from CommodityInfo,
 * as search mode. Each row turns its raw status, stock and amount strings into display values: a
 * status text, a group status found by comparing the sorted amount with the total, a progress text
 * such as "(3/5)", and a stock-out flag. Setting sort_user_amount notifies the values built from
 * it so the screen redraws them.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using NewLife;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 分拣-获取分拣商品列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getSortCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortCommodityListReq : CommodityInfo
    {

        /// <summary>
        /// The contact fields raise change notification so controls bound to them stay in step.
        /// </summary>
        private string _receive_tel;

        public string receive_tel
        {
            get
            {
                return _receive_tel;
            }
            set
            {
                _receive_tel = value;
                RaisePropertyChanged();  
            }
        }

        private string _receive_name;

        public string receive_name
        {
            get { return _receive_name; }
            set
            {
                _receive_name = value;
                RaisePropertyChanged();
            }
        }   

        /// <summary>
        /// 当前页
        /// </summary>
        public string page { get; set; }

        /// <summary>
        /// 查询每页数量
        /// </summary>
        public string pageSize { get; set; }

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
        /// <summary>
        /// cnc_search is declared on CommodityInfo. Any non-empty value, including whitespace,
        /// turns search mode on. This property raises no change notification of its own.
        /// </summary>
        public bool IsSearchMode => !string.IsNullOrEmpty(cnc_search);
    }

    /// <summary>
    /// 分拣-获取商品详情
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getSortCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortCommodityListResp : RespBase
    {
        /// <summary>
        /// 返回值
        /// </summary>
        public ObservableCollection<UserOrderCommodity> data { get; set; }
    }

    public class UserOrderCommodity : IdName
    {
        private string _total_status;
        private SortStatus _sortingStatus;
        private int is_stock_out1;
        private string sort_user_amount1;

        private string commodity_name1;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string commodity_name
        {
            get
            {
                return commodity_name1;
            }
            set
            {
                commodity_name1 = value;
                RaisePropertyChanged();
            }
        }
        public string CategoryName { get; set; }
        /// <summary>
        /// Category and CategoryName are plain properties with no notification, so changing them
        /// after binding does not refresh the screen.
        /// </summary>
        public IdName Category
        {
            get;
            set;
        }


        public string parent_id { get; set; }
        public string category_id2 { get; set; }
        /// <summary>
        /// 单品数量
        /// </summary>
        public string sort_num { get; set; }

        /// <summary>
        /// 编码 rfid
        /// </summary>
        public string commodity_code { get; set; }

        /// <summary>
        /// 库存
        /// </summary>
        public string current_stock { get; set; }

        /// <summary>
        /// 单品单位
        /// </summary>
        public string base_unit { get; set; }
        /// <summary>
        /// Reads the shared setting on each access.
        /// </summary>
        public bool IsSorter => CommonSettings.Instance.IsSorter;

        /// <summary>
        /// 单品状态 未分拣/已分拣
        /// </summary>
        public string total_status_str
        {
            get
            {
                // Users who are not sorters always see an empty status text, whatever total_status
                // holds.
                if (!CommonSettings.Instance.IsSorter) return "";

                switch (total_status)
                {
                    case "0":
                        // For lines not yet sorted or in progress, the stock is appended when
                        // current_stock is non-empty: stock "12" with base unit "kg" adds
                        // "(库存：12kg)". The done text never shows stock.
                        return "未分拣" + (!string.IsNullOrEmpty(current_stock) ? $"(库存：{current_stock}{base_unit})" : "");
                    case "1":
                        return "分拣中" + (!string.IsNullOrEmpty(current_stock) ? $"(库存：{current_stock}{base_unit})" : "");
                    case "2":
                        return "已完成";
                    default:
                        return "";
                }

            }

        }

        /// <summary>
        /// 单品状态 0 未分拣 1 分拣中 2 已完成
        /// </summary>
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
        /// 单品状态 未分拣/已分拣
        /// </summary>
        [JsonIgnore]
        public SortStatus SortingStatus
        {
            get
            {
                // Works out the status from total_status on every read: "1" is Sorting, "2" is
                // Sorted, and anything else, including null, is NotSorted.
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
                // Only 2 sets IsStockOut; any other value clears it.
                IsStockOut = value == 2;
                RaisePropertyChanged(nameof(IsStockOut));
            }
        }
        public bool IsStockOut { get; set; }
        public string sort_user_amount
        {
            get
            {
                return sort_user_amount1;
            }
            set
            {
                sort_user_amount1 = value;
                RaisePropertyChanged();
                // progressStr, total_group_status and its text are all built from
                // sort_user_amount, so each one is notified here. all_user_amount has a plain
                // setter and raises nothing.
                RaisePropertyChanged(nameof(progressStr));
                RaisePropertyChanged(nameof(total_group_status_str));
                RaisePropertyChanged(nameof(total_group_status));
            }
        }
        public string all_user_amount { get; set; }

        public string total_group_status_str
        {
            get
            {
                // Uses the same texts as total_status_str but picks them by group status, and
                // shows them whether or not the user is a sorter.
                switch (total_group_status)
                {
                    case "0":
                        return "未分拣" + (!string.IsNullOrEmpty(current_stock) ? $"(库存：{current_stock}{base_unit})" : "");
                    case "1":
                        return "分拣中" + (!string.IsNullOrEmpty(current_stock) ? $"(库存：{current_stock}{base_unit})" : "");
                    case "2":
                        return "已完成";
                    default:
                        return "";
                }

            }
        }

        /// <summary>
        /// Shows sorted over total: sort_user_amount "3" and all_user_amount "5" give "(3/5)". A
        /// null value shows as empty inside the brackets.
        /// </summary>
        public string progressStr => $"({sort_user_amount}/{all_user_amount})";

        /// <summary>
        /// 状态
        /// 未分拣 状态：（0/n）    0/n 唯一的，无其他可能
        /// 未完成 状态：（1-(n-1)/n）n-1种可能
        /// 已分拣 状态：（n/n）    n/n 唯一的
        /// </summary>
        public string total_group_status
        {
            // Compares the amounts as text, not numbers, so "5" and "5.0" count as different. With
            // all_user_amount "5", a sorted amount of "0" gives "0", "3" gives "1", and "5" gives
            // "2". A null sorted amount against a non-null total gives "1".
            get
            {
                // 未分拣 状态：（0/n）    0/n 唯一的
                if (sort_user_amount == "0")
                {
                    return "0";
                }
                // 未完成 状态：（1-(n-1)/n）n-1种可能
                else if (sort_user_amount != "0" && sort_user_amount != all_user_amount)
                {
                    return "1";

                }
                // 已分拣 状态：（n/n）    n/n 唯一的
                else if (sort_user_amount == all_user_amount)
                {
                    return "2";
                }

                return "0";
            }

        }
        /// <summary>
        /// is_preset_mfg_date stays as the raw string. EnableMfgDateOptions is a separate flag with
        /// no notification, and this class does not derive it from is_preset_mfg_date.
        /// </summary>
        public string is_preset_mfg_date { get; set; }
        
        public bool EnableMfgDateOptions { get; set; }
    }

    class UserOrderCommodityList
    {
    }
}
