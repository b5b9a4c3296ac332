/*
 * Installs process-wide handlers for unhandled exceptions from Windows Forms, the WPF dispatcher
 * and the AppDomain, and decides for each source whether the client keeps running or restarts.
 * PartInit must run once a WPF Application object exists, because it subscribes to
 * Application.Current. Each handler logs the error. The AppDomain handler also writes a mini dump
 * and passes an HTML report to SendEmail, which either mails it or logs it. That report is built
 * by GetMailExceptionTitle and GetMailContent, and the mail setting is read from configuration on
 * every call. When a handler's own logging fails, it falls back to the localized system-error
 * message and a restart.
 */
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.Models.JsonModels.System;
using ZensaLix.Utils;
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.BusinessFramework.BaseBusiness;
 
using WinSorting.WPF.Language;
using WinSorting.WPF.Utils;

namespace WinSorting.WPF.Manager
{
    /// <summary>
    /// 异常管理
    /// </summary>
    public class ExceptionManager
    {


        #region 初始化

        /// <summary>
        /// 异常管理初始化
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        public bool PartInit(out string errorMessage)
        {
            Log.Write(Log.LogType.INFO, "开始启动异常管理类", "", "");
            errorMessage = string.Empty;
            bool isSuccess;

            // Any failure while subscribing lands in the catch and is reported through
            // errorMessage with a false return. Examples are Application.Current being null, or
            // Windows Forms refusing the mode change after a window already exists.
            try
            {
                // WinForm异常
                System.Windows.Forms.Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.CatchException);
                // CatchException mode routes exceptions from Windows Forms message loops to this
                // event instead of letting them reach the AppDomain handler.
                System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(
                    Application_ThreadException);

                // WPF异常, 向Thread Dispatcher发送消息, 提示Thread遇到无法继续处理的错误;
                System.Windows.Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(
                    Current_DispatcherUnhandledException);

                // 未处理的异常
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                isSuccess = true;
            }
            catch (Exception err)
            {
                errorMessage += "无法启动异常管理, 异常消息: " + err;
                isSuccess = false;
            }
            return isSuccess;
        }

        #endregion

        #region Handle Exceptions

