/*
 * Spacing choices: none, uniform, between items only, or start and end only.
 */
namespace ZensaLix.UIResources.Controls
{
    public enum SpacingMode
    {
        None,
        Uniform,
        BetweenItemsOnly,
        StartAndEndOnly,
    }
}
