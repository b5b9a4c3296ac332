/*
 * Backs the out-of-stock sorting screen. It loads unfiltered stock items for the login delivery
 * date on a background worker, sets column flags on each item, and turns a scale reading into a
 * submitted, printed and reported result. Loading runs GetCommodityListAsyn, then
 * GetCommodityList, then the CommodityList setter, which applies SetCommodityRemarkAndTag before
 * notifying the view. Saving runs SaveCurrentCommodityWeight, then SaveCommodityWeight, then
 * SortingSubmit, each deducting basket weight taken from ContextService.GlobalContext.
 */
using WinSorting.WPF.Utils;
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
using ZensaLix.Models.LocalModels.Sorting;

namespace WinSorting.WPF.ViewModels
{
    /// <summary>
    /// 缺货分拣
    /// </summary>
    public class LackDetailViewModel : ViewModelBase, ISorttingOperate
    {
        /// <summary>
        /// Starts the first load at once, using a request built from the delivery date held by
        /// LoginViewModel.staticInstance.
        /// </summary>
        public LackDetailViewModel()
        {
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

        private GetStockCommodityListReq _getStockCommodityListReq;
        /// <summary>
        /// Built once, on first read, with page "1", pageSize "200", that delivery date and no
        /// sorting-status filter. Nothing is refreshed on later reads, so any other request needs
        /// the setter.
        /// </summary>
        public GetStockCommodityListReq GetStockCommodityListReq
        {
            get
            {
                if (_getStockCommodityListReq == null)
                {
                    _getStockCommodityListReq = new GetStockCommodityListReq();
                    _getStockCommodityListReq.page = "1";
                    _getStockCommodityListReq.pageSize = "200";
                    _getStockCommodityListReq.delivery_date = LoginViewModel.staticInstance.delivery_date;
                    _getStockCommodityListReq.SortingStatusFilter = ZensaLix.Models.Enums.General.BooleanFilterEnum.All;
                }
                return _getStockCommodityListReq;
            }
            set
            {
                _getStockCommodityListReq = value;
                RaisePropertyChanged("GetStockCommodityListReq");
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
            // Replacing the collection rather than filling it gives the view one notification,
            // after the flags are already set. A null assignment skips the flags, and the getter
            // creates an empty list.
            set
            {
                _commodityList = value;
                SetCommodityRemarkAndTag(value);
                RaisePropertyChanged("CommodityList");
            }
        }

        /// <summary>
        /// Each assignment clears the list and starts a new background load.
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
        /// Runs on the worker thread: the server call blocks, and the clear and the list
        /// replacement go through DispatcherUtils.Invoke. Unlike the diff screen, this call passes
        /// no content-type argument.
        /// </summary>
        public void GetCommodityList()
        {
            DispatcherUtils.Invoke(new Action(() =>
            {
                this.CommodityList.Clear();
            }));

            GetStockCommodityListResp resp;
            string msg;
            var isOk = BusinessFactory.GetInstance()
                .GetJsonDataService<GetStockCommodityListReq, GetStockCommodityListResp>()
                .GetJsonData(this.GetStockCommodityListReq, out resp, out msg, true);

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
                    // With an empty msg the failure is silent and the list stays empty.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.OK);
                    }
                }));
            }
        }

        /// <summary>
        /// Overlapping calls each run a fetch: ShowLoading is cleared by the first to finish, and
        /// the list reflects the last assignment.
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
        /// Returns false when no selected item is still UnSorting, so an item that is already
        /// sorted is never resubmitted from here.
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
        /// num is the net weight kept for actual_amount and the report, while SortingSubmit deducts
        /// the basket again from the string it receives. Example: "2.40" with a 0.40 basket gives
        /// 2.00 both locally and in the request. Parsing throws on a non-numeric weight.
        /// </summary>
        public bool SaveCommodityWeight(CommodityDetail commodity, string weight)
        {
            double num = double.Parse(weight);
            // The deduction applies only when the first basket with Count > 0 has a non-zero id,
            // and it uses the whole BasketTupleList.
            var basket = ContextService.GlobalContext.BasketList.FirstOrDefault(t => t.Count > 0);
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
            }

            // The adjusted string goes only to the server, because num was parsed earlier.
            if (commodity.is_kg_print == "1" && commodity.unit == "斤")
            {
                weight = WinSorting.WPF.Utils.Utils.ReplaceLastNumWithEven(weight);
            }

            var isOk = SortingSubmit(commodity.order_commodity_id, weight);

            // On success the item is marked sorted and resettable, its label is printed, and a
            // Lack-mode completion is reported with the F2 net weight.
            if (isOk)
            {
                commodity.actual_amount = num.ToString("F2");
                commodity.sort_status = GeneralYesNo.Yes.ToString("d");
                commodity.isCanReset = true;
                CalcSumData();
                PrintService.Print(commodity.order_commodity_id);
                ReportManager.Instance.Send(
                    new CommoditySortingCompletedArgs(CommoditySortingCompletedArgs.SortingSource.List,
                        CommoditySortingCompletedArgs.SortingMode.Lack)
                    { Weight = num.ToString("F2"), order_commodity_id = commodity.order_commodity_id });

                return true;
            }
            return false;
        }

        /// <summary>
        /// Expects the gross reading and sends the net amount in F2 form when a basket is in use,
        /// or the original string otherwise. A negative result shows a message and sends nothing.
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
        /// Scans only items after the current one and returns null at the end of the list. Example:
        /// the selected item is last, so the result is null even if earlier items are unsorted.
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
        /// Each setting is read once per list. Most flags also need the item's own text to be
        /// non-empty; ShowColumnOrderRemark defaults to "否", the other settings to "是".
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
                    // Depends only on the local setting and the global inner-remark switch, not on
                    // the item.
                    t.ShowInnerRemark = ShowInnerRemark && ContextService.GlobalContext.GlobalConfig.open_order_commodity_inner_remark == "1";
                    t.ShowOrderRemark = ShowOrderRemark && !string.IsNullOrEmpty(t.order_remark);
                    t.ShowShelfCode = ShowShelfCode && !string.IsNullOrEmpty(t.shelf_code);
                    t.ShowOpByManual = ContextService.GlobalContext.GlobalConfig.OpenExternalSortSystem && t.OpByManual; //如果开启外部分拣系统则开启手动标识
                }
            }
        }
    }
}
