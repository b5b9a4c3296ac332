/*
 * Hosts any content in a custom-templated window whose template supplies eight resize thumbs, a
 * title bar grid, a content border and a close button. Iniwin prepares the content and the minimum
 * sizes, turns on size-to-content and centers the window on its owner. After the first render, the
 * window switches to manual sizing, may move near the owner's corner, and binds a UserControl's
 * size to the content border. OnApplyTemplate wires the thumbs to edge handlers that adjust Width,
 * Height, Left and Top. The close button and Escape both go through btn_close, where OnBeforeClose
 * subscribers may cancel; Closing raises the owner and Closed drops handlers and content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;

namespace ZensaLix.UIResources.Controls
{
    /// <summary>
    /// 原始弹窗类
    /// </summary>
    [TemplatePart(Name = CloseButtonName, Type = typeof(Button))]
    [TemplatePart(Name = TopResizerName, Type = typeof(System.Windows.Controls.Primitives.Thumb))]
    [TemplatePart(Name = LeftResizerName, Type = typeof(System.Windows.Controls.Primitives.Thumb))]
    [TemplatePart(Name = RightResizerName, Type = typeof(System.Windows.Controls.Primitives.Thumb))]
    [TemplatePart(Name = BottomResizerName, Type = typeof(System.Windows.Controls.Primitives.Thumb))]
    [TemplatePart(Name = BottomRightResizerName, Type = typeof(System.Windows.Controls.Primitives.Thumb))]
    [TemplatePart(Name = TopRightResizerName, Type = typeof(System.Windows.Controls.Primitives.Thumb))]
    [TemplatePart(Name = TopLeftResizerName, Type = typeof(System.Windows.Controls.Primitives.Thumb))]
    [TemplatePart(Name = BottomLeftResizerName, Type = typeof(System.Windows.Controls.Primitives.Thumb))]
    [TemplatePart(Name = TitleBarName, Type = typeof(Grid))]
    [TemplatePart(Name = BorderContentName, Type = typeof(Border))]
    public class AiPopWin : AiNeedActivePopWinBase
    {
        #region 命令名

        /// <summary>
        /// These strings must match the x:Name values in the control template, because
        /// OnApplyTemplate looks the parts up by name.
        /// </summary>
        private const string CloseButtonName = "btnClose";
        private const string TopResizerName = "PART_TopResizer";
        private const string LeftResizerName = "PART_LeftResizer";
        private const string RightResizerName = "PART_RightResizer";
        private const string BottomResizerName = "PART_BottomResizer";
        private const string BottomRightResizerName = "PART_BottomRightResizer";
        private const string TopRightResizerName = "PART_TopRightResizer";
        private const string TopLeftResizerName = "PART_TopLeftResizer";
        private const string BottomLeftResizerName = "PART_BottomLeftResizer";
        private const string TitleBarName = "TitleBar";
        private const string BorderContentName = "borderContent";

        #endregion


        #region 变量

        private Button _btnClose;
        private System.Windows.Controls.Primitives.Thumb topResizer, leftResizer, rightResizer, bottomResizer, bottomRightResizer, topRightResizer, topLeftResizer, bottomLeftResizer;
        private Grid _titleBar = null;
        private Border _borderContent;
        #endregion

        #region 依赖属性
        /// <summary>
        /// The defaults of true, true, true and false hold only for the parameterless constructor;
        /// Iniwin sets all four from its arguments.
        /// </summary>
        public static readonly DependencyProperty ShowTitleBarProperty = DependencyProperty.Register("ShowTitleBar", typeof(bool), typeof(AiPopWin), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowBottomBarProperty = DependencyProperty.Register("ShowBottomBar", typeof(bool), typeof(AiPopWin), new PropertyMetadata(true));
        public static readonly DependencyProperty CanResizeProperty = DependencyProperty.Register("CanResize", typeof(bool), typeof(AiPopWin), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowResizeGripProperty = DependencyProperty.Register("ShowResizeGrip", typeof(bool), typeof(AiPopWin), new PropertyMetadata(false));
        #endregion

        /// <summary>
        /// 加载完事件事件
        /// </summary>
        public Action AfterLoaded { get; set; }

        /// <summary>
        /// 关闭事件
        /// </summary>
        public event CloseEvent OnBeforeClose;

        /// <summary>
        /// 是否显示标题栏
        /// </summary>
        public bool ShowTitleBar
        {
            get { return (bool)this.GetValue(ShowTitleBarProperty); }
            set { this.SetValue(ShowTitleBarProperty, value); }
        }

        /// <summary>
        /// 是否显示操作按钮栏
        /// </summary>
        public bool ShowBottomBar
        {
            get { return (bool)this.GetValue(ShowBottomBarProperty); }
            set { this.SetValue(ShowBottomBarProperty, value); }
        }

        /// <summary>
        /// 是否可以调整窗口大小
        /// </summary>
        public bool CanResize
        {
            get { return (bool)this.GetValue(CanResizeProperty); }
            set { this.SetValue(CanResizeProperty, value); }
        }
        /// <summary>
        /// 是否显示窗口拖动方块
        /// </summary>
        public bool ShowResizeGrip
        {
            get { return (bool)this.GetValue(ShowResizeGripProperty); }
            set { this.SetValue(ShowResizeGripProperty, value); }
        }

        #region 构造

        /// <summary>
        /// 关闭事件声明
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void CloseEvent(object sender, System.ComponentModel.CancelEventArgs e);

        /// <summary>
        /// Points the default style key at this type, so the window takes its own themed template,
        /// which must define the named parts.
        /// </summary>
        static AiPopWin()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiPopWin), new FrameworkPropertyMetadata(typeof(AiPopWin)));
        }
        /// <summary>
        /// Only the parameterless constructor leaves this true; Iniwin overwrites it with
        /// canSetPosition, whose default is false.
        /// </summary>
        bool _canSetPosition = true;
        /// <summary>
        /// Content, owner and sizing are left to property setters or XAML, and ContentRendered is
        /// not hooked, so the after-render positioning and size binding do not run for windows
        /// built this way.
        /// </summary>
        public AiPopWin()
        {
            this.Loaded += new RoutedEventHandler(PopWin_OnLoaded);
        }


        public AiPopWin(System.Windows.Window owner, Object content, Size minSize, Thickness contentMargin, string title = "",
            bool showTitleBar = true, bool showBottomBar = true, bool canResize = true, bool canSetPosition = false)
        {
            // Iniwin runs before Loaded is hooked, so all settings are in place before the window
            // is shown.
            Iniwin(owner, content, minSize, contentMargin, title, showTitleBar, showBottomBar, canResize, canSetPosition);
            this.Loaded += new RoutedEventHandler(PopWin_OnLoaded);
        }

        void Iniwin(System.Windows.Window owner, Object content, Size minSize, Thickness contentMargin, string title = "",
            bool showTitleBar = true, bool showBottomBar = true, bool canResize = true, bool canSetPosition = false)
        {
            // A UserControl can have only one logical parent, so one that still sits in another
            // host has that parent's Content cleared before it is placed in this window.
            if(content is UserControl)
            {
                UserControl uc = content as UserControl;
                var p = uc.Parent;
                if(p != null)
                {
                    p.SetValue(ContentPresenter.ContentProperty, null);
                }
                // Equals is used because NaN never equals itself under ==, while Double.Equals
                // treats NaN as equal to NaN. An auto or sub-1 width that has not been laid out
                // yet (ActualWidth below 1) becomes 1000, and the height likewise becomes 700,
                // which gives size-to-content something to measure.
                if(uc.Width.Equals(Double.NaN) || (uc.Width < 1))
                {
                    if(uc.ActualWidth<1)
                    uc.Width = 1000;
                }
                if (uc.Height.Equals(Double.NaN) || (uc.Height < 1))
                {
                    if (uc.ActualHeight < 1)
                        uc.Height = 700;
                }
            }

            // A value below 1 counts as unset, e.g. the Size(0, 0) from AiPopupWin gives a 200 by
            // 100 minimum, which the resize handlers also respect.
            if (minSize.Width < 1)
            {
                this.MinWidth = 200;
            }
            else
            {
                this.MinWidth = minSize.Width;
            }

            if (minSize.Height < 1)
            {
                this.MinHeight = 100;
            }
            else
            {
                this.MinHeight = minSize.Height;
            }
            //窗体大小根据内容自适应
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;

            this.Title = title;
            this.Name = "window";
           
            this.Owner = owner;

            this.ShowTitleBar = showTitleBar;

            this.ShowBottomBar = showBottomBar;

            this.CanResize = canResize;

            // The resize grip is shown exactly when resizing is allowed; it has no separate
            // argument.
            this.ShowResizeGrip = canResize;

            // The content margin reaches the template as the window's Padding.
            this.Padding = contentMargin;

            this.Content = content;

            this._canSetPosition = canSetPosition;

            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Size-to-content stays on until this handler runs after the first render.
            this.ContentRendered += new EventHandler(AiPopWin_ContentRendered);
        }

        /// <summary>
        /// AfterLoaded runs before the Closed cleanup is attached and before the window is
        /// activated.
        /// </summary>
        void PopWin_OnLoaded(object sender, RoutedEventArgs e)
        {
            if(AfterLoaded != null)
            {
                AfterLoaded();
            }
            this.Closed += new EventHandler(AiPopWin_Closed);
            // Activate brings the popup to the foreground with keyboard focus, so key presses such
            // as Escape reach its KeyUp handler.
            this.Activate();
        }

    #endregion

        #region 窗口呈现

        /// <summary>
        /// 渲染完成以后调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AiPopWin_ContentRendered(object sender, EventArgs e)
        {
            // Freezing the size after the first layout lets the resize thumbs set explicit Width
            // and Height, because size-to-content would otherwise override them.
            this.SizeToContent = System.Windows.SizeToContent.Manual;
            // Without an owner, neither the positioning nor the content size binding is applied.
            if (this.Owner == null)
            {
                return;
            }
            if(_canSetPosition)
            {
                // Places the popup 20 right of and 36 below the owner's top-left corner, e.g. an
                // owner at Left 100, Top 50 puts the popup at 120, 86.
                this.Left = this.Owner.Left + 20;  //从子窗口打开,使其在父窗口的左上角
                this.Top = this.Owner.Top + 36 ;
            }
            else
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;       //子窗口显示到父窗口的中间
            }

            // When the content is a UserControl, its Width and Height are bound to the content
            // border's actual size, so the content follows the window as the thumbs resize it;
            // this replaces the 1000 by 700 fallback set in Iniwin.
            UserControl userControlChild = this.Content as UserControl;
            if (userControlChild == null && _borderContent != null)
            {
                return;
            }

            Binding widthBinding = new Binding
            {
                Source = _borderContent,
                Path = new PropertyPath("ActualWidth")
            };
            //将子元素的Width属性绑定到Border的属性上 
            BindingOperations.SetBinding(userControlChild,UserControl.WidthProperty, widthBinding);

            Binding heightBinding = new Binding
            {
                Source = _borderContent,
                Path = new PropertyPath("ActualHeight")
            };
            BindingOperations.SetBinding(userControlChild, UserControl.HeightProperty, heightBinding);
        }
        #endregion

        #region 获得template中的对象,初始化事件
        /// <summary>
        /// Each thumb part is used without a null check, so the template must provide all eight;
        /// the title bar and the close button are optional.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            //左右上下及四角部分调整大小
            topResizer = this.GetTemplateChild(TopResizerName) as System.Windows.Controls.Primitives.Thumb;
            topResizer.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(ResizeTop);
            leftResizer = this.GetTemplateChild(LeftResizerName) as System.Windows.Controls.Primitives.Thumb;
            leftResizer.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(ResizeLeft);
            rightResizer = this.GetTemplateChild(RightResizerName) as System.Windows.Controls.Primitives.Thumb;
            rightResizer.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(ResizeRight);
            bottomResizer = this.GetTemplateChild(BottomResizerName) as System.Windows.Controls.Primitives.Thumb;
            bottomResizer.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(ResizeBottom);
            bottomRightResizer = this.GetTemplateChild(BottomRightResizerName) as System.Windows.Controls.Primitives.Thumb;
            bottomRightResizer.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(ResizeBottomRight);
            topRightResizer = this.GetTemplateChild(TopRightResizerName) as System.Windows.Controls.Primitives.Thumb;
            topRightResizer.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(ResizeTopRight);
            topLeftResizer = this.GetTemplateChild(TopLeftResizerName) as System.Windows.Controls.Primitives.Thumb;
            topLeftResizer.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(ResizeTopLeft);
            bottomLeftResizer = this.GetTemplateChild(BottomLeftResizerName) as System.Windows.Controls.Primitives.Thumb;
            bottomLeftResizer.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(ResizeBottomLeft);

            _borderContent = this.GetTemplateChild(BorderContentName) as Border;

            _titleBar = this.GetTemplateChild(TitleBarName) as Grid;
            if(_titleBar !=null)
            {
                _titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(_titleBar_MouseLeftButtonDown);
            }
            // Closing and KeyUp are hooked here, so they take effect only once a template has been
            // applied.
            this.Closing += new System.ComponentModel.CancelEventHandler(PopWin_Closing);
            this.KeyUp += new KeyEventHandler(PopWin_KeyUp);
            _btnClose = this.GetTemplateChild(CloseButtonName) as Button;
            if (_btnClose != null)
            {
                _btnClose.Click += new RoutedEventHandler(btn_close);
            }
        }

        /// <summary>
        /// DragMove moves the window for as long as the left button stays held, so a press anywhere
        /// on the title bar grid starts a drag.
        /// </summary>
        void _titleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Escape takes the same path as the close button, including the OnBeforeClose veto; the
        /// event args are passed as null, which btn_close does not read.
        /// </summary>
        void PopWin_KeyUp(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Escape)
            {
                btn_close(sender, null);
            }
        }
        #endregion

        #region  窗体大小四角拖动

        //左下角
        void ResizeBottomLeft(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Each corner combines two edge handlers, and each edge applies its own minimum-size
            // check, so a corner can still move along one axis after the other axis has hit its
            // limit.
            this.ResizeLeft(sender, e);
            this.ResizeBottom(sender, e);
        }
        //左上角
        void ResizeTopLeft(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            this.ResizeTop(sender, e);
            this.ResizeLeft(sender, e);
        }
        //右上角
        void ResizeTopRight(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            this.ResizeRight(sender, e);
            this.ResizeTop(sender, e);
        } 
        //右下角 
        void ResizeBottomRight(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            this.ResizeBottom(sender, e);
            this.ResizeRight(sender, e);
        }

        /// <summary>
        /// Height 下延
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResizeBottom(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Shrinking stops once the window is at its minimum height, but growing is always
            // allowed.
            if ((this.ActualHeight <= this.MinHeight) && (e.VerticalChange < 0))
            {
                return;
            }
            // An auto (NaN) Height cannot take an increment, so it is first seeded with the
            // rendered height, e.g. ActualHeight 400 and a VerticalChange of -30 give a Height of
            // 370.
            if (Double.IsNaN(this.Height))
            {
                this.Height = this.ActualHeight;
            }
            this.Height = this.Height + e.VerticalChange;
        }
        /// <summary>
        /// 右边Width
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResizeRight(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if ((this.ActualWidth <= this.MinWidth) && (e.HorizontalChange < 0))
            {
                return;
            }
            if (Double.IsNaN(this.Width))
            {
                this.Width = this.ActualWidth;
            }
            // Keeps Width positive when a large leftward drag would bring it to zero or below.
            if ((this.Width + e.HorizontalChange) > 0)
            {
                this.Width = this.Width + e.HorizontalChange;
            }
        }
        /// <summary>
        /// 左边Width
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResizeLeft(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // On the left edge, dragging right (a positive change) shrinks the window, so that is
            // the direction blocked at the minimum.
            if ((this.ActualWidth <= this.MinWidth) && (e.HorizontalChange > 0))
            {
                return;
            }
            if (Double.IsNaN(this.Width))
            {
                this.Width = this.ActualWidth;
            }
            // Width shrinks by the same amount that Left moves, which keeps the right edge fixed:
            // Left 100, Width 500 and a HorizontalChange of 10 give Left 110 and Width 490, with
            // the right edge still at 600.
            double newWidth = Math.Max(this.Width - e.HorizontalChange, this.MinWidth);
            this.Left = this.Left + (this.Width - newWidth);
            this.Width = newWidth;
        }
        /// <summary>
        /// 上面Height
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResizeTop(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Mirrors ResizeLeft vertically: dragging down shrinks the window, and Top moves by
            // the change so the bottom edge stays put.
            if ((this.ActualHeight <= this.MinHeight) && (e.VerticalChange > 0))
            {
                return;
            }
            if (Double.IsNaN(this.Height))
            {
                this.Height = this.ActualHeight;
            }
            double newHeight = Math.Max(this.Height - e.VerticalChange, this.MinHeight);
            this.Top = this.Top + (this.Height - newHeight);
            this.Height = newHeight;
        }
        #endregion

        #region  取消和关闭事件
        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_close(object sender, RoutedEventArgs e)
        {
            // Any OnBeforeClose subscriber can set Cancel to keep the window open, and in that
            // case none of the closing steps below run.
            if(OnBeforeClose != null) //用户想要关闭
            {
                var cancel = new System.ComponentModel.CancelEventArgs();
                OnBeforeClose(sender,cancel);
                if(cancel.Cancel)
                {
                    return;
                }
            }
            // The owner is activated before closing, so focus returns to it.
            if (this.Owner != null)
            {
                this.Owner.Activate();
            }
            // Content is cleared before Close so that the hosted element is detached and can be
            // hosted again elsewhere.
            this.Content = null;
            if (_btnClose != null)
            {
                _btnClose.Click -= new RoutedEventHandler(btn_close);
            }
            this.Close();
        }

        /// <summary>
        /// 关闭时把当前被关闭的窗体的主人（父窗体）升为顶级窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PopWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Turning Topmost on and then straight off raises the owner above other windows
            // without leaving it pinned on top.
            if (this.Owner != null)
            {
                this.Owner.Topmost = true;
                this.Owner.Topmost = false;
            }
        }
        void AiPopWin_Closed(object sender, EventArgs e)
        {
            // Clearing the delegates, the render hook and the content after close drops the
            // references the window would otherwise keep to subscribers and to the hosted element.
            OnBeforeClose = null;
            AfterLoaded = null;
            this.ContentRendered -= AiPopWin_ContentRendered;
            this.Content = null;
        }
        #endregion
    }
}
