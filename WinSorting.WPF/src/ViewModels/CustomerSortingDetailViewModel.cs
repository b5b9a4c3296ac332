/*
 * Loads one customer's order items for sorting, records weighed amounts against them and prints
 * their labels, using the delivery filters in GetSortUserListReq for every request. Each blocking
 * request runs either on a BackgroundWorker started by an *Asyn method, which raises ShowLoading
 * until it finishes, or inside another worker's code, and screen-bound collections are replaced
 * through DispatcherUtils.Invoke. Weighing flows from SaveCurrentCommodityWeight through
 * SaveCommodityWeight to SortingSubmit, and on success to printing and a completion report. Bulk
 * sorting flows from CheckOneKeySortAsyn through CheckOneKeySort to OneKeySort, which reloads the
 * list and prints every returned item. UserID, SortBy, CommodityName and CurrentBasket are shared
 * state read by these requests.
 */
using ZensaLix.AiMVVM.Command;
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.BaseBusiness;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.Models;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.JsonModels;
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


namespace WinSorting.WPF.ViewModels
{
    /// <summary>
    /// ParentModel must be set before GetCustomerList runs, because the customer request is taken
    /// from ParentModel.SortUserListReq and not from this model's own filter.
    /// </summary>
    public class CustomerSortingDetailViewModel : ViewModelBase, ISorttingOperate
    {
        private bool disablePrinterTicket;

        /// <summary>
        /// Every assignment, including one from a binding, is written to local config straight
        /// away. CheckOneKeySort reads the global PrinterSeting.DisablePrinterTicket rather than
        /// this property.
        /// </summary>
        public bool DisablePrinterTicket
        {
            get => disablePrinterTicket;
            set
            {
                disablePrinterTicket = value;
                RaisePropertyChanged(nameof(DisablePrinterTicket));

                LocalConfigService.SaveDisablePrinterTicket(value);
            }
        }

		private string user_name;

		public string UserName
		{
			get => user_name;
			set
			{
				user_name = value;
				RaisePropertyChanged(nameof(UserName));
			}
		}

		/// <summary>
		/// Gives 120 when customer switching is enabled and 0 otherwise, which collapses the
		/// customer column.
		/// </summary>
		public double CustomerListWidth => ContextService.GlobalContext.EnableSwitchCustomer ? 120 : 0;

		/// <summary>
		/// 重量标题
		/// </summary>
		private string _comWeightTitle;
		public string ComWeightTitle
		{
			get => _comWeightTitle;
			set
			{
				_comWeightTitle = value;
				RaisePropertyChanged(nameof(ComWeightTitle));
			}
		}

		/// <summary>
		/// 秤显示
		/// </summary>
		private string _comWeight;
		public string ComWeight
		{
			get => _comWeight;
			set
			{
				_comWeight = value;
				RaisePropertyChanged(nameof(ComWeight));
			}
		}

		private bool _showLoading;
		/// <summary>
		/// 是否显示加载
		/// </summary>
		public bool ShowLoading
		{
			get => _showLoading;
			set
			{
				_showLoading = value;
				RaisePropertyChanged(nameof(ShowLoading));
			}
		}

		private string _userID;
		public string UserID
		{
			get => _userID;
			set
			{
				_userID = value;
				RaisePropertyChanged(nameof(UserID));
			}
		}

		private ObservableCollection<CustomerInfo> _customerList;
		/// <summary>
		/// 用户列表
		/// </summary>
		public ObservableCollection<CustomerInfo> CustomerList
		{
			get
			{
				// Created on first read, so bindings and callers never see a null list.
				if (_customerList == null) _customerList = new ObservableCollection<CustomerInfo>();
				return _customerList;
			}
			set
			{
				_customerList = value;
				RaisePropertyChanged(nameof(CustomerList));
			}
		}

		private GetSortUserListReq _getSortUserListReq;
		/// <summary>
		/// 用户列表请求参数
		/// </summary>
		public GetSortUserListReq GetSortUserListReq
		{
			get => _getSortUserListReq;
			set
			{
				_getSortUserListReq = value;
				RaisePropertyChanged(nameof(GetSortUserListReq));
			}
		}

		/// <summary>
		/// 配送时间
		/// </summary>
		private string _deliveryDate;
		public string DeliveryDate
		{
			get => _deliveryDate;
			set
			{
				_deliveryDate = value;
				RaisePropertyChanged(nameof(DeliveryDate));
			}
		}

