/*
 * The date picker of the program's screens.
 */
namespace ZensaLix.UIResources.Controls
{
    public class DatePicker : System.Windows.Controls.DatePicker
    {
    }
}
