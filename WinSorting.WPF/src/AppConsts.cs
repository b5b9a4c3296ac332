/*
 * Holds the application version as a compile-time constant string.
 */
namespace WinSorting.WPF
{
    public class AppConsts
    {
        public const string AppVersion = "15.5.0";
    }
}
