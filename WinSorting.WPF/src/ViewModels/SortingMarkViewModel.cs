/*
 * Backs a weighing dialog for one ordered commodity. The operator's typed or scale weight lands in
 * Amount, whose setter recomputes the running total, the remaining quantity and the tolerance
 * check against the commodity's threshold. Confirmation picks a submit path by mode: single
 * weighings go through SortingSubmit, while repeated or fixed-count weighings go through
 * SortingSubmitMany, which also appends the net weight to Commodity.SortTimes; both subtract the
 * tare from GetBasketWeight first. After a successful submit the commodity is marked sorted on the
 * UI thread, the main screen totals are recalculated through the ISorttingOperate entity, labels
 * are printed, and the dialog either moves to the next unsorted commodity or collapses and reports
 * completion. Network calls run on BackgroundWorker threads that toggle ShowLoading, and bound
 * changes are marshalled through DispatcherUtils.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.BusinessFramework;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.Models;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.Interfaces.BusinessFramework;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Print;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.LocalModels;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.Models.LocalModels.Sorting;
using ZensaLix.Models.LocalModels.Transfer;
using ZensaLix.UIResources.Controls;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using WinSorting.WPF.Utils;

namespace WinSorting.WPF.ViewModels
{
    /// <summary>
    /// One instance per opened commodity. The shared mutable state is the Commodity object itself:
    /// its sort status, actual amount, SortTimes list and basket number are rewritten here so the
    /// calling screen sees the result.
    /// </summary>
    public class SortingMarkViewModel : ZensaLix.AiMVVM.ViewModel.ViewModelBase
    {
        private CommodityInfo _commodity;
        private ISorttingOperate _sortingOperateEntity;
        private string _amount;
        private string customBasketAmount;

        private string tareLastTotal;
        private string tareLast;
        private double _totalAmount;
        private string _totalAmountDesc;
        private string _totalUnSortingAmountDesc;
        /// <summary>
        /// The loading indicator is on from construction, and only a BackgroundWorker completion
        /// handler turns it off.
        /// </summary>
        private bool _showLoading = true;
        private bool _isMultiSort;
        private bool _isConstSort;
        private string constBaseNumber;
        private string constNumber;
        private bool hasRealTimeWeight;
        private bool _isRecordWeight;
        private Visibility _viewVisible = Visibility.Collapsed;
        private ObservableCollection<PrintTemplate> _printDataList = null;
        /// <summary>
        /// Default text brush for the amount. Threshold swaps it for a red brush when the net
        /// weight leaves the tolerance band, and back to this colour when the weight is inside the
        /// band.
        /// </summary>
        private SolidColorBrush _amountForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
        private bool _isOverThreshold;
        private string _overThresholdDesc = "";
        private ObservableCollection<CommodityDetail> _commodityList = null;


        public Action ViewClosed { get; set; }
        public CommodityInfo Commodity
        {
            get
            {
                return _commodity;
            }
            set
            {
                _commodity = value;
                RaisePropertyChanged("Commodity");
            }
        }

        public ISorttingOperate SortingOperateEntity
        {
            get
            {
                return _sortingOperateEntity;
            }
            set
            {
                _sortingOperateEntity = value;
                RaisePropertyChanged("SortingOperateEntity");
            }
        }

        /// <summary>
        /// Raw weight text for the current weighing. The setter recomputes totals and the tolerance
        /// check on every change, so Commodity must be assigned before this is set. The getter
        /// turns null into an empty string, so callers can test it with string.IsNullOrEmpty and
        /// concatenation never yields null.
        /// </summary>
        public string Amount
        {
            get
            {
                if (string.IsNullOrEmpty(_amount))
                {
                    _amount = "";
                }
                return _amount;
            }
            set
            {
                _amount = value;
                // Totals come first because in multi mode Threshold reads the TotalAmount that
                // CalculateSortTotalAmount may have just copied from Amount.
                CalculateSortTotalAmount();
                Threshold();
                RaisePropertyChanged(nameof(Amount));
                RaisePropertyChanged(nameof(CustomActualAmount));
                _amount = value;
            }
        }

        /// <summary>
        /// Operator-entered basket weight, used by GetBasketWeight only when the CustomBasket
        /// config switch is on. Changing it reruns the same total and tolerance steps as Amount,
        /// because the net weight depends on it.
        /// </summary>
        public string CustomBasketAmount
        {
            get
            {
                if (string.IsNullOrEmpty(customBasketAmount))
                {
                    customBasketAmount = "";
                }

                return customBasketAmount;
            }
            set
            {
                customBasketAmount = value;
                CalculateSortTotalAmount();
                Threshold();
                RaisePropertyChanged(nameof(CustomBasketAmount));
                RaisePropertyChanged(nameof(CustomActualAmount));

                customBasketAmount = value;
            }
        }

        /// <summary>
        /// Net weight shown to the operator, computed as Amount minus CustomBasketAmount: "5.00"
        /// and "0.40" give "4.60". A basket value that doesn't parse counts as 0, while an empty or
        /// unparsable Amount yields an empty string. It reads neither the config switch nor the
        /// selected basket list.
        /// </summary>
        public string CustomActualAmount
        {
            get
            {
                if (decimal.TryParse(Amount, out decimal amount))
                {
                    decimal.TryParse(CustomBasketAmount, out decimal customBasket);
                    return (amount - customBasket).ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        public string TareLastTotal
        {
            get
            {
                if (string.IsNullOrEmpty(tareLastTotal))
                {
                    tareLastTotal = "";
                }

                return tareLastTotal;
            }
            set
            {
                tareLastTotal = value;
                RaisePropertyChanged("TareLastTotal");
            }
        }
        public string TareLast
        {
            get
            {
                if (string.IsNullOrEmpty(tareLast))
                {
                    tareLast = "";
                }

                return tareLast;
            }
            set
            {
                tareLast = value;
                RaisePropertyChanged("TareLast");
            }
        }

        /// <summary>
        /// Gates the persisting setters. EnableTareLast and EnableRealTimeWeight write the weight
        /// mode settings to configuration only once this is true, so populating them from stored
        /// settings doesn't save them straight back.
        /// </summary>
        public bool Loaded
        {
            get;set;
        }
        /// <summary>
        /// Sum of the recorded weighings. The getter clamps a negative stored value to 0 without
        /// raising a change, so a negative total is never shown or submitted.
        /// </summary>
        public double TotalAmount
        {
            get
            {
                if (_totalAmount < 0)
                {
                    _totalAmount = 0;
                }
                return _totalAmount;
            }
            set
            {
                _totalAmount = value;
                RaisePropertyChanged("TotalAmount");
            }
        }

        public string TotalAmountDesc
        {
            get { return _totalAmountDesc; }
            set { _totalAmountDesc = value; RaisePropertyChanged("TotalAmountDesc"); }
        }

        public string TotalUnSortingAmountDesc
        {
            get { return _totalUnSortingAmountDesc; }
            set { _totalUnSortingAmountDesc = value; RaisePropertyChanged("TotalUnSortingAmountDesc"); }
        }

        public bool ShowLoading
        {
            get { return _showLoading; }
            set { _showLoading = value; RaisePropertyChanged("ShowLoading"); }
        }

        /// <summary>
        /// 是否打单品多频
        /// </summary>
        public bool IsMultiSort
        {
            get { return _isMultiSort; }
            set { _isMultiSort = value; RaisePropertyChanged("IsMultiSort"); }
        }


        /// <summary>
        /// 固定数量的多频
        /// </summary>
        public bool IsConstSort
        {
            get { return _isConstSort; }
            set { _isConstSort = value; RaisePropertyChanged("IsConstSort"); }
        }

        private bool constNumberIsNull;
        /// <summary>
        /// 多频数量可为空
        /// </summary>
        public bool ConstNumberIsNull
        {
            get { return constNumberIsNull; }
            set { constNumberIsNull = value; RaisePropertyChanged("ConstNumberIsNull"); }
        }

        private bool constBaseNumberIsNull;
        /// <summary>
        /// 多频每份重量可为空
        /// </summary>
        public bool ConstBaseNumberIsNull
        {
            get { return constBaseNumberIsNull; }
            set { constBaseNumberIsNull = value; RaisePropertyChanged("ConstBaseNumberIsNull"); }
        }

        /// <summary>
        /// Per-piece quantity for fixed-count sorting. Each change rewrites Amount as count ×
        /// per-piece with two decimals: ConstNumber "3" and ConstBaseNumber "0.5" give "1.50". That
        /// write in turn reruns totals and the tolerance check.
        /// </summary>
        public string ConstBaseNumber
        {
            get { return constBaseNumber; }
            set
            {
                constBaseNumber = value;
                RaisePropertyChanged("ConstBaseNumber");
                Amount = (StringUtils.ToInt(ConstNumber) * Utils.Utils.ToDecimal(ConstBaseNumber)).ToString("F2");
            }
        }

        /// <summary>
        /// Piece count for fixed-count sorting. Like ConstBaseNumber, setting it rewrites Amount
        /// from the product of the two values.
        /// </summary>
        public string ConstNumber
        {
            get { return constNumber; }
            set
            {
                constNumber = value;
                RaisePropertyChanged("ConstNumber");
                Amount = (StringUtils.ToInt(ConstNumber) * Utils.Utils.ToDecimal(ConstBaseNumber)).ToString("F2");
            }
        }
        private string order_commodity_codes;

        public bool HasRealTimeWeight
        {
            get
            {
                return hasRealTimeWeight;
            }
            set
            {
                hasRealTimeWeight = value;
            }
        }
        public bool IsRecordWeight
        {
            get { return _isRecordWeight; }
            set { _isRecordWeight = value; RaisePropertyChanged("IsRecordWeight"); }
        }

        /// <summary>
        /// Collapsing is the dialog's exit path: reset, stock-out marking, confirmation and running
        /// out of unsorted commodities all set Collapsed.
        /// </summary>
        public Visibility ViewVisible
        {
            get
            {
                return _viewVisible;
            }
            set
            {
                _viewVisible = value;

                RaisePropertyChanged("ViewVisible");

                //如果是隐藏操作，则代表是退出操作，需要将 状态修改为 默认态，
                if (value == Visibility.Collapsed)
                {
                    Commodity.ticket_num = "1";
                    Commodity.sorting_weight_num = null;
                }
            }
        }

        /// <summary>
        /// Created lazily so the constructor path can clear it before any print data exists.
        /// GetPrintData replaces the whole collection with the print service result.
        /// </summary>
        public ObservableCollection<PrintTemplate> PrintDataList
        {
            get
            {
                if (_printDataList == null)
                {
                    _printDataList = new ObservableCollection<PrintTemplate>();
                }

                return _printDataList; }
            set
            {
                _printDataList = value;
                RaisePropertyChanged("PrintDataList");
            }
        }

        public SolidColorBrush AmountForeground
        {
            get { return _amountForeground; }
            set { _amountForeground = value; RaisePropertyChanged("AmountForeground"); }
        }

        public bool IsOverThreshold
        {
            get { return _isOverThreshold; }
            set { _isOverThreshold = value; RaisePropertyChanged("IsOverThreshold"); }
        }

        public string OverThresholdDesc
        {
            get { return _overThresholdDesc; }
            set { _overThresholdDesc = value; RaisePropertyChanged("OverThresholdDesc"); }
        }

        /// <summary>
        /// Source for NextCommodity, where only entries whose sort_status is No are candidates.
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
                RaisePropertyChanged("CommodityList");
            }
        }

        private bool enableTareLast;
        /// <summary>
        /// Once Loaded, toggling reads the current weight mode settings, sets EnableTareLast, saves
        /// them and flushes through IniUtils.save, so the choice persists across sessions. It then
        /// notifies the two visibility properties derived from it.
        /// </summary>
        public bool EnableTareLast
        {
            get
            {
                return enableTareLast;
            }
            set
            {

                if (Loaded)
                {
                    var weightSetting = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
                    weightSetting.EnableTareLast = value;
                    BusinessFactory.GetInstance().GetAppConfigService().SaveWeightModeSettingInfo(weightSetting);
                    IniUtils.save();

                }
                enableTareLast = value;
                RaisePropertyChanged("EnableTareLast");
                RaisePropertyChanged("ShowTareLastInput");
                RaisePropertyChanged("ShowSingleSortingInput"); //Tare last开启后，单品录入应该隐藏
            }
        }
        /// <summary>
        /// True only when tare-last is offered for this commodity (ShowTareLast) and the operator
        /// has switched it on.
        /// </summary>
        public bool ShowTareLastInput
        {
            get { return ShowTareLast && EnableTareLast; }
        }

        /// <summary>
        /// Read live from configuration on each access. It also requires single-weighing mode to be
        /// checked and the commodity to be still unsorted, with sort_status equal to the numeric
        /// text of No.
        /// </summary>
        public bool ShowTareLast
        {
            get { return BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().ShowTareLast && SingleSortingInputIsChecked && Commodity.sort_status == GeneralYesNo.No.ToString("d"); }
        }

        /// <summary>
        /// Evaluates as (!ShowTareLastInput &amp;&amp; SingleSortingInputIsChecked) ||
        /// MultipleSortingInputIsChecked, because &amp;&amp; binds tighter than ||. In
        /// multi-weighing mode the input always shows; in single mode it shows only while the
        /// tare-last input is hidden.
        /// </summary>
        public bool ShowSingleSortingInput
        {
            get { return !ShowTareLastInput && SingleSortingInputIsChecked || MultipleSortingInputIsChecked; }
        }

        private bool singleSortingInputIsChecked;
        /// <summary>
        /// Every visibility property that reads this flag is notified here, since none of them has
        /// a backing field of its own.
        /// </summary>
        public bool SingleSortingInputIsChecked
        {
            get { return singleSortingInputIsChecked; }
            set
            {
                singleSortingInputIsChecked = value;
                RaisePropertyChanged("SingleSortingInputIsChecked");
                RaisePropertyChanged("ShowSingleSortingInput");
                RaisePropertyChanged("ShowTareLastInput");
                RaisePropertyChanged("ShowTareLast");
                RaisePropertyChanged("ShowCustomBasket");
                RaisePropertyChanged("EnabelTicketCount");
            }
        }

        /// <summary>
        /// bool.Parse on the CustomBasket setting throws unless the text is "True" or "False" (case
        /// ignored), and "False" is used when the setting is absent. Beyond the switch, the field
        /// shows for an unsorted commodity whose single or tare-last input is visible, or whenever
        /// multi-weighing is checked.
        /// </summary>
        public bool ShowCustomBasket
        {
            get { return bool.Parse(BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("CustomBasket", "False")) && ((ShowSingleSortingInput || ShowTareLastInput) && Commodity.sort_status == GeneralYesNo.No.ToString("d") || multipleSortingInputIsChecked); }
        }

        /// <summary>
        /// The ticket count input is enabled only in single-weighing mode, and only when the
        /// printer settings allow it.
        /// </summary>
        public bool EnabelTicketCount
        {
            get { return BusinessFactory.GetInstance().GetAppConfigService().GetPrinterSettingInfo().EnabelTicketCount && SingleSortingInputIsChecked; }
        }

        private bool multipleSortingInputIsChecked;
        /// <summary>
        /// Raises no change for itself, only for the two visibility properties derived from it.
        /// </summary>
        public bool MultipleSortingInputIsChecked
        {
            get { return multipleSortingInputIsChecked; }
            set
            {
                multipleSortingInputIsChecked = value;
                RaisePropertyChanged("ShowSingleSortingInput");
                RaisePropertyChanged("ShowCustomBasket");
            }
        }

        private string providerOrAgentType;
        /// <summary>
        /// The getter always appends a full-width colon, so an unset value still displays as the
        /// colon alone.
        /// </summary>
        public string ProviderOrAgentType
        {
            get { return providerOrAgentType + "："; }
            set
            {
                providerOrAgentType = value;
                RaisePropertyChanged("ProviderOrAgentType");
            }
        }

        private string providerOrAgentName;
        public string ProviderOrAgentName
        {
            get { return providerOrAgentName; }
            set
            {
                providerOrAgentName = value;
                RaisePropertyChanged("ProviderOrAgentName");
            }
        }

        private bool showProviderOrAgent;
        public bool ShowProviderOrAgent
        {
            get { return showProviderOrAgent; }
            set
            {
                showProviderOrAgent = value;
                RaisePropertyChanged("ShowProviderOrAgent");
            }
        }

        private bool enableRealTimeWeight;
        /// <summary>
        /// 是否启用实时称重
        /// </summary>
        public bool EnableRealTimeWeight
        {
            // Persists like EnableTareLast once Loaded. Turning it off also clears
            // HasRealTimeWeight. EnableRealTimeWeightChanged is invoked with the new value on
            // every set, including sets made before Loaded.
            get { return enableRealTimeWeight; }
            set
            {
                if (Loaded)
                {
                    var weightSetting = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
                    weightSetting.EnableRealTimeWeight = value;
                    BusinessFactory.GetInstance().GetAppConfigService().SaveWeightModeSettingInfo(weightSetting);
                    IniUtils.save();
                }
                enableRealTimeWeight = value;
                if (!value)
                {
                    HasRealTimeWeight = false;
                }

                RaisePropertyChanged("EnableRealTimeWeight");
                EnableRealTimeWeightChanged?.Invoke(enableRealTimeWeight);

            }
        }
        /// <summary>
        /// 是否启用实时称重状态发送变化时的回调
        /// </summary>
        public Action<bool> EnableRealTimeWeightChanged { get; set; }

        /// <summary>
        /// 获取实时称重 时间间隔
        /// </summary>
        public int GetRealWeightPeriod { get; set; }

        /// <summary>
        /// Read from configuration on each access, so it reflects IsMode1 of the weight settings
        /// and is independent of EnableRealTimeWeight.
        /// </summary>
        public bool ShowRealTimeWeight
        {
            get
            {
                return BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().IsMode1;
            }
        }

        /// <summary>
        /// 当前选择的筐子
        /// </summary>
        public BasketEntity CurrentBasket { get; set; }

        /// <summary>
        /// 是否存在上一个
        /// </summary>
        public bool HasPre { get; set; }
        /// <summary>
        /// 是否存在下一个
        /// </summary>
        public bool HasNext { get; set; }


        public CommoditySortingCompletedArgs.SortingMode sortingMode { get; set; }

        /// <summary>
        /// Commodity is assigned before Amount because the Amount setter computes totals from it.
        /// The stored actual_amount is reloaded as a single entry in SortTimes: "3.20" gives
        /// SortTimes [3.2] and a total of 3.20. A zero or empty amount leaves the list empty and
        /// clears Amount, so the operator starts from a blank field.
        /// </summary>
        public SortingMarkViewModel(CommodityInfo commodity, ISorttingOperate sortingOperateEntity, CommoditySortingCompletedArgs.SortingMode sortingMode)
        {
            // The provider/agent column shows only for sorter users, and only when the
            // ShowColumnProviderOrAgent setting is absent or equal to its default affirmative
            // value.
            if (CommonSettings.Instance.IsSorter && BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnProviderOrAgent", "是") == "是")
            {
                ShowProviderOrAgent = true;
            }
            else
            {
                ShowProviderOrAgent = false;
            }

            this.sortingMode = sortingMode;
            Commodity = commodity;
            SortingOperateEntity = sortingOperateEntity;
            Amount = commodity.actual_amount;

            commodity.SortTimes.Clear(); //测试，需要进入后，清空分拣列表,由于线程的存在，不能在外部清空
            double sumAmount = 0;

            if (!string.IsNullOrEmpty(commodity.actual_amount))
            {
                // TryParse leaves sumAmount at 0 on bad text, which falls through to the branch
                // below that blanks Amount.
                double.TryParse(commodity.actual_amount, out sumAmount);
                if (sumAmount > 0)
                {
                    commodity.SortTimes.Add(sumAmount);
                }

                // Recomputed here because the Amount setter ran before SortTimes was cleared and
                // rebuilt.
                CalculateSortTotalAmount();
                Threshold();
            }

            //如果等于0，说明是刚进来
            if (Amount == "0.00" || sumAmount == 0)
            {
                Amount = "";
            }

            // Without an order line id there is nothing to look up, so the provider/agent labels
            // stay unset.
            if (string.IsNullOrEmpty(commodity.order_commodity_id))
            {
                return;
            }

            GetPrintDataAsyn();
        }
        /// <summary>
        /// 设置多频的默认值
        /// </summary>
        public void SetConstNumber()
        {
            if (Commodity.parent_id != Commodity.commodity_id && Commodity.unit_convert == "Y" && ContextService.GlobalContext.GlobalConfig.open_order_unit_sorting != "1")
            {

                ConstBaseNumber = Commodity.unit_num;
                ConstNumber = Commodity.order_amount;
            }

            else
            {
                ConstBaseNumber = Commodity.order_amount;
                ConstNumber = "1";

            }

            ConstBaseNumberIsNull = false; //每份重量
            ConstNumberIsNull = false;  //多频数量
        }
        /// <summary>
        /// 分拣数量提交并保存到本地数 据,在线程调用
        /// </summary>
        public bool SortingSubmit()
        {
            string msg;

            SortSubmitReq sortSubmitReq = new SortSubmitReq();
            sortSubmitReq.order_commodity_id = Commodity.order_commodity_id;
            sortSubmitReq.user_basket_id = CurrentBasket?.id;
            if (!IsMultiSort)
            {
                sortSubmitReq.amount = Amount;
            }
            else
            {
                sortSubmitReq.amount = TotalAmount.ToString();
            }

            decimal maount = decimal.Parse(sortSubmitReq.amount);

            //用户加入的筐子，已经是调过皮的，扣除筐子的重量
            maount -= GetBasketWeight();
            if (maount < 0)
            {
                MsgBoxService.ShowMsg("称重数值不正确，扣除筐重后，重量为 " + maount + ",请确认称重筐是否选择正确。", "提示");
                return false;
            }

            sortSubmitReq.amount = maount.ToString();

            // For kg-print commodities in this unit, the net amount is passed through
            // ReplaceLastNumWithEven and Amount is rewritten as that amount plus the basket weight,
            // so the later net calculations give the submitted text. That write also reruns totals
            // and the tolerance check.
            if (Commodity.is_kg_print == GeneralYesNo.Yes.ToString("d") && Commodity.unit == "斤")
            {
                sortSubmitReq.amount = sortSubmitReq.amount.ReplaceLastNumWithEven();
                Amount = (decimal.Parse(sortSubmitReq.amount) + GetBasketWeight()).ToString();
            }

            if (BusinessFactory.GetInstance().GetJsonDataService<SortSubmitReq, SortSubmitResp>().GetJsonData(sortSubmitReq, out SortSubmitResp sortSubmitResp, out msg))
            {
                // BasketNum is updated only after the server accepts the weighing.
                Commodity.BasketNum = CurrentBasket?.basket_num;
                return true;
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowMsg(msg, "提示");
                });

                return false;
            }
        }

        /// <summary>
        /// With the CustomBasket switch on, the tare is the operator's CustomBasketAmount, or 0 if
        /// it doesn't parse. Otherwise the tare is parsed from the global BasketTupleList, but only
        /// if the first basket with a positive Count has a non-zero id; with no such basket it is
        /// 0. Both submit paths, MultiSort and Threshold all call this, so they subtract the same
        /// tare.
        /// </summary>
        public decimal GetBasketWeight()
        {
            //自定义筐子的情况
            decimal.TryParse(CustomBasketAmount, out decimal customBasket);
            if (bool.Parse(BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("CustomBasket", "False")))
            {
                return customBasket;
            }

            var basket = ContextService.GlobalContext.BasketList.FirstOrDefault(t => t.Count > 0);
            if (basket != null && basket.id != 0)
            {
                return (decimal)AppConfigService.ParseBasketWeight(ContextService.GlobalContext.BasketTupleList);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 单品分拣确认及保存数据
        /// </summary>
        public void SortingSubmitAsyn()
        {
            ShowLoading = true;
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (s, e) =>
            {
                SortingSubmit();
            };

            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
            };
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 上传分拣时间
        /// </summary>
        public bool SubmitDateAsyn()
        {
            try
            {
                SubmitDateReq submitDateReq = new SubmitDateReq
                {
                    order_commodity_id = Commodity.order_commodity_id,
                    produce_date = string.Join("、", ContextService.GlobalContext.SelectedMfgDateOptions)
                };

                if (!BusinessFactory.GetInstance().GetJsonDataService<SubmitDateReq, SubmitDateResp>().GetJsonData(submitDateReq, out SubmitDateResp submitDateResp, out string msg, contentType: "application/x-www-form-urlencoded"))
                {
                    MsgBoxService.ShowMsg(msg, "提示");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Write(default(Log.LogType), ex, "", "");
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowMsg(ex.Message, "提示");
                });
                return false;
            }
        }

        /// <summary>
        /// 更新备注
        /// </summary>
        public void UpdateRemark(string remark, Action callBack)
        {
            ShowLoading = true;
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (s, e) =>
            {
                IJsonDataService<UpdateRemarkReq, UpdateRemarkResp> reqService = BusinessFactory.GetInstance().GetJsonDataService<UpdateRemarkReq, UpdateRemarkResp>();
                UpdateRemarkResp updateRemarkResp = null;
                UpdateRemarkReq remarkReq = new UpdateRemarkReq()
                {
                    order_commodity_id = Commodity.order_commodity_id,
                    remark = remark
                };
                if (!reqService.GetJsonData(remarkReq, out updateRemarkResp, out string msg))
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(msg, "提示");
                    });
                    return;
                }

                Commodity.Remark = remark;
            };

            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
                callBack?.Invoke();
            };
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 更新内部备注
        /// </summary>
        /// <param name="remark"></param>
        /// <param name="callBack"></param>
        public void UpdateInnerRemark(string remark, Action callBack)
        {
            ShowLoading = true;
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (s, e) =>
            {
                IJsonDataService<UpdateRemarkReq, UpdateRemarkResp> reqService = BusinessFactory.GetInstance().GetJsonDataService<UpdateRemarkReq, UpdateRemarkResp>();
                UpdateRemarkResp updateRemarkResp = null;
                UpdateRemarkReq remarkReq = new UpdateRemarkReq()
                {
                    order_commodity_id = Commodity.order_commodity_id,
                    inner_remark = remark
                };
                if (!reqService.GetJsonData(remarkReq, out updateRemarkResp, out string msg))
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(msg, "提示");
                    });
                    return;
                }

                Commodity.inner_remark = remark;
            };

            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
                callBack?.Invoke();
            };
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 单品多频确认及保存数据
        /// 多品多分的分拣次数由UI处理显示，这里不做数量判断
        /// </summary>
        public void MultiSort()
        {
            DispatcherUtils.Invoke(() =>
            {
                decimal amount = 0;
                decimal.TryParse(Amount, out amount);
                if (amount <= 0)
                {
                    return;
                }
                amount -= GetBasketWeight();
                Commodity.SortTimes.Add((double)amount);
                Commodity.BasketNum = CurrentBasket?.basket_num;
                CalculateSortTotalAmount();
            });
        }

        /// <summary>
        /// 多次分拣提交
        /// </summary>
        public bool SortingSubmitMany()
        {
            string msg;

            SortSubmitManyReq sortSubmitManyReq = new SortSubmitManyReq();
            sortSubmitManyReq.order_commodity_id = Commodity.order_commodity_id;
            sortSubmitManyReq.user_basket_id = CurrentBasket?.id;
            //单品多分，固定数量提交多频数量，非固定数量不提交
            sortSubmitManyReq.sort_times = IsConstSort ? ConstNumber : "";
            sortSubmitManyReq.mfg_date = Commodity.mfg_date;
            //非多频多分情况
            sortSubmitManyReq.amount = Amount;

            //用户加入的筐子，已经是调过皮的，扣除筐子的重量
            decimal maount = decimal.Parse(sortSubmitManyReq.amount);

            //用户加入的筐子，已经是调过皮的，扣除筐子的重量
            maount -= GetBasketWeight();

            if (maount <= 0)
            {
                MsgBoxService.ShowMsg("称重数值不正确，扣除筐重后，重量为 " + maount + ",请确认称重筐是否选择正确。", "提示");
                return false;
            }

            sortSubmitManyReq.amount = maount.ToString("F2");

            if (BusinessFactory.GetInstance().GetJsonDataService<SortSubmitManyReq, SortSubmitManyResp>().GetJsonData(sortSubmitManyReq, out SortSubmitManyResp sortSubmitManyResp, out msg))
            {
                order_commodity_codes = sortSubmitManyResp.data.order_commodity_codes;//整单分拣数量，使用新的api获取
                MultiSort();
                return true;
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowMsg(msg, "提示");
                });

                return false;
            }
        }

        /// <summary>
        /// 多次分拣提交与保存数据
        /// </summary>
        public void SortingSubmitManyAsyn()
        {
            ShowLoading = true;
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (s, e) =>
            {
                SortingSubmitMany();
            };

            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
            };

            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Asks the server to reset the commodity's sorting. It runs on a worker through
        /// SortingResetAsyn, so every state change is marshalled to the UI thread. On success the
        /// commodity becomes unsorted, without stock-out flag or basket and not resettable;
        /// main-screen totals are recalculated and the dialog collapses. On failure only the server
        /// message is shown.
        /// </summary>
        public void SortingReset()
        {
            string msg;
            SortResetReq sortReset = new SortResetReq();
            sortReset.order_commodity_id = Commodity.order_commodity_id;
            if (BusinessFactory.GetInstance().GetJsonDataService<SortResetReq, SortResetResp>().GetJsonData(sortReset, out SortResetResp sortReseptResp, out msg))
            {
                DispatcherUtils.Invoke(() =>
                {
                    Commodity.sort_status = GeneralYesNo.No.ToString("d");
                    Commodity.actual_amount = "0.00"; //实际分拣量赋值为0;
                    Commodity.SortTimes.Clear(); //清除记录;
                    Commodity.isCanReset = false;
                    Commodity.Is_Stockout = "0";
                    Commodity.BasketNum = null;
                    Amount = "";
                    TotalAmount = 0;
                    ////主界面计算统计
                    _sortingOperateEntity.CalcSumData();

                    AiPopupMsgBox.Show("重置成功", "提示", default(MessageImage));
                    ViewVisible = Visibility.Collapsed;
                });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowMsg(msg, "提示");
                });
            }
        }

        /// <summary>
        /// 单品和多品多分的重置
        /// </summary>
        public void SortingResetAsyn()
        {
            ShowLoading = true;
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (s, e) =>
            {
                SortingReset();
            };

            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
                ViewClosed?.Invoke();
            };

            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Fetches label data for the commodity and stores it in PrintDataList for the caller to
        /// print. The entered Amount is sent as the actual amount only in fixed-count mode. In
        /// multi mode Amount is cleared even when the fetch fails. A missing result, a status of No
        /// or missing data leaves PrintDataList unchanged, the first two with a popup.
        /// </summary>
        public void GetPrintData(string constSortNum = null, string ticketNum = null, string sorting_weight_num = null)
        {
            var isConstSort = IsConstSort;
            string actualAmount = null;
            if (isConstSort)
            {
                actualAmount = Amount;
            }

            var printInfo = CommonService.PrintService.GetPrintInfo(Commodity.order_commodity_id, null, isConstSort, IsMultiSort, ticketNum, actualAmount, sorting_weight_num);
            // In multi mode, when constSortNum is given, the first actual_amount item of each
            // label has its trailing number replaced: a title ending in 3.20 with constSortNum
            // "1.50" ends in 1.50 instead.
            if (IsMultiSort)
            {
                if (printInfo?.data != null)
                {
                    foreach (var printData in printInfo.data.PrintDataList)
                    {
                        foreach (var item in printData.PrintItemList)
                        {
                            if (item.field == "actual_amount")
                            {
                                // Matches a run of digits with an optional decimal part, anchored
                                // at the end of the title, so only the trailing number is
                                // replaced.
                                Regex regex = new Regex("[0-9]+(\\.?[0-9]+)?$");
                                if (constSortNum == null)
                                {
                                    break;
                                }

                                item.title = regex.Replace(item.title, constSortNum);
                                break;
                            }
                        }
                    }
                }
                //打印之后，要把数量清空，界面的数据在点确定时，会计算最终合计的数量；
                Amount = "";
            }

            if (printInfo == null)
            {
                //数据为空，不能打印
                DispatcherUtils.Invoke(() =>
                {
                    AiPopupMsgBox.Show("获取打印数据失败," + ContextService.GlobalContext.PrintTemplate.Message, "提示", default(MessageImage));
                });
                return;
            }

            if (printInfo.status == GeneralYesNo.No.ToString("d"))
            {
                DispatcherUtils.Invoke(() =>
                {
                    AiPopupMsgBox.Show(printInfo.message, "提示", default(MessageImage));
                });
                return;
            }

            if (printInfo.data == null)
            {
                return;
            }

            // Replacing the collection raises PrintDataList so bound views show the new labels.
            // Comfirm prints this collection right after calling here.
            PrintDataList = printInfo.data.PrintDataList;
        }

        /// <summary>
        /// 获取供应商或者采购员，如果存在供应商，则是供应商，反之采购员
        /// </summary>
        private void GetPrintDataAsyn()
        {
            ShowLoading = true;
            PrintDataList.Clear();

            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (s, e) =>
            {
                GetProviderOrAgent();
            };

            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
            };
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// A provider_id that is present and not "0" selects the provider type and provider name.
        /// Otherwise the agent label and agent_name are shown.
        /// </summary>
        private void GetProviderOrAgent()
        {
            ProviderOrAgentType = (Commodity.provider_id != null && Commodity.provider_id != "0") ? "供应商" : "采购员";
            ProviderOrAgentName = (Commodity.provider_id != null && Commodity.provider_id != "0") ? Commodity.provider_name : Commodity.agent_name;
        }

        /// <summary>
        /// 获取品项的缺货状态
        /// </summary>
        private void GetCommodityStockoutStatus()
        {
            var reqModel = new GetSortCommodityStockOutStatusReq
            {
                order_commodity_id = Commodity.order_commodity_id
            };

            if (BusinessFactory.GetInstance().GetJsonDataService<GetSortCommodityStockOutStatusReq, GetSortCommodityStockOutStatusResp>().GetJsonData(reqModel, out GetSortCommodityStockOutStatusResp resp, out string msg))
            {
                if (resp == null)
                {
                    return;
                }
                Commodity.isCanPartMarkStockOut = resp.data ?? false;
            }

        }

        /// <summary>
        /// Moves the dialog to the first commodity in CommodityList that is still unsorted. With an
        /// empty list, or none left unsorted, the dialog collapses instead.
        /// </summary>
        private void NextCommodity()
        {
            if (!CommodityList.Any())
            {
                ViewVisible = Visibility.Collapsed;
                return;
            }

            // sort_status holds the numeric text of GeneralYesNo, the same encoding written when a
            // commodity is marked sorted or reset.
            var normal = CommodityList.Where(c => c.sort_status == GeneralYesNo.No.ToString("d"));
            if (!normal.Any())
            {
                ViewVisible = Visibility.Collapsed;
                return;
            }

            Commodity = normal.FirstOrDefault();
        }


        /// <summary>
        /// 更新数量新需求
        /// 单品   点击确定按钮（点击触发加入数量）可切换下一个商品
        /// 多品多称  点击称重后（触发加入操作）再点确定切换下一个，和单品单称一样操作
        /// </summary>
        /// <param name="needNext">根据需求是否切换下一个商品</param>
        public void Comfirm(bool needNext = false)
        {
            if (string.IsNullOrEmpty(Amount))
            {
                if (!IsMultiSort)
                {
                    MsgBoxService.ShowMsg("称重数量不正确。", "");
                    return;
                }
                ViewVisible = Visibility.Collapsed;
                ReportManager.Instance.Send(new CommoditySortingCompletedArgs(CommoditySortingCompletedArgs.SortingSource.Window, sortingMode)
                {
                    Weight = "0",
                    order_commodity_id = Commodity.order_commodity_id
                });//用于整单完成的时候继续选着下一个单品
                return;
            }

            bool sortingIsSuccess = false;
            if (IsMultiSort)
            {
                sortingIsSuccess = SortingSubmitMany();
            }
            else if (IsConstSort)
            {
                //多频处理，都是多次的，固定数量，这个分支也需要保存数据
                sortingIsSuccess = SortingSubmitMany();
            }
            else // 单品单称
            {
                sortingIsSuccess = SortingSubmit();
            }


            if (!sortingIsSuccess)
            {
                return;
            }

            //这是窗体关闭，不需要放在线程
            DispatcherUtils.BeginInvoke(new Action(() =>
            {
                // Amount is parsed before GetPrintData can clear it in multi mode. For example,
                // 5.00 with a 0.40 basket gives a net 4.60.
                decimal amount = decimal.Parse(Amount);
                amount -= GetBasketWeight();//扣除筐子重量

                Commodity.sort_status = GeneralYesNo.Yes.ToString("d");
                // Multi mode records the running total, which MultiSort has already extended with
                // this weighing. Single and fixed-count modes record the net of the current
                // Amount.
                if (IsMultiSort)
                {
                    Commodity.actual_amount = TotalAmount.ToString("G");
                }
                else
                {
                    Commodity.actual_amount = amount.ToString("G");
                }
                Commodity.isCanReset = true;
                //主界面计算统计
                _sortingOperateEntity.CalcSumData();

                //打印
                if (ContextService.GlobalContext.PrintTemplate.HasTemplate)
                {

                    // Labels print only when a print template is loaded; otherwise the template's
                    // message is shown instead.
                    GetPrintData(null, Commodity.ticket_num);
                    CommonService.PrintService.Print(PrintDataList);
                }
                else
                {
                    MsgBoxService.ShowMsg(ContextService.GlobalContext.PrintTemplate.Message, "提示");
                }

                // With needNext the dialog stays open on the next unsorted commodity. Otherwise it
                // collapses and reports the net weight, unless IsRecordWeight is set.
                if (needNext)
                {
                    NextCommodity();
                }
                else
                {
                    if (!IsRecordWeight)
                    {
                        ViewVisible = Visibility.Collapsed;
                        ReportManager.Instance.Send(new CommoditySortingCompletedArgs(CommoditySortingCompletedArgs.SortingSource.Window, sortingMode)
                        {
                            Weight = amount.ToString("G"),
                            order_commodity_id = Commodity.order_commodity_id
                        });//用于整单完成的时候继续选着下一个单品
                    }
                }
            }));
        }

        /// <summary>
        /// 更新数量新需求
        /// 单品   点击确定按钮（点击触发加入数量）可切换下一个商品
        /// 多品多称  点击称重后（触发加入操作）再点确定切换下一个，和单品单称一样操作
        /// </summary>
        /// <param name="needNext">根据需求是否切换下一个商品</param>
        public void ComfirmAsyn(bool needNext = false)
        {
            ShowLoading = true;
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (s, e) =>
            {
                Comfirm(needNext);
            };

            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
                Threshold();
                ViewClosed?.Invoke();
                Commodity.mfg_date = Commodity.actual_mfg_date;
            };
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 分拣数量
        /// </summary>
        public double CalculateSortTotalAmount()
        {
            if (Commodity.SortTimes.Count < 1)
            {
                if (IsMultiSort)
                {
                    if (string.IsNullOrEmpty(Amount))
                    {
                        TotalAmountDesc = "0.00" + Commodity.unit;
                    }
                    else
                    {
                        TotalAmount = double.Parse(Amount);
                        TotalAmountDesc = Amount + Commodity.unit;
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(Amount))
                    {
                        TotalAmountDesc = "0.00" + Commodity.unit;
                    }
                    else
                    {
                        TotalAmountDesc = Amount + Commodity.unit;
                    }
                }
                return 0;
            }

            double sum = 0;
            foreach (var d in Commodity.SortTimes)
            {
                sum += d;
            }

            TotalAmountDesc = sum.ToString("#0.00") + Commodity.unit;
            TotalAmount = sum;

            double tempAmount = 0;
            ////是否按照子级单位分拣
            if (Commodity.parent_id != Commodity.commodity_id && Commodity.unit_convert == "Y" && ContextService.GlobalContext.GlobalConfig.open_order_unit_sorting != "1")
            {
                tempAmount = (double.Parse(Commodity.order_amount) * double.Parse(Commodity.unit_num) - TotalAmount);
            }
            else
            {
                tempAmount = (double.Parse(Commodity.order_amount) - TotalAmount);
            }

            TotalUnSortingAmountDesc = (tempAmount).ToString("#0.00") + Commodity.unit;

            return sum;
        }

        /// <summary>
        /// 预分数量计算
        /// </summary>
        public void Threshold()
        {
            if (string.IsNullOrEmpty(Commodity.sort_num_threshold) || string.IsNullOrWhiteSpace(Amount))
            {
                OverThresholdDesc = "";
                return;
            }

            double threshold = 0;
            double.TryParse(Commodity.sort_num_threshold, out threshold);
            if (threshold <= 0)
            {
                return;
            }

            double amount = 0;
            // In multi mode, once at least one weighing is recorded, the checked weight is the
            // running total plus the weighing still in Amount. Before that, TotalAmount already
            // mirrors Amount.
            if (IsMultiSort)
            {
                amount = TotalAmount;
                if (Commodity.SortTimes.Count >= 1)
                {
                    amount = TotalAmount + (double)Amount.ToDecimal();
                }
            }
            else
            {
                double.TryParse(Amount, out amount);
            }

            //扣除筐子重量
            amount -= (double)GetBasketWeight();

            double orderAmount = 0;
            double.TryParse(Commodity.order_amount, out orderAmount);
            // Scales the order quantity by unit_num when unit_convert is Y and order-unit sorting
            // is off. For example, order 4 with unit_num 0.5 puts the band around 2.
            if (Commodity.unit_convert == "Y" && ContextService.GlobalContext.GlobalConfig.open_order_unit_sorting != "1")
            {
                orderAmount = (double)Commodity.unit_num.ToDecimal() * orderAmount;
            }

            double minRangeNum = orderAmount - orderAmount * threshold / 100;
            double maxRangeNum = orderAmount + orderAmount * threshold / 100;
            if (amount < minRangeNum || amount > maxRangeNum)
            {
                // Threshold can run on a worker thread through the Amount setter, so the bound
                // brush and flag are set through the dispatcher.
                DispatcherUtils.Invoke(() =>
                {
                    AmountForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f00"));

                    IsOverThreshold = true;  //有超越范围，弹出备注
                });

                if (amount <= minRangeNum)
                {
                    OverThresholdDesc = "您设置的数量低于阈值";
                }
                else
                {
                    OverThresholdDesc = "您设置的数量高于阈值";
                }

                // A net weight of exactly 0 clears the message but keeps the red brush and the
                // flag set just above.
                if (amount == 0)
                {
                    OverThresholdDesc = "";
                    return;
                }
            }
            else
            {
                OverThresholdDesc = "";

                DispatcherUtils.Invoke(() =>
                {
                    AmountForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));

                    IsOverThreshold = false;
                });
            }
        }

        /// <summary>
        /// 注明缺货
        /// </summary>
        /// <param name="isPartLack"></param>
        public void RemarkStockOut(bool isPartLack = false)
        {
            ShowLoading = true;
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (s, e) =>
            {
                var req = new RemarkStockOutReq()
                {
                    is_part = isPartLack == true ? 1 : 0,
                    order_commodity_id = Commodity.order_commodity_id
                };
                if (!BusinessFactory.GetInstance().GetJsonDataService<RemarkStockOutReq, RemarkStockOutResp>().GetJsonData(req, out RemarkStockOutResp resp, out string msg, contentType: "application/x-www-form-urlencoded"))
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(msg, "提示");
                    });
                    return;
                }

                Commodity.Is_Stockout = "2";
                Commodity.isCanReset = true;
            };

            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
                ViewVisible = Visibility.Collapsed;
                Threshold();
            };
            backgroundWorker.RunWorkerAsync();
        }
    }
}
