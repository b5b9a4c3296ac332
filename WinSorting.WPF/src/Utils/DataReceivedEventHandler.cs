/*
 * Handler signature with one DataReceivedEventArgs argument; unlike EventHandler, it passes no
 * sender.
 */
using RJCP.IO.Ports;
using Serilog;
using System.IO.Ports;
using System.Timers;
using System.Windows;

namespace WinSorting.WPF.Utils
{
    public delegate void DataReceivedEventHandler(DataReceivedEventArgs e);
}
