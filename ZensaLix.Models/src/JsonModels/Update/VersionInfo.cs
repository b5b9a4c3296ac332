/*
 * Describes one published client version: ids, version code and number, type, fix source, force
 * flag, message, status, and its update file with download and usage counts. Type and status
 * arrive as raw strings and are exposed again as enums converted through EnumUtils on read; the
 * Name properties turn those enums into display text. UpdateFile is created empty on first read,
 * so reading it never returns null.
 */
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.Enums.Update;
using ZensaLix.Models.JsonModels.Update;
using ZensaLix.Utils;

namespace ZensaLix.Models.JsonModels.Update
{
    /// <summary>
    /// 版本控制对象
    /// </summary>
    public class VersionInfo
    {
        #region Propreties

        #region 基本信息
        /// <summary>
        /// 编号
        /// </summary>
        public int VersionID { get; set; }
        /// <summary>
        /// 客户端ID
        /// </summary>
        public int ClientID { get; set; }
        /// <summary>
        /// 版本编码
        /// </summary>
        public string VersionCode { get; set; }
        /// <summary>
        /// 手机版本号
        /// </summary>
        public int VersionNum { get; set; }
        /// <summary>
        /// 当前版本 
        /// </summary>
        private string _versionType;
        public string VersionType { get => _versionType; set => _versionType = value; }

        private VersionTypes _versionTypeEnum;
        public VersionTypes VersionTypeEnum
        {
            get
            {
                // A non-empty VersionType wins. It is converted and cached on each read, so a
                // value given to the setter is returned only while VersionType is null or empty.
                if (!string.IsNullOrEmpty(VersionType))
                {
                    _versionTypeEnum = EnumUtils.GetEnumbyNumber<VersionTypes>(VersionType);
                }
                return _versionTypeEnum;
            }
            // Assigning the enum does not write VersionType back.
            set => _versionTypeEnum = value;
        }
        /// <summary>
        /// 修复版本编号:用于记录修复版的源版本（修复版用）
        /// </summary>
        private int _fixVersionID;
        public int FixVersionID { get => _fixVersionID; set => _fixVersionID = value; }
        /// <summary>
        /// 是否强制更新版本
        /// </summary>
        public bool IsForce { get; set; }
        /// <summary>
        /// 下载提示信息
        /// </summary>
        public string ShowMsg { get; set; }
        /// <summary>
        /// 状态
        /// 10-启用 20-停用
        /// </summary>
        private string _status;
        public string Status { get => _status; set => _status = value; }

        #endregion

        #region 文件信息
        /// <summary>
        /// 文件编号
        /// </summary>
        public int FileID { get; set; }

        /// <summary>
        /// DownloadCount and UserCount are plain counters; nothing here changes them.
        /// </summary>
        private int _downloadCount;
        /// <summary>
        /// 累计下载次数
        /// </summary>
        public int DownloadCount { get => _downloadCount; set => _downloadCount = value; }
        private int _userCount;
        /// <summary>
        /// 上传使用次数
        /// </summary>
        public int UserCount { get => _userCount; set => _userCount = value; }
        /// <summary>
        /// A single string; any list of versions in it is not split here.
        /// </summary>
        private string _fix_SaaS_Versions;
        /// <summary>
        /// 可修复的订货端版本（版本升级时有用）
        /// </summary>
        public string Fix_SaaS_Versions { get => _fix_SaaS_Versions; set => _fix_SaaS_Versions = value; }
        public string VersionTypeName
        {
            get
            {
                // Display text derived from VersionTypeEnum on each read, so it follows
                // VersionType.
                return EnumUtils.EnumToString(VersionTypeEnum);
            }
        }

        /// <summary>
        /// 当前使用的SaaS版本
        /// </summary>
        public string Current_SaaS_Version { get; set; }

        private GeneralStatus _versionStatus;
        /// <summary>
        /// 状态
        /// </summary>
        public GeneralStatus VersionStatus
        {
            get
            {
                // Recomputed from Status on every read with no empty check, so Status is the value
                // that counts.
                _versionStatus = EnumUtils.GetEnumbyNumber<GeneralStatus>(Status);
                return _versionStatus;
            }
            set
            {
                // Writes the enum's ToString text into Status, which the getter then converts
                // again.
                Status = value.ToString();
                _versionStatus = value;
            }
        }
        /// <summary>
        /// 状态信息
        /// </summary>
        public string StatusName
        {
            get
            {
                return EnumUtils.EnumToString(VersionStatus);
            }
        }
        private FileInfo _updateFile;

        /// <summary>
        /// 更新文件
        /// </summary>
        public FileInfo UpdateFile
        {
            get
            {
                if (_updateFile == null)
                {
                    _updateFile = new FileInfo();
                }
                return _updateFile;
            }
            set => _updateFile = value;
        }
        #endregion

        #endregion
    }
}
