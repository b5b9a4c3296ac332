/*
 * Wraps a DownFileBiz instance: download requests are passed straight to it, and its completion
 * and progress callbacks are relayed to the public OnComplete and OnProcess delegates.
 */
using System;
using ZensaLix.BusinessFramework.BaseBusiness;

namespace ZensaLix.BusinessCommon.DownloadService
{
    public class FileDownLoadService
    {
        private readonly DownFileBiz _downLoadBiz;

        public FileDownLoadService()
        {
            // The relays are wired once here and read the public fields at call time, so handlers
            // assigned later are still reached.
            _downLoadBiz = new DownFileBiz
            {
                OnReturnComplete = OnCompleteInvoke,
                OnProcess = OnProcessInvoke
            };
        }

        public Action<bool, string, object> OnComplete;
        public Action<float, long, long> OnProcess;

        public void DownFileSync(string strServerUrl, string strLocUrl)
        {
            _downLoadBiz.DownFileSync(strServerUrl, strLocUrl);
        }

        private void OnCompleteInvoke(bool isSuccess, string errorMsg, object reserve)
        {
            // An unassigned handler is skipped, so the event is simply dropped.
            if (OnComplete != null)
                OnComplete(isSuccess, errorMsg, reserve);
        }

        private void OnProcessInvoke(float radio, long currentSize, long totalSize)
        {
            if (OnProcess != null)
                OnProcess(radio, currentSize, totalSize);
        }
    }
}
