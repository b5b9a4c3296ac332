/*
 * Reads weights from a plain serial scale: Start opens the named port at 9600 baud, 8 data bits
 * and no handshake, and each DataReceived reads everything buffered, decodes it as ASCII, parses
 * it as a decimal and posts it to ReportManager as a serial-port balance input. IsNormal reports
 * whether the last open or read succeeded; Stop closes the port, and a later Start builds a new
 * one.
 */
using ZensaLix.Models.LocalModels.Transfer;
using ZensaLix.Utils;
using System;
using System.Text;
using System.Threading;

namespace WinSorting.WPF.Utils
{ using System;
    using System.IO.Ports;

    public class ScalesComHelper
    {
        public ScalesComHelper(string com)
        {
            this.com = com;
        }

        string com;
        int baudrate;
        bool isNormal;

        SerialPort serialPort;

        public void Start()
        {
            try
            {
             
                serialPort = new SerialPort();
                serialPort.PortName = com;
                serialPort.BaudRate = 9600;
                serialPort.DataBits = 8;
                serialPort.Handshake = Handshake.None;
                serialPort.DataReceived += SerialPort_DataReceived;
                serialPort.Open();
                isNormal = true;
            }
            catch (Exception)
            {
                // A failed Open leaves the port object assigned but closed; only IsNormal reflects
                // the failure.
                isNormal = false;
            }
        }
       
        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                isNormal = true;
                // The short pause lets the rest of a reading arrive, so one read takes the whole
                // value rather than a fragment.
                System.Threading.Thread.Sleep(10);
                byte[] buff = new byte[serialPort.BytesToRead];
                serialPort.Read(buff, 0, buff.Length);
                string data = System.Text.Encoding.ASCII.GetString(buff);
                decimal weight = ProcessData(data);
                // -1 is the "not a number" marker from ProcessData, so a genuine reading of
                // exactly -1 is never reported.
                if (weight != -1)
                {
                    ReportManager.Instance.Send(new BalanceInputArgs
                    {
                        Type = BalanceInputArgs.BalanceInputType.Com,
                        Weight = weight.ToString(),
                        OriginalWeight = weight.ToString()
                    });
                }
            }
            catch (Exception)
            {
                isNormal = false;
            }
        }

        /// <summary>
        /// Virtual so a subclass can parse another frame format; decimal.TryParse allows leading
        /// and trailing white space, so "  12.50\r\n" gives 12.50, while any other extra text gives
        /// -1.
        /// </summary>
        protected virtual decimal ProcessData(string data)
        {
            decimal weight;
            if (decimal.TryParse(data, out weight))
            {
                return weight;
            }
            return -1;
        }

        public void Stop()
        {
            if (serialPort != null)
            {
                serialPort.Close();
            }
        }


        public bool IsNormal => this.isNormal;
    }
}
