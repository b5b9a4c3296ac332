/*
 * Extends TabControl so that it uses a default style keyed to its own type and generates an
 * AiTabItem as the container for every item that is not already one. It also keeps a lazily
 * created history list of AiTabItems, which AiTabItem.Selected appends to whenever an item whose
 * Parent is this control becomes selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;

namespace ZensaLix.UIResources.Controls
{
    public class AiTabControl : TabControl
    {
        static AiTabControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTabControl), new FrameworkPropertyMetadata(typeof(AiTabControl)));
             
        }

        public AiTabControl()
            : base()
        {
            this.Loaded += new RoutedEventHandler(AiTabControl_Loaded);
        }

        

        /// <summary>
        /// Works with IsItemItsOwnContainerOverride: an item that is already an AiTabItem is used
        /// as is, and any other item is wrapped in a new AiTabItem.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AiTabItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is AiTabItem;
        }

        protected ObservableCollection<AiTabItem> _tabVisitedHistory;
        /// <summary>
        /// The list is created on first read, so callers never get null. Entries are only ever
        /// appended, so an item selected several times appears several times.
        /// </summary>
        public ObservableCollection<AiTabItem> TabVisitedHistory
        {
            get
            {
                if (_tabVisitedHistory == null)
                {
                    _tabVisitedHistory = new ObservableCollection<AiTabItem>();
                }
                return _tabVisitedHistory;
            }
        }

        
        void AiTabControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region 属性
        public Thickness HeadPanelThinkness
        {
            get { return (Thickness)GetValue(HeadPanelThinknessProperty); }
            set { SetValue(HeadPanelThinknessProperty, value); }
        }
        /// <summary>
        /// The default is a zero Thickness.
        /// </summary>
        public static readonly DependencyProperty HeadPanelThinknessProperty =
            DependencyProperty.Register("HeadPanelThinkness", typeof(Thickness), typeof(AiTabControl), new PropertyMetadata(new Thickness()));
        #endregion

    }
}
