/*
 * Defines the JSON shapes the sorting client exchanges for label and pick-list printing.
 * Filter-heavy requests select which order lines to print. Replies carry either typed results or
 * raw JArray print rows. The print template model holds its items and styles. Request and reply
 * classes come in pairs that share one Portal route, and callers read the reply's data member
 * after the call. PrintTemplate and OneTouchPrint build their collections empty on first read, and
 * PrintTemplateStyle corrects out-of-range font values as they are set, including during
 * deserialization.
 */
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Public;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Print
{
    /// <summary>
    /// One node of a template layout: an id, a type string, and its style, container and content
    /// settings. NewTpl_data holds an ordered list of these nodes.
    /// </summary>
    public class Child
    {
        public int id { get; set; }
        public string type { get; set; }
        public Style style { get; set; }
        public ContainerProps containerProps { get; set; }
        public Props props { get; set; }
    }

    /// <summary>
    /// Root of a template layout. It groups shared config, the child nodes in order, and a version
    /// string that travels with the layout.
    /// </summary>
    public class NewTpl_data
    {
        public Config config { get; set; }

        public IList<Child> children { get; set; }

        public string version { get; set; }
    }

    /// <summary>
    /// 分拣-商品汇总列表 一键打印标签
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/userOneTouchPrint", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class UserOneTouchPrintReq : ReqBase
    {
        /// <summary>
        /// Preset to 3 on every new instance. All other filters start null, so only the values a
        /// caller sets carry anything.
        /// </summary>
        public int op_type { get; set; } = 3;
        public string delivery_date { get; set; }
        public string parent_id { get; set; }
        public string standard_status { get; set; }
        public string commodity_code { get; set; }
        public string cnc_search { get; set; }
        /// <summary>
        /// 下单人
        /// </summary>
        public string user_name { get; set; }
        public string line_id { get; set; }
        public string category_id { get; set; }
        public string category_id2 { get; set; }
        /// <summary>
        /// Paging values are strings like the other filters, so an unset page stays null rather
        /// than becoming 0.
        /// </summary>
        public string pageSize { get; set; }
        public string page { get; set; }
        public string search_value { get; set; }
        public string provider_id { get; set; }
        public string sort_status { get; set; }
        public string delivery_time { get; set; }
        public string store_id { get; set; }
        public string store_area_id { get; set; }
        public string unit { get; set; }
        public string rece_style_id { get; set; }
        public string user_id { get; set; }
        public string sort_by { get; set; }
        public string is_stockout { get; set; }
        public string is_use_purchase_stock { get; set; }
    }


    [Portal(ProtalName = "sortApi/sort/userOneTouchPrint", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class UserOneTouchPrintResp : RespBase
    {
        /// <summary>
        /// Same OneTouchPrint shape as the reply to the POST oneTouchPrint route, so one piece of
        /// code can read both replies.
        /// </summary>
        public OneTouchPrint data { get; set; }
    }

    /// <summary>
    /// 一键打印标签
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/oneTouchPrint", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class OneTouchPrintReq : ReqBase
    {
        /// <summary>
        /// Preset to 3 on every new instance, the same as in UserOneTouchPrintReq.
        /// </summary>
        public int op_type { get; set; } = 3;
        public string group_id { get; set; }
        public string rece_style_id { get; set; }
        public string delivery_date { get; set; }
        public string parent_id { get; set; }
        public string standard_status { get; set; }
        public string commodity_code { get; set; }
        public string cnc_search { get; set; }
        /// <summary>
        /// 下单人
        /// </summary>
        public string user_name { get; set; }
        public string line_id { get; set; }
        public string category_id { get; set; }
        public string category_id2 { get; set; }
        public string pageSize { get; set; }
        public string page { get; set; }
        public string search_value { get; set; }
        public string provider_id { get; set; }
        public string sort_status { get; set; }

        /// <summary>
        /// 配送时间 0早班，1晚班，
        /// </summary>
        public string delivery_time { get; set; }
        public string store_id { get; set; }
        public string store_area_id { get; set; }
        public string select_data { get; set; }

        public string sort_by { get; set; }

        public string unit { get; set; }
        /// <summary>
        /// 是否缺货
        /// 0：否；1：是
        /// </summary>
        public string is_stockout { get; set; }
        public string user_tag { get; set; }
        public string is_use_purchase_stock { get; set; }

        /// <summary>
        /// 出库日期查询条件：0 期货采果日期 1生产日期
        /// </summary>
        public string query_mfg_date_type { get; set; }
    }


    [Portal(ProtalName = "sortApi/sort/oneTouchPrint", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class OneTouchPrintResp : RespBase
    {
        public OneTouchPrint data { get; set; }
    }


    public class OneTouchPrint
    {
        /// <summary>
        /// Backing field for order_commodity_id. It stays null until the property is first read or
        /// assigned.
        /// </summary>
        ObservableCollection<string> _order_commodity_id;
        public ObservableCollection<string> order_commodity_id
        {
            // Creates an empty collection on the first read, so callers can iterate or add ids
            // without a null check. If null is assigned, the next read returns a new empty
            // collection, and the earlier items do not come back.
            get
            {
                if (_order_commodity_id == null)
                {
                    _order_commodity_id = new ObservableCollection<string>();
                }
                return _order_commodity_id;
            }
            set
            {
                _order_commodity_id = value;
            }
        }
        /// <summary>
        /// Plain string beside the id list. Unlike the list, it has no lazy default and stays null
        /// when the reply omits it.
        /// </summary>
        public string sort_print { get; set; }
    }

    [Portal(ProtalName = "sortApi/sort/summaryPickPrintData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class PickPrintDataReq : RespBase
    {
        /// <summary>
        /// One string for the order line. The property type holds a single value, not a collection.
        /// </summary>
        public string order_commodity_id { get; set; }
    }

    [Portal(ProtalName = "sortApi/sort/summaryPickPrintData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class PickPrintDataResp : RespBase
    {
        public PickPrintData data { get; set; }
    }

    /// <summary>
    /// 拣货单打印数据
    /// </summary>
    public class PickPrintData
    {
        public string create_time { get; set; }
        public string user_name { get; set; }

        /// <summary>
        /// One detail object per reply, not a list. A pick sheet pairs its creator and creation
        /// time with a single commodity summary.
        /// </summary>
        public PickPrintDataDetail detail { get; set; }

    }

    public class PickPrintDataDetail
    {
        /// <summary>
        /// 商品编码
        /// </summary>
        public string commodity_code { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string commodity_name { get; set; }

        /// <summary>
        /// 申购单位和订货单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 配送日期
        /// </summary>
        public string delivery_date { get; set; }

        /// <summary>
        /// 货位号
        /// </summary>
        public string shelf_code { get; set; }

        /// <summary>
        /// 商品摘要
        /// </summary>
        public string summary { get; set; }

        /// <summary>
        /// 订货单位/申购单位总数
        /// </summary>
        public string total_amount { get; set; }
    }

    /// <summary>
    /// 小票打印获取数据
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/printData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class GetPrintDataReq : ReqBase
    {
        /// <summary>
        /// 订单id
        /// </summary>
        public string order_commodity_id { get; set; }

        /// <summary>
        /// 88 下单单位 99规格单位
        /// </summary>
        public string unit { get; set; }

        public string sort_by { get; set; }
        /// <summary>
        /// The flags and counts here are strings, so callers format numbers themselves before
        /// sending, for example "2" for two tickets.
        /// </summary>
        public string is_many_print { get; set; }
        public string ticket_num { get; set; }
        public string sorting_weight_num { get; set; }

    }
    [Portal(ProtalName = "sortApi/sort/printData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class GetPrintDataResp : RespBase
    {
          /// <summary>
          /// Print rows stay a raw JArray. Each row is read by field name, and fields the server
          /// adds survive deserialization without a typed class.
          /// </summary>
          public JArray data { get; set; }
    }

    /// <summary>
    /// 小票打印获取数据
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/manyPrintData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetManyPrintDataReq : ReqBase
    {
        /// <summary>
        /// 订单id
        /// </summary>
        public string order_commodity_id { get; set; }

        /// <summary>
        /// 88 下单单位 99规格单位
        /// </summary>
        public string unit { get; set; }

        public string sort_by { get; set; }
        public string is_many_print { get; set; }

        /// <summary>
        /// Where printData takes ticket and sorting-weight counts, manyPrintData takes a total
        /// actual amount instead.
        /// </summary>
        public string total_actual_amount { get; set; }
    }
    [Portal(ProtalName = "sortApi/sort/manyPrintData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class GetManyPrintDataResp : RespBase
    {
        /// <summary>
        /// Raw JArray rows, read by field name just like the printData reply.
        /// </summary>
        public JArray data { get; set; }
    }


    /// <summary>
    /// 检查一键打印
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/checkOneTouchPrint", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class CheckOneTouchPrintReq : ReqBase
    {
        public string delivery_date { get; set; }
        public string parent_id { get; set; }
        public string standard_status { get; set; }
        public string commodity_code { get; set; }
        /// <summary>
        /// Unlike the two one-touch print requests, this check can also filter by commodity_name.
        /// </summary>
        public string commodity_name { get; set; }
        public string cnc_search { get; set; }
        /// <summary>
        /// 下单人
        /// </summary>
        public string user_name { get; set; }
        public string line_id { get; set; }
        public string category_id { get; set; }
        public string category_id2 { get; set; }
        public string pageSize { get; set; }
        public string page { get; set; }
        public string search_value { get; set; }
        public string provider_id { get; set; }
        public string sort_status { get; set; }

        /// <summary>
        /// 配送时间 0早班，1晚班，
        /// </summary>
        public string delivery_time { get; set; }
        public string store_id { get; set; }
        public string store_area_id { get; set; }
        public string unit { get; set; }

        public string user_tag { get; set; }
        public string rece_style_id { get; set; }
        public string user_id { get; set; }
        public string group_id { get; set; }

        public string select_data { get; set; }
        public string is_use_purchase_stock { get; set; }
        public string is_sort_ticket;

        /// <summary>
        /// 出库日期查询条件：0 期货采果日期 1生产日期
        /// </summary>
        public string query_mfg_date_type { get; set; }
        /// <summary>
        /// Preset to "1" on every new instance. Neither one-touch print request declares this
        /// member.
        /// </summary>
        public string is_many_print { get; set; } = "1";

    }
    [Portal(ProtalName = "sortApi/sort/checkOneTouchPrint", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class CheckOneTouchPrintResp : RespBase
    {
    }

    /// <summary>
    /// 打印模板
    /// </summary>
    [Serializable]
    public class PrintTemplate : AiMVVM.Model.ModelBase
    {
        /// <summary>
        /// 模板id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 模板名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 打印类型 0 拣货单数据 1 标签
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// These display flags are strings, taken as received, so a caller compares them as text
        /// rather than as booleans.
        /// </summary>
        public string is_show_header { get; set; }
        public string is_show_sign { get; set; }
        public string print_direct { get; set; }
        /// <summary>
        /// 打印机
        /// </summary>
        public string printer { get; set; }
        /// <summary>
        /// 纸张大小
        /// </summary>
        public string paper { get; set; }

        /// <summary>
        /// 纸张宽度(mm)
        /// </summary>
        public double page_width { get; set; }
        /// <summary>
        /// 页面高度(mm)
        /// </summary>
        public double page_height { get; set; }
        /// <summary>
        /// 纸张上边距
        /// </summary>
        public string page_top { get; set; }
        /// <summary>
        /// 纸张左边距
        /// </summary>
        public string page_left { get; set; }
        /// <summary>
        /// 打印数据 JSON格式数据存储
        /// </summary>
        public string tpl_data { get; set; }

        /// <summary>
        /// Backing list for PrintItemList. It stays null until the property is first read or
        /// assigned.
        /// </summary>
        ObservableCollection<PrintTemplateData> _printItemList;

        /// <summary>
        /// 打印标签项
        /// </summary>
        public ObservableCollection<PrintTemplateData> PrintItemList
        {
            // Builds an empty collection on the first read. If null is assigned, the next read
            // starts a fresh empty list.
            get
            {
                if (_printItemList == null)
                {
                    _printItemList = new ObservableCollection<PrintTemplateData>();
                }
                return _printItemList;
            }
            set
            {
                _printItemList = value;
            }
        }

        /// <summary>
        /// 是否具备打印数据
        /// </summary>
        bool _hasTemplate;
        /// <summary>
        /// Raises the change notification on every set, even when the value does not change. The
        /// name passed must stay equal to the property's name.
        /// </summary>
        public bool HasTemplate
        {
            get
            {
                return _hasTemplate;
            }
            set
            {
                _hasTemplate = value;
                RaisePropertyChanged("HasTemplate");
            }
        }
        /// <summary>
        /// Starts as a prompt that the template is still to be fetched. A bound view shows this
        /// until Message is assigned.
        /// </summary>
        string _message = "待获取打印模板";
        /// <summary>
        /// 提示信息
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
            // Every assignment notifies under the name "Message", so bound text updates. Writing
            // the field directly would skip that.
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        public string print_unit_way { get; set; }
        public string version { get; set; }
    }

    /// <summary>
    /// 模块数据
    /// </summary>
    [Serializable]
    public class PrintTemplateData
    {
        public string field { get; set; }
        public string pre { get; set; }
        public string title { get; set; }
        public string type { get; set; }
        public PrintTemplateStyle style { get; set; }

        /// <summary>
        /// A new instance holds true. In Newtonsoft, a template whose JSON lacks the key keeps
        /// true, while an explicit null stores null. Callers must therefore handle three states.
        /// </summary>
        public bool? showBarCodeNumber { get; set; } = true;

        public bool isNewVersion { get; set; }

        public string src { get; set; }
    }


    [Serializable]
    public class PrintTemplateStyle
    {
        /// <summary>
        /// Top and left are floats while width and height are doubles, so mixing them in arithmetic
        /// widens the result to double.
        /// </summary>
        public float top { get; set; }
        public float left { get; set; }
        public double width { get; set; }
        public double height { get; set; }
        /// <summary>
        /// Starts at 1, the lowest weight the setter accepts.
        /// </summary>
        int _font_weight = 1;
        public int font_weight
        {
            get
            {
                return _font_weight;
            }
            // Clamps into 1..999: 0 or -5 becomes 1, 1200 becomes 999, and 400 stays 400.
            // Newtonsoft assigns through this setter, so a stored out-of-range weight is corrected
            // on load.
            set
            {
                if (value < 1)
                {
                    value = 1;
                }
                if (value > 999)
                {
                    value = 999;
                }
                _font_weight = value;
            }
        }
        public string borderStyle { get; set; }
        /// <summary>
        /// Starts at 12, the same value the setter falls back to.
        /// </summary>
        float _font_size = 12;
        public float font_size
        {
            get
            {
                return _font_size;
            }
            // Values below 1 reset to 12 rather than rising to 1: 0 and 0.5 both become 12, while
            // 1 and 72 are kept. There is no upper limit.
            set
            {
                if (value < 1)
                {
                    value = 12;
                }
                _font_size = value;
            }
        }
        public string font_family { get; set; }
        public string color { get; set; }
        /// <summary>
        /// Line height and letter spacing are whole numbers, so fractional values cannot be held
        /// here.
        /// </summary>
        public int line_height { get; set; }
        public int letter_spacing { get; set; }
        public string text_align { get; set; }
        public string text_decoration { get; set; }
    }



    [Portal(ProtalName = "sortApi/sort/summaryPickPrintData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SummaryPickPrintDataReq : RespBase
    {
        /// <summary>
        /// Uses the same summaryPickPrintData route as PickPrintDataReq, but sends user_id instead
        /// of order_commodity_id.
        /// </summary>
        public string user_id { get; set; }
    }

    /// <summary>
    /// Adds no members, so only what RespBase holds is read from this reply.
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/summaryPickPrintData", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.GET)]
    public class SummaryPickPrintDataResp : RespBase
    {

    }
}
