/*
 * The borderless window AiMenuButton shows its menu in, placed beside the button on the side
 * Placement names.
 */
using System.Windows;
using ZensaLix.UIResources.Enums.UI;

namespace ZensaLix.UIResources.Controls
{
    public class AiPopMenu : Window
    {
        /// <summary>
        /// The button's screen point, size and margin from the last SetPoint, kept so SetPosition
        /// can use them again on each resize.
        /// </summary>
        private Point _point;
        private double _width, _height;
        private Thickness _margin;

        /// <summary>
        /// 摆放位置
        /// </summary>
        public PlacementModes Placement { get; set; }

        public AiPopMenu()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            // Left and Up placements subtract ActualWidth or ActualHeight, which are known only
            // once the window is laid out, so the position is worked out again whenever the size
            // changes.
            SizeChanged += (s, e) => SetPosition();
        }

        /// <summary>
        /// 设定按钮的屏幕位置、大小与间距
        /// </summary>
        public void SetPoint(Point point, double width, double height, Thickness margin)
        {
            _point = point;
            _width = width;
            _height = height;
            _margin = margin;
            // Placement should be set before this call. Otherwise the window is placed by the
            // placement that applied at the time.
            SetPosition();
        }

        private void SetPosition()
        {
            // A Placement value outside these four cases leaves Left and Top where they were.
            switch (Placement)
            {
                case PlacementModes.Left:
                    // Example: button at X 500, menu 120 wide, margin.Right 4 gives Left = 500 -
                    // 120 - 4 = 376, so the menu's right edge sits 4 left of the button.
                    Left = _point.X - ActualWidth - _margin.Right;
                    Top = _point.Y + _margin.Top;
                    break;
                case PlacementModes.Right:
                    Left = _point.X + _width + _margin.Left;
                    Top = _point.Y + _margin.Top;
                    break;
                case PlacementModes.Up:
                    Left = _point.X + _margin.Left;
                    Top = _point.Y - ActualHeight - _margin.Bottom;
                    break;
                case PlacementModes.Down:
                    Left = _point.X + _margin.Left;
                    // For Down, margin.Top is the gap below the button's bottom edge, while Up
                    // uses margin.Bottom as the gap above it.
                    Top = _point.Y + _height + _margin.Top;
                    break;
            }
        }
    }
}
