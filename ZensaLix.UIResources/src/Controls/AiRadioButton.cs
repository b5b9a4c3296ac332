/*
 * The RadioButton of the program's screens.
 */
using System.Windows.Controls;

namespace ZensaLix.UIResources.Controls
{
    public class AiRadioButton : RadioButton
    {
    }
}