		private ObservableCollection<CommodityDetail> _commodityList;
		/// <summary>
		/// 商品列表
		/// </summary>
		public ObservableCollection<CommodityDetail> CommodityList
		{
			get
			{
				if (_commodityList == null) _commodityList = new ObservableCollection<CommodityDetail>();
				return _commodityList;
			}
			set
			{
				_commodityList = value;

				// Display flags are set before the change notification, so the view gets the new
				// list with its flags already in place.
				SetCommodityRemarkAndTag(_commodityList);

				RaisePropertyChanged(nameof(CommodityList));
			}
		}

        private List<BasketEntity> basketList;

        public CustomerSortingViewModel ParentModel { get; set; }

        private BasketEntity currentBasket;

        public BasketEntity CurrentBasket
        {
            get => currentBasket;
            set
            {
                currentBasket = value;
                RaisePropertyChanged(nameof(CurrentBasket));
                RaisePropertyChanged(nameof(BtnBasketText));
            }
        }

        /// <summary>
        /// Derived from CurrentBasket; the CurrentBasket setter raises this name too so the button
        /// text follows the chosen basket.
        /// </summary>
        public string BtnBasketText => CurrentBasket == null ? "分拣装框" : $"框号：{CurrentBasket.basket_num}";

        public List<BasketEntity> BasketList { get => basketList; set { basketList = value; RaisePropertyChanged(nameof(BasketList)); } }

		private string _commodityName = "";
		/// <summary>
		/// 商品名称
		/// </summary>
		public string CommodityName
		{
			get => _commodityName;
			set
			{
				_commodityName = value;
				RaisePropertyChanged(nameof(CommodityName));

				// Every assignment of the search text, even an unchanged one, starts its own
				// background reload with the new cnc_search value.
				GetCommodityListAsyn();
			}
		}

        /// <summary>
        /// getSortUserListReq must not be null, since every request built here dereferences it.
        /// UserID and SortBy are set before the first load starts because the load reads both.
        /// </summary>
        public CustomerSortingDetailViewModel(string userID, GetSortUserListReq getSortUserListReq)
        {
            UserID = userID;

            // When this config value is "commodity_category", category names are kept on the
            // loaded items; any other value clears them.
            SortBy = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowOrderColumnCustomer");
            GetSortUserListReq = getSortUserListReq;
            GetCommodityListAsyn();
        }

        /// <summary>
        /// Gives 150 when images are enabled and 0 otherwise, which hides the image column.
        /// </summary>
        public int ImageWidth => ContextService.GlobalContext.ShowImage ? 150 : 0;

        public string SortBy { get; internal set; }

		/// <summary>
		/// Blocking call meant for a worker thread. It sends the customer, the sort order, the
		/// shared delivery filters and the search text, then replaces CommodityList on the UI
		/// thread.
		/// </summary>
		public void GetCommodityList()
		{
			var reqCount = new GetSortUserDetailReq
			{
				user_id = UserID,

				sort_by = SortBy,

				delivery_date = GetSortUserListReq.delivery_date,
				delivery_time = GetSortUserListReq.delivery_time,
				store_id = GetSortUserListReq.store_id,
				rece_style_id = GetSortUserListReq.rece_style_id,
				is_use_purchase_stock = GetSortUserListReq.is_use_purchase_stock,
				standard_status = GetSortUserListReq.standard_status,
				sort_status = GetSortUserListReq.sort_status,
				line_id = GetSortUserListReq.line_id,
				provider_id = GetSortUserListReq.provider_id,
				order_commodity_tag = ContextService.GlobalContext.order_commodity_tag,

				cnc_search = CommodityName
			};

			bool success = BusinessFactory.GetInstance().GetJsonDataService<GetSortUserDetailReq, GetSortUserDetailResp>()
				.GetJsonData(reqCount, out GetSortUserDetailResp userResp, out string resMessage);

			if (success && userResp != null)
			{
				 DispatcherUtils.Invoke(() => 
				 {
					if (userResp == null || userResp.data == null || userResp.data.detail == null)
					{
						DispatcherUtils.Invoke(() =>
						{
							CommodityList.Clear();
						});

						return;
					}

					// category_name is only kept when the list is sorted by category.
					if (SortBy != "commodity_category")
						userResp.data.detail.ToList().ForEach(p => p.category_name = null);

					// Goes through the property setter, so SetCommodityRemarkAndTag runs and the
					// view is notified.
					CommodityList = userResp.data.detail;

					// Without user_info the method returns here, so the user names, the
					// single-selection callbacks, UserName and the CommodityListLoadedArgs report
					// are all skipped.
					if (userResp.data.user_info == null)
						return;
					foreach (CommodityDetail item in CommodityList)
						item.user_name = userResp.data.user_info.user_name;

					// Selecting one item clears IsSelected on all the others. This keeps selection
					// single, which the FirstOrDefault lookups in SaveCurrentCommodityWeight and
					// GetNextUnSortingCommodity depend on.
					foreach (var item in CommodityList)
						item.IsSelectedChanged = new Action<bool>(p =>
						{
							if (p)
								foreach (var x in CommodityList.Where(k => k != item))
									x.IsSelected = false;
						});

					UserName = "| " + userResp.data.user_info.user_name;

					ReportManager.Instance.Send(new CommodityListLoadedArgs());
				});
			}
			else
			{
				// On failure the list is emptied and a message box is shown only when the service
				// returned some text.
				DispatcherUtils.Invoke(() =>
				{
					CommodityList.Clear();
				});

				DispatcherUtils.Invoke(() =>
				{
					//显示错误消息
					if (!string.IsNullOrEmpty(resMessage))
						CommonService.MsgBoxService.ShowMsg(resMessage, "提示", ShowModes.Error);
				});
			}

		}

