/*
 * Four display modes, with values fixed at 0 to 3.
 */
namespace ZensaLix.UIResources.Enums
{
    public enum ShowModes
    {
        TeachMode = 0,
        PrepareMode = 1,
        ShowIncludeLacks = 2,
        ShowMsgMode = 3
    }
}
