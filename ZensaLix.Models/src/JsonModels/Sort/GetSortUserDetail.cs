/*
 * Holds the request and reply for one customer's sorting detail. The request carries a long set of
 * filters, covering customer, delivery date, goods, area, supplier, status and paging. The reply
 * returns the customer's contact and delivery data in user_info and the goods lines in detail.
 * Every filter is a string, so numeric values such as page and pageSize travel as text, and an
 * unset filter stays null.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Utils;
using NewLife.Log;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取分拣客户详情
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getSortUserDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortUserDetailReq : ReqBase
    {
        /// <summary>
        /// 搜索条件
        /// </summary>
        /// 客户id
        public string user_id { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string delivery_date { get; set; }
        /// <summary>
        /// 标准货品非标准货品 (2 非标准货品)
        /// </summary>
        public string standard_status { get; set; }
        public string commodity_code { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string cnc_search { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string user_name { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        public string line_id { get; set; }
        /// <summary>
        /// category_id and category_id2 are separate string filters, and nothing in this class
        /// links them.
        /// </summary>
        public string category_id { get; set; }
        public string category_id2 { get; set; }
        /// <summary>
        /// 最大 999*9
        /// </summary>
        public string pageSize { get; set; }
        /// <summary>
        /// 当前页
        /// </summary>
        public string page { get; set; }
        /// <summary>
        /// 搜索条件
        /// </summary>
        public string search_value { get; set; }
        /// <summary>
        /// 供应商id
        /// </summary>
        public string provider_id { get; set; }
        /// <summary>
        /// 搜索条件
        /// </summary>
        public string sort_status { get; set; }
        /// <summary>
        /// 配送时间段
        /// </summary>
        public string delivery_time { get; set; }
        /// <summary>
        /// 部门ID
        /// </summary>
        public string store_id { get; set; }
        /// <summary>
        /// 仓库id
        /// </summary>
        public string store_area_id { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }
        /// <summary>
        /// 默认排序
        /// </summary>
        public string sort_by { get; set; }
        /// <summary>
        /// Like every filter above, these two are sent as given; the class does no checking and
        /// sets no defaults.
        /// </summary>
        public string rece_style_id { get; set; }
        public string is_use_purchase_stock { get; set; }
    }
    [Portal(ProtalName = "sortApi/sort/getSortUserDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetSortUserDetailResp : RespBase
    {
        /// <summary>
        /// data is null when the reply omits it, so check it before reading user_info or detail.
        /// </summary>
        public GetSortUserDetail data { get; set; }
    }
    public class GetSortUserDetail
    {
        public GetSortUser user_info { get; set; }
        /// <summary>
        /// Goods lines for this customer, held in a collection a screen can bind to without
        /// copying.
        /// </summary>
        public ObservableCollection<CommodityDetail> detail { get; set; }
    }
    /// <summary>
    /// Customer header shown with the goods lines. area_desc is typed object, so the reply may give
    /// it any JSON shape, and it must be inspected before use.
    /// </summary>
    public class GetSortUser
    {
        /// <summary>
        /// index is kept as the text it arrives in.
        /// </summary>
        public string index { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string user_name { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string receive_tel { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string receive_name { get; set; }
        /// <summary>
        /// 送货地址
        /// </summary>
        public string address_detail { get; set; }
        /// <summary>
        /// 配送时间段
        /// </summary>
        public string delivery_time_desc { get; set; }
        /// <summary>
        /// 配送区域
        /// </summary>
        public object area_desc { get; set; }
        /// <summary>
        /// 路线
        /// </summary>
        public string line_desc { get; set; }
    }
}
