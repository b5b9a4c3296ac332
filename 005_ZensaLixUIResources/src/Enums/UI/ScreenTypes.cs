/*
 * Chooses the Primary or Minor screen, with default values 0 and 1.
 */
namespace ZensaLix.UIResources.Enums.UI
{
    public enum ScreenTypes
    {
        Primary,
        Minor
    }
}