        /// <summary>
        /// WinForm异常捕获事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // The exception is only logged and the thread keeps running; the message box and
            // restart below run only if logging itself throws.
            try
            {
                Log.Write(Log.LogType.ERROR, e, "Application_ThreadException", "ApplicationHelper.Application_ThreadException");
            }
            catch (Exception err2)
            {
                //发生致命错误                
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.msg_SystemError);
                ApplicationManager.ReStart();
            }
        }

        /// <summary>
        /// 未处理的异常，记录日志后重启程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Every path here ends in the message and restart: the catch repeats them, so a
            // failure in logging, dumping or mailing still restarts the client.
            try
            {
                // 记录错误日志
                Log.Write(Log.LogType.ERROR, e, "未处理的异常信息", "ApplicationHelper.CurrentDomain_UnhandledException");
                // 生成错误错误文件
                DumpUtils.CreateMiniDump(Application.Current);
                // ExceptionObject is typed as object; only Exception instances can be formatted by
                // GetMailContent, so other values skip the report.
                if (e.ExceptionObject is Exception)
                {
                    // 发送邮件
                    SendEmail(GetMailExceptionTitle(), GetMailContent(e.ExceptionObject as Exception));
                }

                // 发生致命错误
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.msg_SystemError);
                ApplicationManager.ReStart();
            }
            catch (Exception err)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.msg_SystemError);
                ApplicationManager.ReStart();
            }

        }

        /// <summary>
        /// 记录异常日志，重启程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Exceptions whose stack trace contains AddLogicalChild are reported through SendEmail
            // and marked handled, with no message box and no restart.
            if (e.Exception.StackTrace.IndexOf("AddLogicalChild") > 0)
            {

                SendEmail(GetMailExceptionTitle(), GetMailContent(e.Exception));
                e.Handled = true;
                return;
            }
            // Errors raised inside the text editor's split-position or text-pointer code are
            // swallowed silently, without logging.
            if (e.Exception.StackTrace.IndexOf("TextEditor.IsBadSplitPosition") > 0 
                ||
                e.Exception.StackTrace.IndexOf("TextPointer.InitializeOffset")>0)
            {             
                e.Handled = true;
                return;
            }
            try
            {
                // When an inner exception exists, its stack trace is logged in place of the outer
                // one.
                if (e.Exception.InnerException != null)
                {
                    Log.Write(Log.LogType.ERROR, e, e.Exception.InnerException.StackTrace.ToString(System.Globalization.CultureInfo.InvariantCulture), "ApplicationHelper.Current_DispatcherUnhandledException");
                   
                    
                }
                else
                {
                    Log.Write(Log.LogType.ERROR, e, e.Exception.StackTrace, "ApplicationHelper.Current_DispatcherUnhandledException");
                
                }
                // Showing the raw message and setting Handled keeps the dispatcher running, so
                // ordinary UI errors do not restart the client.
                System.Windows.MessageBox.Show(e.Exception.Message, "System Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                e.Handled = true;

            }
            catch
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.msg_SystemError);
                ApplicationManager.ReStart();
            
            }
            // Handled is also set on the fallback path, after a restart has been requested.
            e.Handled = true;
        }


        /// <summary>
        /// 发送邮件给开发人员
        /// </summary>
        /// <param name="subject">邮件标题</param>
        /// <param name="msg">邮件内容</param>
        public static void SendEmail(string subject, string msg)
        {
            // When mail is turned off or can't be sent, the report goes to the error log instead,
            // and any logging failure is discarded so this method never throws.
            if (GetIsSendExceptionEmail())
            {
                try
                {
                    MailHelper.Send(subject, msg);
                    return;
                }
                catch {; }
            }
            try { Log.Write(Log.LogType.ERROR, msg, subject, ""); }
            catch {; }
        }


        /// <summary>
        /// 获取邮件异常标题
        /// </summary>
        public string GetMailExceptionTitle()
        {
            // With no logged-in user the name is empty, giving a title that ends in "[] ". If
            // reading the login context throws, a fixed title without brackets is returned.
            try
            {
                string userName = string.Empty;
                LoginResp loginResp = GlobalContext.CurrentLoginUser;
                if (loginResp != null && loginResp.data != null)
                {
                    userName = loginResp.data.user_name;
                }
                return "PC客户端异常来了 (╰_╯)# " + "[" + userName + "] ";
            }
            catch (Exception)
            {
                return "PC客户端异常来了~~~";
            }
        }

        /// <summary>
        /// 获取邮件异常内容
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public string GetMailContent(Exception ex)
        {
            //邮件内容
            string content = "";

            //系统异常
            try
            {
                // Each section sits in its own try: a failure appends that exception's message and
                // the rest of the report is still built. Lines are separated with HTML <br/> tags
                // for a mail body.
                content += "[机器名  " + Environment.MachineName + "]  <br/>";
                content += "[用户名  " + Environment.UserName + "]  <br/>";
                content += "[处理器数量   " + Environment.ProcessorCount.ToString() + "]  <br/>";
                content += "[公共语言运行时版本(CLR)  " + Environment.Version?.ToString() + "]  <br/>";
            }
            catch (Exception ex2)
            {
                content += ex2.Message;
            }

            //客户端信息
            try
            {
                var userName = string.Empty;
                var loginResp = GlobalContext.CurrentLoginUser;
                if (loginResp != null && loginResp.data != null)
                {
                    userName = loginResp.data.user_name;
                }

                content += "<br/>[客户端ip    " + ServerUriService.IP + "]  <br/>";
                content += "[客户端版本   " + App.VERSION + "]  <br/>"; ;
                content += "[客户端mac   " + ServerUriService.MAC + "]  <br/>";
                content += "[登录账号    " + userName + "] <br/>";
                content += "[服务器地址  " + ServerUriService.ConfigPortalUrl + "] <br/>";
            }
            catch (Exception ex2)
            {
                content += ex2.Message;
            }

            //主机信息
            try
            {
                content += "[软件安装路径" + GlobalConstValueUtils.CURRENT_PATH + "] <br/><br/>";
                content += "[操作系统版本" + WindowsVersion.GetWindowsVersionStr() + " ] <br/><br/>";
            }
            catch (Exception ex2)
            {
                content += ex2.Message;
            }

            //异常内容
            content += "<br/>[=========当前异常正文开始===========================================================================   <br/><br/>";
            // The exception chain is rendered innermost first by GetExceptionMessage.
            content += GetExceptionMessage(ex);
            content += "<br/>[=========客户端异常日志正文开始========================================================================   <br/><br/>";
            content += "<br/><br/>";

            //小狗
            content += "<br/><br/>";
            content += "         __@  <br/>";
            content += "o。   _`\\<,_  <br/>";
            content += "  ...(*)/ (*) <br/>";
            return content;
        }

   

        /// <summary>
        /// 获取Err日志
        /// </summary>
        /// <returns></returns>
        public static string GetErrLog()
        {
            string content = string.Empty;
            // The path is CURRENT_PATH plus log\Err\ and today's date as yyyyMMdd.log, so only the
            // current day's file is read.
            string fileName = GlobalConstValueUtils.CURRENT_PATH + "\\log\\Err" + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(fileName) == false)
            {
                // A missing file yields the placeholder 无 ("none"), while a read failure yields an
                // empty string, so the two cases can be told apart.
                return "无";
            }
            try
            {
                using (TextReader reader = new StreamReader(fileName))
                {
                    content = reader.ReadToEnd();
                    reader.Close();
                }
            }
            catch
            {
                return content;
            }
            return content;
        }


        /// <summary>
        /// 是否发送异常邮箱
        /// </summary>
        /// <returns></returns>
        private static bool GetIsSendExceptionEmail()
        {

            try
            {
                var isSendExceptionEmail = GlobalConstValueUtils.IsSendExceptionEmail;
                // Any value other than "false", in any letter case, turns mail on. A null setting
                // throws in ToLower and is caught, turning mail off.
                if (isSendExceptionEmail.ToLower() != "false")
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 遍历异常消息
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static string GetExceptionMessage(Exception ex)
        {
            string message = string.Empty;
            // Recursion walks down the InnerException chain before appending the current
            // exception. For an outer A wrapping B, the text is B's block and then A's, each
            // closed by <hr/>.
            if (ex.InnerException != null)
            {
                message += GetExceptionMessage(ex.InnerException);
            }
            message += "<br/>异常消息：" + ex.Message;
            message += "<br/>异常类型：" + ex.GetType()?.ToString();
            message += "<br/>异常来源：" + ex.Source;
            message += "<br/>异常堆栈信息：" + ex.StackTrace;
            message += "<hr/>";
            return message;
        }



        #endregion

        #region Release Exceptions

        /// <summary>
        /// Nothing is released here; the handlers subscribed in PartInit stay attached.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion
    }
}
