/*
 * Places a floating window at a chosen corner of a host element, or of the screen work area when
 * no host is set, and moves it along with its owner window by the owner's position change. The
 * user drags it by pressing anywhere except inside a scroll viewer or on a Thumb. On load the
 * handlers are attached and the host's screen origin and size are cached; both the corner
 * placement and the drag bounds read these cached values. While the button is held, the pointer is
 * kept inside the host rectangle with SetCursorPos and a dashed-outline cursor shows the window
 * frame; the window itself moves only on release, to the pointer minus the grab offset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ZensaLix.UIResources.Enums.UI;
using static ZensaLix.Utils.Win32Support;
using ZensaLix.UIResources.UIHelper;
using System.Media;
using System.Drawing;
using System.Drawing.Drawing2D;
using Point = System.Windows.Point;

namespace ZensaLix.UIResources.Controls
{
    public class AiDropWin : Window
    {
        /// <summary>
        /// Setting ParentElement makes the element itself the Owner if it is a Window, otherwise
        /// the window that contains it, so the owner tracking set up in Loaded has a window to
        /// follow.
        /// </summary>
        public static readonly DependencyProperty ParentElementProperty =
            DependencyProperty.Register("ParentElement", typeof(FrameworkElement), typeof(AiDropWin), new PropertyMetadata(null, new PropertyChangedCallback(ParentElementChangedCallback)));
        public FrameworkElement ParentElement
        {
            get
            {
                return (FrameworkElement)GetValue(ParentElementProperty);
            }

            set
            {
                SetValue(ParentElementProperty, value);
            }
        }
        /// <summary>
        /// A null new value returns early, so clearing ParentElement leaves the previous Owner in
        /// place.
        /// </summary>
        private static void ParentElementChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AiDropWin parentWin = d as AiDropWin;
            if (parentWin == null) return;
            if (parentWin.ParentElement == null) return;
            if (parentWin.ParentElement is Window)
                parentWin.Owner = parentWin.ParentElement as Window;
            else
                parentWin.Owner = Window.GetWindow(parentWin.ParentElement);
        }
        /// <summary>
        /// Makes the default style lookup use a style keyed by AiDropWin rather than by Window.
        /// </summary>
        static AiDropWin()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiDropWin), new FrameworkPropertyMetadata(typeof(AiDropWin)));
        }
        /// <summary>
        /// Host size in WPF units, used for corner placement and as the drag bounds;
        /// Owner_SizeChanged refreshes it.
        /// </summary>
        double _parentWidth;
        double _parentHeight;
        /// <summary>
        /// 母物件大小是否改變
        /// </summary>
        private bool _isParentSizeChanged;

        /// <summary>
        /// Owner位置一開始大小
        /// </summary>
        private double _ownerOldTop, _ownerOldLeft;
        /// <summary>
        /// Owner偏移大小
        /// </summary>
        private double _moveTop, _moveLeft;

        /// <summary>
        /// These are plain fields, not dependency properties, so they must be set before the window
        /// loads or is resized, because SetStartPosition reads them at those moments.
        /// </summary>
        public StartLocation StartLocation = StartLocation.LeftBottom;
        public Thickness StartMargin = new Thickness(10);

        /// <summary>
        /// 解決X界線
        /// </summary>
        private int _limitX;
        /// <summary>
        /// 解決Y界線
        /// </summary>
        private int _limitY;
        /// <summary>
        /// 上下左右移動距離界線
        /// </summary>
        private double _leftXDistance, _rightXDistance, _upYDistance, _downYDistance;
        /// <summary>
        /// 螢幕原始點擊位置原點
        /// </summary>
        private POINT _leftButtonDownScreenPosition;
        /// <summary>
        /// 螢幕新的位置原點
        /// </summary>
        private POINT _newScreenPosition;
        /// <summary>
        /// 在此物件原始點擊位置
        /// </summary>
        private Point _leftButtonDownTicketBarPoint;

        /// <summary>
        /// Checkbox判定偏移量
        /// </summary>
        private const int Offset = 3;
        /// <summary>
        /// 是否Checkbox
        /// </summary>
        private bool _isHandleCheck;
        /// <summary>
        /// 左鍵是否按下
        /// </summary>
        private bool _isLeftButtonDown;
        /// <summary>
        /// 上個滑鼠在Checkbox類型
        /// </summary>
        private CheckBox _mouseUpCheckType;
        /// <summary>
        /// 下個滑鼠在Checkbox類型
        /// </summary>
        private CheckBox _mouseDownCheckType;
        /// <summary>
        /// 自定義移動物件
        /// </summary>
        private Cursor MyCursor;
        /// <summary>
        /// 父元素的原點
        /// </summary>
        private Point _parentElementPoint=new Point(0,0);

        /// <summary>
        /// Set when a press starts in a scroll viewer or on a Thumb, so the move handler starts no
        /// drag; it is cleared at the start of every left-button release.
        /// </summary>
        private bool _isNeedReturn;

        public AiDropWin()
        {
            this.Loaded += AiDropWin_Loaded;
        }
        /// <summary>
        /// The host size and screen origin must be cached before SetStartPosition runs, because it
        /// reads them. Without a ParentElement the origin stays (0,0), the work-area size is used,
        /// and the early return means no owner tracking is attached.
        /// </summary>
        private void AiDropWin_Loaded(object sender, RoutedEventArgs e)
        {
            this.PreviewMouseLeftButtonDown += AiDropWin_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove += AiDropWin_PreviewMouseMove;
            this.PreviewMouseLeftButtonUp += AiDropWin_PreviewMouseLeftButtonUp;
            this.SizeChanged += AiDropWin_SizeChanged;


            if (ParentElement != null)
            {
                _parentWidth = ParentElement.ActualWidth;
                _parentHeight = ParentElement.ActualHeight;
                _parentElementPoint = ParentElement.PointToScreen(new Point(0, 0));
                SetStartPosition();
            }
            else
            {
                _parentWidth = SystemParameters.WorkArea.Width;
                _parentHeight = SystemParameters.WorkArea.Height;
                SetStartPosition();
                return;
            }
            // Stores the owner's starting position so Owner_LocationChanged can work out how far
            // the owner moved.
            if (Owner != null) 
            {               
                _ownerOldTop = Owner.Top;
                _ownerOldLeft = Owner.Left;
                Owner.LocationChanged += Owner_LocationChanged;
                Owner.SizeChanged += Owner_SizeChanged;
                Window owner = Owner;
                this.Closed += (s, args) =>
                {
                    owner.LocationChanged -= Owner_LocationChanged;
                    owner.SizeChanged -= Owner_SizeChanged;
                };
            }
        }

        /// <summary>
        /// Every resize of this window snaps it back to the start corner, so a resize after a drag
        /// undoes the drag.
        /// </summary>
        private void AiDropWin_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetStartPosition();
        }
        /// <summary>
        /// Only the host size is refreshed here, not its screen origin; the next mouse press
        /// refreshes the origin.
        /// </summary>
        private void Owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ParentElement != null)
            {
                _parentWidth = ParentElement.ActualWidth;
                _parentHeight = ParentElement.ActualHeight;
            }
            else
            {
                _parentWidth = SystemParameters.WorkArea.Width;
                _parentHeight = SystemParameters.WorkArea.Height;
            }
        }
        /// <summary>
        /// Example for LeftBottom: host origin (100,200), host height 600, ActualHeight 150, bottom
        /// margin 10 gives Left 110 and Top 200+600-150-10 = 640, leaving the bottom edge 10 above
        /// the host's bottom.
        /// </summary>
        public void SetStartPosition()
        {
            switch (StartLocation)
            {
                case StartLocation.LeftTop:
                    {
                        this.Left = _parentElementPoint.X + StartMargin.Left;
                        this.Top = _parentElementPoint.Y + StartMargin.Top;
                        break;
                    }
                case StartLocation.LeftBottom:
                    {
                        this.Left = _parentElementPoint.X + StartMargin.Left;
                        this.Top = _parentElementPoint.Y - this.ActualHeight - StartMargin.Bottom + _parentHeight;
                        break;
                    }
                case StartLocation.RightTop:
                    {
                        this.Left = _parentElementPoint.X - this.ActualWidth - StartMargin.Right + _parentWidth;
                        this.Top = _parentElementPoint.Y + StartMargin.Top;
                        break;
                    }
                case StartLocation.RightBottom:
                    {
                        this.Left = _parentElementPoint.X - this.ActualWidth - StartMargin.Right + _parentWidth;
                        this.Top = _parentElementPoint.Y - this.ActualHeight - StartMargin.Bottom + _parentHeight;
                        break;
                    }
            }
        }

        /// <summary>
        /// Moves by the change since the last event rather than to an absolute position. For
        /// example, if the owner's Left goes from 300 to 350, this window's Left grows by 50.
        /// Storing the new owner position afterwards keeps the next change incremental.
        /// </summary>
        private void Owner_LocationChanged(object sender, EventArgs e)
        {
            _moveTop = Owner.Top - _ownerOldTop;
            _moveLeft = Owner.Left - _ownerOldLeft;
            this.Top += _moveTop;
            this.Left += _moveLeft;

            _ownerOldTop = Owner.Top;
            _ownerOldLeft = Owner.Left;
        }

        /// <summary>
        /// Presses inside an AiScrollViewerTouch or AiScrollViewer, or on a Thumb, are left to
        /// those controls. For any other press, the grab point inside the window and the screen
        /// cursor position are both scaled by SystemDpiSize and truncated to whole numbers, so
        /// SetPosition and the release handler can compare them in the same units.
        /// </summary>
        private void AiDropWin_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UIElement originalSource = e.OriginalSource as UIElement;
            if (VisualHelper.GetParentObject<AiScrollViewerTouch>(originalSource, "") != null)
            {
                _isNeedReturn = true;
                return;
            }
            if (VisualHelper.GetParentObject<AiScrollViewer>(originalSource, "") != null)
            {
                _isNeedReturn = true;
                return;
            }
            if (e.OriginalSource is Thumb)
            {
                _isNeedReturn = true;
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                
                if (ParentElement != null)
                {
                    // Re-reads the host origin at every press, because the owner may have moved or
                    // been resized since it was last cached.
                    _parentElementPoint = ParentElement.PointToScreen(new Point(0, 0));
                }
                _leftButtonDownTicketBarPoint = e.GetPosition(this);
                _leftButtonDownTicketBarPoint.X = (int)(_leftButtonDownTicketBarPoint.X * VisualHelper.SystemDpiSize);
                _leftButtonDownTicketBarPoint.Y = (int)(_leftButtonDownTicketBarPoint.Y * VisualHelper.SystemDpiSize);
                GetCursorPos(ref _leftButtonDownScreenPosition);
                _leftButtonDownScreenPosition.X = (int)(_leftButtonDownScreenPosition.X * VisualHelper.SystemDpiSize);
                _leftButtonDownScreenPosition.Y = (int)(_leftButtonDownScreenPosition.Y * VisualHelper.SystemDpiSize);
                _mouseDownCheckType = e.OriginalSource as CheckBox;
                _isLeftButtonDown = true;

                // Distances from the grab point to each edge of the window.
                _leftXDistance = _leftButtonDownTicketBarPoint.X;
                _rightXDistance = this.ActualWidth - _leftButtonDownTicketBarPoint.X;
                _upYDistance = _leftButtonDownTicketBarPoint.Y;
                _downYDistance = this.ActualHeight - _leftButtonDownTicketBarPoint.Y;

                // The drag cursor is built once per press, because the outline's placement depends
                // on where inside the window the press landed.
                MyCursor?.Dispose();
                MyCursor = CreateMyCursor(e.GetPosition(this));
            }
        }

        /// <summary>
        /// Moves whose position equals the recorded grab point are skipped. Mouse capture keeps
        /// move events arriving after the pointer leaves the window, and SetPosition only clamps
        /// the pointer; it does not move the window.
        /// </summary>
        private void AiDropWin_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.OriginalSource is Thumb)
            {
                return;
            }
            if (e.GetPosition(this) == _leftButtonDownTicketBarPoint)
            {
                return;
            }
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed&&!_isNeedReturn)
            {
                this.CaptureMouse();
                Mouse.SetCursor(MyCursor);
                SetPosition();
            }
        }

        /// <summary>
        /// _isNeedReturn is cleared before the early return, so a blocked press never carries over
        /// into the next drag.
        /// </summary>
        private void AiDropWin_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isNeedReturn = false;
            if (e.OriginalSource is Thumb || e.OriginalSource is System.Windows.Controls.Border)
                return;
            POINT leftButtonUpScreenPosition = new POINT();
            if (_isLeftButtonDown)
            {
                _isLeftButtonDown = false;
                GetCursorPos(ref leftButtonUpScreenPosition);
                leftButtonUpScreenPosition.X = (int)(leftButtonUpScreenPosition.X * VisualHelper.SystemDpiSize);
                leftButtonUpScreenPosition.Y = (int)(leftButtonUpScreenPosition.Y * VisualHelper.SystemDpiSize);
                //如果上下滑鼠位移大於Offset偏移量，判定不為按鈕物件
                if (Math.Abs(_leftButtonDownScreenPosition.X - leftButtonUpScreenPosition.X) > Offset ||
                    Math.Abs(_leftButtonDownScreenPosition.Y - leftButtonUpScreenPosition.Y) > Offset)
                {
                    //滑鼠位於物件內
                    bool rectResult = VisualHelper.ScreenPointIsInVisualElement(this, leftButtonUpScreenPosition);
                    // A CheckBox counts only when the pointer moved more than Offset pixels on
                    // either axis and was released inside the window over the same CheckBox that
                    // was pressed. For example, a press at (100,100) and a release at (104,100)
                    // differ by 4, which exceeds 3.
                    if (rectResult)
                    {
                        _mouseUpCheckType = e.OriginalSource as CheckBox;
                        if (_mouseUpCheckType == _mouseDownCheckType)
                        {
                            _isHandleCheck = true;
                        }
                    }
                }

                // The final position is the cursor minus the grab offset, divided by SystemDpiSize
                // to return to WPF units. With a factor of 1, cursor (500,400) and grab point
                // (20,10), the window moves to Left 480 and Top 390.
                GetCursorPos(ref _newScreenPosition);
                GetPreviewPosiition(out Point previewPoint);
                Top = previewPoint.Y / VisualHelper.SystemDpiSize;
                Left = previewPoint.X / VisualHelper.SystemDpiSize;
                
            }
            this.ReleaseMouseCapture();
        }



        /// <summary>
        /// Checks whether the frame implied by cursor minus grab offset would cross the host
        /// rectangle, and if so puts the cursor back where the frame just fits; each axis is
        /// clamped on its own. For example, with host origin X 100 and grab X 30, a cursor at X 120
        /// gives 90, which is less than 100, so the cursor is set to X 130.
        /// </summary>
        private void SetPosition()
        {
            GetCursorPos(ref _newScreenPosition);

            if (_newScreenPosition.X - _leftButtonDownTicketBarPoint.X < _parentElementPoint.X ||
                _newScreenPosition.X + this.ActualWidth * VisualHelper.SystemDpiSize - _leftButtonDownTicketBarPoint.X > _parentElementPoint.X + _parentWidth * VisualHelper.SystemDpiSize ||
                _newScreenPosition.Y - _leftButtonDownTicketBarPoint.Y < _parentElementPoint.Y ||
                _newScreenPosition.Y + this.ActualHeight * VisualHelper.SystemDpiSize - _leftButtonDownTicketBarPoint.Y > _parentElementPoint.Y + _parentHeight * VisualHelper.SystemDpiSize)
            {
                // The clamped double is floored and parsed into the int field that SetCursorPos
                // needs.
                if (_newScreenPosition.X - _leftButtonDownTicketBarPoint.X < _parentElementPoint.X)
                    int.TryParse(Math.Floor(_parentElementPoint.X + _leftButtonDownTicketBarPoint.X).ToString(), out _limitX);
                else if (_newScreenPosition.X + this.ActualWidth * VisualHelper.SystemDpiSize - _leftButtonDownTicketBarPoint.X > _parentElementPoint.X + _parentWidth * VisualHelper.SystemDpiSize)
                    int.TryParse(Math.Floor(_parentElementPoint.X + _parentWidth * VisualHelper.SystemDpiSize - (this.ActualWidth * VisualHelper.SystemDpiSize - _leftButtonDownTicketBarPoint.X)).ToString(), out _limitX);
                else
                    _limitX = _newScreenPosition.X;
                if (_newScreenPosition.Y - _leftButtonDownTicketBarPoint.Y < _parentElementPoint.Y)
                    int.TryParse(Math.Floor(_parentElementPoint.Y + _leftButtonDownTicketBarPoint.Y).ToString(), out _limitY);
                else if (_newScreenPosition.Y + this.ActualHeight * VisualHelper.SystemDpiSize - _leftButtonDownTicketBarPoint.Y > _parentElementPoint.Y + _parentHeight * VisualHelper.SystemDpiSize)
                    int.TryParse(Math.Floor(_parentElementPoint.Y + _parentHeight * VisualHelper.SystemDpiSize - (this.ActualHeight * VisualHelper.SystemDpiSize - _leftButtonDownTicketBarPoint.Y)).ToString(), out _limitY);
                else
                    _limitY = _newScreenPosition.Y;
                SetCursorPos(_limitX, _limitY);
            }
        }

        /// <summary>
        /// The bitmap is three times the window size on each axis, and the dashed window-sized
        /// rectangle is offset so the grab point lies at the bitmap's centre. For example, with
        /// width 200 and grab X 50, the canvas is 600 wide and the rectangle starts at 300-50 =
        /// 250. The size comes from ActualWidth and ActualHeight.
        /// </summary>
        private Cursor CreateMyCursor(Point point)
        {
            int width = (int)(this.ActualWidth * VisualHelper.SystemDpiSize);
            int height = (int)(this.ActualHeight * VisualHelper.SystemDpiSize);
            Bitmap canvas = new Bitmap(3 * width, 3 * height);
            Graphics graphics = Graphics.FromImage(canvas);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            Pen pen = new Pen(System.Drawing.Color.FromArgb(218, 218, 218), 2);
            pen.DashStyle = DashStyle.Dash;
            graphics.DrawRectangle(pen, (int)(canvas.Width / 2 - point.X * VisualHelper.SystemDpiSize),
                (int)(canvas.Height / 2 - point.Y * VisualHelper.SystemDpiSize), width, height);
            graphics.Flush();
            graphics.Dispose();
            pen.Dispose();
            Cursor cursor = BitmapCursor.CreateBmpCursor(canvas);
            canvas.Dispose();
            return cursor;
        }

        /// <summary>
        /// Gives the window's top-left corner in the same scaled units as the cursor.
        /// </summary>
        private void GetPreviewPosiition(out Point previewPoint)
        {
            previewPoint = new Point();
            previewPoint.Y = (_newScreenPosition.Y - _leftButtonDownTicketBarPoint.Y);
            previewPoint.X = (_newScreenPosition.X - _leftButtonDownTicketBarPoint.X);
        }
    }
}
