/*
 * Converts a double to a length of at least 20, one way only: 15 becomes 20, 35 stays 35, any
 * non-double gives null, and converting back throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ZensaLix.UIResources.Controls
{
    internal class WidthToMaxSideLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                var width = (double)value;
                return width <= 20d ? 20d : width;
            }
            return null;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
