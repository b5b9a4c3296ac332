/*
 * Two display states, Model and Modeless, fixed at values 0 and 1.
 */
namespace ZensaLix.UIResources.Enums
{
    public enum ModelStatus
    {
        Model = 0,
        Modeless = 1
    }
}
