/*
 * Replacement for the RawInput.Sharp package, which is not served here; holds only the device
 * members App, PrintSetting and the keyboard hook window use (GetDevices, RegisterDevice,
 * UnregisterDevice, Handle, DevicePath, ProductName), handing the work on to user32
 * GetRawInputDeviceList, GetRawInputDeviceInfo and RegisterRawInputDevices, and to
 * HidD_GetProductString for the product name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Linearstar.Windows.RawInput
{
    /// <summary>
    /// A raw input device. Keyboards are RawInputKeyboard; mice and other HIDs are plain
    /// RawInputDevice objects.
    /// </summary>
    public class RawInputDevice
    {
        private string productName;
        private bool productNameRead;

        internal RawInputDevice(IntPtr handle)
        {
            Handle = handle;
            DevicePath = GetDevicePath(handle);
        }

        public IntPtr Handle { get; }

        /// <summary>
        /// The device interface path, e.g. \\?\HID#VID_xxxx&amp;PID_xxxx#...; null if Windows does
        /// not give one.
        /// </summary>
        public string DevicePath { get; }

        /// <summary>
        /// The HID product string, read on first use; null for devices that are not HID or do not
        /// report one (such as a PS/2 keyboard).
        /// </summary>
        public string ProductName
        {
            get
            {
                if (!productNameRead)
                {
                    productName = ReadProductName(DevicePath);
                    productNameRead = true;
                }
                return productName;
            }
        }

        /// <summary>
        /// Lists the raw input devices attached now.
        /// </summary>
        public static RawInputDevice[] GetDevices()
        {
            var size = (uint)Marshal.SizeOf(typeof(NativeMethods.RAWINPUTDEVICELIST));
            uint count = 0;
            if (NativeMethods.GetRawInputDeviceList(null, ref count, size) == uint.MaxValue)
            {
                throw new Win32Exception();
            }
            var list = new NativeMethods.RAWINPUTDEVICELIST[count];
            var read = NativeMethods.GetRawInputDeviceList(list, ref count, size);
            if (read == uint.MaxValue)
            {
                throw new Win32Exception();
            }
            return list.Take((int)read).Select(p => Create(p.hDevice, p.dwType)).ToArray();
        }

        /// <summary>
        /// Sends input from devices of the given usage to the window hwnd as WM_INPUT.
        /// </summary>
        public static void RegisterDevice(HidUsageAndPage usageAndPage, RawInputDeviceFlags flags, IntPtr hwndTarget)
        {
            var device = new NativeMethods.RAWINPUTDEVICE
            {
                usUsagePage = usageAndPage.UsagePage,
                usUsage = usageAndPage.Usage,
                dwFlags = (uint)flags,
                hwndTarget = hwndTarget
            };
            var size = (uint)Marshal.SizeOf(typeof(NativeMethods.RAWINPUTDEVICE));
            if (!NativeMethods.RegisterRawInputDevices(new[] { device }, 1, size))
            {
                throw new Win32Exception();
            }
        }

        /// <summary>
        /// Stops raw input for the given usage in this process.
        /// </summary>
        public static void UnregisterDevice(HidUsageAndPage usageAndPage)
        {
            RegisterDevice(usageAndPage, RawInputDeviceFlags.Remove, IntPtr.Zero);
        }

        internal static RawInputDevice Create(IntPtr handle, uint type)
        {
            if (type == NativeMethods.RIM_TYPEKEYBOARD)
            {
                return new RawInputKeyboard(handle);
            }
            return new RawInputDevice(handle);
        }

        private static string GetDevicePath(IntPtr handle)
        {
            uint length = 0;
            NativeMethods.GetRawInputDeviceInfo(handle, NativeMethods.RIDI_DEVICENAME, null, ref length);
            if (length == 0)
            {
                return null;
            }
            var name = new StringBuilder((int)length);
            if ((int)NativeMethods.GetRawInputDeviceInfo(handle, NativeMethods.RIDI_DEVICENAME, name, ref length) <= 0)
            {
                return null;
            }
            return name.ToString();
        }

        private static string ReadProductName(string devicePath)
        {
            if (string.IsNullOrEmpty(devicePath))
            {
                return null;
            }
            // No access rights are asked for: HidD_GetProductString works on such a handle, and
            // Windows refuses read access to keyboards.
            const uint FileShareReadWrite = 3;
            const uint OpenExisting = 3;
            using (var file = NativeMethods.CreateFile(devicePath, 0, FileShareReadWrite, IntPtr.Zero, OpenExisting, 0, IntPtr.Zero))
            {
                if (file.IsInvalid)
                {
                    return null;
                }
                var buffer = new byte[256];
                if (!NativeMethods.HidD_GetProductString(file, buffer, (uint)buffer.Length))
                {
                    return null;
                }
                var text = Encoding.Unicode.GetString(buffer);
                var end = text.IndexOf('\0');
                return end < 0 ? text : text.Substring(0, end);
            }
        }
    }

    public class RawInputKeyboard : RawInputDevice
    {
        internal RawInputKeyboard(IntPtr handle)
            : base(handle)
        {
        }
    }
}
