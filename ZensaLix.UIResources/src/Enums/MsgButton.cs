/*
 * Button sets a message dialog can offer, with values fixed at 0 through 7.
 */
namespace ZensaLix.UIResources.Enums
{
    public enum MsgButton
    {
        YesNoCancel = 0,
        YesNo = 1,
        Close = 2,
        OK = 3,
        OkCancel = 4,
        None = 5,
        ImportReplaceCancel = 6,
        CoverCancel = 7
    }
}
