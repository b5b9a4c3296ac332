/*
 * Supplies the library's user-facing message texts in English or Chinese. Each property reads the
 * static LanguageTypeStroage.LanguageType on every get, so changing that setting changes later
 * reads without a new instance. It implements INotifyPropertyChanged, but the getters never raise
 * the event; a caller that switches the language raises it through OnPropertyChanged.
 */
using System.ComponentModel;

namespace ZensaLix.HttpCommon.Language
{
    public class StringKey : INotifyPropertyChanged
    {
        /// <summary>
        /// 本地网络不可用，请检查网络连接
        /// </summary>
        public string msg_LocalNetworkUnavailable
        {
            get
            {
                // English is the only explicit case, and every other LanguageTypes value returns
                // the Chinese text. That Chinese text equals the literal that HttpWeb.Check and
                // HttpWebDownload.DoWork pass to OnDataComplete, and those methods keep their own
                // copy.
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "Local network is unavailable, please check the network";
                    default:
                        return "本地网络不可用，请检查网络连接";
                }
            }
        } 

        /// <summary>
        /// 服务器地址为空
        /// </summary>
        public string msg_ServerAddressEmpty
        {
            get
            {
                // The Chinese text appears, with an exclamation mark, inside the JSON message
                // HttpUpLoad.Check reports for an empty ServerUrl.
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "The server address is empty";
                    default:
                        return "服务器地址为空";
                }
            }
        } 

        /// <summary>
        /// 保存地址为空
        /// </summary>
        public string msg_SaveAddressEmpty
        {
            get
            {
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "The save address is empty";
                    default:
                        return "保存地址为空";
                }
            }
        }

        /// <summary>
        /// 文件被占用
        /// </summary>
        public string msg_FileOccupied
        {
            get
            {
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "The file is occupied";
                    default:
                        return "文件被占用";
                }
            }
        } 

        /// <summary>
        /// 文件已存在
        /// </summary>
        public string msg_FileAlreadyExist
        {
            get
            {
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "File already exists";
                    default:
                        return "文件已存在";
                }
            }
        }

        /// <summary>
        /// 停止http链接
        /// </summary>
        public string msg_StopHttpConnect
        {
            get
            {
                // The Chinese text equals the literal that the request classes report on
                // cancellation, and that HttpWebDownload.DoWork reports when IsEmploy is true.
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "Stop Http interlinking";
                    default:
                        return "停止http链接";
                }
            }
        } 

        /// <summary>
        /// 文件下载出现异常
        /// </summary>
        public string msg_DownloadFileException
        {
            get
            {
                // HttpWebDownload reports this Chinese text, followed by a full-width exclamation
                // mark, when a download throws.
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "Anomalies in downloading the file";
                    default:
                        return "文件下载出现异常";
                }
            }
        } 

        /// <summary>
        /// 请求出现异常
        /// </summary>
        public string msg_RequestException
        {
            get
            {
                // HttpWeb uses this Chinese text, followed by a full-width exclamation mark, as
                // its fixed failure message.
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "Anomalies in requesting the file";
                    default:
                        return "请求出现异常";
                }
            }
        }

        /// <summary>
        /// 文件上传响应出现异常
        /// </summary>
        public string msg_FileUploadResponseException
        {
            get
            {
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "The response of file uploading appears abnormal";
                    default:
                        return "文件上传响应出现异常";
                }
            }
        }

        /// <summary>
        /// 文件上传请求出现异常
        /// </summary>
        public string msg_FileUploadRequestException
        {
            get
            {
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "The request of file uploading appears abnormal";
                    default:
                        return "文件上传请求出现异常";
                }
            }
        }

        /// <summary>
        /// 本地目录文件不存在
        /// </summary>
        public string msg_LocalDirFileNotExist
        {
            get
            {
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "The request of file uploading appears abnormal";
                    default:
                        return "文件上传请求出现异常";
                }
            }
        }

        /// <summary>
        /// 本地文件路径为空
        /// </summary>
        public string msg_LocalFileDirEmpty
        {
            get
            {
                // Matches, with an exclamation mark, the JSON message HttpUpLoad.Check reports for
                // an empty LocalUrl.
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "The local file path is empty";
                    default:
                        return "本地文件路径为空";
                }
            }
        }

        /// <summary>
        /// 服务器连接失败，请检查网络是否正常
        /// </summary>
        public string msg_ConnectingToServerFailed
        {
            get
            {
                switch (LanguageTypeStroage.LanguageType)
                {
                    case Utils.LanguageTypes.en_US:
                        return "Failed to connect to server. Please check the network";
                    default:
                        return "服务器连接失败，请检查网络是否正常！";
                }
            }
        }



        #region INotifyPropertyChanged接口实现

        /// <summary>
        /// Nothing in this class raises this event except OnPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Passing a null or empty property
        /// name is the INotifyPropertyChanged way to tell bindings that every property may have
        /// changed, as after a language switch.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #endregion
    }
}
