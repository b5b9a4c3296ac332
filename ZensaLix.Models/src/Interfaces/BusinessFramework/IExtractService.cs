using System.ComponentModel;

namespace ZensaLix.Models.Interfaces.BusinessFramework
{
    /// <summary>
    /// 文件解压服务
    /// </summary>
    public interface IExtractService
    {
        /// <summary>
        /// 文件密码
        /// </summary>
        string ZipFilePassWord { get; set; }

        /// <summary>
        /// 解压--同步
        /// </summary>
        /// <param name="willExtractFile">压缩文件全路径</param>
        /// <param name="extractDirectory">解压目标目录全路径</param>
        void ExtractFileSync(string willExtractFile, string extractDirectory);

        /// <summary>
        /// 解压--异步
        /// </summary>
        /// <param name="willExtractFile">压缩文件全路径</param>
        /// <param name="extractDirectory">解压目标目录全路径</param>
        /// <param name="completedHandler">解压完成事件代理</param>
        void ExtractFileAync(string willExtractFile, string extractDirectory,RunWorkerCompletedEventHandler completedHandler=null);
        
    }
}
