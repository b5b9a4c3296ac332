/*
 * Supplies the user-facing status and error texts in English or Chinese. Every property reads the
 * shared GlobalContext's language on each access and returns the English text only when it is En.
 * Any other value, including the default, gives the Chinese text. Because the choice is made on
 * every read, switching languages changes the next read at once. Nothing here raises
 * PropertyChanged when the language changes, so bound views keep the text they already show.
 */
using ZensaLix.Utils;
using System.ComponentModel;

namespace ZensaLix.BusinessFramework.Language
{
    /// <summary>
    /// Implements INotifyPropertyChanged so views can bind to the texts. The event fires only when
    /// OnPropertyChanged is called.
    /// </summary>
    public class StringKey : INotifyPropertyChanged
    {
        #region Other

        public string msg_PictureTryAgain//Program_Pic_Error图片保存失败,请重试!
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    return "Failed to save the picture. Please try again";
                }
                else
                {
                    return "图片保存失败,请重试!";
                }
            } 
        }

        

        public string msg_GetServerresultPropertyFailed//Program_Get_ServerResult_Failure调用远程方法
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    // Both texts end in an open clause so that callers can append the type name
                    // directly after them.
                    return "Failed to get the serverresult property of the message object returned while calling the remote method. Please check whether the return type you sent is correct or not. The type is ";
                }
                else
                {
                    return "在调用远程方法时，获取不到返回消息对象中的serverresult属性，请确认您传入的返回类型是否有错误!传入类型为";
                }
            }
        }

        public string msg_DonotHaveAccessToTheServer//Program_NoAccessTOServer网络不通无法答复库登陆
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    return "The server is inaccessible, please check your network";
                }
                else
                {
                    return "无法访问服务器，请检查网络";
                }
            }
        }

        public string msg_GetConfigDataResultEmpy//Program_GetNullDataFromConfig
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    return "No data on config item is obtained, please check the config file.";
                }
                else
                {
                    return "未获取到配置项数据，请检查配置文件！";
                }
            }
        }

        public string msg_CanNotGetConfigInfoOfCurrSys
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    return "Unable to get the configuration information of the current system module";
                }
                else
                {
                    return "无法获取当前系统模块配置信息！";
                }
            }
        }

        public string msg_InitServiceConfig
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    return "Initializing network config...";
                }
                else
                {
                    return "正在初始化网络设置...";
                }
            }
        }

        

        #endregion

        #region 启动相关
        /// <summary>
        /// The startup texts below cover failures creating the user data folder, clearing temporary
        /// files and passing the compatibility check, plus a progress line for the environment
        /// check.
        /// </summary>
        public string msg_CheckUserFailed//创建用户文件出错
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    return "Failed to create the user data folder. Please check whether you have the relevant permission";
                }
                else
                {
                    return "用户数据文件夹创建错误!请确定您是否有文件夹权限!";
                }
            }
        }

        public string msg_CheckDirectoryFailed//清除临时文件出错
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    return "Failed to clear the temporary file, probably because the file is occupied";
                }
                else
                {
                    return "临时文件清理错误!可能是文件被占用无法删除!";
                }
            }
        }

        public string msg_CheckSystemEnvironment//检查系统环境
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    return "Checking system environment...";
                }
                else
                {
                    return "检测系统环境...";
                }
            }
        }
        public string msg_CheckProcessFailed//>兼容性检查失败
        {
            get
            {
                if (ContextService.GlobalContext.LanguageType == LanguageTypes.en_US)
                {
                    return ">Compatibility check failed";
                }
                else
                {
                    return "兼容性检查失败";
                }
            }
        }
        #endregion

        /// <summary>
        /// Raised only through OnPropertyChanged. The language properties never raise it
        /// themselves.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Checks for subscribers before invoking, so calling it with no listeners does
            // nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
    }
}
