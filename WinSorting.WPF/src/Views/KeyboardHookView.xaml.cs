/*
 * Invisible window that receives raw keyboard input for the whole application. Once its handle
 * exists it registers for keyboard raw input in background mode (ExInputSink), so WM_INPUT arrives
 * even when another window has focus, and every record read from WM_INPUT is raised through Input.
 * The window sits off-screen with no size and no taskbar entry; it has to be shown for its handle
 * to be created.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Linearstar.Windows.RawInput;
using WinSorting.WPF.Utils;

namespace WinSorting.WPF.Views
{
    /// <summary>
    /// KeyboardHookView.xaml 的交互逻辑
    /// </summary>
    public partial class KeyboardHookView : Window
    {
        private const int WM_INPUT = 0x00FF;

        /// <summary>
        /// 键盘原始输入事件
        /// </summary>
        public event EventHandler<RawInputEventArgs> Input;

        public KeyboardHookView()
        {
            InitializeComponent();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var source = (HwndSource)PresentationSource.FromVisual(this);
            source.AddHook(Hook);
            RawInputDevice.RegisterDevice(HidUsageAndPage.Keyboard, RawInputDeviceFlags.ExInputSink, source.Handle);
        }

        protected override void OnClosed(EventArgs e)
        {
            RawInputDevice.UnregisterDevice(HidUsageAndPage.Keyboard);
            base.OnClosed(e);
        }

        private IntPtr Hook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_INPUT)
            {
                var data = RawInputData.FromHandle(lParam);
                Input?.Invoke(this, new RawInputEventArgs(data));
            }
            return IntPtr.Zero;
        }
    }
}
