/*
 * Replacement for the HandyControl package, which is not served here; holds only the controls and
 * attached properties the WinSorting XAML uses, built on stock WPF controls. CheckComboBox is a
 * ComboBox whose drop-down items carry check boxes. Clicking an item (or picking it with the
 * keyboard) toggles it in SelectedItems and leaves the drop-down open; every change to
 * SelectedItems raises SelectionChanged with the added or removed items. The box shows the checked
 * items' texts joined by ", ", and items that leave Items are unchecked.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HandyControl.Controls
{
    public class CheckComboBox : ComboBox
    {
        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        private bool updatingText;

        public CheckComboBox()
        {
            IsEditable = true;
            IsReadOnly = true;
            IsTextSearchEnabled = false;
            selectedItems.CollectionChanged += SelectedItems_CollectionChanged;
        }

        public IList SelectedItems => selectedItems;

        protected override DependencyObject GetContainerForItemOverride() => new CheckItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is CheckItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var container = (CheckItem)element;
            // The check box takes over the item template (DisplayMemberPath included).
            container.Box = new CheckBox
            {
                Content = item,
                ContentTemplate = container.ContentTemplate,
                ContentTemplateSelector = container.ContentTemplateSelector,
                IsChecked = selectedItems.Contains(item),
                IsHitTestVisible = false,
            };
            container.ClearValue(ContentControl.ContentTemplateProperty);
            container.ClearValue(ContentControl.ContentTemplateSelectorProperty);
            container.Content = container.Box;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The base single selection only carries keyboard picks; each one becomes a toggle.
            var item = SelectedItem;
            if (item == null)
            {
                return;
            }
            SelectedIndex = -1;
            if (!updatingText)
            {
                Toggle(item);
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            foreach (var item in selectedItems.Where(i => !Items.Contains(i)).ToList())
            {
                selectedItems.Remove(item);
            }
        }

        private void Toggle(object item)
        {
            if (!selectedItems.Remove(item))
            {
                selectedItems.Add(item);
            }
        }

        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in Items)
            {
                if (ItemContainerGenerator.ContainerFromItem(item) is CheckItem container && container.Box != null)
                {
                    container.Box.IsChecked = selectedItems.Contains(item);
                }
            }

            updatingText = true;
            Text = string.Join(", ", selectedItems.Select(GetDisplayText));
            updatingText = false;

            RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent,
                e.OldItems ?? Array.Empty<object>(), e.NewItems ?? Array.Empty<object>()));
        }

        private string GetDisplayText(object item)
        {
            if (item == null || string.IsNullOrEmpty(DisplayMemberPath))
            {
                return item?.ToString();
            }
            return TypeDescriptor.GetProperties(item)[DisplayMemberPath]?.GetValue(item)?.ToString();
        }

        private sealed class CheckItem : ComboBoxItem
        {
            public CheckBox Box { get; set; }

            protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                // Toggles instead of selecting, so the drop-down stays open.
                e.Handled = true;
                var owner = ItemsControl.ItemsControlFromItemContainer(this) as CheckComboBox;
                var item = owner?.ItemContainerGenerator.ItemFromContainer(this);
                if (item != null && item != DependencyProperty.UnsetValue)
                {
                    owner.Toggle(item);
                }
            }
        }
    }
}
