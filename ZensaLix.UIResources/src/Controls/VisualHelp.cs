/*
 * Walks up the visual tree looking for an ancestor element of a given type and name.
 */
using System.Windows;
using System.Windows.Media;

namespace ZensaLix.UIResources.Controls
{
    /// <summary>
    /// 可见逻辑
    /// </summary>
    public static class VisualHelp
    {
        /// <summary>
        /// 获取父方法
        /// </summary>
        public static T GetParentObject<T>(this DependencyObject obj, string name) where T : FrameworkElement
        {
            do
            {
                // The search starts at the parent, never at obj itself. When the parent is null,
                // continue jumps to the loop condition and the method returns null. An empty or
                // null name matches the nearest ancestor of type T regardless of its name.
                obj = VisualTreeHelper.GetParent(obj);
                {
                    switch (obj)
                    {
                        case T element when element.Name == name | string.IsNullOrEmpty(name):
                            return element;
                        default:
                            continue;
                    }
                }
            } while (obj != null);
            return null;
        }
    }
}
