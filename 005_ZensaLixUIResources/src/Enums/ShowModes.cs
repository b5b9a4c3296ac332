/*
 * Three display modes, with values fixed at 0, 1 and 2.
 */
namespace ZensaLix.UIResources.Enums
{
    public enum ShowModes
    {
        TeachMode = 0,
        PrepareMode = 1,
        ShowIncludeLacks = 2
    }
}
