/*
 * A TabItem with its own Selected flag, kept apart from TabItem.IsSelected, whose setter lets both
 * the outgoing item and the incoming item veto a selection. On a change to true, the item first
 * adds itself to its parent AiTabControl's history. It then asks the parent's current SelectedItem
 * and itself through SelectChanging, and if neither clears the flag it stores the value, raises
 * PropertyChanged and fires SelectChanged. Setting the flag to false skips the history and both
 * veto checks.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ZensaLix.UIResources.Controls
{
    public class AiTabItem : TabItem, INotifyPropertyChanged
    {
        static AiTabItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTabItem), new FrameworkPropertyMetadata(typeof(AiTabItem))); 
        }

        #region 属性
        private bool _selected;
        public bool Selected
        {
            get { return _selected; }
            set {
                // Assigning the current value returns early, so repeated sets raise no events.
                if (_selected == value)
                {
                    return;
                }
                if (value)
                {
                    // Parent is the logical parent. When it is not an AiTabControl, both the
                    // history step and the outgoing-item check are skipped.
                    AiTabControl parent = this.Parent as AiTabControl;
                    if (parent != null)
                    {
                        parent.TabVisitedHistory.Add(this);
                    }

                    // This is null when there is no parent or when the selected item is not an
                    // AiTabItem, such as a plain data object.
                    AiTabItem old = parent != null ? parent.SelectedItem as AiTabItem : null;
                    if (old != null)
                    {
                        if (old.SelectChanging != null)
                        {
                            bool changing = true;
                            // The outgoing item gets setValue false. If its handler sets canChange
                            // to false, the setter returns and _selected keeps its old value.
                            old.SelectChanging(ref changing, false);
                            if (!changing)
                            {
                                return;
                            }
                        }
                    }
                   
                    if (SelectChanging != null)
                    {
                        bool changing = true;
                        this.SelectChanging(ref changing, true);
                        if (!changing)
                        {
                            return;
                        }
                    }
                }

                // Catches a SelectChanging handler that already set Selected to this value by
                // re-entering the setter.
                if (_selected != value)
                {
                    _selected = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Selected"));

                    // The delegate is copied to a local before the null check, so an unsubscribe
                    // between the check and the call cannot cause a null invocation.
                    SelectChangedHandler selectedChanged = this.SelectChanged;
                    if (selectedChanged != null)
                    {
                        selectedChanged();
                    }
                }
            }
        }
        #endregion
        #region 选中项改变事件

        public delegate void SelectChangedHandler();
        public event SelectChangedHandler SelectChanged; 
        #endregion
        #region 选中项改变事件
        /// <summary>
        /// setValue is true for the item being selected and false for the item losing selection. A
        /// handler vetoes by setting canChange to false.
        /// </summary>
        public delegate void SelectChangingHandler(ref bool canChange,bool setValue);
        public event SelectChangingHandler SelectChanging; 
        #endregion

        #region Property Changed
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion
    }
}
