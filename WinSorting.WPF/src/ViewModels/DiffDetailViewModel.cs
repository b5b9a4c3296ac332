/*
 * Backs the weight-difference sorting screen. It loads a filtered item list from the server on a
 * background worker and sets column-visibility flags on each item. It then turns a scale reading
 * into a submitted, printed and reported result. Loading runs GetCommodityListAsyn, then
 * GetCommodityList, then the CommodityList setter, then SetCommodityRemarkAndTag, with list
 * changes routed through DispatcherUtils.Invoke. Saving runs SaveCurrentCommodityWeight, then
 * SaveCommodityWeight, then SortingSubmit; the last two each read the shared basket selection in
 * ContextService.GlobalContext and deduct basket weight on their own.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

using System.ComponentModel;
using System.Timers;

using ZensaLix.AiMVVM;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.Utils;
using ZensaLix.Models.Enums;
using ZensaLix.Models.Enums.General;
using ZensaLix.UIResources.Enums;
using ZensaLix.Models.LocalModels.Transfer;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.BusinessFramework.Services.JsonData;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.Models;
using System.Windows;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.JsonModels.Public;
using System.Diagnostics.Eventing.Reader;
using ZensaLix.Models.JsonModels.Commodity;
using WinSorting.WPF;
using WinSorting.WPF.Utils;
using ZensaLix.Models.LocalModels.Sorting;

namespace WinSorting.WPF.ViewModels
{
    public class DiffDetailViewModel : ViewModelBase, ISorttingOperate
    {
        /// <summary>
        /// Starts a load at once, so DiffType and SortThresholdStatus reach the request only if
        /// they are set before the worker reads GetDiffCommodityListReq.
        /// </summary>
        public DiffDetailViewModel()
        {
            this.BtnOperationColWidth = 52;
            this.GetCommodityListAsyn();
        }
        private string _comWeightTitle;

        public string ComWeightTitle
        {
            get { return _comWeightTitle; }
            set
            {
                _comWeightTitle = value;
                RaisePropertyChanged("ComWeightTitle");
            }
        }

        private string _diffType;

        /// <summary>
        /// Setting it only changes BtnOperationColWidth: "2", "4" and "5" give 0, and any other
        /// value, null included, gives 52. It raises no notification for itself and starts no
        /// reload, so the filter changes only on the next fetch.
        /// </summary>
        public string DiffType
        {
            get { return _diffType; }
            set
            {
                _diffType = value;
                if (value == "2" || value == "4" || value == "5")
                {
                    this.BtnOperationColWidth = 0;
                }
                else
                {
                    this.BtnOperationColWidth = 52;
                }
            }
        }

        public string SortThresholdStatus { set; get; }


        private int _btnOperationColWidth;
        public int BtnOperationColWidth
        {
            get { return _btnOperationColWidth; }
            set
            {
                _btnOperationColWidth = value;
                RaisePropertyChanged("BtnOperationColWidth");
            }
        }

        private string _comWeight;

        public string ComWeight
        {
            get { return _comWeight; }
            set
            {
                _comWeight = value;
                RaisePropertyChanged("ComWeight");
            }
        }

        private bool _showLoading = false;

        public bool ShowLoading
        {
            get { return _showLoading; }
            set
            {
                _showLoading = value;
                RaisePropertyChanged("ShowLoading");
            }
        }

        private string _userID;

        public string UserID
        {
            get { return _userID; }
            set
            {
                _userID = value;
                RaisePropertyChanged("UserID");
            }
        }

        private string _commodityName = "";

        private GetDiffCommodityListReq _getDiffCommodityListReq;
        /// <summary>
        /// Built once, on first read, with page "1", pageSize "200" and the delivery date taken
        /// from LoginViewModel.staticInstance at that moment. diff_type and sort_threshold_status
        /// are overwritten from the properties on every read, so a new filter needs no new request
        /// object.
        /// </summary>
        public GetDiffCommodityListReq GetDiffCommodityListReq
        {
            get
            {
                if (_getDiffCommodityListReq == null)
                {
                    _getDiffCommodityListReq = new GetDiffCommodityListReq();
                    _getDiffCommodityListReq.page = "1";
                    _getDiffCommodityListReq.pageSize = "200";
                    _getDiffCommodityListReq.delivery_date = LoginViewModel.staticInstance.delivery_date;
                    _getDiffCommodityListReq.SortingStatusFilter = ZensaLix.Models.Enums.General.BooleanFilterEnum.All;
                }
                _getDiffCommodityListReq.diff_type = DiffType;
                _getDiffCommodityListReq.sort_threshold_status = SortThresholdStatus;

                return _getDiffCommodityListReq;
            }
            set
            {
                _getDiffCommodityListReq = value;
                RaisePropertyChanged("GetDiffCommodityListReq");
            }
        }

        private string _deliveryDate;

        public string DeliveryDate
        {
            get { return _deliveryDate; }
            set
            {
                _deliveryDate = value;
                RaisePropertyChanged("DeliveryDate");
            }
        }

        private ObservableCollection<CommodityDetail> _commodityList;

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
            // Replacing the whole collection raises one CommodityList notification, and the flag
            // pass runs before it. A null assignment skips the flags, and the getter then hands
            // out a fresh empty list.
            set
            {
                _commodityList = value;
                SetCommodityRemarkAndTag(value);
                RaisePropertyChanged("CommodityList");
            }
        }

        /// <summary>
        /// Every assignment, even of the same text, clears the list and reloads it.
        /// </summary>
        public string CommodityName
        {
            get { return _commodityName; }
            set
            {
                _commodityName = value;
                RaisePropertyChanged("CommodityName");
                this.GetCommodityListAsyn();
            }
        }

        /// <summary>
        /// Runs on the worker thread: the server call blocks, while the clear and the replacement
        /// go through DispatcherUtils.Invoke.
        /// </summary>
        public void GetCommodityList()
        {

            DispatcherUtils.Invoke(new Action(() =>
            {
                // Clearing first means a failed fetch leaves an empty list rather than items from
                // the previous filter.
                this.CommodityList.Clear();
            }));

            GetDiffCommodityListResp resp;
            string msg;
            var isOk = BusinessFactory.GetInstance()
                .GetJsonDataService<GetDiffCommodityListReq, GetDiffCommodityListResp>()
                .GetJsonData(this.GetDiffCommodityListReq, out resp, out msg, true, "application/x-www-form-urlencoded");

            if (isOk && resp != null)
            {
                DispatcherUtils.Invoke(new Action(() =>
                    {
                        if (resp != null && resp.data != null)
                        {
                            this.CommodityList = resp.data.list;
                            var pageDetail = resp.data;
                        }
                    }));
            }
            else
            {

                DispatcherUtils.Invoke(new Action(() =>
                {
                    // A failure with an empty msg shows nothing and leaves the list empty.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OK);
                    }
                }));
            }
        }

        /// <summary>
        /// Each call starts its own worker. Two quick calls run two fetches: the first to finish
        /// clears ShowLoading, and the last assignment decides the list.
        /// </summary>
        public void GetCommodityListAsyn()
        {
            ShowLoading = true;
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                this.GetCommodityList();
            };

            worker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
            };

            worker.RunWorkerAsync();
        }
        public void SortingSubmitCompleted(string commodityID)
        {
        }

        public void CalcSumData()
        {

        }

        /// <summary>
        /// Acts on the first item that is both selected and UnSorting, and returns false without
        /// submitting when there is none.
        /// </summary>
        public bool SaveCurrentCommodityWeight(string weight)
        {
            var selectCommodity = this.CommodityList.FirstOrDefault(t =>
                t.IsSelected && t.SortingStatus == SortStatus.Unsort);

            if (selectCommodity == null)
            {
                return false;
            }
            return SaveCommodityWeight(selectCommodity, weight);
        }

        /// <summary>
        /// num is the net weight used for actual_amount and the report, while SortingSubmit parses
        /// the string again and deducts the basket itself. Example: "5.30" with a 0.50 basket gives
        /// num 4.80, and 4.80 is also sent. double.Parse throws on a null or non-numeric weight.
        /// </summary>
        public bool SaveCommodityWeight(CommodityDetail commodity, string weight)
        {
            double num = double.Parse(weight);
            // Deducts only when some basket has Count > 0 and a non-zero id, and the amount comes
            // from the whole BasketTupleList.
            var basket = ContextService.GlobalContext.BasketList.FirstOrDefault(t => t.Count > 0);
            if (basket != null && basket.id != 0)
            {
                num = num - AppConfigService.ParseBasketWeight(ContextService.GlobalContext.BasketTupleList);
                // A negative net weight stops the save before anything is sent, e.g. 0.30 read
                // with a 0.50 basket gives -0.2.
                if (num < 0)
                {
                    CommonService.MsgBoxService.ShowMsg(
                        $"称重数值不正确，扣除筐重后，重量为 {num}" + ",请确认称重筐是否选择正确。", "提示",
                        ShowModes.OK);
                    return false;
                }
            }

            // num was parsed before this step, so for items with is_kg_print "1" and unit "斤",
            // actual_amount and the report keep the unadjusted value.
            if (commodity.is_kg_print == "1" && commodity.unit == "斤")
            {
                weight = Utils.Utils.ReplaceLastNumWithEven(weight);
            }

            var isOk = SortingSubmit(commodity.order_commodity_id, weight);

            // Local state changes only after the server accepts the amount. The item is then
            // marked sorted and resettable, its label is printed, and a Diff-mode completion
            // carrying the F2 net weight is reported.
            if (isOk)
            {
                commodity.actual_amount = num.ToString("F2");
                commodity.sort_status = GeneralYesNo.Yes.ToString("d");
                commodity.isCanReset = true;
                CalcSumData();
                PrintService.Print(commodity.order_commodity_id);
                ReportManager.Instance.Send(new CommoditySortingCompletedArgs(
                        CommoditySortingCompletedArgs.SortingSource.List,
                        CommoditySortingCompletedArgs.SortingMode.Diff)
                { Weight = num.ToString("F2"), order_commodity_id = commodity.order_commodity_id });

                return true;
            }
            return false;
        }

        /// <summary>
        /// Callers pass the gross reading. With a basket in use the request amount becomes the net
        /// value in F2 form; without one, the string is sent exactly as given.
        /// </summary>
        public bool SortingSubmit(string commodity_id, string weight)
        {
            string msg;
            var req = new SortSubmitReq();
            req.order_commodity_id = commodity_id;
            req.amount = weight;
            var num = double.Parse(req.amount);
            var basket = ContextService.GlobalContext.BasketList.FirstOrDefault(t => t.Count > 0); ;
            if (basket != null && basket.id != 0)
            {
                num = num - AppConfigService.ParseBasketWeight(ContextService.GlobalContext.BasketTupleList);
                if (num < 0)
                {
                    CommonService.MsgBoxService.ShowMsg(
                        $"称重数值不正确，扣除筐重后，重量为 {num}" + ",请确认称重筐是否选择正确。", "提示",
                        ShowModes.OK);
                    return false;
                }
                else
                {
                    req.amount = num.ToString("F2");
                }
            }
            SortSubmitResp resp;
            var isOk = BusinessFactory.GetInstance().GetJsonDataService<SortSubmitReq, SortSubmitResp>()
                .GetJsonData(req, out resp, out msg, true);

            if (isOk)
            {
                return true;
            }
            DispatcherUtils.Invoke(new Action(() =>
                    {
                        CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OK);
                    }));

            return false;
        }

        /// <summary>
        /// Returns null when nothing selected is UnSorting or no later item has sort_status equal
        /// to the numeric form of GeneralYesNo.No; the search does not wrap. Example: five items,
        /// index 1 selected, items 2 and 4 unsorted, gives item 2.
        /// </summary>
        public CommodityDetail GetNextUnSortingCommodity()
        {
            var curCommodity = this.CommodityList.FirstOrDefault(t => t.IsSelected && t.SortingStatus == SortStatus.Unsort);
            if (curCommodity == null)
            {
                return null;
            }

            //索引到目前选中商品往下一个开始检索是否有未分拣商品，如果有则直接进入该商品
            var curIndex = this.CommodityList.IndexOf(curCommodity) + 1;
            for (int i = curIndex; i < this.CommodityList.Count; i++)
            {
                if (CommodityList[i].sort_status == GeneralYesNo.No.ToString("d"))
                {
                    return CommodityList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Reads each setting once per list, and a column is on only when its setting equals "是".
        /// ShowColumnOrderRemark defaults to "否"; the other settings default to "是".
        /// </summary>
        internal void SetCommodityRemarkAndTag(ObservableCollection<CommodityDetail> commodityList)
        {
            if (commodityList != null)
            {
                var ShowRemark = BusinessFactory.GetInstance().GetAppConfigService()
                                   .GetConfigValue("ShowColumnRemark", "是") == "是" ? true : false;

                var ShowInnerRemark = BusinessFactory.GetInstance().GetAppConfigService()
                    .GetConfigValue("ShowColumnInnerRemark", "是") == "是" ? true : false;

                var ShowOrderRemark = BusinessFactory.GetInstance().GetAppConfigService()
                    .GetConfigValue("ShowColumnOrderRemark", "否") == "是" ? true : false;

                var ShowOrderTag = BusinessFactory.GetInstance().GetAppConfigService()
                    .GetConfigValue("ShowColumnTag", "是") == "是" ? true : false;

                // Shelf codes need both the store-area location switch in GlobalConfig and the
                // local setting.
                var ShowShelfCode =
                    ContextService.GlobalContext.GlobalConfig.is_open_store_area_location == "1" &&
                    BusinessFactory.GetInstance().GetAppConfigService()
                        .GetConfigValue("ShowColumnShelfCode", "是") == "是"
                        ? true
                        : false;
                foreach (var t in commodityList)
                {
                    t.ShowRemark = ShowRemark && !string.IsNullOrEmpty(t.Remark);
                    t.ShowOrderTag = ShowOrderTag && !string.IsNullOrEmpty(t.order_tags);
                    // Unlike the other flags, this one ignores the item's own text and depends
                    // only on the two settings.
                    t.ShowInnerRemark = ShowInnerRemark && ContextService.GlobalContext.GlobalConfig.open_order_commodity_inner_remark == "1";
                    t.ShowOrderRemark = ShowOrderRemark && !string.IsNullOrEmpty(t.order_remark);
                    t.ShowShelfCode = ShowShelfCode && !string.IsNullOrEmpty(t.shelf_code);
                    t.ShowOpByManual = ContextService.GlobalContext.GlobalConfig.OpenExternalSortSystem && t.OpByManual; //如果开启外部分拣系统则开启手动标识
                }
            }
        }
    }
}
