/*
 * Holds the station's app-wide state in one bindable object: the login user, the query, printer,
 * weighing, receipt and portal settings, stores, storage areas, baskets, catalog selections and
 * the manufacturing-date options. Most setters raise change notifications through the base view
 * model. Many reference-type properties create a default instance on first read, so callers do not
 * get null from them. Some read-only properties rebuild request values from collections on every
 * read. The message dialog opens with ShowMessageDialog and closes either through MessageDialogOK,
 * which runs the stored callback on a background worker before hiding, or through
 * MessageDialogCancel, which hides and clears at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.Models.Enums.System;
using ZensaLix.Models.JsonModels.Print;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.System;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.Utils;
using System.ComponentModel;

namespace ZensaLix.BusinessFramework.Models
{
    public class GlobalContext : ViewModelBase
    {
        /// <summary>
        /// These backing fields stay null until their property is first read. That read fills in a
        /// default instance.
        /// </summary>
        private LoginResp _currentLoginUser;
        private LanguageTypes _languageType;
        private SearchConfig _globalConfig;
        private PrinterSettingInfo _printerSeting;
        private WeightModeSettingInfo _weightModeSetting;
        private PrintSettingInfo _printSeting;
        private PortalSetitingInfo _protalSeting;
        private bool _showImage;
        private List<IdName> orderLabels;
        /// <summary>
        /// Both option collections start empty rather than null, so bindings and Add calls work
        /// before anything is assigned.
        /// </summary>
        private ObservableCollection<string> mfgDateOptions = new ObservableCollection<string>();
        private ObservableCollection<string> selectedMfgDateOptions = new ObservableCollection<string>();
        /// <summary>
        /// Starts as an empty OtherSettings, so its saved accounts list can be read straight away.
        /// </summary>
        public OtherSettings OtherSettings { get; set; } = new OtherSettings();

        #region 用户登录

        /// <summary>
        /// 当前登录用户
        /// </summary>
        public LoginResp CurrentLoginUser
        {
            get
            {
                // Assigning null does not stick: the next read replaces it with a fresh empty
                // LoginResp. That lazy creation raises no change notification, and the other lazy
                // getters below behave the same way.
                if (_currentLoginUser == null)
                    _currentLoginUser = new LoginResp();
                return _currentLoginUser;
            }
            set
            {
                _currentLoginUser = value;
                RaisePropertyChanged("CurrentLoginUser");
            }
        }

        /// <summary>
        /// Static and writable, so one value is shared by every GlobalContext instance and any code
        /// can change it.
        /// </summary>
        public static String AppCode = "Base-Sort-Windows";

        #endregion

        #region 中英文
        public LanguageTypes LanguageType
        {
            get { return _languageType; }
            // Unlike most setters here, this one raises no change notification. The language texts
            // in StringKey read this value on every access instead.
            set { _languageType = value; }
        }
        #endregion
        /// <summary>
        /// 查询配置
        /// </summary>
        public SearchConfig GlobalConfig
        {
            get
            {
                if (_globalConfig == null)
                    _globalConfig = new SearchConfig();
                return _globalConfig;
            }
            set
            {
                _globalConfig = value;
                // 请求的goods_tag_names取自筛选中显示的商品标签
                ReqSearchBase.SelectedGoodsTags = ReqBase.SelectedGoodsTags = GlobalConfig.commodity_tag_list;
                RaisePropertyChanged("GlobalConfig");
            }
        }

        /// <summary>
        /// 打印机设置
        /// </summary>
        public PrinterSettingInfo PrinterSeting
        {
            get
            {
                if (_printerSeting == null)
                    _printerSeting = new PrinterSettingInfo();
                return _printerSeting;
            }
            set
            {
                _printerSeting = value;
                RaisePropertyChanged("PrinterSeting");
            }
        }


        /// <summary>
        /// 重量模式设置
        /// </summary>
        public WeightModeSettingInfo WeightModeSetting
        {
            get
            {
                if (_weightModeSetting == null)
                    _weightModeSetting = new WeightModeSettingInfo();
                return _weightModeSetting;
            }
            set
            {
                _weightModeSetting = value;
                RaisePropertyChanged("WeightModeSetting");
            }
        }

        /// <summary>
        /// 小票设置
        /// </summary>
        public PrintSettingInfo PrintSeting
        {
            get
            {
                if (_printSeting == null)
                    _printSeting = new PrintSettingInfo();
                return _printSeting;
            }
            set
            {
                _printSeting = value;
                RaisePropertyChanged("PrintSeting");
            }
        }


        /// <summary>
        /// 门户设置
        /// </summary>
        public PortalSetitingInfo PortalSeting
        {
            get
            {
                if (_protalSeting == null)
                    _protalSeting = new PortalSetitingInfo();
                return _protalSeting;
            }
            set
            {
                _protalSeting = value;
                RaisePropertyChanged("PortalSeting");
            }
        }

        //商品列表展示方式 图片/卡片
        public bool ShowImage
        {
            get { return _showImage; }
            set { _showImage = value; RaisePropertyChanged("ShowImage"); }
        }

        //商品标签
        public List<IdName> OrderLabels
        {
            get { return orderLabels; }
            set { orderLabels = value; RaisePropertyChanged("OrderLabels"); }
        }

        /// <summary>
        /// Read-only and recomputed from OrderLabels on every access. It raises no notification of
        /// its own.
        /// </summary>
        public String order_commodity_tag
        {
            get
            {
                // Returns null when no labels list was ever assigned, while an empty list gives an
                // empty string. Otherwise the ids are comma-joined, so labels with ids 3 and 7
                // give "3,7".
                if (this.OrderLabels == null)
                    return null;
                return string.Join(",", this.OrderLabels.Select(p => p.id));
            }
        }

        private Precision _precision;

        public Precision Precision
        {
            get { return _precision; }
            set { _precision = value; RaisePropertyChanged("Precision"); }
        }

        /// <summary>
        /// Plain auto-property, so changing it raises no change notification.
        /// </summary>
        public bool ShowCustomerUserCode { get; set; }

        private RoundType roundType;

        public RoundType RoundType
        {
            get { return roundType; }
            set { roundType = value; RaisePropertyChanged("RoundType"); }
        }

        private bool enableAutoSorting;

        //自动分拣开关
        public bool EnableAutoSorting
        {
            get { return enableAutoSorting; }
            set { enableAutoSorting = value; RaisePropertyChanged("EnableAutoSorting"); }
        }

        private bool enableSwitchAccount;

        //用户切换开关
        public bool EnableSwitchAccount
        {
            get { return enableSwitchAccount; }
            set { enableSwitchAccount = value; RaisePropertyChanged("EnableSwitchAccount"); }
        }

        private bool enableSwitchCustomer;

        //会员切换开关
        public bool EnableSwitchCustomer
        {
            get { return enableSwitchCustomer; }
            set { enableSwitchCustomer = value; RaisePropertyChanged("EnableSwitchCustomer"); }
        }

        public string LoginAccountsJson { get; set; }

        /// <summary>
        /// 加工日期开关
        /// </summary>
        public bool EnableMfgDate
        {
            get { return enableMfgDate; }
            set
            {
                enableMfgDate = value;
                // Turning the manufacturing-date switch off also forces the options switch off, by
                // writing its field directly and raising its notification. Turning it on leaves
                // the options switch as it was.
                if (!enableMfgDate)
                {
                    enableMfgDateOptions = false;
                    RaisePropertyChanged("EnableMfgDateOptions");
                }
                RaisePropertyChanged("EnableMfgDate");
            }
        }

        /// <summary>
        /// 库费日期选项开关
        /// </summary>
        public bool EnableMfgDateOptions
        {
            get { return enableMfgDateOptions; }
            set
            {
                enableMfgDateOptions = value;
                RaisePropertyChanged("EnableMfgDateOptions");
            }
        }

        /// <summary>
        /// 库费日期开关
        /// </summary>
        public bool ShowMfgDate
        {
            get { return showMfgDate; }
            set
            {
                showMfgDate = value;
                RaisePropertyChanged("ShowMfgDate");
            }
        }

        /// <summary>
        /// 是否在库费日期选项设置页面
        /// </summary>
        public bool IsMfgOptionsSetting
        {
            get { return mfgOptionsSetting; }
            set
            {
                mfgOptionsSetting = value;
                RaisePropertyChanged("IsMfgOptionsSetting");
                // NotMfgOptionsSetting is derived from this value, so its notification is raised
                // here too. Without it, bindings to the negated property would keep the old value.
                RaisePropertyChanged("NotMfgOptionsSetting");
            }
        }

        /// <summary>
        /// 是否在库费日期选项设置页面（否）
        /// </summary>
        public bool NotMfgOptionsSetting
        {
            // Computed on every read. Its change notification comes from the IsMfgOptionsSetting
            // setter.
            get { return !IsMfgOptionsSetting; }
        }

        /// <summary>
        /// 库费日期选项数据
        /// </summary>
        public ObservableCollection<string> MfgDateOptions
        {
            get { return mfgDateOptions; }
            set
            {
                mfgDateOptions = value;
                RaisePropertyChanged("MfgDateOptions");
            }
        }

        /// <summary>
        /// 已选择的库费日期选项
        /// </summary>
        public ObservableCollection<string> SelectedMfgDateOptions
        {
            get { return selectedMfgDateOptions; }
            set
            {
                selectedMfgDateOptions = value;
                RaisePropertyChanged("SelectedMfgDateOptions");
            }
        }

        /// <summary>
        /// 库费日期选项设置标题
        /// </summary>
        public string MfgOptionsSettingTitle
        {
            get { return mfgOptionsSettingTitle; }
            set
            {
                mfgOptionsSettingTitle = value;
                RaisePropertyChanged("MfgOptionsSettingTitle");
            }
        }

        /// <summary>
        /// Backing fields for the manufacturing-date properties above. The bools default to false
        /// and the title to null.
        /// </summary>
        private bool enableMfgDate; //加工日期开关
        private bool enableMfgDateOptions; //加工日期选项开关
        private bool showMfgDate; //加工日期开关
        private bool mfgOptionsSetting; //是否在加工日期选项设置页面
        private string mfgOptionsSettingTitle; //加工日期选项设置标题
        private void IsSorterChanged()
        {
        }

        /// <summary>
        /// Defaults to 5 until something assigns it.
        /// </summary>
        private int sortingAndPrintTiming = 5;
        //启用成品称扫码功能之后，分拣与出单的触发时机  0：扫码后立即触发   其他数字：扫码数 + 此数字   时触发
        public int SortingAndPrintTiming
        {
            get { return sortingAndPrintTiming; }
            set { sortingAndPrintTiming = value; RaisePropertyChanged("SortingAndPrintTiming"); }
        }

        private string scannerName;
        public string ScannerName
        {
            get { return scannerName; }
            set { scannerName = value; RaisePropertyChanged("ScannerName"); }
        }

        private bool isScannerChecked;
        public bool IsScannerChecked
        {
            get { return isScannerChecked; }
            set { isScannerChecked = value; RaisePropertyChanged("IsScannerChecked"); }
        }

        /// <summary>
        /// This is a plain List, so adding or removing items raises no notification. Only assigning
        /// a whole new list does.
        /// </summary>
        private List<IdName> _storageHouseList;

        //仓库列表
        public List<IdName> StorageHouseList
        {
            get
            {
                if (_storageHouseList == null)
                    _storageHouseList = new List<IdName>();
                return _storageHouseList;
            }
            set { 
                _storageHouseList = value;
                // 请求的store_id取自筛选中勾选的仓库
                ReqSearchBase.SelectedStoreageHouse = StorageHouseList;
                RaisePropertyChanged("StorageHouseList");
            }
        }

        /// <summary>
        /// Assigning a new collection raises a notification through the setter, while Add or Remove
        /// on the existing one notify through ObservableCollection itself.
        /// </summary>
        private ObservableCollection<StorageArea> _storageAreaList;
        //包间列表
        public ObservableCollection<StorageArea> StorageAreaList
        {
            get {
                if (_storageAreaList == null)
                    _storageAreaList = new ObservableCollection<StorageArea>();
                return _storageAreaList;
            }
            set { 
                _storageAreaList = value;
                RaisePropertyChanged("StorageAreaList");
            }
        }

        private PrintTemplate _printTemplate;
        
        //门店小票打印模板
        public PrintTemplate PrintTemplate
        {
            get {
                if (_printTemplate == null)
                    _printTemplate = new PrintTemplate();
                return _printTemplate; 
            }
            set {
                _printTemplate = value;
                RaisePropertyChanged("PrintTemplate");

            }
        }
        //客户签收单模板
        public PrintTemplate PrintTemplatePackage { get; set; }

        private List<IdName> allPrintTemplates;
         //小票模板列表
        public List<IdName> AllPrintTemplates
        {
            get { return allPrintTemplates; }
            set { allPrintTemplates = value; RaisePropertyChanged("AllPrintTemplates"); }
        }

        private IdName selectedPrintTemplate;
        //选择的模板
        public IdName SelectedPrintTemplate
        {
            get { return selectedPrintTemplate; }
            set { selectedPrintTemplate = value; RaisePropertyChanged("SelectedPrintTemplate"); }
        }


        //选择的层级
        public ObservableCollection<IdName> CheckedCategoryOrCommodityList { get; set;} = new ObservableCollection<IdName>();

        public String select_data
        {
            get
            {
                if (!this.CheckedCategoryOrCommodityList.Any())
                    return null;
                // Maps each checked item to a SubCategoryOrCommodity record and serialises the
                // list through JsonConvertUtils on every read. An empty selection has already
                // returned null rather than an empty JSON array.
                return JsonConvertUtils.ObjToJson(this.CheckedCategoryOrCommodityList.Select(p => {
                    var m = new SubCategoryOrCommodity();
                    // Commodity entries carry their category in parentId. A commodity with id 12
                    // under category 4 becomes category_id2 4 and parent_id 12. Any other type,
                    // such as a category with id 4, gives category_id2 4 and leaves parent_id at
                    // its default.
                    if (p.type == "commodity")
                    {
                        m.category_id2 = p.parentId;
                        m.parent_id = p.id;
                    }
                    else
                    {
                        m.category_id2 = p.id;
                    }
                    return m;
                }).ToList());
            }
        }

        private ObservableCollection<IdName> _commodityCatalogList;
        //品类/商品列表
        public ObservableCollection<IdName> CommodityCatalogList
        {
            get
            {
                if (_commodityCatalogList == null)
                    _commodityCatalogList = new ObservableCollection<IdName>();
                return _commodityCatalogList;

            }
            set { 
                _commodityCatalogList = value;
                RaisePropertyChanged("CommodityCatalogList");
            }
        }

        private ObservableCollection<Basket> _basketList;
        //应用店对应的周转筐
        public ObservableCollection<Basket> BasketList
        {
            get
            {
                if (_basketList == null)
                    _basketList = new ObservableCollection<Basket>();
                return _basketList;

            }
            set 
            {
                _basketList = value;
                RaisePropertyChanged("BasketList");
            }
        }


        public List<Tuple<string, int>> BasketTupleList
        {
            // Builds a new list of (weight, Count) pairs on each read. Changes made to the
            // returned list therefore do not reach BasketList.
            get { return BasketList.Select(p => new Tuple<string, int>(p.weight, p.Count)).ToList(); }
        }

        public RunTypes RunType { get; set; }

        private bool messageDialogVisible;

        public bool MessageDialogVisible
        {
            get { return messageDialogVisible; }
            set { messageDialogVisible = value; 
                // Showing the dialog always re-enables its buttons. This undoes the hiding done by
                // an earlier MessageDialogOK.
                if (value) {
                    MessageDialogOptVisible = true; 
                }
                RaisePropertyChanged("MessageDialogVisible"); 
            }
        }

        private bool messageDialogOptVisible;

        /// <summary>
        /// Controls only the dialog's buttons. MessageDialogOK turns it off while its callback
        /// runs, and showing the dialog turns it back on.
        /// </summary>
        public bool MessageDialogOptVisible
        {
            get { return messageDialogOptVisible; }
            set { messageDialogOptVisible = value; RaisePropertyChanged("MessageDialogOptVisible"); }
        }

        /// <summary>
        /// Callback for the OK button. ShowMessageDialog sets it, and only MessageDialogCancel
        /// clears it.
        /// </summary>
        public Action MessageDialogClosedAction; 

        private bool messageDialogResult;

        public bool MessageDialogResult
        {
            get { return messageDialogResult; }
            set { messageDialogResult = value; RaisePropertyChanged("MessageDialogResult"); }
        }

        private string messageDialogMsg;

        public string MessageDialogMsg
        {
            get { return messageDialogMsg; }
            set { messageDialogMsg = value; RaisePropertyChanged("MessageDialogMsg"); }
        }

        /// <summary>
        /// Makes the dialog visible first, which also turns its buttons on, then stores the
        /// callback and the message. A second call before the first dialog closes replaces both.
        /// </summary>
        public void ShowMessageDialog(string message, Action action)
        {
            MessageDialogVisible = true;
            MessageDialogClosedAction = action;
            MessageDialogMsg = message;
        }

        /// <summary>
        /// Confirms the dialog. It hides the buttons, runs MessageDialogClosedAction on a
        /// background worker, and hides the dialog once that work finishes.
        /// </summary>
        public void MessageDialogOK()
        {
            // The buttons are hidden before the callback starts, so OK cannot be pressed again
            // while it runs.
            MessageDialogOptVisible = false;
            BackgroundWorker worker = new BackgroundWorker();
            // The callback runs on a thread-pool thread, so any work it does on UI objects must be
            // marshalled back. A null callback just lets the worker finish.
            worker.DoWork += (s, e) =>
            {
                if (MessageDialogClosedAction != null)
                {
                    MessageDialogClosedAction();
                }
            };
            // BackgroundWorker raises this event even when the callback throws, passing the
            // exception in e.Error; the dialog then shows that error instead of hiding. The event
            // runs on the starting thread's synchronization context when one exists.
            worker.RunWorkerCompleted += (s, e) =>
            {
                if (e.Error != null)
                {
                    ShowMessageDialog(e.Error.Message, null);
                    return;
                }
                MessageDialogVisible = false;
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Closes without running the callback and clears both the callback and the message.
        /// MessageDialogOK, by contrast, leaves them in place until the next ShowMessageDialog.
        /// </summary>
        public void MessageDialogCancel()
        {
            MessageDialogVisible = false;
            MessageDialogClosedAction = null;
            MessageDialogMsg = null;
        }
    }

    /// <summary>
    /// Groups the saved login accounts, the login user type and the selected template. The accounts
    /// list starts empty rather than null.
    /// </summary>
    public class OtherSettings
    {
        public ObservableCollection<LoginAccount> LoginAccounts { get; set; } = new ObservableCollection<LoginAccount>();
        public LoginUserType LoginUserType { get; set; }
        public IdName SelectedPrintTemplate { get; set; }
    }
}
