/*
 * Picks the background of a commodity row from a warning flag: true, or the code "1", gives the
 * HeighLighted brush and anything else gives the Normal brush. Both brushes can be set in XAML.
 * One way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace WinSorting.WPF.Converters
{
    public class MarkCommodityWarningBackConverter : IValueConverter
    {
        /// <summary>
        /// 需要提醒时的背景色
        /// </summary>
        public Brush HeighLighted { get; set; } = new SolidColorBrush(Color.FromRgb(0xC6, 0x00, 0x2B));

        /// <summary>
        /// 正常时的背景色
        /// </summary>
        public Brush Normal { get; set; } = Brushes.Transparent;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isWarning = value is bool flag ? flag : value?.ToString() == "1";
            return isWarning ? HeighLighted : Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
