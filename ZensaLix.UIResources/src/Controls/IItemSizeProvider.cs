/*
 * Contract for reporting the layout size a given item should take.
 */
using System.Windows;

namespace ZensaLix.UIResources.Controls
{
    public interface IItemSizeProvider
    {
        Size GetSizeForItem(object item);
    }
}
