/*
 * Passes the bound value through unchanged and writes it to the debug output, so a binding can be
 * watched while debugging. One way only.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;

namespace WinSorting.WPF.Converters
{
    public class DebugBindingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Debug.WriteLine($"DebugBindingConverter: value={value ?? "null"}, targetType={targetType}, parameter={parameter ?? "null"}");
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
