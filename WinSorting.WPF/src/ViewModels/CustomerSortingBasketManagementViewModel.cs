/*
 * Loads and edits one customer's delivery baskets for one delivery date through backend JSON
 * requests. Each public operation sets ShowLoading, runs the blocking GetJsonData call on a
 * BackgroundWorker, hands updates of the bound properties to DispatcherUtils.Invoke, and clears
 * ShowLoading in RunWorkerCompleted. GetCommodityList fills the bound and unbound lists, and
 * GetCommodityDetail fills one basket's page in Detail. The delete, exchange and remove operations
 * post form-encoded requests and, on success, reload those lists before calling their completion
 * callback. A failed request shows the returned message, if any, in an error box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.UIResources.Enums;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.Utils;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.BusinessFramework;
using System.Collections.ObjectModel;
namespace WinSorting.WPF.ViewModels
{
    public class CustomerSortingBasketManagementViewModel : ViewModelBase
    {
        private bool _showLoading;
        private string _userID;
        private int currentPage = 1;
        private bool hasPrePage;
        private bool hasNextPage;
        private string _deliveryDate;
        private ObservableCollection<BasketCommodity> unbinding;
        private ObservableCollection<UserBasket> binding;
        /// <summary>
        /// Replaced by GetCommodityDetail; DeleteBasket and RemoveUserBasket take the basket id
        /// from it.
        /// </summary>
        private UserBasketOrderCommodityDetail detail;
        private List<BasketEntity> basketList;
        private BasketCommodity selectedCommodity;


        /// <summary>
        /// The commodity list starts loading before the constructor returns, so UserID and
        /// DeliveryDate are set first.
        /// </summary>
        public CustomerSortingBasketManagementViewModel(string userID, string delivery_date)
        {
            Unbinding = new ObservableCollection<BasketCommodity>();
            Binding = new ObservableCollection<UserBasket>();
            UserID = userID;
            DeliveryDate = delivery_date;
            GetCommodityListAsyn();
        }

        /// <summary>
        /// Set true before each worker starts and false in its RunWorkerCompleted. Overlapping
        /// operations share this one flag, so the first to finish clears it.
        /// </summary>
        public bool ShowLoading
        {
            get { return _showLoading; }
            set
            {
                _showLoading = value;
                RaisePropertyChanged("ShowLoading");
            }
        }

        public string UserID
        {
            get { return _userID; }
            set
            {
                _userID = value;
                RaisePropertyChanged("UserID");
            }
        }

        /// <summary>
        /// Values below 1 become 1. Only HasPrePage raises a change notification here.
        /// GetCommodityDetail reads this value, not its page argument, to set HasNextPage.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                if (value < 1)
                {
                    currentPage = 1;
                }
                else
                    currentPage = value;

                HasPrePage = currentPage > 1;
            }
        }

        public bool HasPrePage { get => hasPrePage; set
            {
                hasPrePage = value;
                RaisePropertyChanged("HasPrePage");
            }
        }
        public bool HasNextPage
        {
            get => hasNextPage; set
            {
                hasNextPage = value;
                RaisePropertyChanged("HasNextPage");
            }
        }
        public string DeliveryDate
        {
            get { return _deliveryDate; }
            set
            {
                _deliveryDate = value;
                RaisePropertyChanged("DeliveryDate");
            }
        }

        public ObservableCollection<BasketCommodity> Unbinding
        {
            get => unbinding; set
            {
                unbinding = value;
                RaisePropertyChanged("Unbinding");
            }
        }
        public ObservableCollection<UserBasket> Binding
        {
            get => binding; set
            {
                binding = value;
                RaisePropertyChanged("Binding");
            }
        }
        public UserBasketOrderCommodityDetail Detail
        {
            get => detail; set
            {
                detail = value;
                RaisePropertyChanged("Detail");
            }
        }

        public List<BasketEntity> BasketList
        {
            get => basketList; set
            {
                basketList = value;
                RaisePropertyChanged("BasketList");
            }
        }

        /// <summary>
        /// The commodity that ExchangeUserBasket sends; it must be set before that call.
        /// </summary>
        public BasketCommodity SelectedCommodity { get => selectedCommodity; set
            {
                selectedCommodity = value;
                RaisePropertyChanged("SelectedCommodity");
            }
        }

        /// <summary>
        /// 获取商品列表
        /// </summary>
        public void GetCommodityList()
        {
            // Both lists are cleared before the request, so a failure leaves them empty rather
            // than stale.
            DispatcherUtils.Invoke(() =>
            {
                Unbinding.Clear();
                Binding.Clear();
            });

            GetUserBasketOrderCommodityReq req = new GetUserBasketOrderCommodityReq();
            req.user_id = this.UserID;
            req.delivery_date = DeliveryDate;
            GetUserBasketOrderCommodityResp resp;
            string msg;

            if (BusinessFactory.GetInstance().GetJsonDataService<GetUserBasketOrderCommodityReq, GetUserBasketOrderCommodityResp>().GetJsonData(req,
                out resp, out msg) && null != resp)
            {
                // The null checks run inside the delegate, so a response without data leaves both
                // lists empty.
                DispatcherUtils.Invoke(()=> {
                    if (null == resp || null == resp.data)
                    {
                        return;
                    }
                   
                    // The response's collections replace the instances created in the constructor,
                    // so views learn of them through the property notifications rather than
                    // through collection changes.
                    Binding = resp.data.binding;
                    Unbinding = resp.data.unbinding;
                });

            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    if (!string.IsNullOrEmpty(msg))
                        MsgBoxService.ShowMsg(msg, "提示", ShowModes.Error);
                });

            }
        }
        /// <summary>
        /// 获取商品列表 异步
        /// </summary>
        public void GetCommodityListAsyn()
        {
            // RunWorkerCompleted is raised through the SynchronizationContext that is current when
            // RunWorkerAsync is called. An exception in GetCommodityList ends the work without a
            // message, and ShowLoading is still cleared.
            ShowLoading = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                GetCommodityList();
            };

            bw.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// page is sent as given. Set CurrentPage to the same value first, because HasNextPage is
        /// computed from CurrentPage.
        /// </summary>
        public void GetCommodityDetailAsyn(string user_basket_id, int page, Action completed = null)
        {
            ShowLoading = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                GetCommodityDetail(user_basket_id,page);

            };

            bw.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
                // Unlike the other operations, completed runs after the request whether it
                // succeeded or failed.
                completed?.Invoke();

            };

            bw.RunWorkerAsync();
        }
        /// <summary>
        /// 获取商品详细
        /// </summary>
        public void GetCommodityDetail(string user_basket_id, int page)
        {
            // Detail is cleared first, so a failed load leaves no earlier basket's page on screen.
            DispatcherUtils.Invoke(() =>
            {
                Detail = null;
            });

            GetUserBasketOrderCommodityDetailReq req = new GetUserBasketOrderCommodityDetailReq();
            req.user_basket_id= user_basket_id;
            req.page= page;
            GetUserBasketOrderCommodityDetailResp resp;
            string msg;

            if (BusinessFactory.GetInstance().GetJsonDataService<GetUserBasketOrderCommodityDetailReq, GetUserBasketOrderCommodityDetailResp>().GetJsonData(req,
                out resp, out msg) && null != resp)
            {
                DispatcherUtils.Invoke(() => {
                    if (null == resp || null == resp.data)
                    {
                        return;
                    }

                    Detail = resp.data;
                    // The requested basket id is stamped onto Detail, so later delete and remove
                    // calls know which basket it shows.
                    Detail.user_basket_id = user_basket_id;
                    // Example: total_page 3 with CurrentPage 2 gives true; with CurrentPage 3 it
                    // gives false.
                    HasNextPage = Detail.pageParams.total_page > CurrentPage; 
                });

            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    if (!string.IsNullOrEmpty(msg))
                        MsgBoxService.ShowMsg(msg, "提示", ShowModes.Error);
                });

            }
        }

        internal void DeleteBasket(Action completed)
        {
            // Without a loaded Detail there is no basket id, so the method returns before
            // ShowLoading is set.
            if (Detail == null)
                return;
            ShowLoading = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                DeleteUserBasketReq req = new DeleteUserBasketReq();
                req.user_basket_id = Detail.user_basket_id;
                RespBase resp;
                string msg;
                // The delete is posted form-encoded, with the basket id read from Detail on the
                // worker thread.
                if (BusinessFactory.GetInstance().GetJsonDataService<DeleteUserBasketReq, RespBase>().GetJsonData(req,
                    out resp, out msg, true, "application/x-www-form-urlencoded", 0) && null != resp)
                {
                    // GetCommodityList, with its blocking request, runs directly on the worker
                    // rather than inside the delegate passed to DispatcherUtils.Invoke.
                    // completed follows only after a successful delete.
                    GetCommodityList();
                    DispatcherUtils.Invoke(() => {
                        if (null == resp)
                        {
                            return;
                        }
                        completed?.Invoke();
                    });

                }
                else
                {
                    // On failure completed is not called, and the message box appears only if the
                    // backend returned a message.
                    DispatcherUtils.Invoke(() =>
                    {
                        if (!string.IsNullOrEmpty(msg))
                            MsgBoxService.ShowMsg(msg, "提示", ShowModes.Error);
                    });

                }
            };

            // This handler runs after success, failure or an exception in DoWork, so the loading
            // flag is cleared in each case.
            bw.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;

            };

            bw.RunWorkerAsync();
        }

        

        /// <summary>
        /// Fetches the baskets of UserID for DeliveryDate into BasketList.
        /// </summary>
        public void GetBasketListAsyn(Action completed)
        {
            ShowLoading = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                DispatcherUtils.Invoke(() =>
                {
                    // BasketList is null until the first load, hence the conditional clear.
                    BasketList?.Clear();
                });

                GetUserBasketReq req = new GetUserBasketReq();
                req.user_id = UserID;
                req.delivery_date = DeliveryDate;
                GetUserBasketResp resp;
                string msg;

                if (BusinessFactory.GetInstance().GetJsonDataService<GetUserBasketReq, GetUserBasketResp>().GetJsonData(req,
                    out resp, out msg) && null != resp)
                {
                    DispatcherUtils.Invoke(() => {
                        if (null == resp || resp.data == null)
                        {
                            return;
                        }
                        // completed runs only when data came back. A response without data leaves
                        // the list cleared and skips the callback.
                        BasketList = resp.data;
                        completed?.Invoke();
                    });

                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        if (!string.IsNullOrEmpty(msg))
                            MsgBoxService.ShowMsg(msg, "提示", ShowModes.Error);
                    });

                }
            };

            bw.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;

            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// 绑定/替换商品到篮子
        /// </summary>
        /// <param name="desBasketId"></param>
        /// <param name="sourceBasketId"></param>
        internal void ExchangeUserBasket(string desBasketId,  Action completed, string sourceBasketId = null)
        {
            // The request carries desBasketId as the target basket, SelectedCommodity's
            // order_commodity_id, and sourceBasketId as source_user_basket_id. Nothing is sent
            // without a selected commodity, and SelectedCommodity is read on the worker thread.
            if (SelectedCommodity == null)
                return;
            ShowLoading = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                ExchangeUserBasketReq req = new ExchangeUserBasketReq();
                req.user_basket_id= desBasketId;
                req.order_commodity_id=SelectedCommodity.order_commodity_id;
                req.source_user_basket_id = sourceBasketId;
                RespBase resp;
                string msg;
                if (BusinessFactory.GetInstance().GetJsonDataService<ExchangeUserBasketReq, RespBase>().GetJsonData(req,
                    out resp, out msg, true, "application/x-www-form-urlencoded", 0) && null != resp)
                {
                    GetCommodityList();
                    // When a source basket is given, its detail is reloaded at page 1, so
                    // Detail then shows the source basket whatever page was shown before.
                    if (sourceBasketId != null)
                    {
                        CurrentPage = 1;
                        GetCommodityDetail(sourceBasketId, 1);
                    }
                    DispatcherUtils.Invoke(() => {
                        if (null == resp)
                        {
                            return;
                        }

                        completed?.Invoke();
                    
                    });

                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        if (!string.IsNullOrEmpty(msg))
                            MsgBoxService.ShowMsg(msg, "提示", ShowModes.Error);
                    });

                }
            };

            bw.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;

            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Removes the order line commodityId from the basket shown in Detail, and returns at once
        /// when Detail is null.
        /// </summary>
        internal void RemoveUserBasket(string commodityId, Action completed)
        {
            if (Detail == null) return;
            ShowLoading = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                RemoveUserBasketReq req = new RemoveUserBasketReq();
                // The source is whichever basket Detail currently shows.
                req.source_user_basket_id = Detail.user_basket_id;
                req.order_commodity_id = commodityId;
                RespBase resp;
                string msg;
                if (BusinessFactory.GetInstance().GetJsonDataService<RemoveUserBasketReq, RespBase>().GetJsonData(req,
                    out resp, out msg, true, "application/x-www-form-urlencoded", 0) && null != resp)
                {
                    GetCommodityList();
                    // Detail still holds the same basket here, since GetCommodityList does not
                    // touch it; the reload returns to page 1.
                    CurrentPage = 1;
                    GetCommodityDetail(Detail.user_basket_id, 1);
                    DispatcherUtils.Invoke(() => {
                        if (null == resp)
                        {
                            return;
                        }
                        completed?.Invoke();
                    });

                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        if (!string.IsNullOrEmpty(msg))
                            MsgBoxService.ShowMsg(msg, "提示", ShowModes.Error);
                    });

                }
            };

            bw.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;

            };

            bw.RunWorkerAsync();
        }
    }
}
