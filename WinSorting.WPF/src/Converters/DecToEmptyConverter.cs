/*
 * Shows a number as text but hides zero: 0 (or "0.00") gives an empty string, null gives an empty
 * string, and anything else gives its own text. One way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WinSorting.WPF.Converters
{
    public class DecToEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || decimal.TryParse(value.ToString(), out decimal number) && number == 0)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
