/*
 * Holds the state behind the sorting screen: a lazily built query request, a subcategory list
 * derived from the catalog selected in the shared ContextService.GlobalContext, and a flat
 * commodity list for display. Loading fetches the catalogs and then calls CatalogSelected to
 * rebuild the subcategories. GetCommodityList then fetches items, files each one under its
 * subcategory by category_id2 and flattens the result into CommodityList. The slow calls run on
 * BackgroundWorker threads with ShowLoading set around them, and bound collections are mostly
 * changed through DispatcherUtils.Invoke. One-key sort sends the current filters to the server,
 * refreshes the list and prints the returned order commodity ids unless ticket printing is off.
 */
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.UIResources.Enums;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.BusinessFramework;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Print;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using WinSorting.WPF.Utils;
using ZensaLix.BusinessFramework.BaseBusiness;

namespace WinSorting.WPF.ViewModels
{
    public class ProductSorttingViewModel : ViewModelBase
    {
        #region Property
        /// <summary>
        /// Backing field for DisablePrinterTicket. OneKeySort and CheckOneKeySort read
        /// ContextService.GlobalContext.PrinterSeting.DisablePrinterTicket instead of this field.
        /// </summary>
        private bool disablePrinterTicket = false;
        private bool _showLoading;
        /// <summary>
        /// 关闭小票打印（默认显示）
        /// </summary>
        public bool DisablePrinterTicket
        {
            get { return disablePrinterTicket; }
            set
            {
                disablePrinterTicket = value;
                this.RaisePropertyChanged("DisablePrinterTicket");
                // Every assignment, including one made by data binding, also writes the value to
                // local configuration.
                ZensaLix.BusinessFramework.BaseBusiness.LocalConfigService.SaveDisablePrinterTicket(value);
            }
        }
        /// <summary>
        /// 品类选择之后，可用的品类和商品列表，交叉匹配
        /// </summary>
        public string CommodityCatalogID
        {
            // Empty when the catalog with id "0" is selected, otherwise that catalog's id;
            // GetCommodityList copies it into UserCommodityListReq.category_id.
            get;
            set;
        }
        /// <summary>
        /// CatalogSelected sets it to the first subcategory's id, GetCommodityList sends it as
        /// category_id2 and marks only the matching subcategory as selected.
        /// </summary>
        public string SubCommodityCatalogID
        {
            get;
            set;
        }
        /// <summary>
        /// 显示遮罩层
        /// </summary>
        public bool ShowLoading
        {
            get { return _showLoading; }
            set { _showLoading = value; this.RaisePropertyChanged("ShowLoading"); }
        }
        
        /// <summary>
        /// The getter creates an empty collection on first read without subscribing the change
        /// handler; only a collection passed to the setter gets the subscription.
        /// </summary>
        private ObservableCollection<CategoryWithCommodities> _subCommodityCategory;
        /// <summary>
        /// 品类选择之后，生成动态目录树
        /// </summary>
        public ObservableCollection<CategoryWithCommodities> SubCommodityCategory
        {
            get
            {
                if (_subCommodityCategory == null)
                {
                    _subCommodityCategory = new ObservableCollection<CategoryWithCommodities>();
                }
                return _subCommodityCategory;
            }
            set
            {
                _subCommodityCategory = value;
                // Subscribes before the null check and sets the empty-state visibility from the
                // new collection's count; assigning the same instance twice subscribes the handler
                // twice.
                _subCommodityCategory.CollectionChanged += _subCommodityCategory_CollectionChanged;
                if (_subCommodityCategory == null || _subCommodityCategory.Count < 1)
                {
                    NoDataVisibility = Visibility.Visible;
                }
                else
                {
                    NoDataVisibility = Visibility.Collapsed;
                }
                this.RaisePropertyChanged("SubCommodityCategory");

            }
        }
        /// <summary>
        /// Flat list bound to the page. GetCommodityList replaces it with a new collection, so the
        /// setter raises the change rather than the list being edited in place.
        /// </summary>
        private ObservableCollection<UserOrderCommodity> commodityList;
        /// <summary>
        /// 初拣整理页，商品列表
        /// </summary>
        public ObservableCollection<UserOrderCommodity> CommodityList
        {
            get
            {
                if (commodityList == null)
                {
                    commodityList = new ObservableCollection<UserOrderCommodity>();
                }
                return commodityList;
            }
            set
            {
                commodityList = value;
                this.RaisePropertyChanged("CommodityList");
            }
        }
        /// <summary>
        /// Default sort key; OneKeySort passes it to PrintService.Print as sortWay and
        /// GetOneKeyPrintData sends it as sort_by.
        /// </summary>
        string printSortBy = "category_filtrate";
        /// <summary>
        /// Replaced by GetCommodityGroupList, which first resets it to an empty list and then fills
        /// it on success.
        /// </summary>
        List<UserOrderCommodity> _commodityGroupList = new List<UserOrderCommodity>();
        /// <summary>
        /// 标签打印排序参数
        /// </summary>
        public string PrintSortBy
        {
            get
            {
                return printSortBy;
            }
            set
            {
                printSortBy = value;
                this.RaisePropertyChanged("PrintSortBy");
            }
        }

