/*
 * Backs a spinner of 18 bars spaced 20 degrees apart around (3,50), which fills a full circle.
 * From Loaded, each bar fades from opacity 1 to 0.2 over 0.9 s, with bar k starting k×0.1 s later,
 * and this repeats forever. The code adds a Message caption (default "Loading..."), an IsCanCancel
 * visibility (default Collapsed) and a bubbling Cancel routed event raised from the click handler.
 */
using System.ComponentModel;
using System.Windows;

namespace ZensaLix.UIResources.Controls
{
    /// <summary>
    ///   AiLoading.xaml 的交互逻辑
    /// </summary>
    public partial class AiLoading
    {
        public AiLoading()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof (string), typeof (AiLoading), new PropertyMetadata("Loading..."));

        public static readonly DependencyProperty IsCanCancelProperty =
            DependencyProperty.Register("IsCanCancel", typeof(Visibility), typeof(AiLoading), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Writing Text directly gives the text block a local value that replaces its Message
        /// binding, so later Message changes no longer reach the caption.
        /// </summary>
        public void SetShowInfo(string title)
        {
            TxtShowInfo.Text = title;
        }

        public string Message
        {
            get { return (string) GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public Visibility IsCanCancel
        {
            get { return (Visibility) GetValue(IsCanCancelProperty); }
            set { SetValue(IsCanCancelProperty, value); }
        }

        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent(
            "Cancel", RoutingStrategy.Bubble, typeof (RoutedPropertyChangedEventHandler<AiLoading>), typeof (AiLoading));

        [Description("取消事件")]
        public event RoutedPropertyChangedEventHandler<AiLoading> Cancel
        {
            add { AddHandler(CancelEvent, value); }
            remove { RemoveHandler(CancelEvent, value); }
        }

        private void CancelBtnEvent()
        {
            if (CancelEvent != null)
            {
                // Old and new values are both null; handlers tell which control fired from the
                // event source, which is this control.
                var args = new RoutedPropertyChangedEventArgs<AiLoading>(null, null, CancelEvent);
                RaiseEvent(args);
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            CancelBtnEvent();
        }
    }
}
