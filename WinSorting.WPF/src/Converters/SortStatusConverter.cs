/*
 * Shows a SortStatus as its Chinese text: Unsort is 未分拣, Sorting is 分拣中, Sorted is 已完成
 * and NotSorted is 无法分拣; any other value gives an empty string. One way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ZensaLix.UIResources.Enums;

namespace WinSorting.WPF.Converters
{
    public class SortStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is SortStatus status))
            {
                return string.Empty;
            }
            switch (status)
            {
                case SortStatus.Unsort:
                    return "未分拣";
                case SortStatus.Sorting:
                    return "分拣中";
                case SortStatus.Sorted:
                    return "已完成";
                case SortStatus.NotSorted:
                    return "无法分拣";
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
