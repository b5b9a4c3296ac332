/*
 * A radio button that a second click unchecks again, so a choice can be taken back.
 */
using System.Windows.Controls;

namespace ZensaLix.UIResources.Controls
{
    public class OptionalRadioButton : RadioButton
    {
        protected override void OnToggle()
        {
            if (IsChecked == true)
                IsChecked = false;
            else
                base.OnToggle();
        }
    }
}
