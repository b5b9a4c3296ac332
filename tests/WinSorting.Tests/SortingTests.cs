/*
 * Checks the scale input paths: frame parsing in ScalesComHelper through a subclass that exposes
 * ProcessData, the 1+1 scale's callback, and SerialPortUtil's logging when a port cannot be
 * opened. The class joins the Log collection because it redirects the shared Log.LogDirectory.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.Serialization;
using WinSorting.WPF.Utils;
using Xunit;
using ZensaLix.Utils;

namespace WinSorting.Tests
{
	[Collection("Log")]
	public class SortingTests
	{
		private class PlainScale : ScalesComHelper
		{
			public PlainScale() : base("COM1") { }
			public decimal Parse(string frame) => ProcessData(frame);
		}

		[Fact]
		public void ScaleFramesBecomeWeightsAndMalformedOnesAreRefused()
		{
			var scale = new PlainScale();
			// A bare number with surrounding spaces and CRLF parses to its value; a frame with
			// extra fields and a unit yields -1.
			Assert.Equal(12.50m, scale.Parse(" 12.50\r\n"));
			Assert.Equal(-1m, scale.Parse("ST,GS,12.50kg"));

			// The 1+1 scale's driver is Windows-only, so its callback is driven without opening it.
			var opo = (OnePlusOneScale)FormatterServices.GetUninitializedObject(typeof(OnePlusOneScale));
			var weights = new List<string>();
			opo.WeightChanged += w => weights.Add(w);
			opo.OnOPBoxCallBack("1,0,0,kg,1.250", 14);
			opo.OnOPBoxCallBack("broken", 6);
			// The malformed callback is reported as weight 0 rather than dropped.
			Assert.Equal(new[] { "1.250", "0" }, weights);
		}

		[Fact]
		public void APortThatCannotOpenIsLoggedAndTheNextIsStillTried()
		{
			Log.LogDirectory = Path.Combine(Path.GetTempPath(), "winsorting-log-" + Path.GetRandomFileName());
			// As MainWindow's adaptive mode does, one port after another; neither exists on this machine.
			foreach (var name in new[] { "COM250", "COM251" })
			{
				var port = new SerialPortUtil(name, SerialPortBaudRates.BaudRate_9600, Parity.None, SerialPortDatabits.EightBits, StopBits.One);
				port.OpenPort();
				Assert.False(port.IsOpen);
			}
			// The directory is new, so the first file in it holds the entries for both ports.
			string text = File.ReadAllText(Directory.GetFiles(Log.LogDirectory)[0]);
			Assert.Contains("打开串口失败：COM250", text);
			Assert.Contains("打开串口失败：COM251", text);
		}
	}
}
