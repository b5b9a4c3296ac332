using System.IO;
using Xunit;
using ZensaLix.Utils;

namespace WinSorting.Tests
{
	/// <summary>Tests that point Log.LogDirectory at their own folder run one at a time.</summary>
	[Collection("Log")]
	public class UtilsTests
	{
		[Fact]
		public void LogWriteAppendsEntriesToTheDayFile()
		{
			Log.LogDirectory = Path.Combine(Path.GetTempPath(), "winsorting-log-" + Path.GetRandomFileName());
			Log.Write(Log.LogType.ERROR, new IOException("disk gone"), "saving", "Saver.Save");
			Log.WriteJsonLog(Log.JsonLogType.BefRequestJson, "http://127.0.0.1/x", "{\"a\":1}", "", "F1");
			string text = File.ReadAllText(Directory.GetFiles(Log.LogDirectory)[0]);
			Assert.Contains("[ERROR] System.IO.IOException: disk gone | saving | Saver.Save", text);
			Assert.Contains("[BefRequestJson] [F1] http://127.0.0.1/x {\"a\":1}", text);
		}
	}
}
