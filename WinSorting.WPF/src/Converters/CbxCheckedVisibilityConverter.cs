/*
 * Shows an element only while a checkbox is checked: true gives Visible, false or null (an
 * indeterminate IsChecked) gives Collapsed. One way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WinSorting.WPF.Converters
{
    public class CbxCheckedVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isChecked && isChecked ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
