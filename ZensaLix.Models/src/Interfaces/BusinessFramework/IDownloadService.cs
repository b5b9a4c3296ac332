/*
 * Declares a file download contract. Callers assign OnProcess to receive progress and
 * OnReturnComplete to receive the final result. DownFileSync starts a transfer from a server
 * address to a local path, and StopHttp can be called to stop it.
 */
using System;

namespace ZensaLix.Models.Interfaces.BusinessFramework
{
    /// <summary>
    /// 下载服务的接口
    /// </summary>
    public interface IDownloadService
    {
        /// <summary>
        /// 完成回调
        /// </summary>
        Action<bool, string, object> OnReturnComplete { get; set; }

        /// <summary>
        /// 进度回调
        /// </summary>
        Action<float, long, long> OnProcess { get; set; }

        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="strServerUrl">服务器地址</param>
        /// <param name="strLocUrl">本地保存地址</param>
        void DownFileSync(string strServerUrl, string strLocUrl);

        void StopHttp();
    }
}
