/*
 * Describes one update file: id, original and saved names, extension, type key, checksum, path, a
 * nullable size, and text status and modify time. It shares its name with System.IO.FileInfo, so
 * code importing both namespaces must qualify it.
 */
namespace ZensaLix.Models.JsonModels.Update
{
    /// <summary>
    /// 文件信息对象
    /// </summary>
    public class FileInfo
    {
        #region Property
        /// <summary>
        /// 编号
        /// </summary>
        public int FileID { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 保存的文件名
        /// </summary>
        public string SaveName { get; set; }
        /// <summary>
        /// 后缀名
        /// </summary>
        public string ExtName { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string FileTypeKey { get; set; }
        /// <summary>
        /// 文件校验码
        /// </summary>
        public string FileMD5 { get; set; }
        /// <summary>
        /// 路径
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public double? FileSize { get; set; }
        /// <summary>
        /// Status has an explicit backing field but no logic, so it behaves like the
        /// auto-properties around it.
        /// </summary>
        private string _status;
        /// <summary>
        /// 打包状态
        /// </summary>
        public string Status { get => _status; set => _status = value; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Memo { get; set; }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public string ModifyTime { get; set; }
        #endregion
    }
}
