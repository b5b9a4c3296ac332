/*
 * Builds a short label for the running Windows release and the processor's bit width. Each release
 * check compares the NT platform's major and minor version numbers from Environment.OSVersion.
 * GetWindowsVersionStr tries those checks in order and takes the first match as its prefix. It
 * then appends the width that IsPlatformX64 reads from the native system info.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace ZensaLix.Utils
{
	/// <summary>
	/// Mirrors the native SYSTEM_INFO layout field by field in declaration order, so
	/// GetNativeSystemInfo can fill it directly; reordering or resizing a field would shift every
	/// later value.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SYSTEM_INFO
	{
		internal short wProcessorArchitecture;

		internal short wReserved;

		internal int dwPageSize;

		internal IntPtr lpMinimumApplicationAddress;

		internal IntPtr lpMaximumApplicationAddress;

		internal IntPtr dwActiveProcessorMask;

		internal int dwNumberOfProcessors;

		internal int dwProcessorType;

		internal int dwAllocationGranularity;

		internal short wProcessorLevel;

		internal short wProcessorRevision;
	}

	public class WindowsVersion
	{
		private const short PROCESSOR_ARCHITECTURE_INTEL = 0;

		private const short PROCESSOR_ARCHITECTURE_IA64 = 6;

		private const short PROCESSOR_ARCHITECTURE_AMD64 = 9;

		private const int PROCESSOR_ARCHITECTURE_UNKNOWN = 65535;

		/// <summary>
		/// Reports the machine's native architecture rather than the calling process's, so a 32-bit
		/// process on 64-bit Windows still sees a 64-bit code.
		/// </summary>
		[DllImport("kernel32.dll")]
		private static extern void GetNativeSystemInfo(out SYSTEM_INFO lpSystemInfo);

		public static string GetWindowsVersionStr()
		{
			string result = string.Empty;
			if (WindowsVersion.IsWindowsXP)
			{
				result = "Window XP ";
			}
			else if (WindowsVersion.IsWindows2003)
			{
				result = "Windows 2003 ";
			}
			else if (WindowsVersion.IsWindowsVista)
			{
				result = "Windows Vista ";
			}
			else if (WindowsVersion.IsWindows7)
			{
				result = "Window 7 ";
			}
			else if (WindowsVersion.IsWindows8)
			{
				result = "Window 8 ";
			}
			// When no release matches, the prefix stays empty, so version 6.3 on a 64-bit CPU
			// yields just "[64bit CPU]".
			result = result + "[" + ((!WindowsVersion.IsPlatformX64()) ? "32" : "64") + "bit CPU]";
			return result;
		}

		public static bool IsPlatformX64()
		{
			SYSTEM_INFO lpSystemInfo = default(SYSTEM_INFO);
			bool result = false;
			WindowsVersion.GetNativeSystemInfo(out lpSystemInfo);
			// Codes 6 and 9 match the IA64 and AMD64 constants; Intel (0), unknown and any other
			// code count as 32-bit.
			switch (lpSystemInfo.wProcessorArchitecture)
			{
			case 6:
				result = true;
				break;
			case 9:
				result = true;
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		public static bool IsWindowsXP => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 1;

		public static bool IsWindows2003 => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 2;

		public static bool IsWindowsVista => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 0;

		public static bool IsWindows7 => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1;

		public static bool IsWindows8 => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2;

		public static bool IsAboveVista => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
	}
}
