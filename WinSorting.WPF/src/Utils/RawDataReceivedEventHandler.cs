/*
 * Handler signature with one RawDataReceivedEventArgs argument, no sender and no return value.
 */
using RJCP.IO.Ports;
using Serilog;
using System.IO.Ports;
using System.Timers;
using System.Windows;

namespace WinSorting.WPF.Utils
{
    public delegate void RawDataReceivedEventHandler(RawDataReceivedEventArgs e);
}
