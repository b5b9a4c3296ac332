/*
 * Shows a sorting mark message. Into a Visibility it gives Visible only for a non-blank message
 * and Collapsed otherwise; into anything else it gives the message text, null becoming an empty
 * string. One way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WinSorting.WPF.Converters
{
    public class SortingMarkMessageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string message = value?.ToString() ?? string.Empty;
            if (targetType == typeof(Visibility))
            {
                return string.IsNullOrWhiteSpace(message) ? Visibility.Collapsed : Visibility.Visible;
            }
            return message;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
