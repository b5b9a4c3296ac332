/*
 * Dialog results that match Enums.MsgResult member for member, with values 0 to 5.
 */
namespace ZensaLix.UIResources.Enums.UI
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
