/*
 * A button that toggles a menu popup through its IsOpen property. Clicking flips IsOpen. The
 * change callback then fills a lazily created AiPopMenu with ShowContent, binds its DataContext to
 * the button's, places it from the button's screen position, size and margin, and shows it.
 * Closing clears the popup's content and hides it. A source-change handler records the hosting
 * Window and listens for mouse presses on it, so a press outside the button closes the menu.
 * Loaded then sets the popup's owner to that recorded window, along with its sizing and placement.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Controls;
using ZensaLix.UIResources.Enums.UI;
using System.Windows.Input;

namespace ZensaLix.UIResources.Controls
{
    /// <summary>
    /// 菜单多按钮
    /// </summary>
    public class AiMenuButton : AiButton
    {
        /// <summary>
        /// 当前窗口
        /// </summary>
        private Window _window;
        private AiPopMenu _menuPop;

        /// <summary>
        /// Creates the popup on first access and reuses that one instance for every later open and
        /// close.
        /// </summary>
        private AiPopMenu MenuPop
        {
            get
            {
                if (_menuPop == null)
                {
                    _menuPop = new AiPopMenu();
                }
                return _menuPop;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        static AiMenuButton()
        {
            // IsOpen defaults to false and routes every change through IsOpenChanged.
            // PopupPlacement defaults to Left and the content margin to zero. Overriding the
            // default style key makes the theme style for AiMenuButton apply instead of the base
            // button's.
            IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(AiMenuButton), 
                new PropertyMetadata(false, new PropertyChangedCallback(IsOpenChanged)));
            ShowContentProperty = DependencyProperty.Register("ShowContent", typeof(object), typeof(AiMenuButton), 
                new PropertyMetadata(null));
            PopupPlacementProperty = DependencyProperty.Register("PopupPlacement", typeof(PlacementModes), typeof(AiMenuButton),
                new PropertyMetadata(PlacementModes.Left));
            ShowContentMarginProperty = DependencyProperty.Register("ShowContentMargin", typeof(Thickness), typeof(AiMenuButton),
                new PropertyMetadata(new Thickness(0)));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiMenuButton), new FrameworkPropertyMetadata(typeof(AiMenuButton)));
        }

        public static readonly DependencyProperty IsOpenProperty;

        /// <summary>
        /// 是否打开
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void IsOpenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var menuButton = obj as AiMenuButton;
            if (menuButton == null)
                return;
            if (menuButton.IsOpen == true)
            {
                // The content is attached only while open and detached on close, so the same
                // ShowContent object is never held by the popup while hidden.
                menuButton.MenuPop.Content = menuButton.ShowContent;

                // The binding tracks the button's DataContext, so bindings inside the menu content
                // follow later DataContext changes on the button too.
                var binding = new Binding
                                  {
                                      Source = menuButton,
                                      Path = new PropertyPath("DataContext")
                                  };
                BindingOperations.SetBinding(menuButton.MenuPop, DataContextProperty, binding);
                // PointToScreen gives the button's top-left corner in screen coordinates. It
                // throws when the button has no presentation source, so IsOpen should only turn
                // true while the button sits in a shown window.
                menuButton.MenuPop.SetPoint(menuButton.PointToScreen(new Point(0, 0)), menuButton.ActualWidth, menuButton.ActualHeight, menuButton.ShowContentMargin);
                menuButton.MenuPop.Show();
            }
            else
            {
                menuButton.MenuPop.Content = null;
                menuButton.MenuPop.Hide();
            }

        }

        public static readonly DependencyProperty ShowContentProperty;

        /// <summary>
        /// 显示内容
        /// </summary>
        public object ShowContent
        {
            get { return GetValue(ShowContentProperty); }
            set { SetValue(ShowContentProperty, value); }
        }

        public static readonly DependencyProperty PopupPlacementProperty;

        /// <summary>
        /// 位置摆放方式
        /// </summary>
        public PlacementModes PopupPlacement
        {
            get { return (PlacementModes)GetValue(PopupPlacementProperty); }
            set { SetValue(PopupPlacementProperty, value); }
        }

        public static readonly DependencyProperty ShowContentMarginProperty;
        /// <summary>
        /// 显示内容Margin
        /// </summary>
        public Thickness ShowContentMargin {
            get { return (Thickness)GetValue(ShowContentMarginProperty); }
            set { SetValue(ShowContentMarginProperty, value); }
        }

        /// <summary>
        /// 菜单多按钮
        /// </summary>
        public AiMenuButton()
        {
            // The source-change handler fires when the button joins or leaves a window's
            // presentation source; it keeps _window and the mouse hook in step with that.
            Loaded += AiMenuButton_Loaded;
            PresentationSource.AddSourceChangedHandler(this, OnSourceChangedHandler);
        }

        private void AiMenuButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Uses the window recorded by the source-change handler; if none has been recorded
            // yet, the owner is null. In this class, PopupPlacement is read only here, so changing
            // it after loading does not affect the popup.
            MenuPop.Owner = _window;
            MenuPop.Content = ShowContent;
            MenuPop.SizeToContent = SizeToContent.WidthAndHeight;
            MenuPop.Placement = PopupPlacement;
            // Loaded can fire more than once, for example when the button is re-added to the tree.
            // Removing the handler before adding it keeps exactly one Click subscription.
            Click -= AiMenuButton_Click;
            Click += AiMenuButton_Click;
        }

        private void AiMenuButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsOpen == false)
                IsOpen = true;
            else
                IsOpen = false;
            // Marking the click handled stops it bubbling to ancestors, which might otherwise
            // react to the same press.
            e.Handled = true;
        }

        /// <summary>
        /// 窗口发生变化
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private static void OnSourceChangedHandler(object o, SourceChangedEventArgs e)
        {
            // The handler is static and shared, so it recovers the button from the sender. It
            // unhooks the previous window before hooking the new one, so a button moved between
            // windows stays subscribed to only one.
            var buttonEx = o as AiMenuButton;
            if (e.OldSource is HwndSource && buttonEx._window != null)
            {
                buttonEx.UnhookWindowListeners(buttonEx._window);
                buttonEx._window = null;
            }
            if (e.NewSource != null && e.NewSource.RootVisual is Window)
            {
                buttonEx._window = e.NewSource.RootVisual as Window;
                buttonEx.HookWindowListeners(buttonEx._window);

            }
        }

        /// <summary>
        /// 取消窗口监听
        /// </summary>
        /// <param name="win"></param>
        private void UnhookWindowListeners(Window win)
        {
            win.PreviewMouseDown -= win_PreviewMouseDown;
        }

        /// <summary>
        /// 监听窗口
        /// </summary>
        /// <param name="win"></param>
        private void HookWindowListeners(Window win)
        {
            win.PreviewMouseDown += win_PreviewMouseDown;
        }

        //点击时如果是开启状态，更改成关闭状态
        void win_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The preview event tunnels from the window, so it also fires for presses on this
            // button. Without the IsMouseOver check, pressing the open button would close the menu
            // here and Click would then reopen it; with the check, Click alone toggles it to
            // closed.
            if (IsOpen == true && this.IsMouseOver == false)
            {
                IsOpen = false;
            }
        }
    }
}
