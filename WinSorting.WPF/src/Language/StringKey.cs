/*
 * Supplies interface texts as read-only properties that choose English or Chinese on each read,
 * based on LanguageService.LanguageType, so a language switch shows on the next read. Bindings see
 * the change only when a caller raises PropertyChanged through OnPropertyChanged, naming the
 * property or passing null for all properties, because the getters raise nothing themselves.
 */
using ZensaLix.BusinessCommon.Language;
using System;
using System.ComponentModel;

namespace WinSorting.WPF.Language
{
    public class StringKey :INotifyPropertyChanged
    {
      

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached. It is public, so outside code can
        /// trigger a binding refresh.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion


        /// <summary>
        /// Any language other than English, not only Chinese, falls back to the Chinese text.
        /// </summary>
        public string msg_SystemError
        {
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Sorry, but the system will restart as something has gone wrong" : "Windows分拣系统遇到问题需要重启，我们对此引起的不便表示抱歉。"; }
        }

        public string msg_InputUserName
        {
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Type your user name" : "请输入用户名!"; }
        }

        public string msg_InputPassword
        {
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Type your password" : "请输入密码!"; }
        }

        public string msg_UserNameCanNotInputChinese
        {
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "User name cannot include Chinese characters" : "用户名不能包含中文字符！"; }
        }

        public string msg_RightIdentify
        {
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Please type the captcha correctly" : "请填写正确的验证码！"; }
        }

        public string msg_loginfailed
        {
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Failed to get the user information" : "获取用户信息失败"; }
        }
        
        public string msg_upgradeTipBefore
        {
            // {0} is a string.Format placeholder that the caller fills in.
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Find new version {0}," : "发现新版本{0}，"; }
        }

        public string msg_ProgamHasChecked
        {
            // The English text is a single space rather than an empty string.
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? " " : "本产品已通过中央电教馆“数字校园解决方案”检测"; }
        }

        public string cmd_RememberPassword
        {
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Remember password" : "记住密码"; }
        }

        public string msg_ImmediatelyUpgrade
        {
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Upgrade Immediately" : "立即升级"; }
        }

        public string msg_upgradeTipAfter
        {
            // This property tests for Chinese instead of English, and both branches return the
            // same Chinese text, so the result does not depend on the language setting.
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.zh_CN ? "客户端版本与服务器版本{0}不匹配，继续使用可能会导致软件运行不稳定，请联系“系统管理员”。" : "客户端版本与服务器版本{0}不匹配，继续使用可能会导致软件运行不稳定，请联系“系统管理员”。"; }
        }

        public string cmd_Login
        {
            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Login" : "登 录"; }
        }

        public string msg_IpError
        {

            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Cannot connect to the server you filled in. Please check" : "无法连接至您填写的服务器，请检查输入。"; }
         
        }

        public string msg_ModifySuccess
        {

            get { return LanguageService.LanguageType == ZensaLix.Utils.LanguageTypes.en_US ? "Modified successfully" : "修改成功!"; }

        }

    }
}
