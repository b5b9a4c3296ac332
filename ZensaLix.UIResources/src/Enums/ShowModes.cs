/*
 * Display modes of the message box, with values fixed from 0; the four first ones keep 0 to 3.
 */
namespace ZensaLix.UIResources.Enums
{
    public enum ShowModes
    {
        TeachMode = 0,
        PrepareMode = 1,
        ShowIncludeLacks = 2,
        ShowMsgMode = 3,
        OK = 4,
        OnlyOK = 5,
        MsgBoxOK = 6,
        Error = 7,
        Warning = 8,
        Modal = 9,
        Simple = 10,
        Empty = 11
    }
}
