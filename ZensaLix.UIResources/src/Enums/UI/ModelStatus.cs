/*
 * The same Model and Modeless pair and values as Enums.ModelStatus.
 */
namespace ZensaLix.UIResources.Enums.UI
{
    public enum ModelStatus
    {
        Model = 0,
        Modeless = 1
    }
}
