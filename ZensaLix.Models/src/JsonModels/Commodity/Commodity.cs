/*
 * Defines the request and reply shapes for the sorting screens: category lists, stock-out checks,
 * unit summaries, order commodity lists, and the single-commodity and per-customer sorting views.
 * Each request pairs with a reply under a Portal attribute, and its filters are strings left null
 * when unused. Several replies build their list on first read and raise a change notification when
 * that list is replaced, so they can be bound without null checks. CommodityUnit carries a
 * bindable IsSelected flag. UnitInfo is a plain unit-and-shelf row.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Public;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Commodity
{
    /// <summary>
    /// 获取商品分类列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getSortCategoryList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortCategoryListReq : ReqSearchBase
    {
        /// <summary>
        /// Adds cnc_search to whatever search members ReqSearchBase provides.
        /// </summary>
        public string cnc_search { get; set; }
    }


    [Portal(ProtalName = "sortApi/sort/getSortCategoryList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortCategoryListResp : RespBase
    {
        /// <summary>
        /// Backing field for data. It stays null until the property is first read or assigned.
        /// </summary>
        ObservableCollection<IdName> _data;
        public ObservableCollection<IdName> data
        {
            // Creates an empty collection on the first read, so a reply without categories still
            // yields an empty, bindable list.
            get
            {
                if (_data == null)
                {
                    _data = new ObservableCollection<IdName>();
                }
                return _data;
            }
            // Replacing the collection raises a change notification. Items added to the existing
            // collection bypass this setter and are reported only by the ObservableCollection's
            // own events.
            set
            {
                _data = value;
                RaisePropertyChanged("data");
            }
        }
    }


    /// <summary>
    /// 获取商品的缺货状态
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/GetStockOutStatus", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortCommodityStockOutStatusReq : ReqBase
    {
        public string order_commodity_id { get; set; }
    }

    [Portal(ProtalName = "sortApi/sort/GetStockOutStatus", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortCommodityStockOutStatusResp : RespBase
    {
        /// <summary>
        /// Nullable, so a reply without a value deserializes to null rather than false. Callers
        /// must handle null apart from false.
        /// </summary>
        public bool? data { get; set; }
    }


    /// <summary>
    /// 获取商品单位汇总列表
    /// </summary>
    [Portal(ProtalName = "/sortApi/sort/getSortCommodityUnitSummaryList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortCommodityUnitLisReq : ReqBase
    {
        public string parent_id { get; set; }
        public string delivery_date { get; set; }
        public string standard_status { get; set; }
        public string commodity_code { get; set; }
        public string commodity_name { get; set; }
        public string user_name { get; set; }
        public string line_id { get; set; }
        public string category_id { get; set; }
        public string category_id2 { get; set; }
        /// <summary>
        /// Paging values are strings, so an unset page stays null rather than 0.
        /// </summary>
        public string pageSize { get; set; }
        public string page { get; set; }
        public string search_value { get; set; }
        public string provider_id { get; set; }
        public string sort_status { get; set; }
        public string focus_on_sorting { get; set; }
        /// <summary>
        /// A string filter; the comment on the print requests documents its 0 and 1 codes.
        /// </summary>
        public string query_mfg_date_type { get; set; }

        /// <summary>
        /// 配送时间 0早班，1晚班，
        /// </summary>
        public string delivery_time { get; set; }
        public string store_id { get; set; }
        public string store_area_id { get; set; }

        /// <summary>
        /// The last of the string filters. Any that stays null carries no value to the request.
        /// </summary>
        public string unit { get; set; }
    }

    [Portal(ProtalName = "sortApi/sort/getSortCommodityUnitList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortCommodityUnitLisResp : RespBase
    {
        /// <summary>
        /// Has no lazy getter, so the property stays null when the reply omits data. Check it
        /// before iterating.
        /// </summary>
        public ObservableCollection<UnitInfo> data { get; set; }
    }

    /// <summary>
    /// Plain row without change notification. CommodityUnit is the bindable form, which adds Value
    /// and IsSelected.
    /// </summary>
    public class UnitInfo
    {
        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 货位号
        /// </summary>
        public string shelf_code { get; set; }
    }


    /// <summary>
    /// 商品单位
    /// </summary>
    public class CommodityUnit : ModelBase
    {
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 货位号
        /// </summary>
        public string shelf_code { get; set; }

        /// <summary>
        /// Backing field for IsSelected. It starts false.
        /// </summary>
        bool _isSelected;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // Notifies on every set, even when the value does not change. The string must match
            // the property name for bindings to follow it.
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    /// <summary>
    /// 订单商品列表
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/OrderCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class OrderCommodityListReq : CommodityInfo, IReqBase
    {
        /// <summary>
        /// Deriving from CommodityInfo lets its commodity fields act as list filters. The session,
        /// device and store fields are declared here, alongside the IReqBase implementation.
        /// </summary>
        public string sid { get; set; }
        public string token { get; set; }
        public string device_id { get; set; }
        public string store_id { get; set; }
        public string store_area_id { get; set; }
    }
    [Portal(ProtalName = "sortApi/sort/OrderCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class OrderCommodityListResp : RespBase
    {
        /// <summary>
        /// Backing field for list. It stays null until the property is first read or assigned.
        /// </summary>
        ObservableCollection<CommodityInfo> _list;
        public ObservableCollection<CommodityInfo> list
        {
            // Creates an empty collection on the first read. If null is assigned, the next read
            // starts over with a new empty list.
            get
            {
                if (_list == null)
                {
                    _list = new ObservableCollection<CommodityInfo>();
                }
                return _list;
            }
            // Replacing the whole list notifies under "list". Changes inside the collection raise
            // only its own collection events.
            set
            {
                _list = value;
                RaisePropertyChanged("list");
            }
        }
        /// <summary>
        /// Paging details sit beside the list. This property has no lazy default, so it is null
        /// when the reply lacks it.
        /// </summary>
        public PageParam pageParams { get; set; }
    }



    /// <summary>
    /// 单品分拣 排序视图
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/SingleCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SingleCommodityDetailReq : RespBase
    {
        public string delivery_date { get; set; }
        public string commodity_name { get; set; }
        public string sort_status { get; set; }

        /// <summary>
        /// Identifies the commodity by id in addition to the name, date and status filters above.
        /// </summary>
        public string commodity_id { get; set; }
    }

    [Portal(ProtalName = "sortApi/sort/SingleCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SingleCommodityDetailResp : RespBase
    {

        /// <summary>
        /// One detail object, not a list. It stays null when the reply omits it.
        /// </summary>
        public SingleCommodityDetail detail { get; set; }
    }

    public class SingleCommodityDetail
    {
        /// <summary>
        /// The index here is a string, while UserCommodityDetail.index is an int. Sorting or
        /// comparing these two types needs a conversion.
        /// </summary>
        public string index { get; set; }
        public string user_code { get; set; }
        public string user_name { get; set; }
        /// <summary>
        /// Amounts arrive as ready-made description strings, not numbers. Totals cannot be computed
        /// from them without parsing.
        /// </summary>
        public string purchase_amount_desc { get; set; }
        public string actual_amount_desc { get; set; }
        public string sort_status_desc { get; set; }
    }


    /// <summary>
    /// 单品分拣 列表视图
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/SingleCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SingleCommodityListReq : RespBase
    {
        public string delivery_date { get; set; }
        public string commodity_name { get; set; }

        /// <summary>
        /// int
        /// 订单集货分拣状态，0未分拣；1已分拣；
        /// </summary>
        public string sort_status { get; set; }

        /// <summary>
        /// Paging values are strings, like those of the other list requests.
        /// </summary>
        public string page { get; set; }
        public string pageSize { get; set; }
    }

    [Portal(ProtalName = "sortApi/sort/SingleCommodityList", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SingleCommodityListResp : RespBase
    {
        /// <summary>
        /// Has no lazy getter. The list is null when the reply omits it, unlike
        /// OrderCommodityListResp.list.
        /// </summary>
        public ObservableCollection<SingleCommodity> list { get; set; }
        public PageParam pageParams { get; set; }
    }

    /// <summary>
    /// A list-view row that keeps commodity_id, so a selected row can fill
    /// SingleCommodityDetailReq.commodity_id.
    /// </summary>
    public class SingleCommodity
    {
        public string commodity_id { get; set; }
        /// <summary>
        /// 商品编码
        /// </summary>
        public string commodity_code { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string commodity_name { get; set; }

        public string summary { get; set; }

        public string sort_status_desc { get; set; }
    }



    /// <summary>
    /// A plain row without change notification. All four members are strings, including user_id.
    /// </summary>
    public class UserCommodity
    {
        /// <summary>
        /// 下单人
        /// </summary>
        public string user_id { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string user_code { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string user_name { get; set; }
        /// <summary>
        /// 分拣状态：未分拣，已分拣
        /// </summary>
        public string sort_status_desc { get; set; }
    }


    /// <summary>
    /// 集货分拣
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/UserCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class UserCommodityDetailReq : RespBase
    {
        public string delivery_date { get; set; }
        public string user_name { get; set; }

        /// <summary>
        /// int
        /// 订单集货分拣状态，0未分拣；1已分拣；
        /// </summary>
        public string sort_status { get; set; }

        /// <summary>
        /// string
        /// 客户侧用户ID
        /// </summary>
        public string user_id { get; set; }

    }

    [Portal(ProtalName = "sortApi/sort/UserCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class UserCommodityDetailResp : RespBase
    {
        /// <summary>
        /// The customer name sits on the reply itself, beside the list of rows.
        /// </summary>
        public string user_name { get; set; }

        /// <summary>
        /// Backing field for detail. It stays null until the property is first read or assigned.
        /// </summary>
        ObservableCollection<UserCommodityDetail> _detail;
        /// <summary>
        /// 数据列表
        /// </summary>
        public ObservableCollection<UserCommodityDetail> detail
        {
            // Creates an empty collection on the first read, so a customer with no rows still
            // yields an empty, bindable list.
            get
            {
                if (_detail == null)
                {
                    _detail = new ObservableCollection<UserCommodityDetail>();
                }
                return _detail;
            }
            // Replacing the list notifies under "detail". Items added later are reported only
            // through the collection's own events.
            set
            {
                _detail = value;
                RaisePropertyChanged("detail");
            }
        }
    }

    /// <summary>
    /// 集合分拣 集货分拣下 的分拣列表视图
    /// </summary>
    public class UserCommodityDetail
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// 下单人 客户编码-客户名称 例：客户编码-客户名称，
        /// 关键词查询：客户编码，客户名称
        /// 关键词命中：高亮显示
        /// </summary>
        public string user_name { get; set; }
        /// <summary>
        /// 商品编码 订货单位 -申购单位，
        /// 关键词查询：商品编码
        /// 关键词命中：高亮显示
        /// </summary>
        public string commodity_code { get; set; }
        /// <summary>
        /// 商品名称 订货单位 -申购单位，
        /// 关键词查询：商品名称
        /// 关键词命中：高亮显示
        /// </summary>
        public string commodity_name { get; set; }
        /// <summary>
        /// 商品摘要 获取所有商品摘要 [空格]拼接，
        /// 关键词查询：商品摘要。
        /// 关键词命中：高亮显示
        /// </summary>
        public string summary { get; set; }
        /// <summary>
        /// 订货总数 {下单单位} X {下单单位换算系数} {申购单位}
        /// </summary>
        public string purchase_amount_desc { get; set; }
        /// <summary>
        /// 分拣总数1 {分拣下单单位} X {下单单位换算系数} {申购单位}
        /// </summary>
        public string actual_amount_desc { get; set; }
        /// <summary>
        /// 分拣状态 0未分拣；1已分拣
        /// </summary>
        public string sort_status_desc { get; set; }
    }
}
