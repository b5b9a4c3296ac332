/*
 * Turns an int (or bool) flag into a bool: any non-zero number is true. When the target is a
 * Visibility, true gives Visible and false gives Collapsed. One way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WinSorting.WPF.Converters
{
    public class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = value is bool flag ? flag : int.TryParse(value?.ToString(), out int number) && number != 0;
            if (targetType == typeof(Visibility))
            {
                return result ? Visibility.Visible : Visibility.Collapsed;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
