/*
 * A plain record for one cached file: checksum, name, remote, local and FTP locations, size as
 * text, a reference count, last change time and a reserve field. It has no behaviour.
 */
using System;

namespace ZensaLix.Models.LocalModels.BusinessFramework
{
    public class CacheFileInfo
    {
        #region Property

        public string Md5Code { get; set; }
        public string Name { get; set; }
        public string RemotePath { get; set; }
        public string LocalPath { get; set; }
        public string Size { get; set; }
        public int RefrenceCount { get; set; }
        public DateTime LastModifyTime { get; set; }
        public string Reserve { get; set; }
        /// <summary>
        /// 文件在Ftp上面的路径
        /// </summary>
        public string FtpPath { get; set; }

        #endregion
    }
}
