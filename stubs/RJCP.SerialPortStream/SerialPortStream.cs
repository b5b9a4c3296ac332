/*
 * Replacement for the RJCP.SerialPortStream package, which is not served here; holds only the
 * SerialPortStream members the WinSorting serial-port code calls, handing the work on to
 * System.IO.Ports.SerialPort. Parity, StopBits and SerialDataReceivedEventArgs are the
 * System.IO.Ports types themselves rather than copies, so a caller that imports both
 * namespaces meets no ambiguous names.
 */
using System;
using System.IO.Ports;

namespace RJCP.IO.Ports
{
    public class SerialPortStream : IDisposable
    {
        private readonly SerialPort port = new SerialPort();

        public SerialPortStream()
        {
            port.DataReceived += OnDataReceived;
        }

        public SerialPortStream(string port, int baud, int data, Parity parity, StopBits stopbits)
            : this()
        {
            PortName = port;
            BaudRate = baud;
            DataBits = data;
            Parity = parity;
            StopBits = stopbits;
        }

        /// <summary>
        /// Raised on a thread-pool thread when bytes arrive; the sender is this stream.
        /// </summary>
        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;

        public string PortName
        {
            get { return port.PortName; }
            set { port.PortName = value; }
        }

        public int BaudRate
        {
            get { return port.BaudRate; }
            set { port.BaudRate = value; }
        }

        public int DataBits
        {
            get { return port.DataBits; }
            set { port.DataBits = value; }
        }

        public Parity Parity
        {
            get { return port.Parity; }
            set { port.Parity = value; }
        }

        public StopBits StopBits
        {
            get { return port.StopBits; }
            set { port.StopBits = value; }
        }

        public bool IsOpen => port.IsOpen;

        public int BytesToRead => port.BytesToRead;

        /// <summary>
        /// Names of the serial ports present on this machine, e.g. "COM1".
        /// </summary>
        public static string[] GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        public void Open()
        {
            port.Open();
        }

        public void Close()
        {
            port.Close();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return port.Read(buffer, offset, count);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            port.Write(buffer, offset, count);
        }

        public void Dispose()
        {
            port.DataReceived -= OnDataReceived;
            port.Dispose();
        }

        private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            DataReceived?.Invoke(this, e);
        }
    }
}
