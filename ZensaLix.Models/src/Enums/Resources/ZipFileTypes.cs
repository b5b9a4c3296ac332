/*
 * Classifies a compressed file as normal, encrypted, or an error file.
 */
namespace ZensaLix.Models.Enums.Resources
{
    public enum ZipFileTypes
    {
        /// <summary>
        /// 正常压缩
        /// </summary>
        Normal,

        /// <summary>
        /// 加密压缩
        /// </summary>
        Encryption,

        /// <summary>
        /// 错误文件
        /// </summary>
        Error
    }
}
