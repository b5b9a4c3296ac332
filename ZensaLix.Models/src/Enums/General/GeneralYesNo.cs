namespace ZensaLix.Models.Enums.General
{
    /// <summary>
    /// 常规是否枚举
    /// </summary>
    public enum GeneralYesNo
    {
        /// <summary>
        /// 是
        /// </summary>
        Yes = 1,

        /// <summary>
        /// 否
        /// </summary>
        No = 0,
    }
}
