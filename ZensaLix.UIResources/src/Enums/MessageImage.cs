/*
 * Message dialog icon kinds, with values fixed at 0 to 3.
 */
namespace ZensaLix.UIResources.Enums
{
    public enum MessageImage
    {
        Information = 0,
        Error = 1,
        Question = 2,
        Warn = 3
    }
}
