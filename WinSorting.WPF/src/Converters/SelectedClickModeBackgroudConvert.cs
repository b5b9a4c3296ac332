/*
 * Colours the button of a weighing click mode (双击取重 / 单击取重): when the bound selected click
 * mode equals the mode in ConverterParameter the button gets the red accent background, otherwise
 * a transparent one. One way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace WinSorting.WPF.Converters
{
    public class SelectedClickModeBackgroudConvert : IValueConverter
    {
        private static readonly Brush SelectedBrush = new SolidColorBrush(Color.FromRgb(0xC6, 0x00, 0x2B));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && string.Equals(value.ToString(), parameter?.ToString()) ? SelectedBrush : Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
