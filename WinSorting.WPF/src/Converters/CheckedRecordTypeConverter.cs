/*
 * Checks the option that stands for the bound record type: IsChecked is true when the record type
 * equals the ConverterParameter, compared as text. One way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WinSorting.WPF.Converters
{
    public class CheckedRecordTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && string.Equals(value.ToString(), parameter?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
