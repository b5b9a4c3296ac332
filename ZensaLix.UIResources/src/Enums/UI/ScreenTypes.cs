/*
 * Chooses the Primary or Minor screen, or DEFAULT, with default values 0 to 2.
 */
namespace ZensaLix.UIResources.Enums.UI
{
    public enum ScreenTypes
    {
        Primary,
        Minor,
        DEFAULT
    }
}
