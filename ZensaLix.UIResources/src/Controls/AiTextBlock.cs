/*
 * A TextBlock whose default style lookup uses a style keyed to the AiTextBlock type. AiControlStyle
 * names a resource style to use instead; SortSelectColmun holds the column a sort header stands for.
 */
using System.Windows.Controls;
using System.Windows;

namespace ZensaLix.UIResources.Controls
{
    public class AiTextBlock :TextBlock
    {
        static AiTextBlock()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTextBlock), new FrameworkPropertyMetadata(typeof(AiTextBlock)));
        }

        public static readonly DependencyProperty AiControlStyleProperty = DependencyProperty.Register("AiControlStyle", typeof(string), typeof(AiTextBlock),
            new PropertyMetadata(null, (d, e) => ((AiTextBlock)d).SetResourceReference(StyleProperty, e.NewValue)));

        public string AiControlStyle
        {
            get { return (string)GetValue(AiControlStyleProperty); }
            set { SetValue(AiControlStyleProperty, value); }
        }

        public static readonly DependencyProperty SortSelectColmunProperty = DependencyProperty.Register("SortSelectColmun", typeof(object), typeof(AiTextBlock));

        public object SortSelectColmun
        {
            get { return GetValue(SortSelectColmunProperty); }
            set { SetValue(SortSelectColmunProperty, value); }
        }
    }
}
