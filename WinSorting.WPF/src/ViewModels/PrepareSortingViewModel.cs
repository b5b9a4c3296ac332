/*
 * Drives the pre-packing screen. It searches commodities for new goods, lists the commodities to
 * pre-pack for a delivery date and warehouse, loads one commodity's packing log, submits new
 * goods, and submits packages and prints their labels. Each *Async method runs its request on a
 * BackgroundWorker thread and marshals collection clears, replacements and message boxes back to
 * the UI through DispatcherUtils.Invoke. SelectedPrepareCommodity must be set before
 * GetPrepareDetailListAsync or PackageAsync is called. Successful package submission reloads the
 * pre-pack list, and AddAsync reloads it once its worker finishes; the reload filters on
 * SearchText, Delivery_date and Warehouse.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.BusinessFramework;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.Models;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;


namespace WinSorting.WPF.ViewModels
{
    public class PrepareSortingViewModel : ViewModelBase
    {
        /// <summary>
        /// Goods queued for AddAsync. The list is cleared only after a successful submit, so failed
        /// entries stay for another try.
        /// </summary>
        public ObservableCollection<NewGoods> NewGoodsList { get; set; }
        AutoCompleteCommodity selectedCommodity;
        public AutoCompleteCommodity SelectedCommodity
        {
            get
            {
                return selectedCommodity;
            }
            set
            {
                selectedCommodity = value;
                this.RaisePropertyChanged(nameof(this.SelectedCommodity));
            }
        }

        ObservableCollection<AutoCompleteCommodity> autoCompleteCommodities;
        public ObservableCollection<AutoCompleteCommodity> AutoCompleteCommodities
        {
            get
            {
                return autoCompleteCommodities;
            }
            set
            {
                autoCompleteCommodities = value;
                this.RaisePropertyChanged(nameof(this.AutoCompleteCommodities));
            }
        }
        /// <summary>
        /// Sent as yyyy-MM-dd by the list, add and submit requests.
        /// </summary>
        DateTime delivery_date;
        public DateTime Delivery_date
        {
            get
            {
                return delivery_date;
            }
            set
            {
                delivery_date = value;
                this.RaisePropertyChanged(nameof(this.Delivery_date));
            }
        }
        DateTime scanDelivery_date;
        public DateTime ScanDelivery_date
        {
            get
            {
                return scanDelivery_date;
            }
            set
            {
                scanDelivery_date = value;
                this.RaisePropertyChanged(nameof(this.ScanDelivery_date));
            }
        }

        IdName warehouse;
        public IdName Warehouse
        {
            get
            {
                return warehouse;
            }
            set
            {
                warehouse = value;
                this.RaisePropertyChanged(nameof(this.Warehouse));
            }
        }

        List<IdName> warehouseList;
        public List<IdName> WarehouseList
        {
            get
            {
                return warehouseList;
            }
            set
            {
                warehouseList = value;
                this.RaisePropertyChanged(nameof(this.WarehouseList));
            }
        }

        public string NewGoodsSearchText { get; set; }
        string searchText;
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
                this.RaisePropertyChanged(nameof(this.SearchText));
            }
        }

        /// <summary>
        /// Replaced as a whole by the list request, so the setter's notification is what refreshes
        /// bindings.
        /// </summary>
        ObservableCollection<PrepareSortingCommodity> prepareCommodityList;
        public ObservableCollection<PrepareSortingCommodity> PrepareCommodityList
        {
            get
            {
                return prepareCommodityList;
            }
            set
            {
                prepareCommodityList = value;
                this.RaisePropertyChanged(nameof(this.PrepareCommodityList));
            }
        }
        public PrepareSortingCommodity SelectedPrepareCommodity { get; set; }

        bool showLoading;
        public bool ShowLoading
        {
            get
            {
                return showLoading;
            }
            set
            {
                showLoading = value;
                this.RaisePropertyChanged(nameof(this.ShowLoading));
            }
        }
        /// <summary>
        /// Chooses between Package_num portions and a fixed single portion in PackageAsync.
        /// </summary>
        bool isMultiplePackage;
        public bool IsMultiplePackage
        {
            get
            {
                return isMultiplePackage;
            }
            set
            {
                isMultiplePackage = value;
                this.RaisePropertyChanged(nameof(this.IsMultiplePackage));
            }
        }
        ObservableCollection<PrepareSortingDetailModel> prepareSortingDetailModels;
        public ObservableCollection<PrepareSortingDetailModel> PrepareSortingDetailModels
        {
            get
            {
                return prepareSortingDetailModels;
            }
            set
            {
                prepareSortingDetailModels = value;
                this.RaisePropertyChanged(nameof(this.PrepareSortingDetailModels));
            }
        }
        /// <summary>
        /// Package_num and Num stay strings from the view. PackageAsync sends them unchanged and
        /// parses them only to compute the printed total.
        /// </summary>
        string package_num;
        public string Package_num
        {
            get
            {
                return package_num;
            }
            set
            {
                package_num = value;
                this.RaisePropertyChanged(nameof(this.Package_num));
            }
        }
        string num;
        public string Num
        {
            get
            {
                return num;
            }
            set
            {
                num = value;
                this.RaisePropertyChanged(nameof(this.Num));
            }
        }

        public PrepareSortingViewModel()
        {
            this.AutoCompleteCommodities = new ObservableCollection<AutoCompleteCommodity>();
            this.NewGoodsList = new ObservableCollection<NewGoods>();
            this.PrepareSortingDetailModels = new ObservableCollection<PrepareSortingDetailModel>();
            DateTime dateTime;
            // If the login date is not exactly yyyy-MM-dd, parsing fails and both dates become
            // DateTime.MinValue. The fields are set directly, so no change notification fires
            // here.
            DateTime.TryParseExact(LoginViewModel.staticInstance.delivery_date, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out dateTime);
            this.delivery_date = dateTime;
            this.scanDelivery_date = dateTime;
            this.PrepareCommodityList = new ObservableCollection<PrepareSortingCommodity>();
        }

        /// <summary>
        /// Fetches autocomplete suggestions for searchText. Completion does nothing; results arrive
        /// through the AutoCompleteCommodities setter.
        /// </summary>
        public void GetCommodityListAsync(string searchText = null)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                GetAutoCompleteCommodityReq req = new GetAutoCompleteCommodityReq();
                req.query = searchText;
                DispatcherUtils.Invoke(() =>
                {
                    // Cleared before the request, so stale suggestions vanish even when the
                    // request fails.
                    this.AutoCompleteCommodities.Clear();
                });
                GetAutoCompleteCommodityResp resp;
                string Message;
                // A call that reports success but returns null data also takes the else branch and
                // shows Message.
                if (BusinessFactory.GetInstance().GetJsonDataService<GetAutoCompleteCommodityReq, GetAutoCompleteCommodityResp>().GetJsonData(req, out resp, out Message) && resp.data != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        // An empty result leaves the just-cleared collection in place instead of
                        // replacing it.
                        if (resp != null && resp.data != null && resp.data.commodities.Count > 0)
                        {
                            this.AutoCompleteCommodities = resp.data.commodities;
                        }
                    });
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(Message, "提示", ShowModes.OK);
                    });
                }
            };
            bw.RunWorkerCompleted += (s, e) =>
            {
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Reloads the pre-pack list. ShowLoading turns on at once on the caller's thread and off
        /// when the worker completes, whatever the outcome.
        /// </summary>
        public void GetPrepareCommodityListAsync(string searchText = null)
        {
            this.ShowLoading = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                // On the first load it polls the shared warehouse list up to 5 times at 500 ms,
                // about 2.5 s at most. If it is still empty, WarehouseList stays null, Warehouse
                // stays unset and store_id is sent as null. The first warehouse is preselected.
                if (this.WarehouseList == null)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Thread.Sleep(500);
                        if (ContextService.GlobalContext.StorageHouseList.Count != 0)
                        {
                            this.WarehouseList = ContextService.GlobalContext.StorageHouseList.ToList();
                            this.Warehouse = WarehouseList.FirstOrDefault();
                            break;
                        }
                    }
                }
                GetPrepareSortingCommodityListReq req = new GetPrepareSortingCommodityListReq();
                // Only null falls back to SearchText; an empty string is sent as given.
                req.commodity_query = searchText == null ? this.SearchText : searchText;
                req.delivery_date = this.Delivery_date.ToString("yyyy-MM-dd");
                req.store_id = this.Warehouse?.id;
                // Asks for one page of up to 9999 rows, so the whole list comes back in one
                // request.
                req.page = "1";
                req.pageSize = "9999";
                DispatcherUtils.Invoke(() =>
                {
                    // Cleared before the request, so a failed or empty reload leaves an empty
                    // list.
                    this.PrepareCommodityList.Clear();
                });
                GetPrepareSortingCommodityListResp resp;
                string Message;
                if (BusinessFactory.GetInstance().GetJsonDataService<GetPrepareSortingCommodityListReq, GetPrepareSortingCommodityListResp>().GetJsonData(req, out resp, out Message) && resp.data != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        if (resp != null && resp.data != null && resp.data.list.Count > 0)
                        {
                            this.PrepareCommodityList = resp.data.list;
                        }
                    });
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(Message, "提示", ShowModes.OK);
                    });
                }
            };
            bw.RunWorkerCompleted += (s, e) =>
            {
                this.ShowLoading = false;
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Loads the packing log of SelectedPrepareCommodity. It reads the selection's id on the
        /// worker thread, so a null selection fails there.
        /// </summary>
        public void GetPrepareDetailListAsync()
        {
            this.ShowLoading = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                GetPrepareSortingDetailReq req = new GetPrepareSortingDetailReq();
                req.id = SelectedPrepareCommodity.id;
                DispatcherUtils.Invoke(() =>
                {
                    this.PrepareSortingDetailModels.Clear();
                });
                GetPrepareSortingDetailResp resp;
                string Message;
                if (BusinessFactory.GetInstance().GetJsonDataService<GetPrepareSortingDetailReq, GetPrepareSortingDetailResp>().GetJsonData(req, out resp, out Message) && resp.data != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        if (resp != null && resp.data != null && resp.data.logs.Count > 0)
                        {
                            // Numbers the log entries from 1 for display; three entries get
                            // indexes 1, 2 and 3.
                            int index = 1;
                            this.PrepareSortingDetailModels = resp.data.logs;
                            foreach (var item0 in this.prepareSortingDetailModels)
                            {
                                item0.index = index++;
                            }
                        }
                    });
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(Message, "提示", ShowModes.OK);
                    });
                }
            };
            bw.RunWorkerCompleted += (s, e) =>
            {
                this.ShowLoading = false;
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Submits every queued new good for the current warehouse and delivery date. No loading
        /// indicator is shown here.
        /// </summary>
        public void AddAsync()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                PrepareSortingSubmitReq req = new PrepareSortingSubmitReq();
                req.store_id = this.Warehouse?.id;
                req.delivery_date = this.Delivery_date.ToString("yyyy-MM-dd");
                // Serializes the queue into a JSON array of objects with commodity_id and num. num
                // carries each Amount string as typed.
                req.data = JsonConvertUtils.ObjToJson(NewGoodsList.Select(p => new { commodity_id = p.Detail.commodity_id, num = p.Amount }));
                RespBase resp;
                string Message;
                // Success needs both a true return and a null resp.message; a returned message
                // counts as failure and is shown.
                if (BusinessFactory.GetInstance().GetJsonDataService<PrepareSortingSubmitReq, RespBase>().GetJsonData(req, out resp, out Message, true, "application/x-www-form-urlencoded", 0) && resp.message == null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        this.NewGoodsList.Clear();
                    });
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(Message, "提示", ShowModes.OK);
                    });
                }
            };
            // Reloads the pre-pack list whether or not the submit succeeded.
            bw.RunWorkerCompleted += (s, e) =>
            {
                this.GetPrepareCommodityListAsync(null);
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Submits a package for SelectedPrepareCommodity, prints its label on success, and then
        /// calls finished.
        /// </summary>
        public void PackageAsync(Action finished)
        {
            this.ShowLoading = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                PrepareSortingPackageSubmitReq req = new PrepareSortingPackageSubmitReq();
                // A single package always sends a package count of "1", whatever Package_num
                // holds.
                req.package_num = IsMultiplePackage ? Package_num : "1";
                req.num = Num;
                req.id = SelectedPrepareCommodity.id;
                // The remark records the portion count and per-portion amount for multiple
                // packages, or a fixed single-package text.
                req.remark = IsMultiplePackage ? "批量打包总共" + Package_num + "份，每份" + Num : "单个打包";
                decimal p1 = 0;
                // Unparsable or empty counts become 0, making the printed total 0. For example, 3
                // portions of 2.5 give a total of 7.5.
                decimal.TryParse(req.package_num, out p1);
                decimal p2 = 0;
                decimal.TryParse(req.num, out p2);
                decimal sumQuantity = p1 * p2;
                PrepareSortingPackageSubmitResp resp;
                string Message;
                if (BusinessFactory.GetInstance().GetJsonDataService<PrepareSortingPackageSubmitReq, PrepareSortingPackageSubmitResp>().GetJsonData(req, out resp, out Message, true, "application/x-www-form-urlencoded", 0) && resp.message == null)
                {
                    // Prints the label on the worker thread using the returned log id, the portion
                    // count, the total quantity and the commodity id. A reload then starts once
                    // the worker completes, which turns ShowLoading on again.
                    PrintService.PrintPackage(resp.data.log_id, req.package_num, sumQuantity.ToString(), SelectedPrepareCommodity.commodity_id);
                    e.Result = true;
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(Message, "提示", ShowModes.OK);
                    });
                }
            };
            bw.RunWorkerCompleted += (s, e) =>
            {
                // Runs whether or not the submit succeeded.
                finished?.Invoke();
                this.ShowLoading = false;
                if (e.Error != null)
                {
                    MsgBoxService.ShowMsg(e.Error.Message, "提示", ShowModes.OK);
                }
                else if (true.Equals(e.Result))
                {
                    this.GetPrepareCommodityListAsync(null);
                }
            };
            bw.RunWorkerAsync();
        }
    }

    /// <summary>
    /// Pairs an autocomplete commodity with the amount entered for it. Amount is kept as a string
    /// and submitted as num without parsing.
    /// </summary>
    public class NewGoods
    {
        public AutoCompleteCommodity Detail { get; set; }
        public string Amount { get; set; }
    }
}
