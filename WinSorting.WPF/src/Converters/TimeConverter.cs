/*
 * Formats a date/time for display, taking a DateTime or a date string. The format is the
 * ConverterParameter, or "yyyy-MM-dd HH:mm:ss" when none is given; text that is not a date is
 * shown as it is, and null gives an empty string. One way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WinSorting.WPF.Converters
{
    public class TimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string format = parameter as string ?? "yyyy-MM-dd HH:mm:ss";
            if (value is DateTime time || DateTime.TryParse(value?.ToString(), out time))
            {
                return time.ToString(format);
            }
            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
