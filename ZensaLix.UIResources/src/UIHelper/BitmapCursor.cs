/*
 * Turns a bitmap into a WPF cursor whose hot spot is the bitmap's centre.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32.SafeHandles;

namespace ZensaLix.UIResources.UIHelper
{
    public static class BitmapCursor
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct IconInfo
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        [DllImport("user32.dll")]
        private static extern bool GetIconInfo(IntPtr hIcon, ref IconInfo pIconInfo);

        [DllImport("user32.dll")]
        private static extern IntPtr CreateIconIndirect(ref IconInfo icon);

        public static Cursor CreateBmpCursor(Bitmap bitmap)
        {
            var info = new IconInfo();
            // GetHicon makes an icon handle from the bitmap. GetIconInfo fills info with that
            // icon's mask and colour bitmaps, which are reused for the new cursor.
            GetIconInfo(bitmap.GetHicon(), ref info);
            // fIcon false makes CreateIconIndirect build a cursor, which uses the hot spot. For a
            // 32 by 32 bitmap the hot spot is 16,16; odd sizes round down.
            info.fIcon = false;
            info.xHotspot = bitmap.Width / 2;
            info.yHotspot = bitmap.Height / 2;
            // CursorInteropHelper wraps the native cursor handle as a WPF Cursor.
            return CursorInteropHelper.Create(new SafeFileHandle(CreateIconIndirect(ref info), true));
        }
    }
}
