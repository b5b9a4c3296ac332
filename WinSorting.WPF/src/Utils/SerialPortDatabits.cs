/*
 * Serial data-bit sizes; each member's integer value is its bit count, so a cast gives the number
 * directly.
 */
using RJCP.IO.Ports;
using Serilog;
using System.IO.Ports;
using System.Timers;
using System.Windows;

namespace WinSorting.WPF.Utils
{
    public enum SerialPortDatabits
    {
        FiveBits = 5,
        SixBits = 6,
        SeventBits = 7,
        EightBits = 8
    }

}
