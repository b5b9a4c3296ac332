/*
 * Drives the weighing screen for one product. It loads the product's unit filters, customer order
 * rows and optional production-date presets from JSON services. For a single row it takes a scale
 * weight, deducts the basket weight, checks the zero and tolerance cases, then submits, prints a
 * label and recomputes the sorted and unsorted totals. Loading runs on BackgroundWorker threads,
 * and most UI-bound updates are sent back through DispatcherUtils.Invoke. Every request is
 * filtered by GetSortCommodityListReq together with CommodityID, Unit and CustomerName, so these
 * must be set before any fetch. An AutoSortingRunner, given the loaded rows, selects matched rows
 * and triggers the same save-and-print path, while a one-key path sorts and prints all matching
 * rows on the server.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.BusinessCommon;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.BaseBusiness;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.Models;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.Interfaces.BusinessFramework;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Print;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.LocalModels.Sorting;
using ZensaLix.Models.LocalModels.Transfer;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using WinSorting.WPF.Utils;
using CommodityInfo = ZensaLix.Models.JsonModels.Commodity.CommodityInfo;

namespace WinSorting.WPF.ViewModels
{
    /// <summary>
    /// Holds the screen state for whichever product is current. Changing product goes through
    /// Refresh or InitCommodityGroupListAsyn, which reset CommodityID and reload the units, rows
    /// and date presets in that order.
    /// </summary>
    public class SortingDetailViewModel : ViewModelBase, ISorttingOperate
    {
        private static ZensaLix.BusinessFramework.Models.GlobalContext GlobalCtx => ContextService.GlobalContext;

        /// <summary>
        /// 多订单合并冲时，不打印
        /// </summary>
        private bool disablePrinterTicket;

        /// <summary>
        /// 商品描述
        /// </summary>
        private string commidityDesc;

        /// <summary>
        /// Backing list for the product column. Refresh replaces it with the parent view model's
        /// list, and GetCommodityGroupList either fills it or updates the counts of its selected
        /// entry.
        /// </summary>
        private List<UserOrderCommodity> _commodityGroupList;

        public List<UserOrderCommodity> CommodityGroupList
        {
            get
            {
                if (_commodityGroupList == null)
                {
                    // Assigns through the property, not the field, so the binding receives a
                    // change notification for the new empty list.
                    CommodityGroupList = new List<UserOrderCommodity>();
                }

                return _commodityGroupList;
            }
            set
            {
                _commodityGroupList = value;
                RaisePropertyChanged("CommodityGroupList");
            }
        }

        private bool showCommoditySelecting;

        private string _comWeightTitle;

        private string _comWeight;

        /// <summary>
        /// Supplies the request template and group list used by GetCommodityGroupList and Refresh.
        /// GetCommodityGroupList does nothing when it is null, but Refresh calls into it
        /// unconditionally.
        /// </summary>
        public ProductSorttingViewModel ParentViewModel { get; set; }

        public AutoSortingRunner AutoSortingRunner { get; set; }

        public string Barcode { get; set; }

        public bool DisablePrinterTicket
        {
            get { return disablePrinterTicket; }
            set
            {
                // Besides notifying the UI, each assignment is written to local configuration, so
                // the choice persists between sessions.
                disablePrinterTicket = value;
                RaisePropertyChanged("DisablePrinterTicket");
                LocalConfigService.SaveDisablePrinterTicket(value);
            }
        }

        /// <summary>
        /// 商品描述
        /// </summary>
        public string CommidityDesc
        {
            get { return commidityDesc; }
            set
            {
                commidityDesc = value;
                RaisePropertyChanged("CommidityDesc");
            }
        }

        public bool ShowCommoditySelecting
        {
            get { return showCommoditySelecting; }
            set
            {
                showCommoditySelecting = value;
                RaisePropertyChanged("ShowCommoditySelecting");
            }
        }


        private bool _showLoading;

        /// <summary>
        /// Reads the row sort column from app config, creates the auto-sorting runner and wires its
        /// events, copies the global auto-sorting switches, and starts loading only when a real
        /// product id was passed. Callers may pass "0" or an empty id and load later through
        /// InitCommodityGroupListAsyn or Refresh.
        /// </summary>
        public SortingDetailViewModel(string commodityID, GetSortCommodityListReq getSortCommodityListReq, bool displayStock = true)
        {
            CommodityID = commodityID;
            GetSortCommodityListReq = getSortCommodityListReq;
            SortBy = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowOrderColumnProduct", null);
            DisplayStock = displayStock;
            AutoSortingRunner = new AutoSortingRunner();
            AutoSortingRunner.MatchedItemChanged += AutoSortingRunner_MatchedItemChanged;
            AutoSortingRunner.SortingAndPrint += AutoSortingRunner_SortingAndPrint;
            // The runner reports its countdown in seconds; storing it in SortingTiming lets the
            // screen show the time left before an automatic sort-and-print.
            AutoSortingRunner.SortingTimingAction += ((seconds) =>
            {
                SortingTiming = seconds;
            });
            // The runner and the AutoSortingRunning display flag start from the same global value,
            // so the play/pause image and texts match the runner's initial state.
            AutoSortingRunner.IsRunning = GlobalCtx.EnableAutoSorting;
            AutoSortingRunning = GlobalCtx.EnableAutoSorting;
            AutoSortingRunner.SortingAndPrintTiming = GlobalCtx.SortingAndPrintTiming;

            if (CommodityID != "0" && CommodityID != "")
            {
                // Runs in the background and fetches the units before the rows, so a sole unit can
                // narrow the row request.
                GetCommodityUnitListAsyn();
            }

            // Copies the global unit-sorting setting onto the CommodityInfo type itself rather
            // than onto one instance.
            CommodityInfo.open_order_unit_sorting = GlobalCtx.GlobalConfig.open_order_unit_sorting;
        }


        /// <summary>
        /// 自动分拣打印
        /// </summary>
        /// <param name="e"></param>
        private void AutoSortingRunner_SortingAndPrint(object sender, CommodityDetail e)
        {
            // The runner can raise the event with a null item; in that case nothing is sorted and
            // the argument is left untouched.
            if (e == null) return;
            // The row is looked up again by order_commodity_id so the save acts on the instance
            // bound to the list. If the row is no longer loaded, SortingAndPrint receives null and
            // reports false.
            CommodityDetail commodityDetail = CommodityList.FirstOrDefault(p => p.order_commodity_id == e.order_commodity_id);
            // The result goes back onto the event argument, so the runner can tell whether its
            // item was saved.
            e.AutoSortingCompleted = SortingAndPrint(commodityDetail, e.actual_amount.ToDecimal());

            if (e.AutoSortingCompleted)
            {
                // Marks the runner's own copy as sorted with the YES code, so it is not offered
                // for sorting again.
                e.sort_status = ((int)GeneralYesNo.Yes).ToString("d");
            }
        }

        /// <summary>
        ///自动称重商品匹配
        /// </summary>
        /// <param name="e"></param>
        private void AutoSortingRunner_MatchedItemChanged(object sender, CommodityDetail e)
        {
            // A null argument means no row matched the weight; the setter then flips
            // ShowMatchedCommodity and ShowNotMatchedCommodityTip.
            WeightMatchedCommodityDetail = e;
        }

        public bool ShowLoading
        {
            get { return _showLoading; }
            set
            {
                _showLoading = value;
                RaisePropertyChanged("ShowLoading");
            }
        }

        private string _commodityID;
        public string CommodityID
        {
            get { return _commodityID; }
            set
            {
                _commodityID = value;
                RaisePropertyChanged("CommodityID");
            }
        }

        public string ComWeightTitle
        {
            get { return _comWeightTitle; }
            set
            {
                _comWeightTitle = value;
                RaisePropertyChanged("ComWeightTitle");
            }
        }

        public string ComWeight
        {
            get { return _comWeight; }
            set
            {
                _comWeight = value;
                RaisePropertyChanged("ComWeight");
            }
        }

        private bool showCommidityDesc;

        public bool ShowCommidityDesc
        {
            get { return showCommidityDesc; }
            set
            {
                showCommidityDesc = value;
                RaisePropertyChanged("ShowCommidityDesc");
            }
        }

        private GetSortCommodityListReq _getSortCommodityListReq;
        /// <summary>
        /// 请求商品列表参数
        /// </summary>
        public GetSortCommodityListReq GetSortCommodityListReq
        {
            get { return _getSortCommodityListReq; }
            set { _getSortCommodityListReq = value; RaisePropertyChanged("GetSortCommodityListReq"); }

        }
        /// <summary>
        /// 是否展示标准框数量
        /// </summary>
        public bool DisplayStock { get; set; }

        private ObservableCollection<CommodityDetail> _commodityList;

        /// <summary>
        /// 商品列表
        /// </summary>
        public ObservableCollection<CommodityDetail> CommodityList
        {
            get
            {
                if (_commodityList == null)
                {
                    _commodityList = new ObservableCollection<CommodityDetail>();
                }
                return _commodityList;
            }
            set
            {
                _commodityList = value;
                // A null or empty assignment shows the empty-state overlay; any rows hide it.
                if (_commodityList == null || _commodityList.Count < 1)
                {
                    NoDataVisibility = Visibility.Visible;
                }
                else
                {
                    NoDataVisibility = Visibility.Collapsed;
                }
                //设置备注标签
                SetCommodityRemarkAndTag(_commodityList);
                RaisePropertyChanged("CommodityList");
                if (_commodityList != null)
                    foreach (CommodityDetail item in _commodityList)
                    {
                        // Wires single selection: when a row becomes selected, every other row in
                        // this list is deselected. For rows A, B and C, selecting B clears A and
                        // C. Rows added later through Add do not get this callback, because it is
                        // wired only in this setter.
                        item.IsSelectedChanged = (p) =>
                        {

                            if (p)
                            {
                                foreach (CommodityDetail kp in _commodityList.Where(k => k != item))
                                {
                                    kp.IsSelected = false;
                                }
                            }
                        };

                    }
            }
        }

        public void SetCommodityRemarkAndTag(ObservableCollection<CommodityDetail> commodityList)
        {
            if (commodityList != null)
            {
                // Each display switch is on only when its config value equals 是 ("yes"). The
                // default differs per switch: remark, inner remark, tag, shelf code and customer
                // code default to on, and the rest default to off.
                bool showCommodityRemark = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnRemark", "是") == "是" ? true : false;
                bool showCommodityInnerRemark = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnInnerRemark", "是") == "是" ? true : false;
                bool showCommodityTag = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnTag", "是") == "是" ? true : false;
                bool showCommodityShelfCode = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnShelfCode", "是") == "是" ? true : false;
                bool showCommodityOrderRemark = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnOrderRemark", "否") == "是" ? true : false;
                bool showCommodityDesc = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnCommidityDesc", "否") == "是" ? true : false;
                bool showUserTag = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowUserTag", "否") == "是" ? true : false;
                bool showLastSortingUser = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowLastSortingUser", "否") == "是" ? true : false;
                bool showCustomFields = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowCustomFields", "否") == "是" ? true : false;
                bool showCustomerCodeAndName = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowCustomerUserCode", "是") == "是" ? true : false;

                foreach (CommodityDetail item in commodityList)
                {
                    // With customer codes on, a row with sort_user_code "C01" and user_name "Shop"
                    // shows "[C01]Shop"; with them off, it shows "Shop".
                    item.UserCodeName = showCustomerCodeAndName ? "[" + item.sort_user_code + "]" + item.user_name : item.user_name;
                    item.ShowRemark = showCommodityRemark && !string.IsNullOrEmpty(item.Remark);
                    item.ShowOrderTag = showCommodityTag && !string.IsNullOrEmpty(item.order_tags);
                    // The inner remark depends on the global order-commodity inner-remark setting,
                    // not on the row's own content, so it can show even when that row has no inner
                    // remark.
                    item.ShowInnerRemark = showCommodityInnerRemark && GlobalCtx.GlobalConfig.open_order_commodity_inner_remark == "1";
                    item.ShowOrderRemark = showCommodityOrderRemark && !string.IsNullOrEmpty(item.order_remark);
                    item.ShowShelfCode = showCommodityShelfCode && !string.IsNullOrEmpty(item.shelf_code);
                    item.ShowUserTagText = showUserTag && !string.IsNullOrEmpty(item.user_tag_text);
                    item.ShowLastSortingUser = showLastSortingUser && !string.IsNullOrEmpty(item.last_sorter_name);
                    item.ShowCustomFields = showCustomFields && !string.IsNullOrEmpty(item.customfields);
                    // The manual-operation marker appears only when the external sort system is
                    // enabled and the row is flagged OpByManual; no config switch takes part.
                    item.ShowOpByManual = GlobalCtx.GlobalConfig.OpenExternalSortSystem && item.OpByManual;
                }

                // Row height counts only these seven switches; the description, custom fields and
                // customer-code switches do not change it.
                var tableHeaderChoosedArray = new bool[] { showCommodityInnerRemark, showCommodityRemark, showCommodityTag, showCommodityShelfCode, showCommodityOrderRemark, showUserTag, showLastSortingUser };
                int tableHeaderChoosedCount = tableHeaderChoosedArray.Count(p => p);
                commodityList.ToList().ForEach(p =>
                {
                    // Each switch beyond three adds 45 to the base height of 186. For example,
                    // five switches on gives 186 + 2 × 45 = 276, and three or fewer keeps 186.
                    p.ListBoxItemHeight = tableHeaderChoosedCount > 3 ? 186 + (tableHeaderChoosedCount - 3) * 45 : 186;
                });

                // The description switch controls a screen-level element, so it is set once here
                // rather than per row.
                ShowCommidityDesc = showCommodityDesc;
            }

        }

        /// <summary>
        /// 自动称重商品匹配
        /// </summary>
        private CommodityDetail weightMatchedCommodityDetail;

        /// <summary>
        /// 自动称重商品匹配
        /// </summary>
        public CommodityDetail WeightMatchedCommodityDetail
        {
            get { return weightMatchedCommodityDetail; }
            set
            {
                weightMatchedCommodityDetail = value;
                RaisePropertyChanged("WeightMatchedCommodityDetail");
                RaisePropertyChanged("ShowMatchedCommodity");
                RaisePropertyChanged("ShowNotMatchedCommodityTip");
            }
        }

        private bool autoSortingRunning;

        /// <summary>
        /// 自动称重 分拣
        /// </summary>
        public bool AutoSortingRunning
        {
            get { return autoSortingRunning; }
            set
            {
                autoSortingRunning = value;
                RaisePropertyChanged("AutoSortingRunning");
                RaisePropertyChanged("RunningImagePath");
                RaisePropertyChanged("ShowRunningText1");
                RaisePropertyChanged("ShowRunningText2");
            }
        }

        private int sortingTiming;

        /// <summary>
        /// 自动分拣打印开启状态下 分拣打印计时的递减秒数
        /// </summary>
        public int SortingTiming
        {
            get { return sortingTiming; }
            set
            {
                sortingTiming = value;
                RaisePropertyChanged("SortingTiming");
            }
        }

        /// <summary>
        /// 获得当前选择的商品的单位
        /// </summary>
        /// <returns></returns>
        public string GetCurrentGoodsUnit()
        {
            // Returns the unit of the selected row regardless of its sort status, or an empty
            // string when no row is selected.
            var commodityDetail = CommodityList.FirstOrDefault(t => t.IsSelected);
            if (commodityDetail != null)
            {
                return commodityDetail.unit;
            }
            return "";
        }

        /// <summary>
        /// This and the two running texts are computed from AutoSortingRunning; its setter raises
        /// their change notifications, so they need no backing fields.
        /// </summary>
        public string RunningImagePath
        {
            get
            {
                if (AutoSortingRunning)
                {
                    return "/Resources/Images/pause.png";
                }
                return "/Resources/Images/play.png";
            }
        }

        public string ShowRunningText1
        {
            get
            {
                if (AutoSortingRunning)
                {
                    return "智能分拣中...";
                }
                return "智能分拣已暂停";
            }
        }

        public string ShowRunningText2
        {
            get
            {
                if (AutoSortingRunning)
                {
                    return "暂停";
                }
                return "开始";
            }
        }

        /// <summary>
        /// ShowMatchedCommodity and ShowNotMatchedCommodityTip are always opposites, driven by
        /// whether a weight-matched row is set.
        /// </summary>
        public bool ShowMatchedCommodity
        {
            get { return WeightMatchedCommodityDetail != null; }
        }

        public bool ShowNotMatchedCommodityTip
        {
            get { return WeightMatchedCommodityDetail == null; }
        }

        private string _customerName = "";
        public string CustomerName
        {
            get { return _customerName; }
            set
            {
                _customerName = value;
                RaisePropertyChanged("CustomerName");
            }
        }
        /// <summary>
        /// 排序列
        /// </summary>
        public string SortBy { get; set; }

        private string _unit;

        public string Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                // An empty unit means no single unit is chosen, so the totals bar is hidden. The
                // totals are shown only for one unit because they add order amounts together.
                if (string.IsNullOrEmpty(value))
                {
                    SumVisibility = Visibility.Collapsed;
                }
                else
                {
                    SumVisibility = Visibility.Visible;
                }
                RaisePropertyChanged("Unit");
            }
        }

        private ObservableCollection<CommodityUnit> _unitList;

        public ObservableCollection<CommodityUnit> UnitList
        {
            get
            {
                if (_unitList == null)
                {
                    _unitList = new ObservableCollection<CommodityUnit>();
                }

                return _unitList;
            }
            set
            {
                _unitList = value;
                RaisePropertyChanged("UnitList");
            }
        }

        private Visibility _sumVisibility = Visibility.Collapsed;

        public Visibility SumVisibility
        {
            get { return _sumVisibility; }
            set
            {
                _sumVisibility = value;
                // SumBarHeight has no setter and is derived here: 48 when the bar is visible and 0
                // otherwise.
                if (_sumVisibility == Visibility.Visible)
                {
                    _sumBarHeight = new GridLength(48);
                }
                else
                {
                    _sumBarHeight = new GridLength(0);
                }
                RaisePropertyChanged("SumVisibility");
                RaisePropertyChanged("SumBarHeight");
            }
        }


        private GridLength _sumBarHeight;

        public GridLength SumBarHeight
        {
            get
            {
                return _sumBarHeight;
            }
        }

        private SumData _sumData;

        public SumData SumData
        {
            get
            {
                if (_sumData == null)
                {
                    _sumData = new SumData();
                }

                return _sumData;
            }
            set
            {
                _sumData = value;
                RaisePropertyChanged("SumData");
            }
        }

        public List<string> MfgDateOptions { get; set; } = new List<string>();

        /// <summary>
        /// 显示"暂无数据"的可见性
        /// </summary>
        private Visibility _noDataVisibility = Visibility.Collapsed;

        public Visibility NoDataVisibility
        {
            get { return _noDataVisibility; }
            set
            {
                _noDataVisibility = value;
                RaisePropertyChanged("NoDataVisibility");
            }
        }

        private string _commodityName;

        public string CommodityName
        {
            get { return _commodityName; }
            set
            {
                _commodityName = value;
                RaisePropertyChanged("CommodityName");
            }
        }

        private string _stockDisplayText;
        /// <summary>
        /// 显示库存
        /// </summary>
        public string StockDisplayText
        {
            get { return _stockDisplayText; }
            set
            {
                _stockDisplayText = value;
                RaisePropertyChanged("StockDisplayText");
            }
        }

        public string SubCategoryID { get; internal set; }

        /// <summary>
        /// 获取商品单位列表
        /// </summary>
        /// <param name="onlyBarCode">是否只用商品条码获取单位列表</param>		
        public void GetCommodityUnitList(bool onlyBarCode = false)
        {
            // Builds the unit-filter request from the shared list request. With onlyBarCode set,
            // only the product and delivery filters are sent, so the server returns units without
            // store, line, status or provider narrowing.
            string msg;
            GetSortCommodityUnitLisReq req = new GetSortCommodityUnitLisReq();
            req.parent_id = CommodityID;
            req.delivery_date = GetSortCommodityListReq.delivery_date;
            req.delivery_time = GetSortCommodityListReq.delivery_time;
            if (!onlyBarCode)
            {
                req.store_id = GetSortCommodityListReq.store_id;
                req.store_area_id = GetSortCommodityListReq.store_area_id;
                req.line_id = GetSortCommodityListReq.line_id;
                req.standard_status = GetSortCommodityListReq.standard_status;
                req.sort_status = GetSortCommodityListReq.sort_status;
                req.focus_on_sorting = GetSortCommodityListReq.focus_on_sorting;
                req.query_mfg_date_type = GetSortCommodityListReq.query_mfg_date_type;
                req.provider_id = GetSortCommodityListReq.provider_id;
                req.order_commodity_tag = GlobalCtx.order_commodity_tag;
            }

            GetSortCommodityUnitLisResp resp;

            IJsonDataService<GetSortCommodityUnitLisReq, GetSortCommodityUnitLisResp> unitSvc = BusinessFactory.GetInstance().GetJsonDataService<GetSortCommodityUnitLisReq, GetSortCommodityUnitLisResp>();
            // A failed call or a null payload shows the service message and leaves UnitList
            // unchanged.
            if (!unitSvc.GetJsonData(req, out resp, out msg, true, "application/json; charset=UTF-8", 0) || resp.data == null)
            {
                DispatcherUtils.Invoke(() =>
                {
                    CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
                });
                return;
            }
            if (resp == null || resp.data == null)
            {
                return;
            }

            // Runs on the calling thread; AssignUnitList itself sends the collection swap to the
            // UI thread.
            AssignUnitList(resp.data);
        }

        /// <summary>
        /// Builds the unit choices shown above the rows. When there is more than one unit, a
        /// leading 全部 ("all") entry comes first, and it is selected when no unit is set. Each unit
        /// entry is marked selected when it equals the current Unit.
        /// </summary>
        private void AssignUnitList(ObservableCollection<UnitInfo> data)
        {
            ObservableCollection<CommodityUnit> unitList = new ObservableCollection<CommodityUnit>();
            if (data.Count > 1)
            {
                CommodityUnit unit = new CommodityUnit();
                unit.Value = "全部";
                if (string.IsNullOrEmpty(Unit))
                {
                    unit.IsSelected = true;
                }
                unitList.Add(unit);
            }

            // Shelf codes are appended to the label only when store-area locations are enabled
            // globally and the shelf-code column switch is on.
            var isShowShelfCode = GlobalCtx.GlobalConfig.is_open_store_area_location == "1" && BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnShelfCode", "是") == "是";
            foreach (UnitInfo item in data)
            {
                CommodityUnit unit = new CommodityUnit();
                string shelfCodeText = "";
                if (isShowShelfCode && !string.IsNullOrEmpty(item.shelf_code))
                {
                    shelfCodeText = ": " + item.shelf_code;
                }
                // The label is the unit plus any shelf code, but Unit keeps the bare unit for
                // filtering. For example, unit "kg" with shelf "A3" shows "kg: A3" and filters by
                // "kg".
                unit.Value = item.unit + shelfCodeText;
                unit.Unit = item.unit;
                unit.shelf_code = item.shelf_code;
                unit.IsSelected = Unit == item.unit;
                unitList.Add(unit);
            }

            // With exactly one unit and none chosen, that unit becomes Unit, which also shows the
            // totals bar. A following GetCommodityList then sends it as the unit filter.
            if (data.Count == 1 && string.IsNullOrEmpty(Unit))
            {
                Unit = unitList.FirstOrDefault().Unit;
                unitList.FirstOrDefault().IsSelected = true;
            }

            // The whole collection is replaced rather than changed item by item, so the binding
            // sees a single change.
            DispatcherUtils.Invoke(() =>
            {
                this.UnitList = unitList;
            });
        }

        /// <summary>
        /// 获取商品单位列表
        /// </summary>
        public void GetCommodityUnitListAsyn()
        {
            // Clears the units on the UI thread, then fetches units, rows and, when enabled, date
            // presets in sequence on a worker thread. ShowLoading stays on until all three finish.
            ShowLoading = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                DispatcherUtils.Invoke(() =>
                 {
                     UnitList.Clear();
                 });
                // Units are fetched before rows because AssignUnitList may set Unit, and
                // GetCommodityList sends Unit as a filter.
                GetCommodityUnitList();
                GetCommodityList();
                if (GlobalCtx.EnableMfgDateOptions)
                {
                    GetPresetProductMfgDate();
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
                 {
                     ShowLoading = false;
                 };
            worker.RunWorkerAsync();
        }


        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="userOrderCommodity"></param>
        public void Refresh(UserOrderCommodity userOrderCommodity)
        {
            // Switches the screen to another product. The id, name and subcategory are taken from
            // the clicked entry, and Unit is cleared so the new unit list starts from 全部 or from
            // the sole unit.
            ShowLoading = true;
            SubCategoryID = userOrderCommodity.category_id2;
            CommodityID = userOrderCommodity.parent_id;
            CommodityName = userOrderCommodity.commodity_name;
            Unit = "";
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                DispatcherUtils.Invoke(() =>
                 {
                     UnitList.Clear();
                 });
                GetCommodityUnitList();
                GetCommodityList();
                if (GlobalCtx.EnableMfgDateOptions)
                {
                    GetPresetProductMfgDate();
                }
                // Once this product's data is loaded, the parent reloads its own product list so
                // the counts there stay current.
                ParentViewModel.GetCommodityGroupList();
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                // Takes the parent's refreshed list and selects the entry for this product, so the
                // product column highlights it.
                CommodityGroupList = ParentViewModel.CommodityGroupList;
                CommodityGroupList.FirstOrDefault(p => p.parent_id == userOrderCommodity.parent_id).IsSelected = true;
                ShowLoading = false;
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Clears the global date options first, so a failed or empty response leaves no presets
        /// from the previous product.
        /// </summary>
        private void GetPresetProductMfgDate()
        {
            DispatcherUtils.Invoke(() =>
            {
                GlobalCtx.MfgDateOptions.Clear();
            });
            GetPresetProduceDateReq req = new GetPresetProduceDateReq();
            req.delivery_date = GetSortCommodityListReq.delivery_date;
            req.commodity_id = CommodityID;
            GetPresetProduceDateResp resp;
            string msg;
            if (BusinessFactory.GetInstance().GetJsonDataService<GetPresetProduceDateReq, GetPresetProduceDateResp>().GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded", 0) && resp.data != null)
            {
                if (resp == null || string.IsNullOrEmpty(resp.data))
                {
                    return;
                }
                DispatcherUtils.Invoke(() =>
                {
                    // The server returns the presets as one string separated by 、, which is split
                    // into one option per date; SetPresetProductMfgDate joins them with the same
                    // separator.
                    GlobalCtx.MfgDateOptions = new ObservableCollection<string>(resp.data.Split('、'));
                    MfgDateOptions.Clear();
                    MfgDateOptions.AddRange(GlobalCtx.MfgDateOptions.ToList());
                });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
                });
            }
        }

        /// <summary>
        /// Saves the global date options for this product and delivery date. On success it copies
        /// them into MfgDateOptions; on a service failure or exception it shows the message and
        /// returns false.
        /// </summary>
        public bool SetPresetProductMfgDate()
        {
            string msg;
            SetPresetProduceDateReq setPresetProduceDateReq = new SetPresetProduceDateReq();
            setPresetProduceDateReq.delivery_date = GetSortCommodityListReq.delivery_date;
            setPresetProduceDateReq.commodity_id = CommodityID;
            // The list is sent as one string joined with 、. For example, the options "0601" and
            // "0602" are sent as "0601、0602".
            setPresetProduceDateReq.date = string.Join("、", GlobalCtx.MfgDateOptions);
            SetPresetProduceDateResp resp;
            var svc = BusinessFactory.GetInstance().GetJsonDataService<SetPresetProduceDateReq, SetPresetProduceDateResp>();
            try
            {
                if (svc.GetJsonData(setPresetProduceDateReq, out resp, out msg, true, "application/x-www-form-urlencoded", 0))
                {
                    // The local list is refreshed only after the server accepts the change, so it
                    // matches what was saved.
                    MfgDateOptions.Clear();
                    MfgDateOptions.AddRange(GlobalCtx.MfgDateOptions.ToList());
                    return true;
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
                    });
                }
            }
            catch (Exception ex)
            {
                DispatcherUtils.Invoke(() =>
                {
                    CommonService.MsgBoxService.ShowMsg(ex.Message, "提示", ShowModes.OnlyOK);
                });
            }

            return false;

        }

        /// <summary>
        /// 获取商品列表
        /// </summary>
        public void GetCommodityList(string barcode = null)
        {

            // Builds the row request. Product, sort column, delivery and group filters are always
            // sent. Without a barcode, all screen filters, including customer name and unit, are
            // added as well. With a barcode, only the order-commodity code is added.
            GetSortCommodityDetailReq req = new GetSortCommodityDetailReq();
            req.parent_id = CommodityID;
            req.sort_by = SortBy;
            req.delivery_date = GetSortCommodityListReq.delivery_date;
            req.delivery_time = GetSortCommodityListReq.delivery_time;
            req.group_id = GetSortCommodityListReq.group_id;
            if (barcode == null)
            {
                req.user_tag = GetSortCommodityListReq.user_tag;
                req.store_id = GetSortCommodityListReq.store_id;
                req.rece_style_id = GetSortCommodityListReq.rece_style_id;
                req.is_use_purchase_stock = GetSortCommodityListReq.is_use_purchase_stock;
                req.store_area_id = GetSortCommodityListReq.store_area_id;
                req.line_id = GetSortCommodityListReq.line_id;
                req.standard_status = GetSortCommodityListReq.standard_status;
                req.sort_status = GetSortCommodityListReq.sort_status;
                req.focus_on_sorting = GetSortCommodityListReq.focus_on_sorting;
                req.provider_id = GetSortCommodityListReq.provider_id;
                // Trimming means a customer-name search typed with stray spaces still matches.
                req.user_name = CustomerName.Trim();
                req.unit = Unit;
                req.order_commodity_tag = GlobalCtx.order_commodity_tag;
            }
            else
            {
                req.order_commodity_code = barcode;
            }

            string msg;
            // The rows are cleared before the call, so a failed or empty response leaves the list
            // empty rather than showing the previous product's rows.
            DispatcherUtils.Invoke(() =>
            {
                CommodityList.Clear();
            });
            GetSortCommodityDetailResp resp;
            if (BusinessFactory.GetInstance().GetJsonDataService<GetSortCommodityDetailReq, GetSortCommodityDetailResp>().GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded", 3) && resp.data != null)
            {
                DispatcherUtils.Invoke(() =>
                {
                    // Only the first element of the response is used; it carries the rows, totals
                    // and stock for this product.
                    AssignCommodityList(resp.data.FirstOrDefault());
                });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
                });
            }
        }

        /// <summary>
        /// Applies a loaded result. When it has no rows, the rows, totals and runner items are
        /// emptied, and the stock text keeps its current state.
        /// </summary>
        private void AssignCommodityList(SortCommodityDetail sortCommodityDetail)
        {
            if (sortCommodityDetail != null && sortCommodityDetail.data != null && sortCommodityDetail.data.Count > 0)
            {
                CommodityList = sortCommodityDetail.data;
                SumData = sortCommodityDetail.sum_data;

                // The runner receives a snapshot list, so it must be reassigned after every load
                // to match against the new rows.
                AutoSortingRunner.Items = CommodityList.ToList();

                ReportManager.Instance.Send(new CommodityListLoadedArgs());

                //商品名称显示
                if (CommodityList != null && CommodityList.Count > 0)
                {
                    CommodityName = CommodityList.First().commodity_name;
                    // A non-blank summary is shown in parentheses, for example "fresh" shows
                    // "(fresh)"; a blank summary shows nothing.
                    CommidityDesc = string.IsNullOrWhiteSpace(CommodityList.First().summary) ? "" : "(" + CommodityList.First().summary + ")";
                }
                //库存
                if (CommodityList != null && DisplayStock)
                {
                    if (!string.IsNullOrEmpty(sortCommodityDetail.current_stock))
                    {
                        // Stock text is set only for sorter users. If stock is present but the
                        // user is not a sorter, the previous text is kept.
                        if (CommonSettings.Instance.IsSorter)
                        {
                            StockDisplayText = "(库存：" + sortCommodityDetail.current_stock + sortCommodityDetail.unit + ")";
                        }
                    }
                    else
                    {
                        StockDisplayText = null;
                    }
                }
                else
                {
                    StockDisplayText = null;
                }

            }
            else
            {
                CommodityList = new ObservableCollection<CommodityDetail>();
                SumData = new SumData();
                AutoSortingRunner.Items = CommodityList.ToList();
            }
        }

        /// <summary>
        /// Loads units and rows together from the scan endpoint by order-commodity code, and shows
        /// a not-found message when the response has no entries.
        /// </summary>
        public void GetCommodityListByBarcode(string barcode)
        {
            string msg;
            ScanSortCommodityDetailReq req = new ScanSortCommodityDetailReq();
            req.delivery_date = GetSortCommodityListReq.delivery_date;
            req.delivery_time = GetSortCommodityListReq.delivery_time;
            req.order_commodity_code = barcode;
            ScanSortCommodityDetailResp resp;
            if (BusinessFactory.GetInstance().GetJsonDataService<ScanSortCommodityDetailReq, ScanSortCommodityDetailResp>().GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded", 0) && resp.data != null)
            {
                if (resp != null && resp.data != null && resp.data.Count > 0)
                {
                    ScanSortCommodityDetail rootData = resp.data.First();
                    DispatcherUtils.Invoke(() =>
                    {
                        // Units are assigned before rows, both inside one UI-thread call. The scan
                        // result is repackaged as a SortCommodityDetail so the normal assignment
                        // path applies.
                        AssignUnitList(rootData.unit_summary_list);

                        AssignCommodityList(new SortCommodityDetail() { data = rootData.data, sum_data = rootData.sum_data, current_stock = rootData.current_stock, unit = rootData.unit });
                    });
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        CommonService.MsgBoxService.ShowMsg("未找到匹配的商品", "提示", ShowModes.OnlyOK);
                    });
                }
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
                });
            }
        }

        /// <summary>
        /// 异步获取商品列表
        /// </summary>
        public void GetCommodityListAsyn()
        {
            // Reloads only the rows on a worker thread.
            ShowLoading = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                // The lock keeps overlapping reloads, for example after several quick submits,
                // from interleaving their clear-then-assign steps on the shared list.
                lock (lockObj)
                {
                    GetCommodityList();
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
                 {
                     ShowLoading = false;
                 };
            worker.RunWorkerAsync();
        }

        object lockObj = new object();

        public void SortingSubmitCompleted(string commodityID)
        {
        }

        /// <summary>
        /// Asks the server whether a sort-all for the current filters is allowed. It goes on only
        /// when the server asks for confirmation and the user answers Yes, then runs OneKeySort
        /// with print type 3.
        /// </summary>
        public void CheckOneKeySort()
        {
            string msg;
            CheckOneTouchPrintReq req = new CheckOneTouchPrintReq();
            req.parent_id = CommodityID;
            req.delivery_date = GetSortCommodityListReq.delivery_date;
            req.delivery_time = GetSortCommodityListReq.delivery_time;
            req.store_id = GetSortCommodityListReq.store_id;
            req.is_use_purchase_stock = GetSortCommodityListReq.is_use_purchase_stock;
            req.store_area_id = GetSortCommodityListReq.store_area_id;
            req.line_id = GetSortCommodityListReq.line_id;
            req.standard_status = GetSortCommodityListReq.standard_status;
            req.sort_status = GetSortCommodityListReq.sort_status;
            req.provider_id = GetSortCommodityListReq.provider_id;
            req.user_name = CustomerName;
            req.unit = Unit;
            req.group_id = GetSortCommodityListReq.group_id;
            req.user_tag = GetSortCommodityListReq.user_tag;

            req.order_commodity_tag = GlobalCtx.order_commodity_tag;
            // Sent as "0" when ticket printing is disabled in the printer settings, and "1"
            // otherwise.
            req.is_sort_ticket = GlobalCtx.PrinterSeting.DisablePrinterTicket ? "0" : "1";

            var svc = BusinessFactory.GetInstance().GetJsonDataService<CheckOneTouchPrintReq, CheckOneTouchPrintResp>();
            CheckOneTouchPrintResp resp;
            if (!svc.GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded", 0))
            {
                DispatcherUtils.Invoke(() =>
                {
                    CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
                });
                return;
            }
            // Any reply that does not contain the print-all confirmation phrase ends the flow
            // silently, with no message shown.
            if (!resp.message.Contains("确定全部打印"))
            {
                return;
            }
            if (CommonService.MsgBoxService.ShowMsg(resp.message, MsgButton.YesNo, "提示", ShowModes.Empty) != MsgResult.Yes)
            {
                return;
            }
            // Runs on the same worker thread, so the sort request and the follow-up reloads start
            // from that background thread.
            OneKeySort(3);
        }

        /// <summary>
        /// Requests the same one-key operation with op_type 1 and returns the affected
        /// order-commodity ids. Unlike OneKeySort, a failure throws instead of showing a message,
        /// so callers must catch it.
        /// </summary>
        internal List<string> GetOneKeyPrintData()
        {
            OneTouchPrintReq req = new OneTouchPrintReq();
            req.parent_id = CommodityID;
            req.delivery_date = GetSortCommodityListReq.delivery_date;
            req.delivery_time = GetSortCommodityListReq.delivery_time;
            req.store_id = GetSortCommodityListReq.store_id;
            req.rece_style_id = GetSortCommodityListReq.rece_style_id;
            req.is_use_purchase_stock = GetSortCommodityListReq.is_use_purchase_stock;
            req.store_area_id = GetSortCommodityListReq.store_area_id;
            req.line_id = GetSortCommodityListReq.line_id;
            req.standard_status = GetSortCommodityListReq.standard_status;
            req.sort_status = GetSortCommodityListReq.sort_status;
            req.provider_id = GetSortCommodityListReq.provider_id;
            req.user_name = CustomerName;
            req.unit = Unit;
            req.op_type = 1;
            req.group_id = GetSortCommodityListReq.group_id;
            req.order_commodity_tag = GlobalCtx.order_commodity_tag;
            req.user_tag = GetSortCommodityListReq.user_tag;


            string msg;
            var svc = BusinessFactory.GetInstance().GetJsonDataService<OneTouchPrintReq, OneTouchPrintResp>();
            OneTouchPrintResp resp;
            if (!svc.GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded", 0))
            {
                throw new Exception("获取数据失败");
            }

            return resp.data.order_commodity_id.ToList();
        }


        /// <summary>
        /// Runs the check, the confirmation dialog and any sort-all on a worker thread, and clears
        /// the loading flag when the whole chain ends.
        /// </summary>
        public void CheckOneKeySortAsyn()
        {
            ShowLoading = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
                   {
                       CheckOneKeySort();
                   };
            worker.RunWorkerCompleted += (s, e) =>
                   {
                       ShowLoading = false;
                   };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Sorts every row matching the current filters on the server. On success it reloads the
        /// rows and the product column, then prints labels for the returned ids in one print call.
        /// </summary>
        public void OneKeySort(int printType = 3 /*0:不打印 1:按商品打印 2:按客户打印 3:多订单打印*/)
        {
            string msg;
            OneTouchPrintReq req = new OneTouchPrintReq();
            req.parent_id = CommodityID;
            req.delivery_date = GetSortCommodityListReq.delivery_date;
            req.delivery_time = GetSortCommodityListReq.delivery_time;
            req.store_id = GetSortCommodityListReq.store_id;
            req.rece_style_id = GetSortCommodityListReq.rece_style_id;
            req.is_use_purchase_stock = GetSortCommodityListReq.is_use_purchase_stock;
            req.store_area_id = GetSortCommodityListReq.store_area_id;
            req.line_id = GetSortCommodityListReq.line_id;
            req.standard_status = GetSortCommodityListReq.standard_status;
            req.sort_status = GetSortCommodityListReq.sort_status;
            req.provider_id = GetSortCommodityListReq.provider_id;
            req.user_name = CustomerName;
            req.op_type = printType;
            req.unit = Unit;
            req.user_tag = GetSortCommodityListReq.user_tag;
            req.group_id = GetSortCommodityListReq.group_id;
            // The stockout flag is the inverse of the local include-lacks setting: including lacks
            // sends "0", excluding them sends "1".
            req.is_stockout = LocalConfigService.ReadIncludeLacks() ? "0" : "1";
            req.order_commodity_tag = GlobalCtx.order_commodity_tag;

            var svc = BusinessFactory.GetInstance().GetJsonDataService<OneTouchPrintReq, OneTouchPrintResp>();
            OneTouchPrintResp resp;
            if (!svc.GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded", 0))
            {
                DispatcherUtils.Invoke(() =>
                {
                    CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
                });
                return;
            }


            // Both reloads start before printing and run in parallel with it, so the screen
            // refreshes while labels are queued.
            GetCommodityListAsyn();
            GetCommodityGroupListAsyn();

            DispatcherUtils.Invoke(() =>
            {
                // No returned ids means nothing to print, though the reloads above still run.
                if (resp.data.order_commodity_id.Count < 1)
                {
                    return;
                }
                string orderCommodityIdStr = "";
                // Joins the ids with commas and no trailing separator; for example, ids 11, 12 and
                // 13 become "11,12,13".
                for (int i = 0; i < resp.data.order_commodity_id.Count; ++i)
                {
                    orderCommodityIdStr += resp.data.order_commodity_id[i];
                    if (i < resp.data.order_commodity_id.Count - 1)
                    {
                        orderCommodityIdStr += ",";
                    }
                }

                CommonService.PrintService.Print(orderCommodityIdStr, false, SortBy, null, null);
            });
        }

        /// <summary>
        /// 保存当前称重
        /// </summary>
        /// <param name="weight">称重数</param>
        public bool SaveCurrentCommodityWeight(string weight)
        {
            // Only a selected row that has not yet been sorted can take the current weight;
            // otherwise nothing is saved and the method returns false.
            var selectedCommodity = CommodityList.FirstOrDefault(t => t.IsSelected && t.SortingStatus == SortStatus.Unsort);
            if (selectedCommodity == null)
            {
                return false;
            }

            return SaveCommodityWeight(selectedCommodity, weight, false);
        }

        /// <summary>
        /// 保存称重
        /// </summary>
        /// <param name="weight">称重数</param>
        public bool SaveCommodityWeight(CommodityDetail commodity, string weight, bool resubmit = false)
        {
            double amount;
            // A non-numeric weight is rejected before any deduction or dialog; the message shows
            // the raw value.
            if (!double.TryParse(weight, out amount))
            {
                CommonService.MsgBoxService.ShowMsg("称重数值不正确，当前值:" + weight, "提示", ShowModes.OnlyOK);
                return false;
            }
            amount = double.Parse(weight);
            // Deduction applies only when a basket with a positive count exists and its id is not
            // 0. For example, a scale reading of 5.30 with a basket weight of 0.80 gives 4.50; a
            // reading of 0.50 gives -0.30 and is rejected.
            var basket = GlobalCtx.BasketList.FirstOrDefault(t => t.Count > 0);
            if (basket != null && basket.id != 0)
            {
                amount = amount - AppConfigService.ParseBasketWeight(GlobalCtx.BasketTupleList);
                if (amount < 0)
                {
                    CommonService.MsgBoxService.ShowMsg("称重数值不正确，扣除筐重后，重量为 " + amount + ",请确认称重筐是否选择正确。", "提示", ShowModes.OnlyOK);
                    return false;
                }
            }

            // Holds the submit step so the zero and tolerance branches can run it later from a
            // confirmation dialog, while the normal branch runs it at once.
            Func<bool> internalAct = () =>
            {
                // For rows printed by kg but ordered in 斤, the weight string goes through
                // Utils.ReplaceLastNumWithEven before it is submitted.
                if (commodity.is_kg_print == "1" && commodity.unit == "斤")
                {
                    weight = Utils.Utils.ReplaceLastNumWithEven(weight);
                }

                // A resubmit of a row not marked NOT first requires isCanReset and then calls the
                // reset service. If the reset fails, its message is shown and nothing is
                // submitted.
                if (resubmit && commodity.sort_status != ((int)GeneralYesNo.No).ToString("d"))
                {
                    if (!commodity.isCanReset)
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            CommonService.MsgBoxService.ShowMsg("商品已分拣，无法重置", "提示", ShowModes.OnlyOK);
                        });
                        return false;
                    }

                    string msg;
                    SortResetReq resetReq = new SortResetReq();
                    resetReq.order_commodity_id = commodity.order_commodity_id;
                    SortResetResp resetResp;
                    if (!BusinessFactory.GetInstance().GetJsonDataService<SortResetReq, SortResetResp>().GetJsonData(resetReq, out resetResp, out msg, true, "application/json; charset=UTF-8", 0))
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
                        });
                        return false;
                    }
                }

                // Receives the original weight string, because SortingSubmit does its own basket
                // deduction. The amount computed above is used here only for the checks and the
                // local record.
                var res = SortingSubmit(commodity.order_commodity_id, weight);
                if (res)
                {
                    // After the server accepts, the row is updated locally instead of reloaded: it
                    // is marked sorted, made resettable, the totals are recomputed, its label is
                    // printed and a completion report is sent with the weight to two decimals.
                    commodity.actual_amount = amount.ToString();
                    commodity.sort_status = ((int)GeneralYesNo.Yes).ToString("d");
                    commodity.isCanReset = true;
                    CalcSumData();
                    CommonService.PrintService.Print(commodity.order_commodity_id);
                    ReportManager.Instance.Send(new CommoditySortingCompletedArgs(CommoditySortingCompletedArgs.SortingSource.List, CommoditySortingCompletedArgs.SortingMode.Commodity) { Weight = amount.ToString("F2"), order_commodity_id = commodity.order_commodity_id });

                    // Refreshes the sorted counts in the product column in the background.
                    GetCommodityGroupListAsyn();
                    return true;
                }
                return false;
            };

            // A zero net weight needs confirmation. The method returns true as soon as the dialog
            // is shown, not when the save finishes.
            if (amount == 0)
            {
                GlobalCtx.ShowMessageDialog("当前分拣重量为0，是否确定分拣？", () =>
                {
                    internalAct();
                });
                return true;
            }
            //对超出极值进行处理
            else if (IsOverThreshold(commodity, amount) && GlobalCtx.GlobalConfig.open_commodity_multiple_sort_bool)
            {
                // Out-of-tolerance weights ask for confirmation only when multiple sorting is
                // enabled globally; otherwise they are submitted without a prompt. As with zero,
                // true means only that the dialog was shown.
                GlobalCtx.ShowMessageDialog("当前称重数超过或者低于阈值，确认使用该称重数？", () =>
                {
                    internalAct();
                });
                return true;
            }
            else
            {
                // The common path returns the real submit result.
                return internalAct();
            }
        }
        /// <summary>
        /// 异步获取左侧商品分类和商品列表
        /// </summary>
        public void GetCommodityGroupListAsyn(Action completed = null)
        {
            // The optional callback runs after the fetch and after the loading flag is cleared.
            ShowLoading = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                GetCommodityGroupList();
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
                completed?.Invoke();
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// 初始化获取左侧商品分类和商品列表
        /// </summary>
        public void InitCommodityGroupListAsyn()
        {
            // Loads the first product from scratch: it clears the product column, fetches it,
            // selects the first entry, then loads units, rows and date presets for it.
            ShowLoading = true;
            CommodityGroupList.Clear();
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                DispatcherUtils.Invoke(() =>
                {
                    UnitList.Clear();
                });
                // With the list just cleared, GetCommodityGroupList takes its fill-the-list
                // branch. That branch assigns through the UI thread, so the list may not be filled
                // yet when the check below runs.
                GetCommodityGroupList();
                if (CollectionUtils.IsNotEmpty(CommodityGroupList))
                {
                    // CommodityID must be set before the unit and row requests below, because both
                    // send it as parent_id.
                    CommodityGroupList.First().IsSelected = true;
                    CommodityID = CommodityGroupList.First().parent_id;
                    CommodityName = CommodityGroupList.First().name;
                }
                GetCommodityUnitList();
                GetCommodityList();
                if (GlobalCtx.EnableMfgDateOptions)
                {
                    GetPresetProductMfgDate();
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// 获取商品分类和商品列表
        /// </summary>
        private void GetCommodityGroupList()
        {
            // Does nothing when no categories or products are checked globally, or when no parent
            // view model is attached.
            if (GlobalCtx.CheckedCategoryOrCommodityList.Count < 1)
            {
                return;
            }
            if (ParentViewModel == null)
            {
                return;
            }
            GetSortCommodityListResp resp;
            string msg;
            IJsonDataService<GetSortCommodityGroupListReq, GetSortCommodityListResp> svc = BusinessFactory.GetInstance().GetJsonDataService<GetSortCommodityGroupListReq, GetSortCommodityListResp>();
            // Copies the parent's request through JSON, so setting select_data below leaves the
            // parent's own request object unchanged.
            GetSortCommodityGroupListReq reqPara = JsonConvertUtils.JsonToObject<GetSortCommodityGroupListReq>(JsonConvertUtils.ObjToJson(ParentViewModel.UserCommodityListReq));
            UserOrderCommodity commodity = null;
            // A filled list means only the selected product's counts are refreshed, so the request
            // is limited to it; an empty list means the whole list is requested with the global
            // selection.
            if (CollectionUtils.IsNotEmpty(CommodityGroupList))
            {
                commodity = CommodityGroupList.First(p => p.IsSelected);
                reqPara.select_data = JsonConvertUtils.ObjToJson(new List<SubCategoryOrCommodity>() { new SubCategoryOrCommodity() { parent_id = commodity.parent_id, category_id2 = commodity.category_id2 } });
            }
            else
            {
                reqPara.select_data = GlobalCtx.select_data;
                // Assigned on the worker thread, so the check in the UI callback below sees an
                // empty list and replaces it.
                CommodityGroupList = new List<UserOrderCommodity>();
            }

            if (svc.GetJsonData(reqPara, out resp, out msg, true, "application/x-www-form-urlencoded", 0) && resp.data != null)
            {
                DispatcherUtils.Invoke(() =>
                {
                    // In refresh mode, only the first returned entry's all-user and sorted-user
                    // counts are copied onto the selected product; the other entries are ignored.
                    if (CollectionUtils.IsNotEmpty(CommodityGroupList))
                    {
                        var data = resp.data.FirstOrDefault();
                        if (data != null)
                        {
                            commodity.all_user_amount = data.all_user_amount;
                            commodity.sort_user_amount = data.sort_user_amount;
                        }
                    }
                    else
                    {
                        CommodityGroupList = resp.data.ToList();
                    }

                });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
                });
            }

        }

        /// <summary>
        /// Treats sort_num_threshold as a percentage band around the expected amount. It returns
        /// false when the row is null or the threshold is empty, unparseable or not positive.
        /// </summary>
        public bool IsOverThreshold(CommodityDetail selectedCommodity, double amount)
        {
            if (selectedCommodity == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(selectedCommodity.sort_num_threshold))
            {
                return false;
            }
            double sort_num_threshold = 0;
            double.TryParse(selectedCommodity.sort_num_threshold, out sort_num_threshold);
            if (sort_num_threshold <= 0)
            {
                return false;
            }

            double order_amount = 0;
            double.TryParse(selectedCommodity.order_amount, out order_amount);
            //数量
            if (selectedCommodity.unit_convert == "Y" && GlobalCtx.GlobalConfig.open_order_unit_sorting != "1")
            {
                // When the row converts units and order-unit sorting is off, the expected amount
                // is scaled by unit_num. For example, an order of 2 with unit_num 5 is expected to
                // weigh 10.
                order_amount = (double)(order_amount * (double)(selectedCommodity.unit_num.ToDecimal()));
            }

            //极值阈值上限=预计分拣数量+预计分拣数量*上限误差率
            //极值阈值下限=预计分拣数量-预计分拣数量*下限误差率
            var ceiling = order_amount - order_amount * sort_num_threshold / 100; // 下限
            // The band runs from order × (1 − t/100) to order × (1 + t/100). For example, with an
            // expected 10 and a threshold of 10, the band is 9 to 11.
            var floor = order_amount + order_amount * sort_num_threshold / 100; // 上限
            // The bounds themselves are inside the band: 9 and 11 pass, while 8.9 or 11.5 return
            // true.
            if ((amount < ceiling) || (amount > floor))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 自动打印分拣
        /// </summary>
        /// <param name="commodity"></param>
        /// <param name="weight"></param>
        /// <returns></returns>
        bool SortingAndPrint(CommodityDetail commodity, decimal weight)
        {
            // Used by auto-sorting. It skips a missing row or one already marked YES, so the same
            // row is not submitted twice.
            if (commodity == null)
            {
                return false;
            }
            if (commodity.sort_status == ((int)GeneralYesNo.Yes).ToString("d"))
            {
                return false;
            }

            // Goes through the full save path, including basket deduction, the zero and tolerance
            // dialogs, and printing.
            return SaveCommodityWeight(commodity, weight.ToString(), false);
        }

        /// <summary>
        /// 计算合计数据
        /// </summary>
        public void CalcSumData()
        {
            // Recomputes the three totals from the loaded rows. Each row's order_amount, unit_num
            // when converting, and actual_amount when sorted must parse as decimals, or
            // decimal.Parse throws.
            SumData sumData = new SumData();
            //需分拣合计
            decimal totalOrderAmount = 0;
            //已分拣合计
            decimal totalSortedAmount = 0;
            //未分拣合计
            decimal totalUnsortAmount = 0;
            // Example: a converting row ordering 2 with unit_num 5, sorted at 9.8, plus an
            // unsorted row ordering 3 gives order 13.00, sorted 9.80 and unsorted 3.00.
            foreach (CommodityDetail item in CommodityList)
            {
                //order_amount 订单量
                decimal oa = item.unit_convert == "Y" ? decimal.Parse(item.order_amount) * decimal.Parse(item.unit_num) : decimal.Parse(item.order_amount);

                //实际已分拣量
                decimal aa = item.sort_status == ((int)GeneralYesNo.Yes).ToString("d") ? decimal.Parse(item.actual_amount) : 0;
                //未分拣合计  本次原计划分拣量
                decimal ua = item.sort_status == ((int)GeneralYesNo.Yes).ToString("d") ? decimal.Zero : oa;
                // A sorted row adds its actual amount to the sorted total and nothing to the
                // unsorted total; an unsorted row adds its full order amount to the unsorted
                // total.
                totalOrderAmount += oa;
                totalSortedAmount += aa;
                totalUnsortAmount += ua;
            }

            // The unit is carried over from the previous totals, because the rows do not supply
            // it.
            sumData.unit = SumData.unit;
            sumData.total_order_amount = totalOrderAmount.ToString("F2");
            sumData.total_sorted_amount = totalSortedAmount.ToString("F2");
            sumData.total_unsort_amount = totalUnsortAmount.ToString("F2");

            // Assigning a new object raises one change notification for all the totals.
            SumData = sumData;
        }

        /// <summary>
        /// 获取切换的下一个商品
        /// </summary>
        /// <returns></returns>
        public CommodityDetail GetNextUnSortingCommodity()
        {
            // Starts from the selected unsorted row. If the selected row is already sorted or none
            // is selected, it returns null.
            var selectedCommodity = CommodityList.FirstOrDefault(t => t.IsSelected && t.SortingStatus == SortStatus.Unsort);
            if (selectedCommodity == null)
            {
                return null;
            }

            // Searches forward only, without wrapping. For example, in [A selected, B sorted, C
            // unsorted] it returns C; when A is the last row, it returns null.
            for (int i = CommodityList.IndexOf(selectedCommodity) + 1; i < CommodityList.Count; i++)
            {
                if (CommodityList[i].sort_status == ((int)GeneralYesNo.No).ToString("d"))
                {
                    return CommodityList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 扫描切换商品
        /// </summary>
        /// <param name="barCode"></param>
        public void SwitchCommodityByBarCode(string barCode)
        {
            // Matches the product code on the first row only. Selecting it triggers the
            // single-selection callback, which deselects the other rows; an unknown code changes
            // nothing.
            CommodityDetail commodityDetail = CommodityList.FirstOrDefault(t => t.commodity_code == barCode);
            if (commodityDetail == null)
            {
                return;
            }
            commodityDetail.IsSelected = true;
        }

        public CommodityDetail GetFirstCommodity()
        {
            // Returns null for an empty list, otherwise the first row whatever its status.
            var commodityDetail = CommodityList.FirstOrDefault();
            if (commodityDetail == null)
            {
                return null;
            }
            return commodityDetail;
        }

        /// <summary>
        ///获得当前选择商品
        /// </summary>
        /// <returns>返回当前选择商品</returns>
        public CommodityDetail GetCurrentCommodity()
        {
            // Applies the same selected-and-unsorted rule as SaveCurrentCommodityWeight, so a
            // selected but sorted row yields null.
            var commodityDetail = CommodityList.FirstOrDefault(t => t.IsSelected && t.SortingStatus == SortStatus.Unsort);
            if (commodityDetail == null)
            {
                return null;
            }
            return commodityDetail;
        }

        /// <summary>
        /// 分拣提交
        /// </summary>
        /// <param name="commodity_id"></param>
        /// <param name="weight"></param>
        public bool SortingSubmit(string commodity_id, string weight)
        {
            string msg;
            SortSubmitReq req = new SortSubmitReq();
            req.order_commodity_id = commodity_id;
            req.amount = weight;

            // double.Parse throws on a non-numeric string; SaveCommodityWeight has already
            // validated the value before calling here.
            double amount = double.Parse(req.amount);
            var basket = GlobalCtx.BasketList.FirstOrDefault(t => t.Count > 0);
            if (basket != null && basket.id != 0)
            {
                // Deducts the basket weight from the raw scale value using the same rule as
                // SaveCommodityWeight. The amount is reformatted to two decimals only when a
                // deduction happened; for example, 5.3 − 0.8 is sent as "4.50". Without a basket,
                // the original string is sent as is.
                amount -= AppConfigService.ParseBasketWeight(GlobalCtx.BasketTupleList);
                if (amount < 0)
                {
                    CommonService.MsgBoxService.ShowMsg("称重数值不正确，扣除筐重后，重量为 " + amount + ",请确认称重筐是否选择正确。", "提示", ShowModes.OnlyOK);
                    return false;
                }
                //保留两位小数
                req.amount = amount.ToString("F2");
            }

            SortSubmitResp resp;
            // Returns true only when the service accepts the submit; otherwise its message is
            // shown on the UI thread and false is returned.
            if (BusinessFactory.GetInstance().GetJsonDataService<SortSubmitReq, SortSubmitResp>().GetJsonData(req, out resp, out msg, true, "application/json; charset=UTF-8", 0))
            {
                return true;
            }
            DispatcherUtils.Invoke(() =>
            {
                CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OnlyOK);
            });
            return false;
        }
    }
}
