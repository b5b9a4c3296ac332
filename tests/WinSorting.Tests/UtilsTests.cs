/*
 * Checks Log's file output and the logging of a failed ExceptionManager mail report. Each test
 * points Log.LogDirectory at a new temporary folder, writes, then reads the single file found
 * there. Entries can then be matched as plain text: the type in brackets, then fields such as the
 * exception's type and message, the caller text and the method name, joined by " | ".
 */
using System;
using System.IO;
using System.Threading;
using WinSorting.WPF.Manager;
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
			// A JSON log entry puts its type and the trailing tag in brackets before the URL and
			// the body.
			Log.WriteJsonLog(Log.JsonLogType.BefRequestJson, "http://127.0.0.1/x", "{\"a\":1}", "", "F1");
			string text = File.ReadAllText(Directory.GetFiles(Log.LogDirectory)[0]);
			Assert.Contains("[ERROR] System.IO.IOException: disk gone | saving | Saver.Save", text);
			Assert.Contains("[BefRequestJson] [F1] http://127.0.0.1/x {\"a\":1}", text);
		}

		[Fact]
		public void ExceptionInEventArgsIsLoggedWithItsMessageAndStack()
		{
			Log.LogDirectory = Path.Combine(Path.GetTempPath(), "winsorting-log-" + Path.GetRandomFileName());
			Exception thrown = null;
			try { throw new InvalidOperationException("scale port closed"); }
			catch (Exception ex) { thrown = ex; }
			// As ExceptionManager.Application_ThreadException passes its event args.
			Log.Write(Log.LogType.ERROR, new ThreadExceptionEventArgs(thrown), "Application_ThreadException", "ApplicationHelper.Application_ThreadException");
			string text = File.ReadAllText(Directory.GetFiles(Log.LogDirectory)[0]);
			Assert.Contains("[ERROR] System.InvalidOperationException: scale port closed", text);
			// The stack trace is logged as well, so the name of the test method that threw appears
			// in the file.
			Assert.Contains(nameof(ExceptionInEventArgsIsLoggedWithItsMessageAndStack), text);
		}

		[Fact]
		public void AMailReportThatCannotBeSentIsLogged()
		{
			Log.LogDirectory = Path.Combine(Path.GetTempPath(), "winsorting-log-" + Path.GetRandomFileName());
			// The test App.config turns the mail report on; nothing listens on its SMTP port.
			ExceptionManager.SendEmail("PC客户端异常来了", "<br/>异常消息：scale port closed");
			string text = File.ReadAllText(Directory.GetFiles(Log.LogDirectory)[0]);
			// The failed send is logged with the body first and the subject after.
			Assert.Contains("[ERROR] <br/>异常消息：scale port closed | PC客户端异常来了", text);
		}
	}
}
