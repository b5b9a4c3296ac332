/*
 * Replacement for the RawInput.Sharp package, which is not served here; holds only the usage
 * page/usage pair and registration flags that App and the keyboard hook window pass to
 * RawInputDevice, handing them on to RegisterRawInputDevices.
 */
using System;

namespace Linearstar.Windows.RawInput
{
    /// <summary>
    /// A HID top-level collection, given by usage page and usage.
    /// </summary>
    public struct HidUsageAndPage
    {
        /// <summary>
        /// Generic Desktop page (1), keyboard usage (6).
        /// </summary>
        public static readonly HidUsageAndPage Keyboard = new HidUsageAndPage(1, 6);

        public HidUsageAndPage(ushort usagePage, ushort usage)
        {
            UsagePage = usagePage;
            Usage = usage;
        }

        public ushort UsagePage { get; }

        public ushort Usage { get; }
    }

    /// <summary>
    /// The RIDEV_* flags of RegisterRawInputDevices.
    /// </summary>
    [Flags]
    public enum RawInputDeviceFlags
    {
        None = 0,
        Remove = 0x1,
        /// <summary>
        /// Receive input while in the background, unless the foreground application registered
        /// for it itself.
        /// </summary>
        ExInputSink = 0x1000
    }
}
