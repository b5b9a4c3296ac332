/*
 * Named MsgButtons here; its members and values 0 through 7 match Enums.MsgButton.
 */
namespace ZensaLix.UIResources.Enums.UI
{
    public enum MsgButtons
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
