/*
 * Gives a row its 1-based number. Bound to an item container, it looks the container up in its
 * owning ItemsControl; bound to ItemsControl.AlternationIndex, it adds one to that index.
 * One way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WinSorting.WPF.Converters
{
    public class RowNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int alternationIndex)
            {
                return alternationIndex + 1;
            }
            if (value is DependencyObject container)
            {
                var itemsControl = ItemsControl.ItemsControlFromItemContainer(container);
                if (itemsControl != null)
                {
                    return itemsControl.ItemContainerGenerator.IndexFromContainer(container) + 1;
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
