/*
 * Replacement for the HandyControl package, which is not served here; holds only the controls and
 * attached properties the WinSorting XAML uses, built on stock WPF controls. Tag is a clickable
 * chip showing its Content; its look comes from Themes/Generic.xaml.
 */
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls
{
    public class Tag : ContentControl
    {
        static Tag()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Tag), new FrameworkPropertyMetadata(typeof(Tag)));
        }
    }
}
