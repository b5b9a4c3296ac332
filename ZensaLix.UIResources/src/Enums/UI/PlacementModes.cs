/*
 * Four placement sides, Left, Up, Right and Down, numbered 0 to 3 by default.
 */
namespace ZensaLix.UIResources.Enums.UI
{
    public enum PlacementModes
    {
        Left,
        Up,
        Right,
        Down,
    }
}
