/*
 * Dialog results numbered 0 to 5; Close is 5 here but 2 in MsgButton.
 */
namespace ZensaLix.UIResources.Enums
{
    public enum MsgResult
    {
        Cancel = 0,
        Yes = 1,
        No = 2,
        OK = 3,
        Cover = 4,
        Close = 5
    }
}
