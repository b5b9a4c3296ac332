/*
 * A text box showing NullText as a placeholder while it is empty; InnerFontSize and InnerForeground
 * are the placeholder's font size and colour settings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZensaLix.UIResources.AttachedBehavior;

namespace ZensaLix.UIResources.Controls
{
    public class AiInfoTextBox : TextBox
    {
        /// <summary>
        /// The default "" does not invoke the callback, so SetWatermask is only called once
        /// NullText is set to a different value. Each later change is passed on to
        /// WatermaskBehavior.SetWatermask for this box, so setting NullText in XAML or by binding
        /// attaches the placeholder.
        /// </summary>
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

        /// <summary>
        /// With no metadata, InnerFontSize reads 0 and InnerForeground reads null until set. This
        /// class passes neither on, so only a template that binds them uses them.
        /// </summary>
        public static readonly DependencyProperty InnerFontSizeProperty = DependencyProperty.Register("InnerFontSize", typeof(double), typeof(AiInfoTextBox));

        public double InnerFontSize
        {
            get { return (double)GetValue(InnerFontSizeProperty); }
            set { SetValue(InnerFontSizeProperty, value); }
        }

        public static readonly DependencyProperty InnerForegroundProperty = DependencyProperty.Register("InnerForeground", typeof(Brush), typeof(AiInfoTextBox));

        public Brush InnerForeground
        {
            get { return (Brush)GetValue(InnerForegroundProperty); }
            set { SetValue(InnerForegroundProperty, value); }
        }
    }
}
