/*
 * Feeds BarCodeScanner key names one at a time: quick keys ending in Enter become one BarCode
 * event. A key followed by a 200 ms pause is not treated as a scan, and KeyInput returns false for
 * that Enter.
 */
using System.Collections.Generic;
using System.Threading;
using WinSorting.WPF;
using Xunit;

namespace WinSorting.Tests
{
	public class ProgramTests
	{
		[Fact]
		public void ScannerTurnsQuickKeysEndedByEnterIntoOneCode()
		{
			var scanner = new BarCodeScanner();
			var codes = new List<string>();
			scanner.BarCodeInput += (s, e) => codes.Add(e.BarCode);
			foreach (var key in "6901234") scanner.KeyInput(key.ToString());
			Assert.True(scanner.KeyInput("Enter"));

			scanner.KeyInput("1");
			Thread.Sleep(200);
			Assert.False(scanner.KeyInput("Enter"));
			Assert.Equal(new[] { "6901234" }, codes);
		}
	}
}