		/// <summary>
		/// ShowLoading is set on the calling thread and cleared in RunWorkerCompleted once the load
		/// finishes.
		/// </summary>
		public void GetCommodityListAsyn()
		{
			ShowLoading = true;

			//防止报错窗口卡死
			BackgroundWorker backGroundWorker = new BackgroundWorker();

			backGroundWorker.DoWork += (s, e) =>
			{
				GetCommodityList();
			};

			backGroundWorker.RunWorkerCompleted += (s, e) =>
			{
				ShowLoading = false;
			};

			backGroundWorker.RunWorkerAsync();
		}


		/// <summary>
		/// Customers and items load in one worker, in that order; when the customer list comes back
		/// empty, the item request is skipped.
		/// </summary>
		public void GetCustomerListAsyn()
		{
			ShowLoading = true;

			//防止报错窗口卡死
			BackgroundWorker backGroundWorker = new BackgroundWorker();

			backGroundWorker.DoWork += (s, e) =>
			{
				GetCustomerList();

				if (CustomerList.Count == 0)
					return;

				GetCommodityList();
			};

			backGroundWorker.RunWorkerCompleted += (s, e) =>
			{
				ShowLoading = false;
			};

			backGroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Replaces CustomerList and marks the entry whose user_id equals UserID as selected.
		/// </summary>
		public void GetCustomerList()
		{
			bool success = BusinessFactory.GetInstance().GetJsonDataService<GetSortUserListReq, GetSortUserListResp>()
				.GetJsonData(ParentModel.SortUserListReq, out GetSortUserListResp userResp, out string resMessage);

			if (success && userResp.data != null)
			{
				 DispatcherUtils.Invoke(() => 
				 {
					// Only ever sets the tag flag to true, for customers whose tag text is
					// non-empty.
					userResp.data.ToList().ForEach(p => // 设置客户标签显示
					{
					    if (!string.IsNullOrEmpty(p.user_tag_text))
					        p.show_user_tag_text = true;
					});
					 CustomerList = userResp.data;

					var user = CustomerList.FirstOrDefault(p => p.user_id == UserID);
					// If UserID is not in the list, this return also skips the user-code hiding
					// below.
					if (user == null)
						return;
					user.IsSelected = true;

					// The default is "是", so user codes are blanked only when the config holds
					// some other value.
					if (BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowCustomerUserCode", "是") != "是")
					{
						foreach (var item in CustomerList)
							item.sort_user_code = "";
					}
				});
			}
			else
			{
				DispatcherUtils.Invoke(() =>
				{

					CustomerList = new ObservableCollection<CustomerInfo>();

					//显示错误消息
					if (!string.IsNullOrEmpty(resMessage))
						CommonService.MsgBoxService.ShowMsg(resMessage, "提示", ShowModes.Error);
				});
			}
		}

		public void SortingSubmitCompleted(string commodityID)
		{

		}

		public void CalcSumData()
		{

		}

		// 保存当前选中商品称重
		public bool SaveCurrentCommodityWeight(string weight)
		{
			// Returns false with no message when no item is selected or the selected item is
			// already finished.
			var commodity = CommodityList.FirstOrDefault(t => t.IsSelected && t.SortingStatus == SortStatus.Unsort);

			if (commodity == null)
				return false;

			return SaveCommodityWeight(commodity, weight);
		}


		/// <summary>
		/// Takes the raw scale text and turns it into a net weight. It submits that weight and on
		/// success updates the item, prints its label and reports completion; it returns false at
		/// any rejected step.
		/// </summary>
		public bool SaveCommodityWeight(CommodityDetail commodity, string weight)
		{
			if (commodity.is_kg_print == "1" && commodity.unit == "斤")
				weight = Utils.Utils.ReplaceLastNumWithEven(weight);

			if (!double.TryParse(weight, out double curWeight))
			{
				CommonService.MsgBoxService.ShowMsg("称重数值不正确，当前值:"+weight, "提示", ShowModes.Error);
				return false;
			}

			// The tare comes from the global scale basket setting, not from CurrentBasket. It is
			// deducted when the first global basket with Count > 0 has a non-zero id. For example,
			// a reading of 5.30 with a basket weight of 0.30 gives 5.00, while 0.20 with 0.30
			// gives -0.10 and is rejected.
			var recommendBasket = ContextService.GlobalContext.BasketList.FirstOrDefault(t => t.Count > 0);
			// 有选中的筐时扣除筐重
			if (recommendBasket != null && recommendBasket.id != 0)
			{
				curWeight -= AppConfigService.ParseBasketWeight(ContextService.GlobalContext.BasketTupleList);
				if (curWeight < 0)
				{
					CommonService.MsgBoxService.ShowMsg("称重数值不正确，扣除筐重后，重量为 " + curWeight + ",请确认称重筐是否选择正确。", "提示", ShowModes.Error);
					return false;
				}
			}

			// An exactly zero weight needs confirmation; Cancel aborts, and any other answer goes
			// on to submit.
			if (curWeight == 0)
			{
				var result2 = CommonService.MsgBoxService.ShowMsg("当前分拣重量为0，是否确定分拣？", MsgButton.OkCancel, "提示", ShowModes.Error);
				if (result2 == MsgResult.Cancel)
				{
					return false;
				}
			}

			// The unrounded value is submitted, while the local copy is formatted to two decimals.
			// For example, 4.996 is sent as the full number but shown as "5.00".
			if (SortingSubmit(commodity.order_commodity_id, curWeight.ToString()))
			{
				commodity.actual_amount = curWeight.ToString("F2");
				// Stores the numeric form of GeneralYesNo.Yes, the same form
				// GetNextUnSortingCommodity compares against No.
				commodity.sort_status = GeneralYesNo.Yes.ToString("d");
				commodity.isCanReset = true;
				// BasketNum stays null when no storage basket is chosen.
				commodity.BasketNum = CurrentBasket?.basket_num;

				CalcSumData();

				//如果设置为打印一直接打印
				CommonService.PrintService.Print(commodity.order_commodity_id);

				// Tells listeners that a scale weighing finished in customer mode, carrying the
				// two-decimal weight and the item id.
				ReportManager.Instance.Send(new CommoditySortingCompletedArgs(CommoditySortingCompletedArgs.SortingSource.List, CommoditySortingCompletedArgs.SortingMode.Customer)
				{
					Weight = curWeight.ToString("F2"),
					order_commodity_id = commodity.order_commodity_id,
				});

				return true;
			}

			return false;
		}

		/// <summary>
		/// Blocking submit of one item's weight. The chosen storage basket's id is attached only
		/// when CurrentBasket is set. On failure the service message is shown on the UI thread and
		/// false is returned.
		/// </summary>
		public bool SortingSubmit(string commodity_id, string weight)
		{
			var req = new SortSubmitReq()
			{
				order_commodity_id = commodity_id,
				amount = weight
			};

			// 是否勾选了储料筐
			if (CurrentBasket != null)
				req.user_basket_id = CurrentBasket.id;

			bool success = BusinessFactory.GetInstance().GetJsonDataService<SortSubmitReq, SortSubmitResp>()
					.GetJsonData(req, out SortSubmitResp data, out string resMessage);

			if (success)
			{
				return true;
			}
			else
			{
				DispatcherUtils.Invoke(() =>
				{
					CommonService.MsgBoxService.ShowMsg(resMessage, "提示", ShowModes.Error);
				});

				return false;
			}
		}

		/// <summary>
		/// Starts at the selected unfinished item and scans forward for the next one whose
		/// sort_status is the numeric form of No. It does not wrap around, so it gives null at the
		/// end of the list or when nothing suitable is selected.
		/// </summary>
		public CommodityDetail GetNextUnSortingCommodity()
		{
			CommodityDetail commodity = CommodityList.FirstOrDefault(t => t.IsSelected && t.SortingStatus == SortStatus.Unsort);

			if (commodity == null)
				return null;

			var result = CommodityList.IndexOf(commodity);

			for (var i = result + 1; i < CommodityList.Count; i++)
			{
				if (CommodityList[i].sort_status == GeneralYesNo.No.ToString("d"))
					return CommodityList[i];
			}

			return null;
		}

		/// <summary>
		/// Each config value is read once per call, with the default shown when unset. An item's
		/// Show flag is true only when its column is enabled and the item has a non-empty value.
		/// The inner remark flag depends on global config instead of item content.
		/// </summary>
		internal void SetCommodityRemarkAndTag(ObservableCollection<CommodityDetail> commodityList)
		{
			if (commodityList != null)
			{
				var columnRemarkChoosed = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnRemark", "是") == "是";
				var columnInnerRemark = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnInnerRemark", "是") == "是";
				var columnOrderRemarkChoosed = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnOrderRemark", "否") == "是";
				var columnTagChoosed = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnTag", "是") == "是";
				var columnAreaLocationChoosed = (ContextService.GlobalContext.GlobalConfig.is_open_store_area_location == "1") && (BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnShelfCode", "是") == "是");
				var columnCommidityDescChoosed = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowColumnCommidityDesc", "否") == "是";
				var columnLastSortUserChoosed = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowLastSortingUser", "否") == "是";
				var columnCustomFieldsChoosed = BusinessFactory.GetInstance().GetAppConfigService().GetConfigValue("ShowCustomFields", "否") == "是";

				foreach (var item in commodityList)
				{
					item.ShowRemark = columnRemarkChoosed && !string.IsNullOrEmpty(item.Remark);
					item.ShowOrderTag = columnTagChoosed && !string.IsNullOrEmpty(item.order_tags);
					item.ShowInnerRemark = columnInnerRemark && ContextService.GlobalContext.GlobalConfig.open_order_commodity_inner_remark == "1";
					item.ShowOrderRemark = columnOrderRemarkChoosed && !string.IsNullOrEmpty(item.order_remark);
					item.ShowShelfCode = columnAreaLocationChoosed && !string.IsNullOrEmpty(item.shelf_code);
					item.ShowColumnCommidityDesc = columnCommidityDescChoosed && !string.IsNullOrEmpty(item.commodity_summary);
					item.ShowLastSortingUser = columnLastSortUserChoosed && !string.IsNullOrEmpty(item.last_sorter_name);
					item.ShowOpByManual = ContextService.GlobalContext.GlobalConfig.OpenExternalSortSystem && item.OpByManual;
					item.ShowCustomFields = columnCustomFieldsChoosed && !string.IsNullOrEmpty(item.customfields);
				}

				// Seven column flags count toward row height; custom fields are not among them. Up
				// to three chosen columns give 186, and each extra one adds 45. For example, five
				// chosen give 186 + 2 × 45 = 276.
				var headerBools = new bool[] { columnInnerRemark, columnRemarkChoosed, columnTagChoosed, columnAreaLocationChoosed, columnOrderRemarkChoosed, columnCommidityDescChoosed, columnLastSortUserChoosed };

				var tableHeaderChoosedCount = headerBools.Count(p => p == true);
				commodityList.ToList().ForEach(p => p.ListBoxItemHeight = tableHeaderChoosedCount > 3 ? 186 + (tableHeaderChoosedCount - 3) * 45 : 186);
			}
		}

		/// <summary>
		/// Asks the server for a new basket number for this customer and delivery date, sent
		/// form-encoded. completed runs on the UI thread only after CurrentBasket is set; it does
		/// not run on failure or when data is null.
		/// </summary>
		internal void CreateBasket(Action completed)
		{
			ShowLoading = true;

			//防止报错窗口卡死
			BackgroundWorker backGroundWorker = new BackgroundWorker();

			backGroundWorker.DoWork += (s, e) =>
			{
				var reqCount = new CreateBasketNumReq
				{
					user_id = UserID,
					delivery_date = GetSortUserListReq.delivery_date
				};

				bool success = BusinessFactory.GetInstance().GetJsonDataService<CreateBasketNumReq, CreateBasketNumResp>()
				.GetJsonData(reqCount, out CreateBasketNumResp basketResp, out string resMessage,contentType: "application/x-www-form-urlencoded");

				if (success && basketResp != null)
				{
					DispatcherUtils.Invoke(() =>
					{
						if (basketResp == null || basketResp.data == null)
							return;

						CurrentBasket = basketResp.data;
						completed?.Invoke();
					});
				}
				else
				{
					DispatcherUtils.Invoke(() =>
					{

						//显示错误消息
						if (!string.IsNullOrEmpty(resMessage))
							CommonService.MsgBoxService.ShowMsg(resMessage, "提示", ShowModes.Error);
					});
				}
			};

			backGroundWorker.RunWorkerCompleted += (s, e) =>
			{
				ShowLoading = false;
			};

			backGroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// The old list is cleared before the request, so a failed request leaves it empty.
		/// completed runs in RunWorkerCompleted whether or not the request succeeded.
		/// </summary>
		public void GetBasketListAsyn(Action completed)
		{
			ShowLoading = true;

			//防止报错窗口卡死
			BackgroundWorker backGroundWorker = new BackgroundWorker();

			backGroundWorker.DoWork += (s, e) =>
			{
				DispatcherUtils.Invoke(() =>
				{
					BasketList?.Clear();
				});

				var reqCount = new GetUserBasketReq
				{
					user_id = UserID,
					delivery_date = GetSortUserListReq.delivery_date
				};

				bool success = BusinessFactory.GetInstance().GetJsonDataService<GetUserBasketReq, GetUserBasketResp>()
				.GetJsonData(reqCount, out GetUserBasketResp basketResp, out string resMessage);

				if (success && basketResp != null)
				{
					DispatcherUtils.Invoke(() =>
					{
						if (basketResp == null || basketResp.data == null)
							return;

						BasketList = basketResp.data;
					});
				}
				else
				{
					DispatcherUtils.Invoke(() =>
					{

						//显示错误消息
						if (!string.IsNullOrEmpty(resMessage))
							CommonService.MsgBoxService.ShowMsg(resMessage, "提示", ShowModes.Error);
					});
				}
			};

			backGroundWorker.RunWorkerCompleted += (s, e) =>
			{
				ShowLoading = false;
				completed?.Invoke();
			};

			backGroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Blocking check with the same filters and search text. is_sort_ticket is "0" when tickets
		/// are disabled in the global printer settings. Bulk sorting continues only when the server
		/// message contains "确定全部打印" and the user answers OK; any other message ends the method
		/// silently.
		/// </summary>
		public void CheckOneKeySort()
		{
			var req = new CheckOneTouchPrintReq()
			{
				user_id = UserID,

				is_use_purchase_stock = GetSortUserListReq.is_use_purchase_stock,
				delivery_date = GetSortUserListReq.delivery_date,
				delivery_time = GetSortUserListReq.delivery_time,
				store_id = GetSortUserListReq.store_id,
				standard_status = GetSortUserListReq.standard_status,
				sort_status = GetSortUserListReq.sort_status,
				line_id = GetSortUserListReq.line_id,
				provider_id = GetSortUserListReq.provider_id,
				order_commodity_tag = ContextService.GlobalContext.order_commodity_tag,

				cnc_search = CommodityName,
				is_sort_ticket = ContextService.GlobalContext.PrinterSeting.DisablePrinterTicket ? "0" : "1",
			};

			if (!BusinessFactory.GetInstance().GetJsonDataService<CheckOneTouchPrintReq, CheckOneTouchPrintResp>()
				.GetJsonData(req, out CheckOneTouchPrintResp resp, out string resMessage, contentType: "application/x-www-form-urlencoded"))
			{
				DispatcherUtils.Invoke(() =>
				{
					//显示错误消息
					CommonService.MsgBoxService.ShowMsg(resMessage, "提示", ShowModes.Error);
				});

				return;
			}

			//有未分拣的订单，提示是否将所有订单的商品全部分拣
			if (resp.message.Contains("确定全部打印"))
			{
				var result = CommonService.MsgBoxService.ShowMsg(resp.message, MsgButton.OkCancel, "提示", ShowModes.Warning);
				if (result != MsgResult.OK)
					return;

				// Runs with the default printType 3.
				OneKeySort();
			}
		}

		/// <summary>
		/// Uses the same filter as OneKeySort but with op_type 1 and no is_stockout. It throws on a
		/// failed request instead of showing a message, so the caller must handle the exception.
		/// </summary>
		internal List<string> GetOneKeyPrintData()
		{
			var req = new UserOneTouchPrintReq()
			{
				user_id = UserID,

				sort_by = SortBy,

				delivery_date = GetSortUserListReq.delivery_date,
				delivery_time = GetSortUserListReq.delivery_time,
				store_id = GetSortUserListReq.store_id,
				rece_style_id = GetSortUserListReq.rece_style_id,
				is_use_purchase_stock = GetSortUserListReq.is_use_purchase_stock,
				standard_status = GetSortUserListReq.standard_status,
				sort_status = GetSortUserListReq.sort_status,
				line_id = GetSortUserListReq.line_id,
				provider_id = GetSortUserListReq.provider_id,
				order_commodity_tag = ContextService.GlobalContext.order_commodity_tag,

				cnc_search = CommodityName,
				op_type = 1
			};

			if (!BusinessFactory.GetInstance().GetJsonDataService<UserOneTouchPrintReq, UserOneTouchPrintResp>()
				.GetJsonData(req, out UserOneTouchPrintResp resp, out string resMessage))
			{
				throw new Exception("获取数据失败");
			}

			return resp.data.order_commodity_id.ToList();
		}
		/// <summary>
		/// Runs the blocking check on a worker so its message boxes do not block the caller, with
		/// ShowLoading raised until it ends.
		/// </summary>
		public void CheckOneKeySortAsyn()
		{
			ShowLoading = true;

			//防止报错窗口卡死
			BackgroundWorker backGroundWorker = new BackgroundWorker();

			backGroundWorker.DoWork += (s, e) =>
			{
				CheckOneKeySort();
			};

			backGroundWorker.RunWorkerCompleted += (s, e) =>
			{
				ShowLoading = false;
			};

			backGroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// printType is sent as op_type. is_stockout is "0" when the include-lacks setting is on
		/// and "1" otherwise. On failure the message is shown and nothing is reloaded or printed.
		/// </summary>
		public void OneKeySort(int printType = 3)
		{
			var req = new UserOneTouchPrintReq()
			{
				user_id = UserID,

				sort_by = SortBy,

				delivery_date = GetSortUserListReq.delivery_date,
				delivery_time = GetSortUserListReq.delivery_time,
				store_id = GetSortUserListReq.store_id,
				rece_style_id = GetSortUserListReq.rece_style_id,
				is_use_purchase_stock = GetSortUserListReq.is_use_purchase_stock,
				standard_status = GetSortUserListReq.standard_status,
				sort_status = GetSortUserListReq.sort_status,
				line_id = GetSortUserListReq.line_id,
				cnc_search = CommodityName,
				op_type = printType,
				provider_id = GetSortUserListReq.provider_id,
				is_stockout = LocalConfigService.ReadIncludeLacks() ? "0" : "1",
				order_commodity_tag = ContextService.GlobalContext.order_commodity_tag,
			};

			if (!BusinessFactory.GetInstance().GetJsonDataService<UserOneTouchPrintReq, UserOneTouchPrintResp>()
				.GetJsonData(req, out UserOneTouchPrintResp resp, out string resMessage))
			{
				DispatcherUtils.Invoke(() =>
				{
					//显示错误消息
					CommonService.MsgBoxService.ShowMsg(resMessage, "提示", ShowModes.Error);
				});

				return;
			}

			//重新获取商品信息
			GetCommodityListAsyn();

			DispatcherUtils.Invoke(() =>
			{
				// An empty id list prints nothing.
				if (resp.data.order_commodity_id.Count < 1)
					return;

				var commodity_id = "";
				// Joins the ids with commas and no trailing comma: ["11","12","13"] becomes
				// "11,12,13", and that is printed as one job in SortBy order.
				for (int i = 0; i < resp.data.order_commodity_id.Count; i++)
				{
					commodity_id += resp.data.order_commodity_id[i];
					if (i < resp.data.order_commodity_id.Count - 1)
						commodity_id += ",";
				}

				CommonService.PrintService.Print(commodity_id, false, SortBy);
			});
		}
    }
}
