/*
 * Names the two axes along which scrolling can run.
 */
namespace ZensaLix.UIResources.Controls
{
    public enum ScrollDirection
    {
        Vertical,
        Horizontal
    }
}
