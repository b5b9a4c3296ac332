/*
 * Visual tree and screen helpers: ancestor and descendant lookup by type and name, the system DPI
 * factor, and whether a screen point falls inside an element.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using ZensaLix.UIResources.Controls;
using static ZensaLix.Utils.Win32Support;

namespace ZensaLix.UIResources.UIHelper
{
    public static class VisualHelper
    {
        /// <summary>
        /// 系统DPI缩放比例（96为1）
        /// </summary>
        public static readonly double SystemDpiSize = GetSystemDpiSize();

        /// <summary>
        /// A Graphics made for the zero handle covers the screen, and its DpiX is the system DPI.
        /// At 144 DPI the factor is 1.5. The value is read once, when the class is first used.
        /// </summary>
        private static double GetSystemDpiSize()
        {
            using (var graphics = Graphics.FromHwnd(System.IntPtr.Zero))
            {
                return graphics.DpiX / 96.0;
            }
        }

        /// <summary>
        /// 获取父物件
        /// </summary>
        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            // VisualHelp.GetParentObject does the lookup; this method only forwards its arguments.
            return VisualHelp.GetParentObject<T>(obj, name);
        }

        /// <summary>
        /// 获取所有子物件，name为空时不比对名称
        /// </summary>
        public static List<T> GetChildObjects<T>(this DependencyObject obj, string name = null) where T : FrameworkElement
        {
            var childList = new List<T>();
            // The search is depth-first. Each child is tested, then its whole subtree is searched
            // before the next sibling. A match's own subtree is still searched, so nested matches
            // are all returned, each parent before its descendants.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                // A null or empty name matches every element of type T.
                if (child is T element && (string.IsNullOrEmpty(name) || element.Name == name))
                    childList.Add(element);
                childList.AddRange(GetChildObjects<T>(child, name));
            }
            return childList;
        }

        /// <summary>
        /// 屏幕点（已乘SystemDpiSize）是否在物件内
        /// </summary>
        public static bool ScreenPointIsInVisualElement(FrameworkElement element, POINT point)
        {
            System.Windows.Point origin = element.PointToScreen(new System.Windows.Point(0, 0));
            // PointToScreen needs the element to be shown in a window. Origin and size are both
            // multiplied by SystemDpiSize to match the scale of the point the caller passes. At
            // factor 1.5, an element at 100,100 that is 200 by 50 becomes 150,150 and 300 by 75.
            var rect = new Rect(origin.X * SystemDpiSize, origin.Y * SystemDpiSize,
                element.ActualWidth * SystemDpiSize, element.ActualHeight * SystemDpiSize);
            // Rect.Contains counts points on the edges as inside.
            return rect.Contains(point.X, point.Y);
        }
    }
}
