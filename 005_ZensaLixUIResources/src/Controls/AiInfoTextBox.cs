/*
 * A text box showing NullText as a placeholder while it is empty.
 */
using System.Windows;
using System.Windows.Controls;
using ZensaLix.UIResources.AttachedBehavior;

namespace ZensaLix.UIResources.Controls
{
    public class AiInfoTextBox : TextBox
    {
        public static readonly DependencyProperty NullTextProperty = DependencyProperty.Register("NullText", typeof(string), typeof(AiInfoTextBox),
            new PropertyMetadata("", (d, e) => WatermaskBehavior.SetWatermask(d, (string)e.NewValue)));

        /// <summary>
        /// 空白时显示的提示文字
        /// </summary>
        public string NullText
        {
            get { return (string)GetValue(NullTextProperty); }
            set { SetValue(NullTextProperty, value); }
        }
    }
}
