/*
 * Handles sign-in: it restores saved credentials, sets the default delivery date and logs in on a
 * BackgroundWorker. A successful login stores the user in GlobalContext and HttpJsonRequest,
 * starts loading global config, storage areas, print templates and baskets on a separate task, and
 * reports a start event with the version read from the update tool's XML config. The completion
 * handler saves or clears the stored credentials. Login_Executed then records the account shortcut
 * and swaps the main window for App.WinIndex.
 */
using ZensaLix.AiMVVM.Command;
using ZensaLix.AiMVVM.Model;
using ZensaLix.AiMVVM.ViewModel;
using ZensaLix.Models;
using ZensaLix.Models.JsonModels.System;
using ZensaLix.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using ZensaLix.BusinessFramework;
using System.ComponentModel;
using ZensaLix.Models.Interfaces.BusinessFramework;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.UIResources.Enums;
using System.Collections.ObjectModel;
using System.Windows;
using ZensaLix.Models.JsonModels.Update;
using System.Windows.Input;
using System.Xml.Linq;
using ZensaLix.Models.JsonModels.Public;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.BusinessFramework.BaseBusiness;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.HttpCommon;

namespace WinSorting.WPF.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// CustomerSortingViewModel reads delivery_date through this static field.
        /// </summary>
        public static LoginViewModel staticInstance;

        /// <summary>
        /// Replaced in the constructor by the saved user info, which can be null; it is read only
        /// there, because login builds a fresh request.
        /// </summary>
        LoginReq _loginReq = new LoginReq();

        bool _showLoading;
        /// <summary>
        /// 是否显示执行中
        /// </summary>
        public bool ShowLoading
        {
            get { return _showLoading; }
            set { _showLoading = value; RaisePropertyChanged("ShowLoading"); }
        }

        Visibility _loadingVisiblity = Visibility.Collapsed;
        /// <summary>
        /// 登录中遮罩层显示
        /// </summary>
        public Visibility LoadingVisiblity
        {
            get { return _loadingVisiblity; }
            set { _loadingVisiblity = value; RaisePropertyChanged("LoadingVisiblity"); }
        }

        private string _userCode;

        public string UserCode
        {
            get { return _userCode; }
            set { _userCode = value; RaisePropertyChanged("UserCode"); }
        }

        bool showLoadedLoading;
        /// <summary>
        /// 切换AI官网加载中
        /// </summary>
        public bool ShowLoadedLoading
        {
            get { return showLoadedLoading; }
            set { showLoadedLoading = value; RaisePropertyChanged("ShowLoadedLoading"); }
        }

        string _delivery_date;
        /// <summary>
        /// 交货日期
        /// </summary>
        public string delivery_date
        {
            get { return _delivery_date; }
            // Stores only the date part as yyyy-MM-dd. A value with a time of day keeps just its
            // date, and null or text that does not parse becomes the current date, so the property
            // is never empty after its first assignment.
            set
            {
                //限制分拣只保留日期
                DateTime dt = DateTime.Now;
                if (!DateTime.TryParse(value, out dt))
                    dt = DateTime.Now;
                _delivery_date = dt.ToString("yyyy-MM-dd");
                RaisePropertyChanged("delivery_date");
            }

        }

        private string _currentPassWord;

        public string CurrentPassWord
        {
            get { return _currentPassWord; }
            set
            {
                if (_currentPassWord == value)
                    return;

                _currentPassWord = value; RaisePropertyChanged("CurrentPassWord");
            }
        }

        bool _isSaveUserInfo;
        public bool IsSaveUserInfo
        {
            get { return _isSaveUserInfo; }
            set { _isSaveUserInfo = value; RaisePropertyChanged("IsSaveUserInfo"); }
        }

        private string _tipAiconPath = "iconMsgTip";

        public string TipAiconPath
        {
            get { return _tipAiconPath; }
            set
            {
                if (_tipAiconPath == value)
                    return;

                _tipAiconPath = value; RaisePropertyChanged("TipAiconPath");
            }
        }

        private string _errMsgContent;

        public string ErrMsgContent
        {
            get { return _errMsgContent; }
            set
            {
                if (_errMsgContent == value)
                    return;

                _errMsgContent = value; RaisePropertyChanged("ErrMsgContent");
            }
        }

        ICommand _loginCommand;

        ObservableCollection<Models.LoginAccount> loginAccounts;

        public ObservableCollection<Models.LoginAccount> LoginAccounts
        {
            get
            {
                return loginAccounts;
            }

            set
            {
                loginAccounts = value;
                RaisePropertyChanged("LoginAccounts");
            }
        }

        public LoginViewModel()
        {
            // Saved credentials fill the form and tick the save box; when none are saved, the
            // fields stay empty and the box unticked.
            _loginReq = BusinessFactory.GetInstance().GetAppConfigService().GetUserInfo();
            if (_loginReq != null)
            {
                UserCode = _loginReq.name;
                CurrentPassWord = _loginReq.password;

                IsSaveUserInfo = true;
            }
            // Assigned even when no credentials were saved, in which case it is null.
            AppConfigService.UserName = UserCode;
            DateTime dt = DateTime.Now;
            // Before 12:00 local time the default is today; from 12:00 on it is the next day. For
            // example, 11:59 gives today's date and 12:00 gives tomorrow's.
            if (dt.TimeOfDay < TimeSpan.FromHours(12))
            {
                delivery_date = DateTime.Today.ToString("yyyy-MM-dd");
            }
            else
            {
                //延期一天
                delivery_date = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            }
            GlobalConstValueUtils.SetOsVersion();
            // The same collection object as in the settings, so accounts added here after login
            // also change GlobalContext.OtherSettings.
            LoginAccounts = GlobalContext.OtherSettings.LoginAccounts;
        }

        public ICommand LoginCommand
        {
            get
            {
                if (_loginCommand == null)
                {
                    _loginCommand = new RelayCommand(Login_Executed);
                }
                return _loginCommand;
            }
        }

        /// <summary>
        /// 登陆事件
        /// </summary>
        public void Login_Executed()
        {
            // Both fields must be non-empty before anything is sent. The overlay shown next is
            // hidden in the callback, which runs when the worker completes.
            if (string.IsNullOrEmpty(UserCode))
            {
                CommonService.MsgBoxService.ShowMsg("请输入账号", "登陆提示", ZensaLix.UIResources.Enums.ShowModes.MsgBoxOK);
                return;
            }
            if (string.IsNullOrEmpty(CurrentPassWord))
            {
                CommonService.MsgBoxService.ShowMsg("请输入密码", "登陆提示", ZensaLix.UIResources.Enums.ShowModes.MsgBoxOK);
                return;
            }
            LoadingVisiblity = Visibility.Visible;

            // A null or empty errMsg means the login succeeded.
            ExcuteLogin((errMsg) =>
            {
                LoadingVisiblity = Visibility.Collapsed;
                if (string.IsNullOrEmpty(errMsg))
                {
                    //添加登录账号快捷方式
                    var loginAccount = LoginAccounts.FirstOrDefault(p => p.Account == UserCode);
                    if (loginAccount != null)
                    {
                        loginAccount.Password = CurrentPassWord;
                        loginAccount.UserName = GlobalContext.CurrentLoginUser.data.cn_name;
                    }
                    else
                    {
                        loginAccount = new Models.LoginAccount();
                        loginAccount.Account = UserCode;
                        loginAccount.Password = CurrentPassWord;
                        loginAccount.UserName = GlobalContext.CurrentLoginUser.data.cn_name;
                        if (CommonSettings.Instance.IsSorter)
                        {
                           LoginAccounts.Add(loginAccount);                            
                        }
                    }
                    // The settings are written before the window switch. The index window's
                    // accounts grid is bound to the same collection and starts hidden.
                    BusinessFactory.GetInstance().GetAppConfigService().UpdateOtherSettingsJson();
                    Application.Current.MainWindow?.Hide();
                    Application.Current.MainWindow = App.WinIndex;
                    App.WinIndex.accountsGrid.DataContext = LoginAccounts;
                    App.WinIndex.accountsGrid.Visibility = Visibility.Collapsed;
                    App.WinIndex.Show();
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        CommonService.MsgBoxService.ShowMsg(errMsg, "提示", ZensaLix.UIResources.Enums.ShowModes.MsgBoxOK);
                    });
                }

            });
        }

        /// <summary>
        /// Clearing user_name first lets the completion handler tell success from failure, since
        /// only a successful response replaces CurrentLoginUser. Success leaves e.Result null and
        /// failure sets it to the error text, which loginCompleted receives as a string.
        /// </summary>
        public void ExcuteLogin(Action<string> loginCompleted)
        {
            GlobalContext.CurrentLoginUser.data.user_name = null;
            AppConfigService.UserName = UserCode;
            var instance = new BackgroundWorker();
            //工作
            instance.DoWork += (object s, DoWorkEventArgs e) =>
            {
                LoginReq req = new LoginReq();
                req.name = UserCode;
                req.password = CurrentPassWord;
                // Sorter installs send account_type 0, all others 1.
                req.account_type = !CommonSettings.Instance.IsSorter ? 1 : 0;                
                string errMsg;
                LoginResp resp;
                //登录验证
                var _cusService = BusinessFactory.GetInstance().GetJsonDataService<LoginReq, LoginResp>();
                if (_cusService.GetJsonData(req, out resp, out errMsg, true, "application/json; charset=UTF-8", 2))
                {
                    // The response and MQTT config are stored first. HttpJsonRequest.uid and
                    // username are static, so the values set here are shared process-wide and are
                    // in place before the config task starts and the version report is sent.
                    // HasLogin makes the later requests carry sid, token and the user headers.
                    resp.HasLogin = true;
                    GlobalContext.CurrentLoginUser = resp;
                    ContextService.GetMqttConfig();
                    // The order-line updates of this gateway arrive over MQTT once connected.
                    MqttHelper.update_code = resp.data.update_code;
                    if (CommonSettings.Instance.MqttConfig != null)
                        MqttHelper.startMqtt();
                    #region 保存真正的网关地址
                    LocalConfigService.SaveRealAddress(resp.data.update_code);

                    //登录后记录sid
                    HttpJsonRequest.uid = resp.data.sid;
                    HttpJsonRequest.username = resp.data.user_name;
                    #endregion

                    #region 异步初始化其他配置参数
                    // The task is not awaited, so the login can complete and the index window open
                    // before config, storage areas, templates and baskets have loaded. An
                    // exception stops the remaining steps and is shown in a message box on the UI
                    // thread.
                    Task.Run(() =>
                    {
                        try
                        {
                            ContextService.GetGlobalConfig();
                            ContextService.GetStorageAreaList();
                            ContextService.GetStorageHouseList();
                            ContextService.GetAllPrintTemplate();
                            string template = null;
                            // When no template is selected, or the selected one has id "0", null
                            // is passed to GetPrintTemplate.
                            if (GlobalContext.SelectedPrintTemplate != null && GlobalContext.SelectedPrintTemplate.id != "0")
                            {
                                template = GlobalContext.SelectedPrintTemplate.id;
                            }
                            GlobalContext.PrintTemplate = ContextService.GetPrintTemplate(template);
                            ContextService.GetBasketList();
                        }
                        catch (Exception ex)
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                CommonService.MsgBoxService.ShowMsg(ex.Message, "错误提示", ShowModes.MsgBoxOK);
                            });
                        }
                    });
                    #endregion

                    //获取打印机配置参数
                    BusinessFactory.GetInstance().GetAppConfigService().GetPrinterSettingInfo();

                    RespBase resp3;
                    var _update = BusinessFactory.GetInstance().GetJsonDataService<UploadVersionReq, RespBase>();
                    UploadVersionReq uploadReq = new UploadVersionReq();
                    uploadReq.event_code = "start_collection";
                    uploadReq.app_code = Models.GlobalContext.AppCode;
                    uploadReq.project_domain = resp.data.update_code;
                    // VersionNum is 0 when the update config file or its element is missing or is
                    // not an integer.
                    uploadReq.app_inside_version = GetUpdateConfig().MainProgramConfig.VersionNum;
                    // The registry value is used when present; otherwise WriteMachineCode supplies
                    // one.
                    uploadReq.device_id = IniUtils.ReadRegistry("MachineID") ?? IniUtils.WriteMachineCode();
                    uploadReq.app_version = AppConsts.AppVersion;
                    uploadReq.expand = "{\"mobile_model\":\"windows\",\"mobile_sys_version\":\"6.6\"}";
                    // Exceptions from the report are swallowed, so a failed report does not turn a
                    // successful login into a failure; errMsg is overwritten but not read again on
                    // this path.
                    try
                    {
                        _update.GetJsonData(uploadReq, out resp3, out errMsg, true, "application/x-www-form-urlencoded");
                    }
                    catch
                    {

                    }
                }
                else
                {
                    // Runs on the worker thread. An empty service message is replaced by a fixed
                    // retry message, so a failed login always yields a non-empty result.
                    ErrMsgContent = string.IsNullOrEmpty(errMsg) ? "登录失败，请重试" : errMsg;
                    e.Result = ErrMsgContent;
                }
            };
            //完成事件
            instance.RunWorkerCompleted += (object s, RunWorkerCompletedEventArgs e) =>
            {
                // Credentials are saved or cleared only when the current user has a non-empty
                // user_name, which after the reset in ExcuteLogin means a successful response
                // carrying one. Otherwise the stored credentials are left as they were.
                if (!string.IsNullOrEmpty(GlobalContext.CurrentLoginUser.data?.user_name))
                {
                    if (IsSaveUserInfo)
                    {
                        //保存用户信息
                        BusinessFactory.GetInstance().GetAppConfigService().SaveUserInfo(UserCode, CurrentPassWord);
                    }
                    else
                    {
                        //清除账号信息
                        BusinessFactory.GetInstance().GetAppConfigService().SaveUserInfo("" , "");
                    }
                }
                loginCompleted?.Invoke(e.Error != null ? e.Error.Message : e.Result?.ToString());
            };
            instance.RunWorkerAsync();
        }

        /// <summary>
        /// A load error or a missing section returns a default UpdateConfigInfo. Each missing child
        /// element yields an empty string, and VersionNum falls back to 0 when absent or not an
        /// integer; for example, "12a" gives 0.
        /// </summary>
        public UpdateConfigInfo GetUpdateConfig()
        {
            try
            {
                var updateConfigResult = new UpdateConfigInfo();
                XElement xmlDoc = XElement.Load(_upateConfigFilePath);
                if (xmlDoc == null)
                {
                    return updateConfigResult;
                }

                XElement mainProgramConfig = xmlDoc.Element("MainProgramConfig");
                XElement updateToolConfig = xmlDoc.Element("UpdateConfig");
                // Both sections must exist; if either is absent, nothing is read, even from the
                // one that is present.
                if (mainProgramConfig == null || updateToolConfig == null)
                {
                    return updateConfigResult;
                }

                updateConfigResult.MainProgramConfig.ClientCode = mainProgramConfig.Element("ClientCode") == null ? "" : mainProgramConfig.Element("ClientCode").Value;
                updateConfigResult.MainProgramConfig.Path = mainProgramConfig.Element("Path") == null ? "" : mainProgramConfig.Element("Path").Value;
                updateConfigResult.MainProgramConfig.Name = mainProgramConfig.Element("Name") == null ? "" : mainProgramConfig.Element("Name").Value;
                updateConfigResult.MainProgramConfig.Title = mainProgramConfig.Element("Title") == null ? "" : mainProgramConfig.Element("Title").Value;
                updateConfigResult.MainProgramConfig.Process = mainProgramConfig.Element("Process") == null ? "" : mainProgramConfig.Element("Process").Value;
                updateConfigResult.MainProgramConfig.Saas_Version = mainProgramConfig.Element("Saas_Version") == null ? "" : mainProgramConfig.Element("Saas_Version").Value;
                updateConfigResult.MainProgramConfig.VersionCode = mainProgramConfig.Element("VersionCode") == null ? "" : mainProgramConfig.Element("VersionCode").Value;
                updateConfigResult.MainProgramConfig.CustomerCode = mainProgramConfig.Element("CustomerCode") == null ? "" : mainProgramConfig.Element("CustomerCode").Value;
                string vm = mainProgramConfig.Element("VersionNum") == null ? "" : mainProgramConfig.Element("VersionNum").Value;
                int vertionNum = 0;
                int.TryParse(vm, out vertionNum);
                updateConfigResult.MainProgramConfig.VersionNum = vertionNum;
                updateConfigResult.UpdateConfig.Name = updateToolConfig.Element("Name") == null ? "" : updateToolConfig.Element("Name").Value;
                updateConfigResult.UpdateConfig.BackupPath = updateToolConfig.Element("BackupPath") == null ? "" : updateToolConfig.Element("BackupPath").Value;
                updateConfigResult.UpdateConfig.UpdateTempPath = updateToolConfig.Element("UpdateTempPath") == null ? "" : updateToolConfig.Element("UpdateTempPath").Value;
                return updateConfigResult;
            }
            catch (Exception)
            {
                return new UpdateConfigInfo();
            }
        }

        /// <summary>
        /// A relative path, resolved against the process's current directory.
        /// </summary>
        private static readonly string _upateConfigFilePath = @"..\AiUpdate\Config\UpdateConfig.xml";
    }
}