        /// <summary>
        /// 品类分组商品列表
        /// </summary>
        public List<UserOrderCommodity> CommodityGroupList
        {
            get
            {
                return _commodityGroupList;
            }
            set
            {
                _commodityGroupList = value;
                this.RaisePropertyChanged("CommodityGroupList");
            }
        }

        /// <summary>
        /// 动态品类列表内容变化，
        /// 动态切换，未拣品类数据为空，提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _subCommodityCategory_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Shows the empty-state message when the sender has no items and hides it otherwise;
            // if the sender is not an ObservableCollection<IdName>, the cast yields null and
            // visibility is left unchanged.
            var list = sender as ObservableCollection<IdName>;
            if (list == null)
            {
                return;
            }
            if (list.Count < 1)
            {
                NoDataVisibility = Visibility.Visible;
            }
            else
            {
                NoDataVisibility = Visibility.Collapsed;
            }
        }

        private bool showPrintFilter;
        /// <summary>
        /// 显示打印筛选条件
        /// </summary>
        public bool ShowPrintFilter
        {
            get
            {
                return this.showPrintFilter;
            }
            set
            {
                this.showPrintFilter = value;
                this.RaisePropertyChanged("ShowPrintFilter");
            }
        }
        GetSortCommodityListReq _userCommodityListReq;
        /// <summary>
        /// 分拣商品查询条件
        /// </summary>
        public GetSortCommodityListReq UserCommodityListReq
        {
            get
            {
                // Built once, on first read, so the delivery date comes from LoginViewModel at
                // that moment and later changes there do not reach it unless the property is
                // reassigned.
                if (_userCommodityListReq == null)
                {
                    _userCommodityListReq = new GetSortCommodityListReq();
                    _userCommodityListReq.page = "1";
                    // A page size of "9999" on page "1" asks for the whole list in a single
                    // response.
                    _userCommodityListReq.pageSize = "9999";
                    _userCommodityListReq.delivery_date = LoginViewModel.staticInstance.delivery_date;
                    //force change Datefilter to full day
                    _userCommodityListReq.DeliveryDateSelectedMode = DeliveryDateSelectedMode.Custom;
                    //默认显示全部未整理和已整理
                    _userCommodityListReq.SortingStatusFilter = BooleanFilterEnum.All;
                    _userCommodityListReq.StandardStatusFilter = BooleanFilterEnum.All;
                    _userCommodityListReq.FocusOnFilter = BooleanFilterEnum.All;
                    //不选择，默认选中第一个
                    _userCommodityListReq.StorageArea = ContextService.GlobalContext.StorageAreaList.FirstOrDefault();
                }
                return _userCommodityListReq;
            }
            set
            {
                _userCommodityListReq = value;
                this.RaisePropertyChanged("UserCommodityListReq");
            }
        }
        Visibility _noDataVisibility = Visibility.Collapsed;
        public Visibility NoDataVisibility
        {
            get
            {
                return _noDataVisibility;
            }
            set
            {
                _noDataVisibility = value;
                this.RaisePropertyChanged("NoDataVisibility");
            }
        }
        #endregion
        /// <summary>
        /// 品类选择之后，生成动态目录树，将品类下的子品类生成独立的品类选择数据
        /// </summary>
        public void CatalogSelected()
        {
            // The body runs through DispatcherUtils.Invoke because it changes bound collections; a
            // return inside the lambda ends only the lambda.
            DispatcherUtils.Invoke(new Action(() =>
            {
                //重置结构数据，避免累加
                SubCommodityCategory.ToList().ForEach(p =>
                {
                    // Subcategory wrappers persist in GlobalContext once ResetCategoryChildren has
                    // created them, so their old items are cleared here before they are reused.
                    p.CommodityList.Clear();//清空子品类的商品
                });
                // Only the first selected catalog is used; if none is selected, the subcategory
                // list keeps its current entries with their item lists emptied.
                var commodityCatalog = ContextService.GlobalContext.CommodityCatalogList.Where(c => c.IsSelected);
                if (commodityCatalog == null || commodityCatalog.Count() == 0)
                {
                    return;
                }
                var catalog = commodityCatalog.First();
                //All
                if (catalog.id == "0")
                {
                    CommodityCatalogID = "";
                    SubCommodityCategory.Clear();
                    foreach (var item in ContextService.GlobalContext.CommodityCatalogList)
                    {
                        ResetCategoryChildren(item);
                        // The cast relies on ResetCategoryChildren having just replaced each child
                        // with a CategoryWithCommodities.
                        SubCommodityCategory.AddRange(item.children.Select(p => (CategoryWithCommodities)p));
                    }
                }
                else
                {
                    CommodityCatalogID = catalog.id;
                    SubCommodityCategory.Clear();
                    ResetCategoryChildren(catalog);
                    SubCommodityCategory.AddRange(catalog.children.Select(p => (CategoryWithCommodities)p));
                }
                if (!SubCommodityCategory.Any())
                {
                    return;
                }
                // Exactly one subcategory ends up selected, the first one, and its id becomes the
                // filter that GetCommodityList sends next.
                foreach (var item in SubCommodityCategory)
                {
                    item.IsSelected = false;
                }
                SubCommodityCategory.First().IsSelected = true;
                SubCommodityCatalogID = SubCommodityCategory.First().id;
            }));
        }

