/*
 * Downloads one file synchronously to a local path. It builds an HTTP download with the shared
 * headers and proxy, hands it to HttpManager, reports progress through OnProcess and reports the
 * outcome through OnReturnComplete. StopHttp can cut a running download and drops the completion
 * callback.
 */
using System;

using System.Net;
using ZensaLix.HttpCommon;
using ZensaLix.Models.Interfaces.BusinessFramework;
using ZensaLix.BusinessFramework.RemoteHelpers;
using ZensaLix.Utils;

namespace ZensaLix.BusinessFramework.BaseBusiness
{
    public class DownFileBiz : IDownloadService
    {
        public Boolean BCompare { get; set; }
        public Boolean BCheckExit = true;
        public bool SyncReturnComplete = true;
        private HttpBase _downLoad = null;
        public int FileSize { get; set; }
        public int RetryIndx { get; set; }

        public System.Action<bool, string, object> OnReturnComplete { get; set; }

        public System.Action<float, long, long> OnProcess { get; set; }

        public void StopHttp()
        {
            if (null != _downLoad)
            {
                // The callback is cleared first, so a download cut off here reports no completion
                // once the blocking call returns.
                OnReturnComplete = null;
                _downLoad.BCutHttp = true;
                _downLoad = null;
            }
        }


        public void DownFileSync(string strServerUrl, string strLocUrl)
        {
            //url不能为空
            if (strServerUrl.Length <= 0 || strLocUrl.Length <= 0)
            {
                Log.Write(Log.LogType.Info, "下载地址错误");
                return;
            }

            // The target folder is created before the request so the download has somewhere to
            // write.
            FileUtils.CreatePath(FileUtils.GetFilePath(strLocUrl));//目录

            // The download runs only when FileUtils.IsEmploy returns false for the local path.
            // Otherwise nothing is requested and no callback fires.
            if (!FileUtils.IsEmploy(strLocUrl))
            {
                WebHeaderCollection webHeader = HttpHeaderHelper.GetDownloadHttpHead();
                var iwebproxy = HttpProxyHelper.GetInstance().GetwWebProxy();
                _downLoad = new HttpDownload(webHeader,iwebproxy) { OnDataProcess = OnProcess };

                _downLoad.SetParam(strServerUrl, strLocUrl, null);//设置参数
                string strResponseString;
                Exception ex;
                //发出请求
                
                var requestResult = HttpManager.GetInstance().SyncAddHttp(_downLoad, out strResponseString, out ex);

                var downLoad = _downLoad;
                var onReturnComplete = OnReturnComplete;
                if (downLoad != null && onReturnComplete != null)
                {
                    downLoad.OnDataComplete = onReturnComplete;
                    // The callback receives the request result with null message and data. The
                    // response text and exception from the call are not passed on.
                    downLoad.OnDataComplete(requestResult, null, null);
                }
            }
        }
    }
}
