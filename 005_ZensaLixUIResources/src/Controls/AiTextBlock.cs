/*
 * A TextBlock whose only change is that its default style lookup uses a style keyed to the
 * AiTextBlock type.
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
    }
}
