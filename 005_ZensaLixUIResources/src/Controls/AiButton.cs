/*
 * A button whose Text, when set, becomes its content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZensaLix.UIResources.Controls
{
    public class AiButton : Button
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(AiButton),
            new PropertyMetadata(null, (d, e) => ((AiButton)d).Content = e.NewValue));

        /// <summary>
        /// 按钮文字
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
