/*
 * Replacement for the RawInput.Sharp package, which is not served here; holds only the input
 * record members App, RawInputEventArgs and the keyboard hook window use (FromHandle, Device,
 * Keyboard.VirutalKey, Keyboard.Flags), handing the work on to user32 GetRawInputData.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Linearstar.Windows.RawInput
{
    /// <summary>
    /// One WM_INPUT record. Keyboard records are RawInputKeyboardData; other records are plain
    /// RawInputData objects.
    /// </summary>
    public class RawInputData
    {
        internal RawInputData(RawInputDevice device)
        {
            Device = device;
        }

        /// <summary>
        /// The sending device, or null when Windows gives no device handle (e.g. injected input).
        /// </summary>
        public RawInputDevice Device { get; }

        /// <summary>
        /// Reads the record whose handle is the lParam of a WM_INPUT message.
        /// </summary>
        public static RawInputData FromHandle(IntPtr lParam)
        {
            var headerSize = (uint)Marshal.SizeOf(typeof(NativeMethods.RAWINPUTHEADER));
            uint size = 0;
            NativeMethods.GetRawInputData(lParam, NativeMethods.RID_INPUT, IntPtr.Zero, ref size, headerSize);
            var buffer = Marshal.AllocHGlobal((int)size);
            try
            {
                if (NativeMethods.GetRawInputData(lParam, NativeMethods.RID_INPUT, buffer, ref size, headerSize) == uint.MaxValue)
                {
                    throw new Win32Exception();
                }
                var header = (NativeMethods.RAWINPUTHEADER)Marshal.PtrToStructure(buffer, typeof(NativeMethods.RAWINPUTHEADER));
                var device = header.hDevice == IntPtr.Zero ? null : RawInputDevice.Create(header.hDevice, header.dwType);
                if (header.dwType != NativeMethods.RIM_TYPEKEYBOARD)
                {
                    return new RawInputData(device);
                }
                var keyboard = (NativeMethods.RAWKEYBOARD)Marshal.PtrToStructure(buffer + (int)headerSize, typeof(NativeMethods.RAWKEYBOARD));
                return new RawInputKeyboardData(device, new RawKeyboard(keyboard.VKey, (RawKeyboardFlags)keyboard.Flags));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }

    public class RawInputKeyboardData : RawInputData
    {
        internal RawInputKeyboardData(RawInputDevice device, RawKeyboard keyboard)
            : base(device)
        {
            Keyboard = keyboard;
        }

        public RawKeyboard Keyboard { get; }
    }

    /// <summary>
    /// The key part of a keyboard record.
    /// </summary>
    public class RawKeyboard
    {
        internal RawKeyboard(int virutalKey, RawKeyboardFlags flags)
        {
            VirutalKey = virutalKey;
            Flags = flags;
        }

        /// <summary>
        /// The Windows virtual-key code (VK_*), as KeyInterop.KeyFromVirtualKey takes it.
        /// </summary>
        public int VirutalKey { get; }

        public RawKeyboardFlags Flags { get; }
    }

    /// <summary>
    /// The RI_KEY_* flags; None is a key press without an E0 or E1 prefix.
    /// </summary>
    [Flags]
    public enum RawKeyboardFlags
    {
        None = 0,
        Up = 0x1,
        KeyE0 = 0x2,
        KeyE1 = 0x4
    }
}