        /// <summary>
        /// Wraps each child of the given category in a CategoryWithCommodities whose name is
        /// prefixed with the parent's name, so parent "A" and child "B" give "A - B". The work
        /// happens only if at least one child is not wrapped yet, and then all children are
        /// rewrapped. After that, later calls change nothing, so the same wrapper objects and their
        /// CommodityList are reused.
        /// </summary>
        private void ResetCategoryChildren(IdName config)
        {
            if (config.children.Any(p => !(p is CategoryWithCommodities)))
            {
                var children = config.children;
                config.children = new ObservableCollection<IdName>();
                foreach (var item in children)
                {
                    config.children.Add(new CategoryWithCommodities(item.id)
                    {
                        id = item.id,
                        parentId = config.id,
                        name = config.name + " - " + item.name,
                        ViewModel = this
                    });
                }
            }

        }
        /// <summary>
        /// 品类选择之后，获取为拣商品列表数据
        /// </summary>
        public void GetCommodityList()
        {
            // Without subcategories no request is made and only the empty-state message is shown.
            if (SubCommodityCategory.Count < 1)
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    NoDataVisibility = Visibility.Visible;
                }));
                return;
            }
            // Both category ids are written again on every call, so leaving search mode restores
            // the catalog filters on the next load.
            UserCommodityListReq.category_id = CommodityCatalogID;
            UserCommodityListReq.category_id2 = SubCommodityCatalogID;
            //若为搜索模式，加载所有分类下所有商品
            if (UserCommodityListReq.IsSearchMode)
            {
                UserCommodityListReq.category_id = "";
                UserCommodityListReq.category_id2 = "";
            }
            GetSortCommodityListResp resp;
            string msg;
            // Synchronous request. When called through GetCommodityListAsyn or
            // CatalogChangedAndGetCommodityListAsyn, it blocks the worker thread, not the UI.
            var success = BusinessFactory.GetInstance().GetJsonDataService<GetSortCommodityListReq, GetSortCommodityListResp>().GetJsonData(UserCommodityListReq, out resp, out msg, true, "application/json; charset=UTF-8");
            if (success && resp.data != null)
            {
                // Each returned item goes to the subcategory whose id equals its category_id2. For
                // example, with subcategories 11 and 12 and items tagged 11, 11 and 13,
                // subcategory 11 gets two items, 12 gets none and the item tagged 13 is dropped.
                SubCommodityCategory.ToList().ForEach(p =>
                {
                    p.CommodityList.Clear();//清空子品类的商品
                    var commodityList = resp.data.Where(k => k.category_id2 == p.id).ToList();
                    p.IsSelected = SubCommodityCatalogID == p.id;
                    foreach (var item in commodityList)
                    {
                        // id becomes the parent commodity id and parentId becomes the subcategory
                        // id, so the checked-state lookup below matches an entry for either the
                        // commodity or its subcategory.
                        item.id = item.parent_id;
                        item.parentId = item.category_id2;
                        item.Category = p;
                        item.CategoryName = p.name;
                        item.type = "commodity";
                        item.IsChecked = ContextService.GlobalContext.CheckedCategoryOrCommodityList.Any(k => k.id == item.id || k.id == item.parentId);
                        item.open_commodity_multiple_sort_bool = ContextService.GlobalContext.GlobalConfig.open_commodity_multiple_sort_bool;
                        // True only when the item's is_preset_mfg_date is "1" and the global
                        // option is enabled.
                        item.EnableMfgDateOptions = (item.is_preset_mfg_date == "1" && ContextService.GlobalContext.EnableMfgDateOptions) ? true : false;
                    }
                    p.CommodityList.AddRange(commodityList);
                });
                #region 记录是否需要刷新商品列表
                // The per-subcategory lists were already cleared above, so an empty response also
                // empties the flat list and shows the empty state.
                if (resp.data.Count < 1)
                {
                    DispatcherUtils.Invoke(new Action(() =>
                    {
                        CommodityList.Clear();
                        NoDataVisibility = Visibility.Visible;
                    }));
                    return;
                }
                #endregion

                NoDataVisibility = Visibility.Collapsed;
                // Each subcategory adds its items, or one placeholder row that has only Category
                // and CategoryName when it has none. With 2 items in subcategory 11 and none in
                // 12, the list gets 3 rows.
                var commodity = new ObservableCollection<UserOrderCommodity>();
                foreach (var item in SubCommodityCategory)
                {
                    if (item.CommodityList.Any())
                    {
                        commodity.AddRange(item.CommodityList);
                    }
                    else
                    {
                        commodity.Add(new UserOrderCommodity() { Category = item, CategoryName = item.name });
                    }
                }
                CommodityList = commodity;
            }
            else
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    MsgBoxService.ShowMsg(msg);
                }));
            }
        }

        public void GetCommodityListAsyn()
        {
            // ShowLoading is cleared in RunWorkerCompleted, which fires whether or not
            // GetCommodityList threw.
            ShowLoading = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                GetCommodityList();
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;

            };
            worker.RunWorkerAsync();
        }

        public void GetCommodityGroupList()
        {
            // When nothing is checked, it returns before the reset below, so CommodityGroupList
            // keeps its previous contents.
            if (ContextService.GlobalContext.CheckedCategoryOrCommodityList.Count < 1)
            {
                return;
            }
            string msg;
            GetSortCommodityListResp resp;
            CommodityGroupList = new List<UserOrderCommodity>();
            var service = BusinessFactory.GetInstance().GetJsonDataService<GetSortCommodityGroupListReq, GetSortCommodityListResp>();
            // A JSON round trip copies the shared request's same-named properties into the group
            // request type; the group request is then sent form-urlencoded, not as JSON.
            var req = JsonConvertUtils.JsonToObject<GetSortCommodityGroupListReq>(JsonConvertUtils.ObjToJson(UserCommodityListReq));
            req.select_data = ContextService.GlobalContext.select_data;
            var success = service.GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded");
            if (success && resp.data != null)
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    CommodityGroupList = resp.data.ToList();
                }));
            }
            else
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    MsgBoxService.ShowMsg(msg);
                }));
            }
        }

        /// <summary>
        /// The callback runs after ShowLoading is cleared, including when the load failed.
        /// </summary>
        public void GetCatalogAndCommodityListAsyn(Action completed = null)
        {
            ShowLoading = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                GetCatalogAndCommodityList();

            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
                completed?.Invoke();
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// 获取品类和商品信息（进入页面调用）
        /// </summary>
        public void GetCatalogAndCommodityList()
        {
            // The subcategory list is cleared on the UI thread before the catalogs are fetched
            // again on the calling thread.
            DispatcherUtils.Invoke(new Action(() =>
            {
                SubCommodityCategory.Clear();
            }));
            // The tags are stored on the shared request, so later GetCommodityList calls send them
            // too.
            UserCommodityListReq.order_commodity_tag = ContextService.GlobalContext.order_commodity_tag;
            UserCommodityListReq.user_tag = ContextService.GlobalContext.GlobalConfig.user_tag_ids;
            var req = new GetSortCategoryListReq();
            // The category request gets the commodity request's filters; the checks below then
            // read ContextService.GlobalContext.CommodityCatalogList after this call.
            PropertyCopy.Copy<GetSortCommodityListReq, GetSortCategoryListReq>(UserCommodityListReq, req);
            ContextService.GetSortCategoryList(req);
            //若当前无子品类权限
            if (!ContextService.GlobalContext.CommodityCatalogList.Any())
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    NoDataVisibility = Visibility.Visible;
                    CommodityList.Clear();
                }));
                return;
            }
            else
            {
                // On first load the first catalog is chosen. On later loads the earlier choice is
                // kept while that catalog is still in the list.
                if (string.IsNullOrEmpty(CommodityCatalogID))
                {
                    CommodityCatalogID = ContextService.GlobalContext.CommodityCatalogList.FirstOrDefault().id;
                }
                var cata = ContextService.GlobalContext.CommodityCatalogList.Where(c => c.id == CommodityCatalogID);
                if (cata.Any())
                {
                    cata.FirstOrDefault().IsSelected = false;
                    cata.FirstOrDefault().IsSelected = true;
                }
                else
                {
                    // Fallback when the stored id is not in the list; CatalogSelected then
                    // overwrites CommodityCatalogID from whichever catalog is selected.
                    ContextService.GlobalContext.CommodityCatalogList.FirstOrDefault().IsSelected = true;
                }
                CatalogSelected();
            }
        }

        /// <summary>
        /// 下一批货，下一批结束后需要刷新基础数据，重新获取品类和商品列表
        /// </summary>
        public void UpdateNextLot()
        {
            // The next-lot request carries only the delivery date; on success, categories and
            // subcategories are reloaded on the same worker.
            ShowLoading = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                string msg;
                var service = BusinessFactory.GetInstance().GetJsonDataService<UpdateNextLotReq, UpdateNextLotResp>();
                UpdateNextLotResp resp;
                var success = service.GetJsonData(new UpdateNextLotReq { delivery_date = UserCommodityListReq.delivery_date }, out resp, out msg, true, "application/json; charset=UTF-8");
                if (success)
                {
                    GetCatalogAndCommodityList();
                }
                else
                {
                    DispatcherUtils.Invoke(new Action(() =>
                    {
                        MsgBoxService.ShowMsg(msg);
                    }));
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
            };
            worker.RunWorkerAsync();
        }
        /// <summary>
        /// 品类条件改变
        /// </summary>
        public void CatalogChangedAndGetCommodityListAsyn()
        {
            // CatalogSelected finishes on the UI thread before GetCommodityList runs, so the
            // request uses the newly chosen SubCommodityCatalogID.
            ShowLoading = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                CatalogSelected();
                GetCommodityList();
                
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                ShowLoading = false;
            };
            worker.RunWorkerAsync();
        }
        public void CheckOneKeySort()
        {
            string msg;
            CheckOneTouchPrintReq req = new CheckOneTouchPrintReq();
            // Copies the current filters into the check request. The search text replaces the
            // category only in search mode, and pageSize is int.MaxValue as text, "2147483647".
            req.delivery_date = UserCommodityListReq.delivery_date;
            if (UserCommodityListReq.IsSearchMode)
            {
                req.cnc_search = UserCommodityListReq.cnc_search;
            }
            else
            {
                req.category_id = UserCommodityListReq.category_id;
            }
            req.delivery_time = UserCommodityListReq.delivery_time;
            req.store_id = UserCommodityListReq.store_id;
            req.rece_style_id = UserCommodityListReq.rece_style_id;
            req.is_use_purchase_stock = UserCommodityListReq.is_use_purchase_stock;
            req.store_area_id = UserCommodityListReq.store_area_id;
            req.line_id = UserCommodityListReq.line_id;
            req.group_id = UserCommodityListReq.group_id;
            req.standard_status = UserCommodityListReq.standard_status;
            req.sort_status = UserCommodityListReq.sort_status;
            req.provider_id = UserCommodityListReq.provider_id;
            req.pageSize = int.MaxValue.ToString();
            req.order_commodity_tag = ContextService.GlobalContext.order_commodity_tag;
            req.select_data = ContextService.GlobalContext.select_data;
            // is_sort_ticket is "0" when ticket printing is disabled in the global printer
            // settings, else "1".
            req.is_sort_ticket = ContextService.GlobalContext.PrinterSeting.DisablePrinterTicket ? "0" : "1";
            req.user_tag = UserCommodityListReq.user_tag;
            req.query_mfg_date_type = UserCommodityListReq.query_mfg_date_type;
            CheckOneTouchPrintResp resp;
            var success = BusinessFactory.GetInstance().GetJsonDataService<CheckOneTouchPrintReq, CheckOneTouchPrintResp>().GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded");
            if (!success)
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    MsgBoxService.ShowMsg(msg);
                }));
            }
            // Goes on only when the server message contains the confirmation marker text;
            // otherwise it returns without any prompt.
            if (!resp.message.Contains("确定全部打印"))
            {
                return;
            }
            // The server's message is shown with OK and Cancel, and the sort runs with print type
            // 3 only after OK.
            if (MsgBoxService.ShowMsg(resp.message, msgButton: MsgButton.OkCancel) != MsgResult.OK)
            {
                return;
            }
            OneKeySort(3);
        }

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
        /// 一键全拣
        /// </summary>
        public void OneKeySort(int printType = 3)
        {
            string msg;
            OneTouchPrintReq req = new OneTouchPrintReq();
            req.delivery_date = UserCommodityListReq.delivery_date;
            if (UserCommodityListReq.IsSearchMode)
            {
                req.cnc_search = UserCommodityListReq.cnc_search;
            }
            else
            {
                req.category_id = UserCommodityListReq.category_id;
            }
            req.is_use_purchase_stock = UserCommodityListReq.is_use_purchase_stock;
            req.delivery_time = UserCommodityListReq.delivery_time;
            req.store_id = UserCommodityListReq.store_id;
            req.store_area_id = UserCommodityListReq.store_area_id;
            req.line_id = UserCommodityListReq.line_id;
            req.order_commodity_tag = ContextService.GlobalContext.order_commodity_tag;
            req.standard_status = UserCommodityListReq.standard_status;
            req.sort_status = UserCommodityListReq.sort_status;
            req.group_id = UserCommodityListReq.group_id;
            req.provider_id = UserCommodityListReq.provider_id;
            req.pageSize = int.MaxValue.ToString();
            // op_type carries the caller's print type; the callers here use the default 3.
            req.op_type = printType;
            // is_stockout is "0" when the local setting read by ReadIncludeLacks is true, and "1"
            // otherwise.
            req.is_stockout = ZensaLix.BusinessFramework.BaseBusiness.LocalConfigService.ReadIncludeLacks() ? "0" : "1";
            req.order_commodity_tag = ContextService.GlobalContext.order_commodity_tag;
            req.select_data = ContextService.GlobalContext.select_data;
            req.query_mfg_date_type = UserCommodityListReq.query_mfg_date_type;
            OneTouchPrintResp resp;
            var success = BusinessFactory.GetInstance().GetJsonDataService<OneTouchPrintReq, OneTouchPrintResp>().GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded");
            if (!success)
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    MsgBoxService.ShowMsg(msg);
                }));
                return;
            }
            // Starts a separate worker to refresh the list; printing below does not wait for it.
            GetCommodityListAsyn();
            if (ContextService.GlobalContext.PrinterSeting.DisablePrinterTicket)
            {
                return;
            }
            DispatcherUtils.Invoke(new Action(() =>
            {
                if (resp.data.order_commodity_id.Count < 1)
                {
                    return;
                }
                var orderCommodityIds = "";
                // Joins the ids with commas and no trailing comma, so ["a","b","c"] becomes
                // "a,b,c" and a single id has no comma.
                for (int i = 0; i < resp.data.order_commodity_id.Count; i++)
                {
                    orderCommodityIds += resp.data.order_commodity_id[i];
                    if (i < resp.data.order_commodity_id.Count - 1)
                    {
                        orderCommodityIds += ",";
                    }
                }
                // Prints the joined ids using the PrintSortBy order.
                PrintService.Print(orderCommodityIds, false, orderField: PrintSortBy);
            }));
        }
        /// <summary>
        /// Sends the same filters as OneKeySort but with op_type 1 and sort_by set. It also adds
        /// rece_style_id and user_tag, and leaves out is_stockout. It returns the order commodity
        /// ids.
        /// </summary>
        public List<string> GetOneKeyPrintData()
        {
            OneTouchPrintReq req = new OneTouchPrintReq();
            req.delivery_date = UserCommodityListReq.delivery_date;
            if (UserCommodityListReq.IsSearchMode)
            {
                req.cnc_search = UserCommodityListReq.cnc_search;
            }
            else
            {
                req.category_id = UserCommodityListReq.category_id;
            }
            req.delivery_time = UserCommodityListReq.delivery_time;
            req.store_id = UserCommodityListReq.store_id;
            req.rece_style_id = UserCommodityListReq.rece_style_id;
            req.is_use_purchase_stock = UserCommodityListReq.is_use_purchase_stock;
            req.store_area_id = UserCommodityListReq.store_area_id;
            req.line_id = UserCommodityListReq.line_id;
            req.group_id = UserCommodityListReq.group_id;
            req.standard_status = UserCommodityListReq.standard_status;
            req.sort_status = UserCommodityListReq.sort_status;
            req.provider_id = UserCommodityListReq.provider_id;
            req.pageSize = int.MaxValue.ToString();
            req.op_type = 1;
            req.order_commodity_tag = ContextService.GlobalContext.order_commodity_tag;
            req.select_data = ContextService.GlobalContext.select_data;
            req.sort_by = PrintSortBy;
            req.user_tag = UserCommodityListReq.user_tag;
            string msg;
            OneTouchPrintResp resp;
            var success = BusinessFactory.GetInstance().GetJsonDataService<OneTouchPrintReq, OneTouchPrintResp>().GetJsonData(req, out resp, out msg, true, "application/x-www-form-urlencoded");
            if (!success)
            {
                // A failed request throws instead of showing a message, so callers must handle the
                // exception.
                throw new Exception("获取数据失败");
            }
            return resp.data.order_commodity_id.ToList();
        }
    }
}
