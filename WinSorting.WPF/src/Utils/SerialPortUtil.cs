/*
 * Drives a weighing board over a serial port through one shared SeTAQBoard. Assigning SerialPort
 * reads the board's configuration and full-scale range, then starts a background thread that keeps
 * requesting the weight, updates RawValue and NetWeight and raises WeightValueChanged. Every
 * exchange locks the port object, so the polling thread and calls from the UI never interleave
 * their writes and reads. The calibration and Save_ methods write decimal digits as ASCII into
 * fixed command arrays and send them without waiting for a reply. The two event-argument classes
 * carry received text or bytes together with the sending object. SerialPortUtil is one scale port
 * over RJCP's SerialPortStream: every chunk it receives is raised as bytes on RawDataReceived and
 * as ASCII text on DataReceived.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Windows;
using RJCP.IO.Ports;
using ZensaLix.Utils;

namespace WinSorting.WPF.Utils
{
    /// <summary>
    /// 描述：串口数据操作接口日志事件参数
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// 获取或设置接收到数据
        /// </summary>
        public string DataReceived;
        /// <summary>
        /// 事件源
        /// </summary>
        public SerialPortUtil sender;
        /// <summary>
        /// Stores the received text and its source as given; nothing is copied or checked.
        /// </summary>
        public DataReceivedEventArgs(SerialPortUtil sender, string m_DataReceived)
        {
            this.DataReceived = m_DataReceived;
            this.sender = sender;
        }
    }

    public class RawDataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// 获取或设置接收到数据
        /// </summary>
        public byte[] DataReceived;
        /// <summary>
        /// 事件源
        /// </summary>
        public SerialPortUtil sender;
        /// <summary>
        /// Keeps a reference to the caller's byte array rather than a copy.
        /// </summary>
        public RawDataReceivedEventArgs(SerialPortUtil sender, byte[] m_DataReceived)
        {
            this.DataReceived = m_DataReceived;
            this.sender = sender;
        }
    }


    public class SeTAQBoard
    {
        /// <summary>
        /// Last weight parsed from the board; NetWeight subtracts ZeroWeight and TareWeight from it
        /// on every poll.
        /// </summary>
        public double RawValue { get; set; }
        public double NetWeight { get; set; }

        public double ZeroWeight { get; set; }

        public double TareWeight { get; set; }

        /// <summary>
        /// Filled by ReadConfig and ReadMaxWeightConfig when a port is assigned; SetDotPoint also
        /// scales the calibration weight in SetFullLoadWeight.
        /// </summary>
        public int SetMaxWeight { get; set; }
        public int SetDotPoint { get; set; }
        public int SetDevision { get; set; }
        public int SetFilter { get; set; }
        public int SetUint { get; set; }
        public int SetZeroTrace { get; set; }
        public int SetZeroByHand { get; set; }
        public int SetZeroByStart { get; set; }
        public int SetSampleRate { get; set; }

        /// <summary>
        /// The command arrays are instance fields that the Save_ and calibration methods patch in
        /// place, so each send reuses the digits written by the previous call.
        /// </summary>
        private byte[] cmd_get_weight = { 0x02, 0x41, 0x4E, 0x31, 0x03 };
        private byte[] cmd_zero_clear = { 0x02, 0x41, 0x5A, 0x03, };
        private byte[] cmd_clear_tare = { 0x02, 0x41, 0x54, 0x03 };
        private byte[] cmd_set_piont = { 0x02, 0x41, 0x41, 0x33, 0x03 };
        private byte[] cmd_set_devision = { 0x02, 0x41, 0x42, 0x31, 0x30, 0x03 };
        private byte[] cmd_set_uint = { 0x02, 0x41, 0x48, 0x31, 0x03 };
        private byte[] cmd_set_maxweight = { 0x02, 0x41, 0x43, 0x30, 0x31, 0x35, 0x30, 0x30, 0x30, 0x03 };
        private byte[] cmd_calibration_zero = { 0x02, 0x41, 0x45, 0x03 };
        private byte[] cmd_calibration_full = { 0x02, 0x41, 0x46, 0x30, 0x32, 0x30, 0x30, 0x30, 0x30, 0x03 };
        private byte[] cmd_set_filter = { 0x02, 0x41, 0x44, 0x32, 0x03 };
        private byte[] cmd_set_zero_trace = { 0x02, 0x41, 0x48, 0x31, 0x03 };
        private byte[] cmd_set_zerorange_hand = { 0x02, 0x41, 0x4A, 0x31, 0x03 };
        private byte[] cmd_set_zerorange_start = { 0x02, 0x41, 0x4B, 0x31, 0x03 };
        private byte[] cmd_set_addr = { 0x02, 0x41, 0x4C, 0x31, 0x30, 0x03 };
        private byte[] cmd_set_samplerate = { 0x02, 0x41, 0x4D, 0x31, 0x03 };
        private byte[] cmd_get_config = { 0x02, 0x41, 0x51, 0x03 };
        private byte[] cmd_get_maxWeight = { 0x02, 0x41, 0x53, 0x03 };

        private static SeTAQBoard singleton;

        private SeTAQBoard()
        {

        }
        /// <summary>
        /// Lazily creates the single instance; the constructor is private, so all callers share one
        /// board state and one polling thread.
        /// </summary>
        public static SeTAQBoard Instance()
        {
            if (singleton == null)
            {
                singleton = new SeTAQBoard();
            }
            return singleton;
        }

        private SerialPort ads_port;
        public SerialPort SerialPort
        {
            get { return ads_port; }
            set
            {
                // The first port is stored and initialised without being opened, so it must
                // already be open; otherwise ExecWithResponse returns null, ReadConfig fails and
                // borad_init throws, while the port stays assigned.
                if (ads_port == null)
                {
                    ads_port = value;
                    borad_init();
                }
                else
                {
                    // A replacement is swapped in under the old port's lock, so an exchange
                    // already running on the old port finishes first.
                    lock (ads_port)
                    {
                        var oldPort = ads_port;
                        ads_port = value;
                        // Only a closed replacement is opened and re-initialised; one that is
                        // already open is used as it is, without reading the configuration again.
                        if (!ads_port.IsOpen)
                        {
                            try
                            {
                                ads_port.Open();
                                borad_init();
                            }
                            catch (Exception ex)
                            {
                                // If opening or initialising fails, the previous port is restored
                                // before the exception is rethrown, so the polling thread keeps
                                // working.
                                ads_port.Close();
                                ads_port = oldPort;
                                throw ex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 不需要返回响应的命令，如 置零 皮重清除 等
        /// </summary>
        /// <param name="cmd">要发送的命令</param>
        public void ExecWithEmpty(byte[] cmd)
        {
            // Does nothing when no port is set or it is closed, so a command sent then is silently
            // lost.
            if (ads_port != null && ads_port.IsOpen)
            {
                lock (ads_port)
                {
                    ads_port.Write(cmd, 0, cmd.Length);
                }

            }
        }

        /// <summary>
        /// 需要返回响应的命令
        /// </summary>
        public byte[] ExecWithResponse(byte[] cmd)
        {
            if (ads_port != null && ads_port.IsOpen)
            {
                lock (ads_port)
                {
                    // Discarding stale input first means the bytes read after the write belong to
                    // this command's reply.
                    ads_port.DiscardInBuffer();
                    ads_port.Write(cmd, 0, cmd.Length);
                    // Whatever has arrived after 30 ms is taken as the whole reply; a slower or
                    // longer answer is cut short or missed.
                    Thread.Sleep(30);
                    if (ads_port.BytesToRead > 0)
                    {
                        byte[] result = new byte[ads_port.BytesToRead];
                        try
                        {
                            ads_port.Read(result, 0, result.Length);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception(ex?.ToString() + ": 串口无响应或操作失败");
                        }
                        return result;
                    }
                }
            }
            // Null means no port, a closed port or no bytes within the wait.
            return null;
        }

        /// <summary>
        /// 检查数据包格式是否正确
        /// </summary>
        private bool CheckDataProtocol(byte[] result)
        {
            ///第一个byte是起始符，最后一个是结束符
            if (result[0] == 0x02 && result[result.Length - 1] == 0x03)
                return true;
            // A packet is accepted only when its first byte is 0x02 and its last is 0x03; an empty
            // array would throw, so callers check the length or get bytes from ExecWithResponse,
            // which never returns an empty array.
            return false;
        }

        Thread weighing_thread;
        /// <summary>
        /// Both reads must succeed before polling starts; a failure throws, which the SerialPort
        /// setter turns back into the old port.
        /// </summary>
        private void borad_init()
        {
            if (!ReadConfig())
                throw new Exception("参数初始化失败");

            if (!ReadMaxWeightConfig())
                throw new Exception("最大量程获取失败");

            // The thread is started once and reads ads_port on every loop, so a replaced port is
            // picked up without a new thread.
            if (weighing_thread == null)
            {
                weighing_thread = new Thread(Weighing);
                weighing_thread.IsBackground = true;
                weighing_thread.Start();
            }
        }

        /// <summary>
        /// TareValueChanged is never raised by the methods shown.
        /// </summary>
        public event EventHandler TareValueChanged;
        public event EventHandler WeightValueChanged;

        public void ZeroClear()
        {
            ExecWithEmpty(cmd_zero_clear);
        }

        public void ClearTare()
        {
            // Takes the current raw reading as the tare, so the next poll's NetWeight drops by
            // that amount.
            this.TareWeight = this.RawValue;
        }

        public void TareClear()
        {
            // Removes the tare from the net-weight calculation; nothing is sent to the board.
            TareWeight = 0;
        }

        public void GetTareWeight()
        {
           
        }

        private bool ReadConfig()
        {
            byte[] result = ExecWithResponse(cmd_get_config);
            if (result != null && result.Length != 0 && CheckDataProtocol(result))
            {
                // Each setting is one ASCII digit minus 48, starting at byte 2; the division uses
                // two digits, e.g. bytes '1','0' at 3 and 4 give 10.
                SetDotPoint = result[2] - 48;
                SetDevision = (result[3] - 48) * 10 + result[4] - 48;
                SetFilter = result[5] - 48;
                SetUint = result[6] - 48;
                SetZeroTrace = result[7] - 48;
                SetZeroByHand = result[8] - 48;
                SetZeroByStart = result[9] - 48;
                SetSampleRate = result[10] - 48;
                return true;
            }
            return false;
        }

        private bool ReadMaxWeightConfig()
        {
            byte[] result = ExecWithResponse(cmd_get_maxWeight);
            if (result != null && result.Length != 0 && CheckDataProtocol(result))
            {
                byte[] bytesWeight = new byte[6];
                Array.Copy(result, 2, bytesWeight, 0, 6);
                // Six ASCII digits from byte 2 are parsed and integer-divided by 1000, e.g.
                // "030000" gives 30; non-digit bytes make int.Parse throw out of borad_init.
                SetMaxWeight = int.Parse(System.Text.Encoding.Default.GetString(bytesWeight)) / 1000;
                return true;
            }
            return false;
        }

        public void SetDeadLoadWeight()
        {
            ExecWithEmpty(cmd_calibration_zero);
        }

        public void SetFullLoadWeight(double double_value)
        {
            // The weight is scaled by the decimal places and truncated, then written as six ASCII
            // digits at bytes 3 to 8; e.g. 20.5 with SetDotPoint 2 gives 2050, sent as
            // '0','0','2','0','5','0'.
            int data = (int)(double_value * Math.Pow(10, SetDotPoint));
            int count = 0;
            count = data / 100000;
            cmd_calibration_full[3] = (byte)(count + 48);
            data = data - count * 100000;
            count = data / 10000;
            cmd_calibration_full[4] = (byte)(count + 48);
            data = data - count * 10000;
            count = data / 1000;
            cmd_calibration_full[5] = (byte)(count + 48);
            data = data - count * 1000;
            count = data / 100;
            cmd_calibration_full[6] = (byte)(count + 48);
            data = data - count * 100;
            count = data / 10;
            cmd_calibration_full[7] = (byte)(count + 48);
            count = (data - count * 10) / 1;
            cmd_calibration_full[8] = (byte)(count + 48);
            ExecWithEmpty(cmd_calibration_full);
        }

        private void Weighing()
        {
            // Both buffers are reused on every poll, so a failed parse leaves RawValue and
            // NetWeight at their last good values.
            byte[] result = null;
            byte[] WeightInfo = new byte[7];
            while (true)
            {
                // The loop never ends and has no pause of its own; each pass is paced by the 30 ms
                // wait inside ExecWithResponse while a port is open.
                try
                {
                    result = ExecWithResponse(cmd_get_weight);
                }
                catch
                {
                    result = null;
                }
                if (result != null)
                {
                    try
                    {
                        if (CheckDataProtocol(result))
                        {
                            // The seven weight characters start at byte 3 and arrive in reverse
                            // order; e.g. '5','2','.','1','0','0','0' becomes "0001.25", i.e.
                            // 1.25.
                            Array.Copy(result, 3, WeightInfo, 0, 7);
                            Array.Reverse(WeightInfo);
                            RawValue = Double.Parse(System.Text.Encoding.Default.GetString(WeightInfo));
                            // WeightValueChanged fires after every successful parse, even when the
                            // value is unchanged, and with null event data.
                            NetWeight = RawValue - ZeroWeight - TareWeight;
                            if (WeightValueChanged != null)
                            {
                                WeightValueChanged(this, null);
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }


        /// 存储操作数据  Save_XXX 
        public void Save_DotPoint(int data)
        {
            // Adding 48 turns one digit 0 to 9 into its ASCII character at byte 3; larger values
            // produce a non-digit byte.
            cmd_set_piont[3] = (byte)(data + 48);
            ExecWithEmpty(cmd_set_piont);
        }

        public void Save_Devision(int data)
        {
            // Sends two digits, tens then units, e.g. 25 becomes '2','5'; values 0 to 99 fit.
            int devi_high = data / 10;
            int devi_low = data % 10;
            cmd_set_devision[3] = (byte)(devi_high + 48);
            cmd_set_devision[4] = (byte)(devi_low + 48);
            ExecWithEmpty(cmd_set_devision);
        }

        public void Save_Uint(int data)
        {
            cmd_set_uint[3] = (byte)(data + 48);
            ExecWithEmpty(cmd_set_uint);
        }

        public void Save_Filter(int data)
        {
            cmd_set_filter[3] = (byte)(data + 48);
            ExecWithEmpty(cmd_set_filter);
        }

        public void Save_ZeroTrace(int data)
        {
            cmd_set_zero_trace[3] = (byte)(data + 48);
            ExecWithEmpty(cmd_set_zero_trace);
        }

        public void Save_ZeroRange_Hand(int data)
        {
            cmd_set_zerorange_hand[3] = (byte)(data + 48);
            ExecWithEmpty(cmd_set_zerorange_hand);
        }

        public void Save_ZeroRange_Start(int data)
        {
            cmd_set_zerorange_start[3] = (byte)(data + 48);
            ExecWithEmpty(cmd_set_zerorange_start);
        }

        public void Save_SampleRate(int data)
        {
            cmd_set_samplerate[3] = (byte)(data + 48);
            ExecWithEmpty(cmd_set_samplerate);
        }

        public void Save_MaxWeight(int raw_value)
        {
            // Writes three digits into bytes 3 to 5, e.g. 150 becomes '1','5','0', and leaves the
            // later digit bytes of the array unchanged; values 0 to 999 fit.
            int count = 0;
            count = raw_value / 100;
            cmd_set_maxweight[3] = (byte)(count + 48);
            raw_value -= count * 100;
            count = raw_value / 10;
            cmd_set_maxweight[4] = (byte)(count + 48);
            raw_value -= count * 10;
            count = raw_value / 1;
            cmd_set_maxweight[5] = (byte)(count + 48);
            raw_value -= count;
            ExecWithEmpty(cmd_set_maxweight);
        }
    }

    public class SerialPortUtil
    {
        private readonly SerialPortStream _port;

        public event DataReceivedEventHandler DataReceived;
        public event RawDataReceivedEventHandler RawDataReceived;

        public SerialPortUtil(string portName, SerialPortBaudRates baudRate, Parity parity, SerialPortDatabits dataBits, StopBits stopBits)
        {
            _port = new SerialPortStream(portName, (int)baudRate, (int)dataBits, parity, stopBits);
            _port.DataReceived += (s, e) => OnDataReceived();
        }

        public bool IsOpen => _port.IsOpen;

        public string PortName => _port.PortName;

        public static string[] GetPortNames()
        {
            return SerialPortStream.GetPortNames();
        }

        /// <summary>
        /// 打开串口；打不开（被占用或不存在）时只记日志，不抛出，其他串口照常打开
        /// </summary>
        public void OpenPort()
        {
            try
            {
                _port.Open();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.ERROR, ex, "打开串口失败：" + PortName, "SerialPortUtil.OpenPort");
            }
        }

        public void ClosePort()
        {
            if (_port.IsOpen)
                _port.Close();
        }

        public void WriteData(byte[] data)
        {
            if (_port.IsOpen)
                _port.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 读出缓冲区中的全部字节，依次交给RawDataReceived和DataReceived
        /// </summary>
        internal void OnDataReceived()
        {
            var buffer = new byte[_port.BytesToRead];
            int read = buffer.Length == 0 ? 0 : _port.Read(buffer, 0, buffer.Length);
            if (read == 0)
                return;
            var data = buffer.Take(read).ToArray();
            RawDataReceived?.Invoke(new RawDataReceivedEventArgs(this, data));
            DataReceived?.Invoke(new DataReceivedEventArgs(this, Encoding.ASCII.GetString(data)));
        }
    }
}
