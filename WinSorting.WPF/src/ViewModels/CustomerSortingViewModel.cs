/*
 * Loads the customers to sort for one delivery date. For a chosen customer it also loads that
 * customer's delivery baskets alongside the full basket list. The async wrappers run the blocking
 * request methods on a BackgroundWorker and toggle ShowLoading around them, while the request
 * methods send UI changes back through DispatcherUtils.Invoke. One lazily built request object
 * carries the date, storage area and sort order, and the basket lookup reuses its date, so both
 * views stay on the same day.
 */
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.BaseBusiness;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.Models;
using ZensaLix.Models.Interfaces.BusinessFramework;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace WinSorting.WPF.ViewModels
{
    public class CustomerSortingViewModel : ViewModelBase
    {
        bool _showLoading;
        /// <summary>
        /// 是否显示执行中
        /// </summary>
        public bool ShowLoading
        {
            get { return _showLoading; }
            set { _showLoading = value; RaisePropertyChanged("ShowLoading"); }
        }

        bool showCustomerDeliveryBasket;
        /// <summary>
        /// 显示配送车号
        /// </summary>
        public bool ShowCustomerDeliveryBasket
        {
            get { return showCustomerDeliveryBasket; }
            set { showCustomerDeliveryBasket = value; RaisePropertyChanged("ShowCustomerDeliveryBasket"); }
        }

        GetSortUserListReq _sortUserListReq;
        /// <summary>
        /// The request is built on first read with page "1" and pageSize "9999" so one call returns
        /// the whole list. It takes its date from LoginViewModel.staticInstance, which must already
        /// be set or the first read throws. sort_by is recomputed on every read from the sorting
        /// type selected in the global config, so a new selection applies to the next request; it
        /// becomes null when nothing is selected or the list is null.
        /// </summary>
        public GetSortUserListReq SortUserListReq
        {
            get
            {
                if (_sortUserListReq == null)
                {
                    _sortUserListReq = new GetSortUserListReq();
                    _sortUserListReq.page = "1";
                    _sortUserListReq.pageSize = "9999";
                    _sortUserListReq.delivery_date = LoginViewModel.staticInstance.delivery_date;
                    // Only the first storage area is taken, and only when the request is created,
                    // so later changes to the area list do not reach an existing request.
                    _sortUserListReq.StorageArea = GlobalContext.StorageAreaList.FirstOrDefault();
                }
                _sortUserListReq.sort_by = GlobalContext.GlobalConfig.SortingTypes?.FirstOrDefault(p => p.IsSelected)?.id;
                return _sortUserListReq;
            }
            set { _sortUserListReq = value; RaisePropertyChanged("SortUserListReq"); }
        }

        ObservableCollection<CustomerInfo> _customerList;
        public ObservableCollection<CustomerInfo> CustomerList
        {
            get
            {
                if (_customerList == null)
                {
                    _customerList = new ObservableCollection<CustomerInfo>();
                }
                return _customerList;
            }
            // The no-data flag is recalculated only here, so callers must assign a new collection
            // rather than add to or clear the current one. For example, assigning an empty
            // collection shows the no-data view, while CustomerList.Clear() leaves the view
            // unchanged.
            set
            {
                _customerList = value;
                if (_customerList == null || _customerList.Count < 1)
                {
                    NoDataVisibility = Visibility.Visible;
                }
                else
                {
                    NoDataVisibility = Visibility.Collapsed;
                }
                RaisePropertyChanged("CustomerList");
            }
        }

        Visibility _noDataVisibility = Visibility.Collapsed;

        public Visibility NoDataVisibility
        {
            get { return _noDataVisibility; }
            set { _noDataVisibility = value; RaisePropertyChanged("NoDataVisibility"); }
        }

        public CustomerSortingViewModel()
        {
            // All three conditions must hold; any other value of either config switch, or a
            // non-sorter install, hides the delivery basket display.
            if (GlobalContext.GlobalConfig.is_open_basket == "1" && CommonSettings.Instance.IsSorter && GlobalContext.GlobalConfig.adjust_basket_num_mode == "1")
            {
                ShowCustomerDeliveryBasket = true;
            }
            else
            {
                ShowCustomerDeliveryBasket = false;
            }

        }

        /// <summary>
        /// Blocks on the network call; GetCustomerListAsyn runs it from DoWork, and every change to
        /// bound properties goes through DispatcherUtils.Invoke. A failed call and a null data list
        /// both end in an empty collection, which turns on the no-data view, and a message box
        /// appears only when the service returned a message.
        /// </summary>
        public void GetCustomerList()
        {
            GetSortUserListResp resp;
            string msg;
            var _cusService = BusinessFactory.GetInstance().GetJsonDataService<GetSortUserListReq, GetSortUserListResp>();
            // The tag filters are copied from global state on every call, so each request uses the
            // settings current at that moment.
            SortUserListReq.order_commodity_tag = GlobalContext.order_commodity_tag;
            SortUserListReq.user_tag = GlobalContext.GlobalConfig.user_tag_ids;
            if (_cusService.GetJsonData(SortUserListReq, out resp, out msg) && resp.data != null)
            {
                DispatcherUtils.Invoke(() =>
                {
                    // Customers with non-empty tag text are flagged so their tag shows; the flag
                    // is never set back to false here.
                    resp.data.ToList().ForEach(p =>
                    {
                        if (!string.IsNullOrEmpty(p.user_tag_text))
                        {
                            p.show_user_tag_text = true;
                        }
                    });
                    CustomerList = resp.data;
                    // Unless the ShowCustomerUserCode app setting keeps its default value, every
                    // customer's code is blanked after the list is assigned, so the bound items
                    // are changed in place.
                    if (BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowCustomerUserCode", "是") != "是")
                    {
                        foreach (var customer in CustomerList)
                        {
                            customer.sort_user_code = "";
                        }
                    }
                });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    CustomerList = new ObservableCollection<CustomerInfo>();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.MsgBoxOK);
                    }
                });

            }
        }

        /// <summary>
        /// Uses the same delivery date as the customer list request. Returns null when the call
        /// fails or returns no data, after showing any service message on the UI thread, so callers
        /// must handle null.
        /// </summary>
        public List<GetCustomerDeliveryBasketData> GetCustomerDeliveryBasketList(string userid)
        {
            string msg;
            var req = new GetCustomerDeliveryBasketsReq();
            req.user_id = userid;
            req.delivery_date = SortUserListReq.delivery_date;
            var _cusService = BusinessFactory.GetInstance().GetJsonDataService<GetCustomerDeliveryBasketsReq, GetCustomerDeliveryBasketsResp>();
            GetCustomerDeliveryBasketsResp response;
            if (_cusService.GetJsonData(req, out response, out msg) && response.data != null)
            {
                return response.data;
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.MsgBoxOK);
                    }
                });
                return null;
            }
        }

        /// <summary>
        /// This method sets no fields on the request. On failure it behaves like the customer
        /// basket lookup: it shows a message if there is one and returns null.
        /// </summary>
        public List<GetDeliveryBasketData> GetDeliveryBasketList()
        {
            string msg;
            var req = new GetDeliveryBasketsReq();
            var _cusService = BusinessFactory.GetInstance().GetJsonDataService<GetDeliveryBasketsReq, GetDeliveryBasketsResp>();
            GetDeliveryBasketsResp response;
            if (_cusService.GetJsonData(req, out response, out msg) && response.data != null)
            {
                return response.data;
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        CommonService.MsgBoxService.ShowMsg(msg, "提示", ShowModes.MsgBoxOK);
                    }
                });
                return null;
            }
        }

        /// <summary>
        /// ShowLoading is set before the worker starts and cleared in RunWorkerCompleted, which
        /// BackgroundWorker raises on the UI thread when started from it. The callback runs after
        /// the loading state is cleared.
        /// </summary>
        public void GetCustomerListAsyn(Action CompletedCallback = null)
        {
            ShowLoading = true;
            var instance = new BackgroundWorker();
            //工作
            instance.DoWork += (object s, DoWorkEventArgs e) =>
            {
                GetCustomerList();
            };
            //完成事件
            instance.RunWorkerCompleted += (object s, RunWorkerCompletedEventArgs e) =>
            {
                ShowLoading = false;
                CompletedCallback?.Invoke();
            };
            instance.RunWorkerAsync();
        }

        public void GetCustomerDeliveryBasketsAsyn(string userId, Action<List<GetCustomerDeliveryBasketData>, List<GetDeliveryBasketData>> CompletedCallback = null)
        {
            ShowLoading = true;
            var instance = new BackgroundWorker();
            //工作
            instance.DoWork += (object s, DoWorkEventArgs e) =>
            {
                // The two requests run one after the other on the worker thread. Either list may
                // be null if its request failed, and both are passed to the callback as they are.
                var data = GetCustomerDeliveryBasketList(userId);
                var basketData = GetDeliveryBasketList();
                e.Result = Tuple.Create(data, basketData);
            };
            //完成事件
            instance.RunWorkerCompleted += (object s, RunWorkerCompletedEventArgs e) =>
            {
                ShowLoading = false;
                var tuble = e.Result as Tuple<List<GetCustomerDeliveryBasketData>, List<GetDeliveryBasketData>>;
                CompletedCallback?.Invoke(tuble.Item1, tuble.Item2);
            };
            instance.RunWorkerAsync();
        }
    }
}
