/*
 * Reads live weights from the scale chosen by the weight-mode setting and turns each scale's data
 * into a decimal weight string. Each reading is sent through ReportManager as a BalanceInputArgs
 * value change that carries the converted weight and the display unit. On Loaded the setting picks
 * one path: in 自适应 mode every port is opened and the first to send a weight is kept; 越秀 gets a
 * byte-array handler; 二代秤 uses the OnePlusOneScale singleton; 首恒 uses SeTAQBoard on COM2; every
 * other type shares one named port, whose string data SerialPortUtil_DataReceived passes to a
 * parser for that type. Parsers keep partial frames in bytesDic (one buffer per port) or in
 * bytesBuffer, so a frame split across events still decodes. Scale key presses are passed to
 * UsbBalanceHelper while a detail view is visible, and the OK and cancel buttons answer the global
 * message dialog.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.Services;
using ZensaLix.Models.Enums;
using ZensaLix.Models.LocalModels;
using ZensaLix.Models.LocalModels.Transfer;
using ZensaLix.Utils;
using WinSorting.WPF.Utils;
using WinSorting.WPF.Views;
using System.Threading;

namespace WinSorting.WPF
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : UserControl
    {
        /// <summary>
        /// Holds the one port opened for 越秀 and for the named-port types; it is static, so every
        /// instance shares it, and Window_Closed closes it.
        /// </summary>
        public static SerialPortUtil serialPortUtil;
        /// <summary>
        /// Every port opened by Loaded; in 自适应 mode AutoParseWeight walks this list to drop the
        /// ports that did not send the first weight.
        /// </summary>
        public static List<SerialPortUtil> serialPortUtils
            = new List<SerialPortUtil>();
        /// <summary>
        /// Port for the 首恒 board, created once by ScaleBoardInit and handed to SeTAQBoard.
        /// </summary>
        private SerialPort ScaleModulePort;
        /// <summary>
        /// Read in Loaded before any handler is subscribed; the data handlers read
        /// SelectedScaleType, IsUnit0 and InverseScale from it for every reading.
        /// </summary>
        private ZensaLix.Models.LocalModels.BusinessFramework.WeightModeSettingInfo weightModeSetting;
        /// <summary>
        /// Turns scale key presses into balance input in App_ScaleKeyDown.
        /// </summary>
        private UsbBalanceHelper usbBalanceHelper = new UsbBalanceHelper();
        public MainWindow()
        {
            InitializeComponent(); this.Loaded += MainWindow_Loaded;
        }

        /// <summary>
        /// Reads the weight-mode setting and opens a scale path only when IsMode1 is set; the scale
        /// key subscription at the end is made in every mode.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            weightModeSetting = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
            //启动称重模块

            if (weightModeSetting.IsMode1)
            {
                // Opens every port at 9600 baud with 8 data bits, no parity and one stop bit, each
                // with its own empty byte buffer in bytesDic, and lets AutoParseWeight keep
                // whichever port first yields a weight.
                if (weightModeSetting.SelectedScaleType == "自适应")
                {
                    foreach (var item in SerialPortUtil.GetPortNames())
                    {
                        var serialPortUtil = new SerialPortUtil(item, SerialPortBaudRates.BaudRate_9600, Parity.None, SerialPortDatabits.EightBits, StopBits.One);
                        serialPortUtils.Add(serialPortUtil);
                        bytesDic.Add(item, new List<byte>());
                        serialPortUtil.DataReceived += SerialPortUtil_DataReceived;
                        serialPortUtil.OpenPort();
                    }
                }
                else if (weightModeSetting.SelectedScaleType == "越秀")
                {
                    serialPortUtil = new SerialPortUtil(weightModeSetting.ComName, SerialPortBaudRates.BaudRate_9600, Parity.None, SerialPortDatabits.EightBits, StopBits.One);
                    serialPortUtils.Add(serialPortUtil);
                    // 越秀 subscribes to RawDataReceived, which delivers bytes rather than a string,
                    // because ParseWeightinfinite越秀 reads a binary field.
                    serialPortUtil.RawDataReceived += SerialPortUtil_RawDataReceived;
                    // Closing first means OpenPort always starts from a closed port.
                    if (serialPortUtil.IsOpen)
                    {
                        serialPortUtil.ClosePort();
                    }
                    serialPortUtil.OpenPort();
                }
                else if (weightModeSetting.SelectedScaleType == "二代秤")
                {
                    // The 二代秤 path uses the OnePlusOneScale singleton rather than a
                    // SerialPortUtil, so no port is added to serialPortUtils.
                    var scale = OnePlusOneScale.GetInstance();
                    scale.WeightChanged += Scale_WeightChanged;
                    scale.Open();
                }
                else if (weightModeSetting.SelectedScaleType == "首恒")
                {
                    // If init fails, the error box is shown and the board's event is never
                    // subscribed, so no weights arrive in this mode.
                    if (!ScaleBoardInit())
                    {
                        MessageBox.Show("称重模块初始化错误。");
                    }
                    else
                    {
                        SeTAQBoard.Instance().WeightValueChanged += MainWindow_WeightValueChanged;
                    }
                }
                else
                {
                    // Every other scale type shares one named port, and
                    // SerialPortUtil_DataReceived passes its string chunks to the parser for the
                    // type.
                    serialPortUtil = new SerialPortUtil(weightModeSetting.ComName, SerialPortBaudRates.BaudRate_9600, Parity.None, SerialPortDatabits.EightBits, StopBits.One);
                    serialPortUtils.Add(serialPortUtil);
                    serialPortUtil.DataReceived += SerialPortUtil_DataReceived;
                    if (serialPortUtil.IsOpen)
                    {
                        serialPortUtil.ClosePort();
                    }
                    serialPortUtil.OpenPort();
                }
            }
            App.ScaleKeyDown += App_ScaleKeyDown;
        }

        /// <summary>
        /// 首恒称重模块数据更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_WeightValueChanged(object sender, EventArgs e)
        {
            // Formats the board's net weight with SetDotPoint decimal places and parses it. When
            // IsUnit0 is set the value is doubled before unit conversion, while OriginalWeight
            // keeps the unscaled text. Example: SetDotPoint 2 and NetWeight 1.25 give "1.25",
            // which is doubled to 2.50 and passed to GetShowConvertedWeightAndUnit. Text that
            // fails to parse sends nothing.
            var convert = weightModeSetting.IsUnit0 ? 2 : 1;

            decimal weight = 0;
            string result = string.Format("{0:F" + SeTAQBoard.Instance().SetDotPoint.ToString() + "}", SeTAQBoard.Instance().NetWeight);
            if (decimal.TryParse(result, out weight))
            {
                weight *= convert;
                var outWeight = AppConfigService.GetShowConvertedWeightAndUnit(weight.ToString());
                ReportManager.Instance.Send(new BalanceInputArgs()
                {
                    Type = BalanceInputArgs.BalanceInputType.Com,
                    Weight = outWeight.Item1,
                    OriginalWeight = result,
                    ShowUnit = outWeight.Item2
                });
            }
        }

        /// <summary>
        /// 初始化首恒秤板
        /// </summary>
        private bool ScaleBoardInit()
        {
            // Opens COM2 at 9600 baud with 8 data bits, no parity and one stop bit, reusing the
            // port object across calls, then hands it to the SeTAQBoard singleton before Loaded
            // subscribes to its WeightValueChanged. Any exception, for example from Open, returns
            // false.
            try
            {
                if (ScaleModulePort == null)
                {
                    ScaleModulePort = new System.IO.Ports.SerialPort();
                }
                ScaleModulePort.PortName = "COM2";
                ScaleModulePort.BaudRate = 9600;
                ScaleModulePort.StopBits = System.IO.Ports.StopBits.One;
                ScaleModulePort.Parity = System.IO.Ports.Parity.None;
                ScaleModulePort.DataBits = 8;
                ScaleModulePort.Open();
                SeTAQBoard.Instance().SerialPort = ScaleModulePort;
                return ScaleModulePort.IsOpen;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 重量数据变化
        /// </summary>
        /// <param name="e"></param>
        private void SerialPortUtil_RawDataReceived(RawDataReceivedEventArgs e)
        {
            // Parses the decoded 越秀 string and sends it as a value change. Unlike the 二代秤 and 首恒
            // handlers, it applies no IsUnit0 doubling; an empty or unparsable result sends
            // nothing.
            var weightInfo = ParseWeightinfinite越秀(e);
            if (string.IsNullOrEmpty(weightInfo))
            {
                return;
            }

            decimal weight = 0;
            if (decimal.TryParse(weightInfo, out weight))
            {
                var outWeight = AppConfigService.GetShowConvertedWeightAndUnit(weight.ToString());
                ReportManager.Instance.Send(new BalanceInputArgs()
                {
                    Type = BalanceInputArgs.BalanceInputType.Com,
                    Weight = outWeight.Item1,
                    OriginalWeight = weightInfo,
                    ShowUnit = outWeight.Item2
                });
            }
        }
        /// <summary>
        /// 微星秤数值变化
        /// </summary>
        private void Scale_WeightChanged(string weightInfo)
        {
            // Uses the same conversion as the 首恒 handler: the scale's string is parsed, doubled
            // when IsUnit0 is set, converted for display and sent, while OriginalWeight keeps the
            // raw string. Example: "0.75" with IsUnit0 set becomes 1.50 before conversion.
            var convert = weightModeSetting.IsUnit0 ? 2 : 1;
            decimal weight = 0;
            if (decimal.TryParse(weightInfo, out weight))
            {
                weight *= convert;
                var outWeight = AppConfigService.GetShowConvertedWeightAndUnit(weight.ToString());
                ReportManager.Instance.Send(new BalanceInputArgs()
                {
                    Type = BalanceInputArgs.BalanceInputType.Com,
                    Weight = outWeight.Item1,
                    OriginalWeight = weightInfo,
                    ShowUnit = outWeight.Item2
                });
            }
        }

        /// <summary>
        /// Passes a scale key press to the USB balance helper as serial-port input. This happens
        /// only while the application's main window is active and the lack, diff, product-detail or
        /// customer-detail view is visible, so keys on other screens are ignored. Any exception is
        /// swallowed and the screen stays unchanged.
        /// </summary>
        private void App_ScaleKeyDown(object sender, RawInputEventArgs e)
        {
            try
            {
                if (Application.Current.MainWindow.IsActive)
                {
                    if (lackDetailView.Visibility == Visibility.Visible
                    || diffDetailView.Visibility == Visibility.Visible
                    || productSortingView.sortingDetailView.Visibility == Visibility.Visible
                    || customerSorttingView.customerSortingView.Visibility == Visibility.Visible
                        )
                    {
                        usbBalanceHelper.Input(e.Key, BalanceInputArgs.BalanceInputType.MockKeyboard);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Per-port byte buffers for 自适应 mode, keyed by port name and created in Loaded;
        /// AutoParseWeight keeps a port's partial frame here between DataReceived events.
        /// </summary>
        private Dictionary<string, List<byte>> bytesDic = new Dictionary<string, List<byte>>();
        /// <summary>
        /// Frame buffer shared by the 无限量1, 顶尖, 智崎 and 青松柏-TCS150 parsers; only the parser for the
        /// configured type runs, and a frame may span several events.
        /// </summary>
        private List<byte> bytesBuffer = new List<byte>();
        /// <summary>
        /// 获取重量
        /// </summary>
        /// <param name="e"></param>
        private void SerialPortUtil_DataReceived(DataReceivedEventArgs e)
        {
            // Picks the parser from SelectedScaleType; 无限量 and 耀华 share one parser, and a type
            // with no case leaves the result empty, so nothing is sent. A parsed value is
            // converted for display and sent with the parser's string as OriginalWeight, and no
            // IsUnit0 doubling is applied here.
            var weightInfo = string.Empty;
            decimal weight = 0;
            switch (weightModeSetting.SelectedScaleType)
            {
                case "自适应":
                    weightInfo = AutoParseWeight(e);
                    break;
                case "一代秤":
                    weightInfo = ParseWeight(e);
                    break;
                case "无限量":
                    weightInfo = ParseWeightinfinite(e);
                    break;
                case "耀华":
                    weightInfo = ParseWeightinfinite(e);
                    break;
                case "青松柏":
                    weightInfo = ParseWeightinf青松柏(e);
                    break;
                case "青松柏-TCS150":
                    weightInfo = ParseWeightinf青松柏1(e);
                    break;

                case "智崎":
                    weightInfo = ParseWeightinf智崎(e);
                    break;

                case "顶尖":
                    weightInfo = ParseWeightinf顶尖(e);
                    break;
                case "无限量1":
                    weightInfo = ParseWeightinfinite1(e);
                    break;

            }
            if (string.IsNullOrEmpty(weightInfo))
            {
                return;
            }
            if (decimal.TryParse(weightInfo, out weight))
            {
                var outWeight = AppConfigService.GetShowConvertedWeightAndUnit(weight.ToString());
                ReportManager.Instance.Send(new BalanceInputArgs()
                {
                    Type = BalanceInputArgs.BalanceInputType.Com,
                    Weight = outWeight.Item1,
                    OriginalWeight = weightInfo,
                    ShowUnit = outWeight.Item2
                });
            }
        }
        /// <summary>
        /// 解析越秀电子秤称重数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string ParseWeightinfinite越秀(RawDataReceivedEventArgs e)
        {
            // Decodes a 越秀 frame of at least 21 bytes. Bytes 17 to 20 hold the weight as a
            // big-endian integer in hundredths, and a leading 0x80 marks a negative value and is
            // cleared before decoding. Example: 00 00 04 D2 gives hex "000004D2", then 1234, then
            // "12.34"; 80 00 00 05 gives 5, padded to "005", then "-0.05". Shorter input or a
            // parse error returns an empty string.
            byte[] bytes = e.DataReceived;
            try
            {
                if (bytes.Count() < 21)
                {
                    return "";
                }


                var DoubleWeight = "";
                var IntWeightHex = bytes.Skip(17).Take(4).ToArray();
                if (IntWeightHex[0] == 0x80)
                {
                    DoubleWeight += "-";
                    IntWeightHex[0] = 0;
                }
                var IntWeightHexStr = string.Join("", IntWeightHex.Select(p => p.ToString("X2")));
                // Padding to three digits keeps at least one digit in front of the inserted point,
                // so small values read "0.xx".
                var magnitude = int.Parse(IntWeightHexStr, System.Globalization.NumberStyles.HexNumber).ToString().PadLeft(3, '0');
                DoubleWeight += magnitude.Insert(magnitude.Length - 2, ".");
                return DoubleWeight;

            }
            catch (Exception)
            {

                return "";
            }
        }

        /// <summary>
        /// 自动解析重量的数据-适用自动识别重量数据串口
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string AutoParseWeight(DataReceivedEventArgs e)
        {
            // Adds bytes that IsValidScaleByte accepts to this port's buffer, and any other byte
            // ends a frame. A frame with a point has its spaces removed, its first signed decimal
            // extracted and, when InverseScale is set, reversed; a frame without a point stays in
            // the buffer and keeps growing. Example: " +012.34" followed by byte 13 yields
            // "+012.34", which parses as 12.34. Only the last frame completed in the chunk is
            // returned, and a chunk that completes none returns an empty string.
            try
            {
                var input = e.DataReceived;
                var valueBytes = System.Text.Encoding.Default.GetBytes(input).ToList();
                var text = "";

                var currentByteList = bytesDic[e.sender.PortName];
                // A point may already be in the buffer from an earlier chunk, so the flag starts
                // from the buffer's contents.
                var hasDecimalPoint = currentByteList.Any(p => p == (byte)46);
                foreach (var value in valueBytes)
                {
                    if (IsValidScaleByte(value))
                    {
                        currentByteList.Add(value);
                        if (value == (byte)46)
                            hasDecimalPoint = true;
                    }
                    else
                    {
                        if (currentByteList.Any())
                        {
                            if (hasDecimalPoint)
                            {
                                text = System.Text.Encoding.Default.GetString(currentByteList.ToArray()).Replace(" ", "");

                                // Spaces are removed before matching, and the pattern needs at
                                // least one digit on each side of the point.
                                text = new Regex(@"[+,-]{0,1}\d{1,}\.\d{1,}").Match(text).Value;
                                if (weightModeSetting.InverseScale)
                                {
                                    text = new string(text.Reverse().ToArray());
                                }
                                // The buffer is cleared before parsing, so a frame that fails to
                                // parse is dropped rather than kept.
                                currentByteList.Clear();
                                hasDecimalPoint = false;
                                bool success = decimal.TryParse(text, out decimal value1);
                                // The first port to yield a parsable weight is kept.
                                // releaseOtherPorts is set once, every other port is unsubscribed
                                // at once and then closed in a continuation after a 500 ms sleep,
                                // and this port keeps its subscription.
                                if (serialPortUtils.Any() && success && !releaseOtherPorts)
                                {
                                    releaseOtherPorts = true;
                                    foreach (var item in serialPortUtils)
                                    {
                                        if (item != e.sender)
                                        {
                                            item.DataReceived -= SerialPortUtil_DataReceived;
                                            Task.Factory.StartNew(() =>
                                            {
                                                //等串口改好再关
                                                Thread.Sleep(500);
                                            }).ContinueWith(p => item.ClosePort(),
                                            System.Threading.CancellationToken.None,
                            System.Threading.Tasks.TaskContinuationOptions.None,
                            System.Threading.Tasks.TaskScheduler.Current);
                                        }
                                    }
                                }
                            }
                            else if (currentByteList.Count > 100)
                            {
                                // A port whose buffer passes 100 bytes with no point stops feeding
                                // this handler and is closed after the same 500 ms delay.
                                var currentSerialPortUtil = e.sender;
                                currentSerialPortUtil.DataReceived -= SerialPortUtil_DataReceived;
                                //等串口改好再关
                                Task.Factory.StartNew(() =>
                                {
                                    //用一下线程
                                    Thread.Sleep(500);
                                }).ContinueWith(p => currentSerialPortUtil.ClosePort(),
                                        System.Threading.CancellationToken.None,
                        System.Threading.Tasks.TaskContinuationOptions.None,
                        System.Threading.Tasks.TaskScheduler.Current); ;
                            }
                        }
                    }
                }

                return text;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 解析无限量1重量的数据-适用自动识别重量数据串口
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string ParseWeightinfinite1(DataReceivedEventArgs e)
        {
            // Keeps bytes across chunks in bytesBuffer: byte 83 starts a new frame, and byte 10 or
            // 13 ends one, after which up to 8 bytes from offset 6 are decoded with spaces
            // removed. A chunk that ends no frame returns an empty string, so the caller sends
            // nothing; a decoding error also returns an empty string.
            try
            {
                var input = e.DataReceived;
                var valueBytes = System.Text.Encoding.Default.GetBytes(input).ToList();
                var text = "";
                foreach (var value in valueBytes)
                {
                    if (value == 83)
                    {
                        bytesBuffer.Clear();
                    }
                    bytesBuffer.Add(value);
                    if (value == 10 || value == 13)
                    {
                        // Offsets count from the start byte, which stays in the buffer as its
                        // first element.
                        text = System.Text.Encoding.Default.GetString(bytesBuffer.Skip(6).Take(8).ToArray()).Replace(" ", "");
                    }
                }
                return text;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Accepts the bytes a weight field can hold: space, plus, minus, point and the ASCII
        /// digits 48 to 57 ('0' to '9'). AutoParseWeight treats every other byte as the end of a
        /// frame.
        /// </summary>
        private bool IsValidScaleByte(byte input)
        {
            switch (input)
            {
                case (byte)' ':
                case (byte)'+':
                case (byte)'-':
                case (byte)'.':
                    return true;
            }
            if (input >= 48 && input <= 57)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 解析顶尖重量的数据-适用自动识别
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string ParseWeightinf顶尖(DataReceivedEventArgs e)
        {
            // Uses the same buffering as ParseWeightinfinite1 with different framing: byte 1
            // starts a frame, byte 3 or 4 ends it, and up to 7 bytes from offset 3 are taken with
            // spaces removed. A chunk that ends no frame returns an empty string.
            try
            {
                var input = e.DataReceived;
                var valueBytes = System.Text.Encoding.Default.GetBytes(input).ToList();
                var text = "";
                foreach (var value in valueBytes)
                {
                    if (value == (byte)1)
                    {
                        bytesBuffer.Clear();
                    }
                    bytesBuffer.Add(value);
                    if (value == (byte)3 || value == 4)
                    {
                        text = System.Text.Encoding.Default.GetString(bytesBuffer.Skip(3).Take(7).ToArray()).Replace(" ", "");
                    }
                }
                return text;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 解析青松柏重量的数据-适用自动识别
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string ParseWeightinf青松柏(DataReceivedEventArgs e)
        {
            // Takes the text after the first '=', up to the next '=' or the end of the trimmed
            // chunk, and reverses it. Example: "=43.2100=" gives "43.2100", reversed to "0012.34",
            // which the caller parses as 12.34. A chunk with no '=' gives an empty match, so no
            // reading is sent.
            string bookinfo = e.DataReceived.Trim();
            try
            {
                var temp = string.Empty;
                Regex r = new Regex(@"((?<==).*?(?==)|(?<==).*?$)");
                temp = r.Match(bookinfo).Value;

                var text = new string(temp.Reverse().ToArray());
                return text.Trim();
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 解析智崎重量的数据-适用自动识别
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string ParseWeightinf智崎(DataReceivedEventArgs e)
        {
            // Byte 1 starts a frame in bytesBuffer and byte 28 ends it; up to 7 bytes from offset
            // 14 are decoded and trimmed. Like the other buffered parsers, this one sends nothing
            // when no frame ends in the chunk, though it returns null rather than an empty string.
            try
            {
                var input = e.DataReceived;
                var valueBytes = System.Text.Encoding.Default.GetBytes(input).ToList();
                string text = null;
                foreach (var value in valueBytes)
                {
                    if (value == (byte)1)
                    {
                        bytesBuffer.Clear();
                    }
                    bytesBuffer.Add(value);
                    if (value == (byte)28)
                    {
                        text = System.Text.Encoding.Default.GetString(bytesBuffer.Skip(14).Take(7).ToArray()).Trim();
                    }
                }
                return text;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 解析青松柏重量的数据-适用自动识别
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string ParseWeightinf青松柏1(DataReceivedEventArgs e)
        {
            // Byte 1 starts a frame in bytesBuffer and byte 0 or 16 ends it; up to 7 bytes from
            // offset 3 are decoded and trimmed. A chunk that ends no frame returns an empty string.
            try
            {
                var input = e.DataReceived;
                var valueBytes = System.Text.Encoding.Default.GetBytes(input).ToList();
                var text = "";
                foreach (var value in valueBytes)
                {
                    if (value == (byte)1)
                    {
                        bytesBuffer.Clear();
                    }
                    bytesBuffer.Add(value);
                    if (value == 0 || value == 16)
                    {
                        text = System.Text.Encoding.Default.GetString(bytesBuffer.Skip(3).Take(7).ToArray()).Trim();
                    }
                }

                return text;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 解析一代秤重量的数据-适用自动识别
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static string ParseWeight(DataReceivedEventArgs e)
        {
            // Strips "kg" and the surrounding spaces, then parses the rest. A value with a point
            // keeps decimal's own formatting, while an integer string longer than two characters
            // gets a point before its last two digits. Examples: "1234kg" gives "12.34", "12.5kg"
            // gives "12.5", and "12" stays "12". Unparsable text returns an empty string.
            string bookinfo = e.DataReceived.Trim();

            bookinfo = bookinfo.Replace("kg", "").Trim();
            decimal weight = 0;
            string mixweight = "";

            if (decimal.TryParse(bookinfo, out weight))
            {
                mixweight = weight.ToString();
                if (!bookinfo.Contains(".") && bookinfo.Length > 2)
                {
                    mixweight = bookinfo.Substring(0, bookinfo.Length - 2) + "." + bookinfo.Substring(bookinfo.Length - 2, 2);
                }
            }
            return mixweight;
           
        }
        /// <summary>
        /// 解析无限量重量的数据-适用自动识别
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static string ParseWeightinfinite(DataReceivedEventArgs e)
        {
            // Takes the 7 characters after the first character of the trimmed chunk and reverses
            // them, so "=43.2100" gives "0012.34", which the caller parses as 12.34. A chunk
            // shorter than 8 characters makes Substring throw, and an empty string is returned.
            string bookinfo = e.DataReceived.Trim();
            try
            {
                return new string(bookinfo.Substring(1, 7).Reverse().ToArray()).Trim();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        public void Return()
        {
            // Shows the index window again and hides the sorting views and this control; nothing
            // here closes a port or removes a handler.
            App.WinIndex.Show();
            productSortingView.Visibility = Visibility.Hidden;
            customerSorttingView.Visibility = Visibility.Hidden;
            lackDetailView.Visibility = Visibility.Hidden;
            scanSortingView.Visibility = Visibility.Hidden;
            prepareSortingDetailView.Visibility = Visibility.Hidden;
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Closes the port held in serialPortUtil, if there is one, then ends the whole process
        /// with exit code 0.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (serialPortUtil != null)
            {
                serialPortUtil.ClosePort();
            }
            System.Environment.Exit(0);
        }
        #region 分拣界面IDialogService 相关的方法

        /// <summary>
        /// Set once the first 自适应 port yields a parsable weight; after that the other ports are not
        /// released again.
        /// </summary>
        private bool releaseOtherPorts = false;
        /// <summary>
        /// Reloads the basket list each time the customer sorting view becomes visible; the lack
        /// and diff handlers below do the same for their views.
        /// </summary>
        private void CustomerSorttingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (customerSorttingView.Visibility == Visibility.Visible)
            {
                ContextService.GetBasketList();
            }
        }
        /// <summary>
        /// Skips the reload while ScanSortingView.IsShown is set.
        /// </summary>
        private void ProductSortingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (productSortingView.Visibility == Visibility.Visible && !ScanSortingView.IsShown)
            {
                ContextService.GetBasketList();
            }
        }
        private void lackDetailView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (lackDetailView.Visibility == Visibility.Visible)
            {
                ContextService.GetBasketList();
            }
        }
        private void diffDetailView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (diffDetailView.Visibility == Visibility.Visible)
            {
                ContextService.GetBasketList();
            }
        }
        private void prepareSortingDetailView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }
        private void scanSortingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// 取消提示对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Both dialog buttons only pass the click to ContextService.GlobalContext and keep no
            // state in this control.
            ContextService.GlobalContext.MessageDialogCancel();
        }
        /// <summary>
        /// 确认提示对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            ContextService.GlobalContext.MessageDialogOK();
        }

        /// <summary>
        /// Marking the event handled stops WPF from moving the window when a touch scroll reaches
        /// the end of its content.
        /// </summary>
        private void scrollCommoditys_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
        #endregion
    }
}
