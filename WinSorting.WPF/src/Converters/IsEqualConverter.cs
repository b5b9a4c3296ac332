/*
 * Tells whether the bound value equals the ConverterParameter, comparing their texts, since a
 * XAML parameter arrives as a string: value 2 with parameter "2" gives true. One way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WinSorting.WPF.Converters
{
    public class IsEqualConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Equals(value?.ToString(), parameter?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
