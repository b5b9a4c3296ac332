/*
 * Expander that raises one ExpandedOrCollapsed routed event for both state changes, with
 * IsExpanded telling the two apart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZensaLix.UIResources.Controls
{
    public class AiExpander : Expander
    {
        /// <summary>
        /// Direct routing means only handlers attached to this AiExpander receive the event; it
        /// does not travel up to its ancestors.
        /// </summary>
        public static readonly RoutedEvent ExpandedOrCollapsedEvent =
                EventManager.RegisterRoutedEvent("ExpandedOrCollapsed", RoutingStrategy.Direct, typeof(EventHandler<ExpandedOrCollapsedEventArgs>), typeof(AiExpander));
        public event EventHandler<ExpandedOrCollapsedEventArgs> ExpandedOrCollapsed
        {
            add { AddHandler(ExpandedOrCollapsedEvent, value); }
            remove { RemoveHandler(ExpandedOrCollapsedEvent, value); }
        }
        /// <summary>
        /// The default is one string created at registration and shared by every instance; no code
        /// in this class reads the property.
        /// </summary>
        public static readonly DependencyProperty HeaderGroupNameProperty = DependencyProperty.Register("HeaderGroupName", typeof(string), typeof(AiExpander), new PropertyMetadata(new Guid().ToString()));
        public string HeaderGroupName
        {
            get
            {
                return (string)GetValue(HeaderGroupNameProperty);
            }

            set
            {
                SetValue(HeaderGroupNameProperty, value);
            }
        }
        static AiExpander()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiExpander), new FrameworkPropertyMetadata(typeof(AiExpander)));
        }
        /// <summary>
        /// The base call comes first, so the standard Expanded event fires before
        /// ExpandedOrCollapsed.
        /// </summary>
        protected override void OnExpanded()
        {
            base.OnExpanded();
            ExpandedOrCollapsedEventArgs newEventArgs = new ExpandedOrCollapsedEventArgs(AiExpander.ExpandedOrCollapsedEvent, this) { IsExpanded = true };
            RaiseEvent(newEventArgs);
        }

        protected override void OnCollapsed()
        {
            base.OnCollapsed();
            ExpandedOrCollapsedEventArgs newEventArgs = new ExpandedOrCollapsedEventArgs(AiExpander.ExpandedOrCollapsedEvent, this) { IsExpanded = false };
            RaiseEvent(newEventArgs);
        }
    }

    /// <summary>
    /// Carries the new state; the source passed in is the raising expander.
    /// </summary>
    public class ExpandedOrCollapsedEventArgs : RoutedEventArgs
    {
        public ExpandedOrCollapsedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) 
        {
            
        }
        /// <summary>
        /// 是否已展開
        /// </summary>
        public bool IsExpanded { get; set; }
    }
}
