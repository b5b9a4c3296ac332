/*
 * Holds one order line item for the sorting and weighing screen, and also serves as a search
 * request. It derives from ReqSearchBase, and its filter setters write inherited fields such as
 * sort_status, standard_status, focus_on_sorting and delivery_date. Most settable properties call
 * RaisePropertyChanged so WPF bindings refresh. Computed properties such as LessThanOrderAmount,
 * BasketNumDisplay and EnableLackButton are announced only when a related setter raises their
 * names. Display state is derived from the string codes in sort_status, Is_Stockout, total_status
 * and sort_threshold_status. It also depends on the sorter role in CommonSettings.Instance and on
 * the static open_order_unit_sorting flag, which all instances share.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using ZensaLix.AiMVVM.Model;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.JsonModels.Public;
using Newtonsoft.Json;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;

namespace ZensaLix.Models.JsonModels.Commodity
{
    /// <summary>
    /// 分拣操作必须条件 1 分拣重量 2 可分拣 3 分拣状态必须处理中
    /// </summary>
    public class CommodityInfo : ReqSearchBase
    {
        private string _order_commodity_id;
        /// <summary>
        /// 订单商品id
        /// </summary>
        public string order_commodity_id
        {
            get { return _order_commodity_id; }
            set
            {
                _order_commodity_id = value;
                // Raised on every set, even when the value is unchanged, and this pattern repeats
                // in the other setters. The name string must match the property name exactly, or
                // bound controls will not refresh.
                RaisePropertyChanged("order_commodity_id");
            }
        }

        /// <summary>
        /// 商品id
        /// </summary>
        public string commodity_id { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string commodity_name
        {
            get { return _commodity_name; }
            set
            {
                _commodity_name = value;
                RaisePropertyChanged("commodity_name");
            }
        }

        /// <summary>
        /// 当前可用库存
        /// </summary>
        public string current_stock { get; set; }
        #region 搜索相关的

        /// <summary>
        /// 可用于搜索的字符串(前段使用)
        /// </summary>
        public string cnc_search
        {
            get { return _cnc_search; }
            set
            {
                _cnc_search = value;
                RaisePropertyChanged("cnc_search");
            }
        }

        #endregion

        #region 批量可以直接带回的参数

        /// <summary>
        /// 商品拼音
        /// </summary>
        public string goods_name
        {
            get { return _goods_name; }
            set
            {
                _goods_name = value;
                RaisePropertyChanged("goods_name");
            }
        }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string commodity_code
        {
            get { return _commodity_code; }
            set
            {
                _commodity_code = value;
                RaisePropertyChanged("commodity_code");
            }
        }

        /// <summary>
        /// 商户名称
        /// </summary>
        public string shop_name
        {
            get { return _shop_name; }
            set
            {
                _shop_name = value;
                RaisePropertyChanged("shop_name");
            }

        }

        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged("email");
            }
        }

        /// <summary>
        /// 用户名称
        /// </summary>
        public string user_name
        {
            get { return _user_name; }
            set
            {
                _user_name = value;
                RaisePropertyChanged("user_name");
            }
        }

        /// <summary>
        /// 标签
        /// </summary>
        public string order_tags { get; set; }

        /// <summary>
        /// 商品别名
        /// </summary>
        public string user_commodity_alias_name { get; set; }

        /// <summary>
        /// 商品别名编码
        /// </summary>
        public string user_commodity_alias_code { get; set; }

        /// <summary>
        /// 分拣阀值状态  
        /// </summary>
        public string sort_threshold_status { get; set; }

        /// <summary>
        /// True only when sort_threshold_status is exactly "2". lessThanSortThreshold below checks
        /// "3", so null, "1" or any other code leaves both false.
        /// </summary>
        public bool moreThanSortThreshold
        {
            get { return sort_threshold_status == "2"; }
        }

        public bool lessThanSortThreshold
        {
            get {return sort_threshold_status == "3"; }
        }

        public string user_code { get; set; }

        public string sort_user_code { get; set; }

        public string bar_code { get; set; }

        /// <summary>
        /// 主要用来搜索，构建CNC_SEARCH
        /// order_commodity_codes + cnc_search + commodity_code + goods_name + bar_code
        /// 通过构建的数据，查询并搜索，更新当前的是哪个分拣的订单商品数据.(用户编码)
        /// 使用绑定方式，前台显示了
        /// </summary>
        public string UserCodeName
        {
            get { return userCodeName; }
            set {
       
                userCodeName = value;
                RaisePropertyChanged("UserCodeName");
            }
        }

        /// <summary>
        /// 可以快速从原始用户编码锁定数据
        /// </summary>
        public string oldUserCodeName
        {
            // Builds "[code]name" from sort_user_code and user_name. For example, "A01" and "abc"
            // give "[A01]abc". A null part concatenates as empty, so both null give "[]".
            get { return "[" + sort_user_code + "]" + user_name; }
        }

        private string user_code_name { get; set; }

        /// <summary>
        /// 是否首单 1=>首单；2=>非首单
        /// </summary>
        public int Is_First_Order { get; set; }

        /// <summary>
        /// 用户标签ID
        /// </summary>
        public string Sort_order_tpl_id { get; set; }

        /// <summary>
        /// 实际称重金额
        /// </summary>
        public string actual_amount
        {
            get
            {
                // A null or empty amount is replaced by "0" and stored without raising a change,
                // so readers, including the parse in LessThanOrderAmount, never get null or empty
                // here.
                if (string.IsNullOrEmpty(_actual_amount))
                {
                    _actual_amount = "0";
                }
                return _actual_amount;
            }
            set
            {
                _actual_amount = value;
                RaisePropertyChanged("actual_amount");
                // LessThanOrderAmount depends on this value, so it is announced here. Changes to
                // order_amount, unit_num, unit_convert or open_order_unit_sorting raise nothing,
                // so the flag is re-read only after this setter runs.
                RaisePropertyChanged("LessThanOrderAmount");
            }
        }

        /// <summary>
        /// 分拣默认打印小票数量
        /// </summary>
        public string ticket_num
        {
            get { return _ticket_num; }
            set
            {
                _ticket_num = value;
                RaisePropertyChanged("ticket_num");
            }
        }

        /// <summary>
        /// 称重时的重量
        /// </summary>
        public string sorting_weight_num
        {
            get { return _sorting_weight_num; }
            set
            {
                _sorting_weight_num = value;
                RaisePropertyChanged("sorting_weight_num");
            }
        }

        /// <summary>
        /// Defaults the ticket count to "1" until another value is assigned.
        /// </summary>
        private string _ticket_num = "1";

        /// <summary>
        /// 实际称重金额小于订单商品数额
        /// is TRUE Red
        /// </summary>
        public bool LessThanOrderAmount
        {
            get
            {
                decimal actualAmount = default(decimal);
                // A failed parse, including one on null, leaves the value at zero. An unparsable
                // order amount therefore makes the result false for any non-negative weight.
                decimal.TryParse(actual_amount, out actualAmount);
                decimal orderAmount = default(decimal);
                decimal.TryParse(order_amount, out orderAmount);
                decimal unitNum = default(decimal);
                decimal.TryParse(unit_num, out unitNum);

                // A converted unit compares against order amount times unit_num, unless the shared
                // open_order_unit_sorting flag is "1". For example, order_amount "2", unit_num
                // "5", unit_convert "Y" and a null flag give 10, so actual_amount "8" returns
                // true. Note that the test is for "Y", not the "1" named in unit_convert's
                // summary.
                if (unit_convert == "Y" && open_order_unit_sorting != "1")
                {
                    orderAmount *= unitNum;
                }

                return actualAmount < orderAmount;
            }
        }

        /// <summary>
        /// 分拣筐号
        /// </summary>
        public string BasketNum
        {
            get { return basketNum; }
            set
            {
                // Appends to a comma-separated list. With "3" stored, setting "5" gives "3,5",
                // while setting "3" again returns early and raises no notification.
                if (!string.IsNullOrEmpty(basketNum)&&value!=null)
                {                    
                    // Splitting before the comparison means "3" is not matched inside "13".
                    if (basketNum.Split(',').Contains(value)==false)
                    {
                        basketNum = basketNum + "," + value;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // An empty current list, or a null value, replaces the list outright, so
                    // assigning null clears all basket numbers.
                    basketNum = value;
                }

                // Only BasketNumDisplay is announced; no change is raised under the name
                // BasketNum.
                RaisePropertyChanged("BasketNumDisplay");
            }
        }

        /// <summary>
        /// 分拣筐号
        /// </summary>
        public string BasketNumDisplay
        {
            get
            {
                // Wraps the list in parentheses, so "3,5" becomes "(3,5)". With no basket set it
                // yields null rather than "()".
                if(string.IsNullOrEmpty(BasketNum))
                    return null;
                return "("+BasketNum+")";
            }
        }

        /// <summary>
        /// Static, so one value applies to every instance, and assigning it raises no change on any
        /// item.
        /// </summary>
        public static string open_order_unit_sorting;

        /// <summary>
        /// 订单商品数量
        /// </summary>
        public string order_amount_desc { get; set; }

        /// <summary>
        /// 订单商品编码
        /// </summary>
        public string order_commodity_code { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string order_commodity_codes { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string order_commodity_code_no_text { get; set; }

        /// <summary>
        /// 商品单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 商品规格
        /// </summary>
        public string summary { get; set; }

        private string basketNum;
        /// <summary>
        /// These fields only keep the brush from the latest read, because the Background and
        /// Foreground getters build a new brush every time.
        /// </summary>
        private Brush _background;
        private Brush _foreground;
        /// <summary>
        /// 当前行的背景色
        /// </summary>
        [JsonIgnore]
        public Brush Background
        {
            get
            {
                // GeneralYesNo.Yes formatted with "d" is "1", so only sort_status "1" gets the
                // white background. Every other code, null included, gets the grey one.
                if (sort_status == GeneralYesNo.Yes.ToString("d"))
                {
                    _background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                }
                else
                {
                    _background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8b969f"));
                }
                return _background;
            }
        }

        /// <summary>
        /// 当前背景的前景色
        /// </summary>
        [JsonIgnore]
        public Brush Foreground
        {
            get
            {
                // Uses the same test as Background: red text for "1" (shown on white), and white
                // text on grey otherwise.
                if (sort_status == GeneralYesNo.Yes.ToString("d"))
                {
                    _foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e20000"));
                }
                else
                {
                    _foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                }
                return _foreground;
            }
        }


        /// <summary>
        /// 分拣员
        /// </summary>
        public string sort_name { get; set; }

        /// <summary>
        /// 打印员名称
        /// </summary>
        public string last_sorter_name { get; set; }
        /// <summary>
        /// 自定义字段，处理成一行显示，使用\r\n 间隔
        /// </summary>
        public string customfields
        {
            get
            {
                // Joins the values with CRLF so each field sits on its own line. A null value
                // becomes an empty line, and a null or empty list gives "".
                if (order_commodity_customize_fields != null && order_commodity_customize_fields.Any())
                {
                    return string.Join("\r\n", order_commodity_customize_fields.Select(p => p.value ?? ""));
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// 自定义字段
        /// </summary>
        public List<IdName> order_commodity_customize_fields { get; set; }

        /// <summary>
        /// 后台分拣最后一次更新时间
        /// </summary>
        public string updated_time { get; set; }

        /// <summary>
        /// 分拣时间 只有批量正分拣的时候才会返回
        /// </summary>
        public string sort_time { get; set; }

        /// <summary>
        /// 拓展编码 有此参数证明进过cnc搜索
        /// </summary>
        public string sort_code { get; set; }

        /// <summary>
        /// 小票打印 可打印小票：1,不可打印小票：0
        /// </summary>
        public string isCanPrint { get; set; }

        /// <summary>
        /// 可连续分拣 0,不可：1,可：需要点击确认
        /// </summary>
        public string isCanManySort { get; set; }

        /// <summary>
        /// (用户)可撤销
        /// </summary>
        public bool isCanReset { get; set; }
        /// <summary>
        /// 实际重量可编辑 可编辑：1,不可：0
        /// </summary>
        public string isCanEditActualAmount { get; set; }

        /// <summary>
        /// 分拣时是否警告
        /// </summary>
        public string sort_alert { get; set; }

        /// <summary>
        /// 来源URL
        /// </summary>
        public string origin_url { get; set; }

        /// <summary>
        /// 商品数量
        /// </summary>
        public string order_amount { get; set; }

        /// <summary>
        /// 标品数量
        /// </summary>
        public string unit_num { get; set; }

        /// <summary>
        /// 1 = 转换计价单位标品;0 = 不转换计价单位
        /// </summary>
        public string unit_convert { get; set; }

        /// <summary>
        /// 父ID
        /// </summary>
        public string parent_id { get; set; }

        private string _commodity_name;
        private string _goods_name;
        private string _cnc_search;
        private string _commodity_code;
        private string _shop_name;
        private string _email;
        private string _user_name;
        private string userCodeName;
        private string _actual_amount;
        private string _sorting_weight_num;

        /// <summary>
        /// 商品备注
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                RaisePropertyChanged("Remark");
            }
        }

        /// <summary>
        /// 可显示备注 True显示 false隐藏 由于界面双键分拣等使用中需要频繁刷新显示状态
        /// </summary>
        public bool ShowRemark
        {
            get
            {
                return showRemark;

            }
            set
            {
                showRemark = value;
                RaisePropertyChanged("ShowRemark");

            }
        }

        /// <summary>
        /// 可人工操作 
        /// </summary>
        public bool ShowOpByManual
        {
            get { return showOpByManual; }
            set
            {
                showOpByManual = value;
                RaisePropertyChanged("ShowOpByManual");
            }
        }

        private string remark;
        private bool showRemark;
        private bool showOpByManual;
        private bool showInnerRemark;
        private bool showOrderTag;
        private bool showShelfCode;
        private bool showColumnCommidityDesc;
        private bool showUserTagText;
        private bool showLastSortingUser;
        private bool showCustomFields;
        private string inner_remark1;

        /// <summary>
        /// 商品内部备注
        /// </summary>
        public string inner_remark
        {
            get { return inner_remark1; }
            set
            {
                inner_remark1 = value;
                RaisePropertyChanged("inner_remark");
            }
        }

        /// <summary>
        /// 用户标签
        /// </summary>
        public string user_tag_text { get; set; }

        /// <summary>
        /// 内部备注显示
        /// </summary>
        public bool ShowInnerRemark
        {
            get { return showInnerRemark; }
            set
            {
                showInnerRemark = value;
                RaisePropertyChanged("ShowInnerRemark");
            }
        }

        /// <summary>
        /// 订单标签显示
        /// </summary>
        public bool ShowOrderTag
        {
            get { return showOrderTag; }
            set
            {
                showOrderTag = value;
                RaisePropertyChanged("ShowOrderTag");
            }
        }

        /// <summary>
        /// 货架号(分拣界面列表使用)
        /// </summary>
        public bool ShowShelfCode
        {
            get { return showShelfCode; }
            set
            {
                showShelfCode = value;
                RaisePropertyChanged("ShowShelfCode");
            }
        }

        /// <summary>
        /// 显示商品摘要
        /// </summary>
        public bool ShowColumnCommidityDesc
        {
            get { return showColumnCommidityDesc; }
            set
            {
                showColumnCommidityDesc = value;
                RaisePropertyChanged("ShowColumnCommidityDesc");
            }
        }

        /// <summary>
        /// 显示商户备注
        /// </summary>
        public bool ShowUserTagText
        {
            get { return showUserTagText; }
            set
            {
                showUserTagText = value;
                RaisePropertyChanged("ShowUserTagText");
            }
        }

        /// <summary>
        /// 显示最后分拣员
        /// </summary>
        public bool ShowLastSortingUser
        {
            get { return showLastSortingUser; }
            set
            {
                showLastSortingUser = value;
                RaisePropertyChanged("ShowLastSortingUser");
            }
        }


        public bool ShowCustomFields
        {
            get { return showCustomFields; }
            set
            {
                showCustomFields = value;
                RaisePropertyChanged("ShowCustomFields");
            }
        }

        /// <summary>
        /// 商品摘要
        /// </summary>
        public string goods_remark { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        public string order_remark { get; set; }

        /// <summary>
        /// 货架号
        /// </summary>
        public string shelf_code { get; set; }

        /// <summary>
        /// 分类ID（分拣展开使用）
        /// </summary>
        public string category_id { get; set; }

        /// <summary>
        /// 分类名称（分拣展开使用）
        /// </summary>
        public string category_name { get; set; }

        /// <summary>
        /// 二级分类id（分拣展开使用）
        /// </summary>
        public string category_id2 { get; set; }

        /// <summary>
        /// 是否要打印初期号
        /// </summary>
        public string is_kg_print { get; set; }

        private string _sort_num_threshold;

        private bool enableLackButton;
        private string is_Stockout;
        private bool _isCanPartMarkStockOut;

        /// <summary>
        /// 数量阈值
        /// </summary>
        public string sort_num_threshold
        {
            get { return _sort_num_threshold; }
            set
            {
                _sort_num_threshold = value;
                RaisePropertyChanged("sort_num_threshold");
            }
        }

        /// <summary>
        /// 缺货按钮是否可以用。
        /// 按钮可用判断：角色为分拣员，未缺货未分拣状态(人工标记缺货前提必须为分拣角色)
        /// </summary>
        public bool EnableLackButton
        {
            get
            {
                // Recomputed on each read. The user must be a sorter, the item must not be marked
                // out of stock ("2"), and sort_status must not be "1". The field only caches the
                // last result.
                enableLackButton = CommonSettings.Instance.IsSorter && Is_Stockout != "2" && sort_status != "1";
                return enableLackButton;
            }
        }

        /// <summary>
        /// 商品是否缺货 1:没有标记缺货,2:已经标记缺货
        /// </summary>
        public string Is_Stockout
        {
            get { return is_Stockout; }
            set
            {
                is_Stockout = value;
                // Announces the derived EnableLackButton and IsStockout; no change is raised under
                // the name Is_Stockout itself.
                RaisePropertyChanged("EnableLackButton");
                RaisePropertyChanged("IsStockout");
            }
        }

        /// <summary>
        /// 在分拣界面或打印界面(人工)可修改商品日期
        /// </summary>
        public string is_preset_mfg_date { get; set; }

        /// <summary>
        /// 优先分拣
        /// </summary>
        public bool focusOnSorting => focus_on_sorting == "1" ? true : false;

        /// <summary>
        /// 缺货
        /// </summary>
        public bool IsStockout => Is_Stockout == "2" ? true : false;
        /// <summary>
        /// 在分拣界面或打印界面(人工)可修改商品日期
        /// </summary>
        public bool EnableMfgDateOptions => is_preset_mfg_date == "1" ? true : false;
        /// <summary>
        /// 标记缺货
        /// </summary>
        public bool isCanPartMarkStockOut
        {
            // The stored flag counts only while the current user is a sorter, and that role is
            // checked on every read.
            get { return _isCanPartMarkStockOut && CommonSettings.Instance.IsSorter; }
            set
            {
                _isCanPartMarkStockOut = value;
                RaisePropertyChanged("isCanPartMarkStockOut");
            }
        }

        private ObservableCollection<double> _sortTimes;
        /// <summary>
        /// 执行分拣的时间
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<double> SortTimes
        {
            get
            {
                // Created on first read, so the getter never returns null, even after null has
                // been assigned.
                if (_sortTimes == null)
                {
                    _sortTimes = new ObservableCollection<double>();
                }
                return _sortTimes;
            }
            set
            {
                _sortTimes = value;
                RaisePropertyChanged("SortTimes");
            }
        }
        /// <summary>
        /// 是否允许被选中
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set {
                // The callback fires only on a false-to-true change, and before the field is
                // updated, so a handler reading IsSelected still sees false. Deselecting an item,
                // or selecting one that is already selected, does not fire it.
                if(_isSelected != value && value == true)
                {
                    IsSelectedChanged?.Invoke(value);
                }
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        private bool _isSelected;
        /// <summary>
        /// A public delegate set by the owning code. It may stay null, because the call above uses
        /// ?.Invoke.
        /// </summary>
        [JsonIgnore]
        public Action<bool> IsSelectedChanged;
        /// <summary>
        /// //汇总的分拣总状态（由API后端传回）（0:无法分拣 1未分拣 2已分拣）
        /// </summary>
        public string total_status
        {
            get { return _total_status; }
            set
            {
                _total_status = value;
                RaisePropertyChanged("total_status");
            }
        }
        private string _total_status;

        /// <summary>
        /// //汇总的分拣总状态（由前端赋值）（0:无法分拣 1未分拣 2已分拣）
        /// </summary>
        [JsonIgnore]
        public SortStatus SortingStatus
        {
            get
            {
                // Derived from total_status on every read. "1" gives Unsort, "2" gives Sorted,
                // and null or any other code gives NotSorted. The enum is named in full because
                // the inherited SortStatus property hides it here.
                if (total_status == "1")
                {
                    _sortingStatus = UIResources.Enums.SortStatus.Unsort;
                }
                else if (total_status == "2")
                {
                    _sortingStatus = UIResources.Enums.SortStatus.Sorted;
                }
                else
                {
                    _sortingStatus = UIResources.Enums.SortStatus.NotSorted;
                }
                return _sortingStatus;
            }
            set 
            {
                _sortingStatus = value;
                RaisePropertyChanged("SortingStatus");
                RaisePropertyChanged("EnableLackButton");
            }
        }

        private SortStatus _sortingStatus;

        /// <summary>
        /// 生产日期
        /// </summary>
        public string mfg_date
        {
            get { return _mfg_date; }
            set
            {
                _mfg_date = value;
                RaisePropertyChanged("mfg_date");
            }
        }
        
        /// <summary>
        /// 实际生产日期
        /// </summary>
        public string actual_mfg_date { get; set; }

        /// <summary>
        /// 金额显示
        /// </summary>
        public string amount_info { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public string durability_period { get; set; }

        private string _mfg_date;
        private DeliveryDateSelectedMode deliveryDateSelectedMode;
        private BooleanFilterEnum sortingStatusFilter;
        private BooleanFilterEnum standardStatusFilter;

        public DeliveryDateSelectedMode DeliveryDateSelectedMode
        {
            get { return deliveryDateSelectedMode; }
            set
            {
                deliveryDateSelectedMode = value;
                // The fixed modes write delivery_date as a local yyyy-MM-dd string one day before,
                // on, or one day after today. Custom, and any unlisted value, leave delivery_date
                // as it was.
                switch (deliveryDateSelectedMode)
                {
                    case DeliveryDateSelectedMode.Yesterday:
                        delivery_date = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                        break;
                    case DeliveryDateSelectedMode.Today:
                        delivery_date = DateTime.Now.ToString("yyyy-MM-dd");
                        break;
                    case DeliveryDateSelectedMode.Tomorrow:
                        delivery_date = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                        break;
                    default:
                        break;
                }
                RaisePropertyChanged("DeliveryDateSelectedMode");
            }
        }
        public BooleanFilterEnum SortingStatusFilter
        {
            get { return sortingStatusFilter; }
            set
            {
                sortingStatusFilter = value;
                // Translates the filter into a sort_status code: All gives "0", True gives "2",
                // and False gives "1". Only SortingStatusFilter is announced, not sort_status.
                switch (sortingStatusFilter)
                {
                    case BooleanFilterEnum.All:
                        sort_status = "0";
                        break;
                    case BooleanFilterEnum.True:
                        sort_status = "2";
                        break;
                    case BooleanFilterEnum.False:
                        sort_status = "1";
                        break;
                    default:
                        break;
                }
                RaisePropertyChanged("SortingStatusFilter");
            }
        }

        public BooleanFilterEnum StandardStatusFilter
        {
            get { return standardStatusFilter; }
            set
            {
                standardStatusFilter = value;
                // Maps All, True and False to "0", "Y" and "N" in the inherited standard_status.
                switch (standardStatusFilter)
                {
                    case BooleanFilterEnum.All:
                        standard_status = "0";
                        break;
                    case BooleanFilterEnum.True:
                        standard_status = "Y";
                        break;
                    case BooleanFilterEnum.False:
                        standard_status = "N";
                        break;
                    default:
                        break;
                }
                RaisePropertyChanged("StandardStatusFilter");
            }
        }
        BooleanFilterEnum query_mfg_date_type1;
        public BooleanFilterEnum Query_mfg_date_type
        {
            get { return query_mfg_date_type1; }
            set
            {
                query_mfg_date_type1 = value;
                // Maps All, True and False to "0", "1" and "2" in query_mfg_date_type.
                switch (query_mfg_date_type1)
                {
                    case BooleanFilterEnum.All:
                        query_mfg_date_type = "0";
                        break;
                    case BooleanFilterEnum.True:
                        query_mfg_date_type = "1";
                        break;
                    case BooleanFilterEnum.False:
                        query_mfg_date_type = "2";
                        break;
                    default:
                        break;
                }
                RaisePropertyChanged("Query_mfg_date_type");
            }
        }
        BooleanFilterEnum focusOnFilter;
        public BooleanFilterEnum FocusOnFilter
        {
            get { return focusOnFilter; }
            set
            {
                focusOnFilter = value;
                // All sets focus_on_sorting to null rather than to a code. True writes "1", which
                // also makes focusOnSorting read true on this object, and False writes "0".
                switch (focusOnFilter)
                {
                    case BooleanFilterEnum.All:
                        focus_on_sorting = null;
                        break;
                    case BooleanFilterEnum.True:
                        focus_on_sorting = "1";
                        break;
                    case BooleanFilterEnum.False:
                        focus_on_sorting = "0";
                        break;
                    default:
                        break;
                }
                RaisePropertyChanged("FocusOnFilter");
            }
        }
        /// <summary>
        /// 按字节截取字符串
        /// </summary>
        /// <param name="s">目标字符串</param>
        /// <param name="l">截取长度</param>
        /// <returns></returns>
        public static string SubUtf8Str(string s, int l)
        {
            // A null or empty input is returned as it is.
            if (string.IsNullOrEmpty(s)) return s;
            string r = s;
            // Each character in the pattern's CJK ideograph range is replaced by two, so those
            // characters count double while every other character counts one. Strings whose
            // weighted length is within l are returned untouched.
            if (Regex.Replace(r, @"[一-龥]", "zz", RegexOptions.IgnoreCase).Length <= l)
            {
                return r;
            }
            // Cuts one character at a time from the end until the weighted length fits l minus 3,
            // which leaves room for "...". For example, "ab" plus two ideographs weighs 6; with l
            // = 5 it shortens to "ab" (weight 2) and returns "ab...", weight 5.
            for (int i = r.Length; i >= 0; i--)
            {
                r = r.Substring(0, i);
                if (Regex.Replace(r, @"[一-龥]", "zz", RegexOptions.IgnoreCase).Length <= l - 3)
                {
                    return r + "...";
                }
            }
            // Reached only when l is below 3, since even the empty string then exceeds l minus 3.
            return "";
        }

        /// <summary>
        /// 是否已分拣
        /// </summary>
        public bool IsSorted
        {
            // Sorted means sort_status "1", the same code that gives the white row in Background.
            get { return sort_status == "1"; }
        }

        private bool mqttSorted;
        

        /// <summary>
        /// Mqtt分拣标志 1:成功，0:失败
        /// </summary>
        public bool MqttSorted {
            get {
                return mqttSorted;
            }
            set {
                mqttSorted = value;
                RaisePropertyChanged("MqttSorted");
            }
        }

        /// <summary>
        /// 采购对象名称
        /// </summary>
        public string provider_name { get; set; }

        /// <summary>
        /// 采购对象名称
        /// </summary>
        public string agent_name { get; set; }

        /// <summary>
        /// 采购对象Id
        /// </summary>
        public string agent_id { get; set; }

        /// <summary>
        /// 采购类型名称
        /// </summary>
        public string purchase_type_desc { get; set; }

        #endregion
    }
}
