/*
 * Holds the filters posted to the sort-detail endpoint and the reply that comes back. The reply is
 * a list of groups, and each group holds order lines (CommodityDetail) plus totals in SumData.
 * Every filter and quantity travels as a string, so paging, status codes and amounts must be
 * parsed before any arithmetic. CommodityDetail mixes wire fields with view-only members. Some are
 * computed on read from other fields (out_store_bool, commodity_summary, OpByManual), and three
 * raise change notifications when set so a bound list refreshes. out_store_bool also reads the
 * process-wide CommonSettings instance, so its value depends on that setting as well as on the
 * line's own data.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Attributes.Portal;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Public;
using System.Collections.ObjectModel;

namespace ZensaLix.Models.JsonModels.Sort
{
    /// <summary>
    /// 获取拣货分拣订单数据 请求 request
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getSortCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class GetSortCommodityDetailReq : ReqBase
    {
        /// <summary>
        ///   父级Id
        /// </summary>
        public string parent_id { get; set; }

        /// <summary>
        ///   配送日期
        /// </summary>
        public string delivery_date { get; set; }

        /// <summary>
        ///   0 不限 1定量 2 不定量
        /// </summary>
        public string standard_status { get; set; }

        /// <summary>
        ///   商品编码
        /// </summary>
        public string commodity_code { get; set; }

        /// <summary>
        ///   商品名称
        /// </summary>
        public string commodity_name { get; set; }

        /// <summary>
        ///   客户名称
        /// </summary>
        public string user_name { get; set; }

        /// <summary>
        ///   配送线路
        /// </summary>
        public string line_id { get; set; }

        /// <summary>
        ///   商品分类1
        /// </summary>
        public string category_id { get; set; }

        /// <summary>
        ///   商品分类2
        /// </summary>
        public string category_id2 { get; set; }

        /// <summary>
        ///   分页显示数量
        /// </summary>
        public string pageSize { get; set; }

        /// <summary>
        ///   当前是第几页
        /// </summary>
        public string page { get; set; }

        /// <summary>
        ///   搜索框内容
        /// </summary>
        public string search_value { get; set; }
        /// <summary>
        ///   供应商ID
        /// </summary>
        public string provider_id { get; set; }

        /// <summary>
        ///   排序状态：0 全部，1 只看已排，2 只看未排，3只看不足
        /// </summary>
        public string sort_status { get; set; }
        /// <summary>
        /// 重点排序状态：0全部|全部(不传0值)，1锁定|重点关注，2非锁定|非重点关注 
        /// </summary>
        public string focus_on_sorting { get; set; }

        /// <summary>
        /// 配送时间  
        /// </summary>
        public string delivery_time { get; set; }
        /// <summary>
        /// 库房id
        /// </summary>
        public string store_id { get; set; }
        /// <summary>
        /// 	库区id，如果该参数有值的话，不带入store_id，传入此参数
        /// </summary>
        public string store_area_id { get; set; }
        /// <summary>
        /// 批量分拣时，需要传此参数，如果不是批量分拣的话，为空即可
        /// 1.批量分拣：在进入采购单拣货界面时传入，
        /// 2.单品分拣：不必传入
        /// 3.零散打包：代表是否按单品分类归类传入 0为不含默认配置 1为含单品分拣  2 含多品分拣
        /// </summary>
        public string unit { get; set; }
        /// <summary>
        /// 批量分拣时，需要传此参数，如果不是批量分拣的话，为空即可
        /// 1.批量分拣：在进入采购单拣货界面时传入，
        /// 2.单品分拣：不必传入
        /// 3.零散打包：进入拣货页面时，传入加工单内的加工材料的id
        /// </summary>
        public string order_commodity_code { get; set; }

        /// <summary>
        /// 0 按商品名 1 按品类 2 按供应商 3 按配送员 优先级 ：1商品名称=》2品类=》3供应商=》4配送员
        /// </summary>
        public string sort_by { get; set; }

        /// <summary>
        /// 商品领取方式id
        /// </summary>
        public string rece_style_id { get; set; }
        /// <summary>
        /// 订单销售组id
        /// </summary>
        public string group_id { get; set; }
        /// <summary>
        /// 订单标记id
        /// </summary>
        public string user_tag { get; set; }

        /// <summary>
        /// 采购单分拣 
        /// 是否使用采购单配货量**
        /// 参数为1时使用采购量替换系统采购量,不传或传0为开启开关前的状态
        /// </summary>
        public string is_use_purchase_stock { get; set; }
    }

    /// <summary>
    /// 获取拣货分拣订单数据 响应 response
    /// </summary>
    [Portal(ProtalName = "sortApi/sort/getSortCommodityDetail", PortalType = PortalTypes.Default, RequestMethod = RequestMethods.POST)]
    public class GetSortCommodityDetailResp : RespBase
    {
        /// <summary>
        /// data
        /// </summary>
        public ObservableCollection<SortCommodityDetail> data { get; set; }
    }
    /// <summary>
    /// 拣货分拣子项商品数据
    /// </summary>
    public class SortCommodityDetail
    {
        /// <summary>
        /// 分类商品列表
        /// </summary>
        public ObservableCollection<CommodityDetail> data { get; set; }
        /// <summary>
        /// 商品统计
        /// </summary>
        public SumData sum_data { get; set; }
        /// <summary>
        /// 服务端暂时没用的字符串 ，暂时保留 1-12-20
        /// </summary>
        public string current_stock { get; set; }
        /// <summary>
        /// 固定unit 
        /// </summary>
        public string unit { get; set; }
        /// <summary>
        /// Group summary text, taken from the JSON key of the same name with no formatting applied.
        /// </summary>
        public string summary { get; set; }
    }
    /// <summary>
    /// 拣货分拣商品数据
    /// </summary>
    public class CommodityDetail : CommodityInfo
    {
        /// <summary>
        /// Bound as given from JSON. Like the other wire fields it is a plain string with no check
        /// on set.
        /// </summary>
        public string origin_code { get; set; }
        /// <summary>
        /// 订单所在库区ID
        /// </summary>
        public string area_id { get; set; }

        /// <summary>
        /// 订单所在库区名称
        /// </summary>
        public string area_name { get; set; }
        /// <summary>
        ///  基础单位
        /// </summary>
		public string base_unit { get; set; }
        /// <summary>
        /// 客户编号Id
        /// </summary>
		public string user_id { get; set; }
        /// <summary>
        /// 接收者姓名
        /// </summary>
		public string receive_name { get; set; }

        /// <summary>
        /// 接收者电话
        /// </summary>
		public string receive_tel { get; set; }

        /// <summary>
        /// 详细地址
        /// </summary>
		public string address_detail { get; set; }
        /// <summary>
        /// 配送
        /// </summary>
		public string delivery_time_id { get; set; }

        /// <summary>
        /// 是否出库产品 0 出库 1 不出库
        /// </summary>
		public string out_store { get; set; }
        
        /// <summary>
        /// 是否出库产品 true 可以分拣 false 不可分拣（通过采购枚举out_store==1来判断）
        /// </summary>
		public bool out_store_bool
        {
            // Computed on every read and never stored. A change to out_store or to the sorter
            // setting shows on the next read, but nothing raises a change notification for this
            // property.
            get
            {
                // Both conditions must hold: sorter mode must be on and out_store must not be
                // exactly "1". With IsSorter true, out_store "0" or null gives true and "1" gives
                // false. With IsSorter false the result is false whatever out_store holds.
                if (CommonSettings.Instance.IsSorter && out_store != "1")
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
		/// 父订单商品Id（正常订单 为与子订单 ）
		/// </summary>
		public string commodity_parent_id { get; set; }

        /// <summary>
        /// 出库状态描述
        /// </summary>
		public string out_status_desc { get; set; }
        /// <summary>
        /// 分拣状态描述
        /// </summary>
		public string sort_status_desc { get; set; }
        /// <summary>
        /// 供应商*需要采购量
        /// </summary>
		public string purchase_amount_desc { get; set; }
        /// <summary>
        /// 实际需采购量
        /// </summary>
		public string actual_amount_desc { get; set; }

        /// <summary>
        ///是否可保存 0 可保存 1 不可保存
        /// </summary>
        public string isCanSave { get; set; }

        /// <summary>
        /// Read and write are not symmetric. The setter stores the raw text in commodity_summary1
        /// and the getter wraps it, so "2kg" reads back as "(2kg)". Writing back a value that was
        /// read stores the wrapped form, which gains another pair of parentheses on the next read.
        /// </summary>
        public string commodity_summary
        {
            get
            {

                // Null or whitespace-only text returns "" instead of a pair of empty parentheses,
                // so the view shows nothing for it.
                if (!string.IsNullOrWhiteSpace(commodity_summary1))
                    return $"({commodity_summary1})";
                else
                    return "";
            }
            // Stored without trimming or wrapping. Newtonsoft.Json fills this public property
            // through the setter, so the server's raw value lands in commodity_summary1.
            set { commodity_summary1 = value; }
        }
        /// <summary>
        /// This string pair has no logic attached. Any arithmetic on it has to parse the text
        /// first.
        /// </summary>
        public string order_amount_desc_amount { get; set; }
        public string order_amount_desc_unit { get; set; }
        /// <summary>
        /// 标记console控制器是否显示操作按钮 用来兼容中间件
        /// </summary>
        public bool ShowOperationBtn { get; set; }
        /// <summary>
        /// 记录
        /// </summary>
        public string record { get; set; }

        /// <summary>
        /// 基础单位(数学含义上的基础单位，区别于之前的base_unit)
        /// </summary>
        public string basic_unit { get; set; }

        #region  显示属性
        /// <summary>
        /// Backing field for AutoSortingCompleted. Assign through the property, because writing the
        /// field directly raises no notification and bound views would not update.
        /// </summary>
        private bool autoSortingCompleted;
        /// <summary>
        /// 自动完成 服务点外卖使用
        /// </summary>
        public bool AutoSortingCompleted
        {
            get
            {
                return autoSortingCompleted;
            }
            set
            {
                autoSortingCompleted = value;
                // Raised after the field is updated, so listeners read the new value. It fires on
                // every set, even when the value has not changed.
                RaisePropertyChanged(nameof(AutoSortingCompleted));
            }
        }
        /// <summary>
        /// Backing field for ShowOrderRemark, with the same rule: only changes made through the
        /// property reach the view.
        /// </summary>
        private bool showOrderRemark;
        /// <summary>
        /// 是否显示打印标志
        /// </summary>
        public bool ShowOrderRemark
        {
            get
            {
                return showOrderRemark;
            }
            set
            {
                showOrderRemark = value;
                RaisePropertyChanged(nameof(ShowOrderRemark));
            }
        }
        /// <summary>
        /// Starts at 0 until a caller sets ListBoxItemHeight, and it is an int rather than a WPF
        /// length.
        /// </summary>
        private int listBoxItemHeight;
        /// <summary>
        /// ListBoxItem的高度，方便扩展无限行
        /// </summary>
        public int ListBoxItemHeight
        {
            get
            {
                return listBoxItemHeight;
            }
            set
            {
                listBoxItemHeight = value;
                // Notifies on every assignment, so setting a row's height re-lays out any bound
                // item even if the number is the same.
                RaisePropertyChanged(nameof(ListBoxItemHeight));
            }
        }
        /// <summary>
        /// LOGO图
        /// </summary>
        public string logo { get; set; } = "";
        /// <summary>
        /// 手动操作标识，1 为是
        /// </summary>
        public string op_by_manual { get; set; }
        /// <summary>
        /// 是否手动操作
        /// </summary>
        public bool OpByManual => op_by_manual == "1" ? true : false;
        /// <summary>
        /// 提示
        /// </summary>
        public string tips { get; set; }
        /// <summary>
        /// Backing field for commodity_summary that holds the unwrapped text. It is declared at the
        /// end of the class but read and written only by that property.
        /// </summary>
        private string commodity_summary1;
        #endregion
    }

    /// <summary>
    /// 订单统计
    /// </summary>
    public class SumData
    {
        /// <summary>
        /// 需采购总量
        /// </summary>
        public string total_order_amount { get; set; }

        /// <summary>
        /// 已分拣总量
        /// </summary>
        public string total_sorted_amount { get; set; }
        /// <summary>
        /// 待分拣总量
        /// </summary>
        public string total_unsort_amount { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }
    }
}
