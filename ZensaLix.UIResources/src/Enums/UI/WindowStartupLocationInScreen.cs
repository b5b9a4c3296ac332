/*
 * Startup placement choice: Manual at value 0, or CenterScreen at value 1.
 */
namespace ZensaLix.UIResources.Enums.UI
{
    public enum WindowStartupLocationInScreen
    {
        Manual,

        /// <summary>
        /// Start the window centered in the current screen.
        /// </summary>
        CenterScreen
    }
}
