/*
 * Four corner positions, LeftTop, LeftBottom, RightTop and RightBottom, numbered 0 to 3 in that
 * order by default.
 */
namespace ZensaLix.UIResources.Enums.UI
{
    public enum StartLocation
    {
        /// <summary>
        /// å·¦ä¸Š
        /// </summary>
        LeftTop,
        /// <summary>
        /// å·¦ä¸‹
        /// </summary>
        LeftBottom,
        /// <summary>
        /// å³ä¸Š
        /// </summary>
        RightTop,
        /// <summary>
        /// å³ä¸‹
        /// </summary>
        RightBottom
    }
}
