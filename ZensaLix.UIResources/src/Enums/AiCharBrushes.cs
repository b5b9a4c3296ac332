/*
 * Four brush colour choices, numbered 0 to 3 by default order.
 */
namespace ZensaLix.UIResources.Enums
{
    public enum AiCharBrushes
    {
        Green,
        Gary,
        Blue,
        Yellow
    }
}
