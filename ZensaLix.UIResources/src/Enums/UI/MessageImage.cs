/*
 * The same four message icons and values as Enums.MessageImage.
 */
namespace ZensaLix.UIResources.Enums.UI
{
    public enum MessageImage
    {
        Information = 0,
        Error = 1,
        Question = 2,
        Warn = 3
    }
}
