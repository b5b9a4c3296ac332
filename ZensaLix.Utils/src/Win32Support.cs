/*
 * Win32 calls for the cursor position and the active window.
 */
using System;
using System.Runtime.InteropServices;

namespace ZensaLix.Utils
{
	public static class Win32Support
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int X;
			public int Y;
		}

		[DllImport("user32.dll")]
		public static extern bool GetCursorPos(ref POINT point);

		[DllImport("user32.dll")]
		public static extern bool SetCursorPos(int x, int y);

		[DllImport("user32.dll")]
		public static extern IntPtr GetActiveWindow();
	}
}
