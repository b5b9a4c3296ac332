/*
 * Carries the sorting search configuration fetched with a GET from sortApi/sort/SearchConfig.
 * SearchConfigReq sends only the ReqBase fields, and SearchConfigResp wraps the payload in data.
 * SearchConfig holds option lists for filters, mostly as lazily created
 * ObservableCollection<IdName>, plus switches that arrive as strings. Read-only helpers turn those
 * strings into booleans, and four Show*Filter properties combine is_show_query_fields_in_provider
 * with CommonSettings.Instance.IsSorter to decide which filters show. user_tag_ids gathers the ids
 * of whichever user tags are ticked.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZensaLix.AiMVVM.Model;

namespace ZensaLix.Models.JsonModels.Public
{
    [Portal(ProtalName = "sortApi/sort/SearchConfig", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SearchConfigReq : ReqBase
    {
        public SearchConfigReq()
        {

        }
    }

    [Portal(ProtalName = "sortApi/sort/SearchConfig", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SearchConfigResp : RespBase
    {
        public SearchConfig data { get; set; }
    }

    public class SearchConfig : ModelBase
    {
        /// <summary>
        /// The getter creates an empty collection on first read, so bound views never see null even
        /// when the reply omits the field. Reading again after assigning null also yields a fresh
        /// empty collection. The other lazily built lists below behave the same way.
        /// </summary>
        private ObservableCollection<IdName> _sort_status;
        public ObservableCollection<IdName> sort_status { get => _sort_status ?? (_sort_status = new ObservableCollection<IdName>()); set { _sort_status = value; RaisePropertyChanged(); } }

        private ObservableCollection<IdName> _standard_status;
        public ObservableCollection<IdName> standard_status { get => _standard_status ?? (_standard_status = new ObservableCollection<IdName>()); set { _standard_status = value; RaisePropertyChanged(); } }

        public bool dataLoaded { get; set; }

        private ObservableCollection<IdName> _line;
        public ObservableCollection<IdName> line { get => _line ?? (_line = new ObservableCollection<IdName>()); set { _line = value; RaisePropertyChanged(); } }

        /// <summary>
        /// A plain List with no lazy default, so it stays null until assigned;
        /// use_purchase_stock_types, rece_style_list and group_list behave likewise.
        /// </summary>
        private List<IdName> sortingTypes;
        public List<IdName> SortingTypes
        {
            get { return sortingTypes; }
            set
            {
                sortingTypes = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Ticked state lives on each entry's IsSelected, which the UI sets; user_tag_ids reads it.
        /// </summary>
        private ObservableCollection<IdName> _user_tag;
        /// <summary>
        /// 按订单客户标签，传用户标签名称
        /// </summary>
        public ObservableCollection<IdName> user_tag { get => _user_tag ?? (_user_tag = new ObservableCollection<IdName>()); set { _user_tag = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Comma-joins the ids of ticked user tags, so ticking tags 2 and 5 gives "2,5". It returns
        /// null when none is ticked.
        /// </summary>
        public string user_tag_ids
        {
            get
            {
                if (user_tag == null)
                {
                    return null;
                }
                if (!user_tag.Any(p => p.IsSelected))
                {
                    return null;
                }
                return string.Join(",", user_tag.Where(p => p.IsSelected).Select(p => p.id));
            }
        }

        private ObservableCollection<IdName> _commodity_tag_list;
        /// <summary>
        /// 按商品类型，传商品类型名称
        /// </summary>
        public ObservableCollection<IdName> commodity_tag_list { get => _commodity_tag_list ?? (_commodity_tag_list = new ObservableCollection<IdName>()); set { _commodity_tag_list = value; RaisePropertyChanged(); } }

        private ObservableCollection<IdName> _provider;
        public ObservableCollection<IdName> provider { get => _provider ?? (_provider = new ObservableCollection<IdName>()); set { _provider = value; RaisePropertyChanged(); } }

        private ObservableCollection<IdName> _provider1;
        public ObservableCollection<IdName> provider1 { get => _provider1 ?? (_provider1 = new ObservableCollection<IdName>()); set { _provider1 = value; RaisePropertyChanged(); } }

        private ObservableCollection<IdName> _delivery_time;
        public ObservableCollection<IdName> delivery_time { get => _delivery_time ?? (_delivery_time = new ObservableCollection<IdName>()); set { _delivery_time = value; RaisePropertyChanged(); } }

        public string default_delivery_date { get; set; }

        public string open_scan_loading_unloading { get; set; }

        public string open_order_unit_sorting { get; set; }

        public string is_open_store_area_location { get; set; }

        /// <summary>
        /// 调整箱数模式 1, 调整箱数和件数模式 2, 调整件数
        /// </summary>
        public string adjust_basket_num_mode { get; set; }

        public string is_open_basket { get; set; }

        public string frame_loading_mode { get; set; }

        /// <summary>
        /// 是否开启按订单商品标签
        /// </summary>
        public string is_open_order_commodity_tag { get; set; }

        /// <summary>
        /// 是否开启按订单商品标签bool
        /// </summary>
        public bool IsOpenOrderCommodityTag
        {
            get
            {
                // Only "1" is true; null or any other text is false. The two _bool helpers and
                // OpenExternalSortSystem follow the same rule.
                return is_open_order_commodity_tag == "1" ? true : false;
            }
        }

        /// <summary>
        /// 客户类型
        /// </summary>
        public List<IdName> rece_style_list { get; set; }

        /// <summary>
        /// 客户分组
        /// </summary>
        public List<IdName> group_list { get; set; }

        /// <summary>
        /// 手动分拣权限
        /// </summary>
        public bool manual_sort_power { get; set; }

        /// <summary>
        /// 开启内部备注
        /// </summary>
        public string open_order_commodity_inner_remark { get; set; }

        public bool open_order_commodity_inner_remark_bool
        {
            get
            {
                return open_order_commodity_inner_remark == "1";
            }
        }

        /// <summary>
        /// 编辑内部备注权限
        /// </summary>
        public bool edit_inner_remark_power { get; set; }

        /// <summary>
        /// 开启商品多个数量同时分拣
        /// </summary>
        public string open_commodity_multiple_sort { get; set; }

        public bool open_commodity_multiple_sort_bool
        {
            get
            {
                return open_commodity_multiple_sort == "1";
            }
        }

        /// <summary>
        /// 重置权限
        /// </summary>
        public bool reset_power { get; set; }

        /// <summary>
        /// 开启集货区外部分拣系统
        /// </summary>
        public string open_external_sort_system { get; set; }

        /// <summary>
        /// 供应商搜索展示更多查询字段开关（1：客户类型 2：客户分组 3：客户标签 4：配送路线）
        /// </summary>
        public string is_show_query_fields_in_provider { get; set; }

        /// <summary>
        /// 客户类型过滤条件是否可显示
        /// </summary>
        public bool ShowCustomerTypeFilter
        {
            // A sorter (IsSorter true) sees all four optional filters. For anyone else, each
            // filter shows only when is_show_query_fields_in_provider contains that filter's digit
            // as a substring. For example, "1,3" shows customer type and label but hides group and
            // route, and a null setting hides all four.
            get { return CommonSettings.Instance.IsSorter ? true : (!CommonSettings.Instance.IsSorter && is_show_query_fields_in_provider != null && is_show_query_fields_in_provider.Contains("1")) ? true : false; }
        }

        /// <summary>
        /// 客户分组过滤条件是否可显示
        /// </summary>
        public bool ShowGroupFilter
        {
            // Same rule as ShowCustomerTypeFilter, keyed on the digit 2.
            get { return CommonSettings.Instance.IsSorter ? true : !CommonSettings.Instance.IsSorter && is_show_query_fields_in_provider != null && is_show_query_fields_in_provider.Contains("2") ? true : false; }
        }

        /// <summary>
        /// 客户标签过滤条件是否可显示
        /// </summary>
        public bool ShowCustomerLabelFilter
        {
            // Same rule, keyed on the digit 3.
            get { return CommonSettings.Instance.IsSorter ? true : !CommonSettings.Instance.IsSorter && is_show_query_fields_in_provider != null && is_show_query_fields_in_provider.Contains("3") ? true : false; }
        }

        /// <summary>
        /// 配送路线过滤条件是否可显示
        /// </summary>
        public bool ShowRouteFilter
        {
            // Same rule, keyed on the digit 4.
            get { return CommonSettings.Instance.IsSorter ? true : !CommonSettings.Instance.IsSorter && is_show_query_fields_in_provider != null && is_show_query_fields_in_provider.Contains("4") ? true : false; }
        }

        /// <summary>
        /// 同种商品是否支持多生产日期拼箱
        /// </summary>
        public string is_multi_mfg_date { get; set; }

        /// <summary>
        /// 开启集货区外部分拣系统
        /// </summary>
        public bool OpenExternalSortSystem
        {
            get
            {
                return open_external_sort_system == "1" ? true : false;
            }
        }

        private List<IdName> _use_purchase_stock_types;
        /// <summary>
        /// 备货库类型
        /// </summary>
        public List<IdName> use_purchase_stock_types
        {
            get => _use_purchase_stock_types;
            set
            {
                _use_purchase_stock_types = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 是否开启备货任务
        /// </summary>
        public string is_open_purchase_task { get; set; }

    }
}
