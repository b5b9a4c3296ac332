/*
 * Exercises the HTTP helpers against a TestBackend on loopback: HttpJsonRequest.SendRequest for
 * POST and GET, its retry and its failure reply, a pooled HttpJson job run by HttpManager, and how
 * HttpDownload reports failure. Each test starts its own backend inside a using block so the
 * listener is closed at the end. It then reads back what the backend recorded through Last to
 * check the method, body and headers. Unreachable servers are produced by taking a port from
 * FreePort and leaving nothing listening on it.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;
using ZensaLix.HttpCommon;
using ZensaLix.Models.Enums.Portal;

namespace WinSorting.Tests
{
	public class HttpCommonTests
	{
		[Fact]
		public void SendRequestPostsTheJsonBodyWithHeadersAndGetsSendsNoBody()
		{
			using (var backend = new TestBackend())
			{
				backend.Answer("/api/post", "{\"status\":1,\"data\":\"posted\"}").Answer("/api/get", "{\"status\":1,\"data\":\"got\"}");
				var headers = new WebHeaderCollection { { "token", "abc" }, { HttpRequestHeader.ContentType, "application/json" } };
				string time;
				var posted = HttpJsonRequest.SendRequest("{\"a\":1}", backend.Url + "api/post", out time, headers, null, RequestMethods.POST);
				var got = HttpJsonRequest.SendRequest("{\"a\":1}", backend.Url + "api/get", out time, new WebHeaderCollection(), null, RequestMethods.GET);

				Assert.Equal("{\"status\":1,\"data\":\"posted\"}", posted);
				Assert.Equal("{\"status\":1,\"data\":\"got\"}", got);
				var post = backend.Last("/api/post");
				Assert.Equal("POST", post.Method);
				Assert.Equal("{\"a\":1}", post.Body);
				Assert.Equal("abc", post.Headers["token"]);
				Assert.Equal("application/json", post.Headers["Content-Type"]);
				// Headers are recorded case-insensitively, so this passes whatever case the
				// traceid header arrives in. The caller supplied only token and Content-Type, so
				// SendRequest must have added it.
				Assert.True(post.Headers.ContainsKey("traceid"));
				Assert.Equal("GET", backend.Last("/api/get").Method);
				// A GET is expected to carry no body, so the recorded body is empty even though a
				// JSON string was passed in.
				Assert.Equal("", backend.Last("/api/get").Body);
			}
		}

		[Fact]
		public void SendRequestRetriesAnErrorAnswerAndReportsStatusZero()
		{
			using (var backend = new TestBackend())
			{
				backend.Answer("/api/fail", "oops", 500);
				string time;
				var headers = new WebHeaderCollection { { HttpRequestHeader.ContentType, "application/json" } };
				// With retryCounts 1, the 500 answer is tried once more, so this fresh backend
				// records exactly two requests.
				var reply = HttpJsonRequest.SendRequest("{}", backend.Url + "api/fail", out time, headers, null, RequestMethods.POST, retryCounts: 1);
				Assert.StartsWith("{\"status\":0,\"message\":", reply);
				Assert.Equal(2, backend.Requests.Count);
				Assert.Equal("application/json", backend.Last("/api/fail").Headers["Content-Type"]);
			}
			string unused;
			// FreePort's probe listener is already stopped, so the connection is refused; the
			// caller still gets a status-0 JSON string rather than an exception.
			var down = HttpJsonRequest.SendRequest("{}", "http://127.0.0.1:" + TestBackend.FreePort() + "/api", out unused, new WebHeaderCollection(), null);
			Assert.StartsWith("{\"status\":0,\"message\":", down);
		}

		[Fact]
		public void PooledJsonJobPostsAndCompletes()
		{
			using (var backend = new TestBackend())
			{
				backend.Answer("/api/job", "{\"status\":1}");
				var http = HttpManager.GetInstance().CreateHttp(new WebHeaderCollection(), null, NetType.HttpJson);
				http.SetParam(backend.Url + "api/job", null, "{\"b\":2}");
				var done = new ManualResetEventSlim();
				bool success = false;
				string reply = null;
				// The callback runs on the pool's thread, so the test waits on the event, for up
				// to 10 seconds, before reading success and reply.
				http.OnDataComplete = (ok, text, ex) => { success = ok; reply = text; done.Set(); };
				HttpManager.GetInstance().AddHttp(http);

				Assert.True(done.Wait(10000));
				Assert.True(success);
				Assert.Equal("{\"status\":1}", reply);
				Assert.Equal("{\"b\":2}", backend.Last("/api/job").Body);
			}
		}

		[Fact]
		public void DownloadWhoseRequestBodyCannotBeSentReportsFailureOnTheFinalPath()
		{
			string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
			string down = "http://127.0.0.1:" + TestBackend.FreePort() + "/files";
			var cloud = new HttpDownload(new WebHeaderCollection(), null);
			var posted = new HttpDownload(new WebHeaderCollection(), null) { RequestJson = "{\"id\":1}" };
			// Both download paths hit the same unreachable URL: CloudDiskDoWork for the plain
			// download and DoWork for the one with a RequestJson body. Each must end Complete with
			// a false result and keep LocalUrl as the path given to SetParam.
			foreach (var download in new[] { cloud, posted })
			{
				// Nullable, so that Assert.False also fails if OnDataComplete was never called.
				bool? result = null;
				download.SetParam(down, local, null);
				download.OnDataComplete = (ok, text, ex) => result = ok;
				if (download == cloud) download.CloudDiskDoWork(); else download.DoWork();

				Assert.False(result);
				Assert.Equal(WorkState.Complete, download.WorkState);
				Assert.Equal(local, download.LocalUrl);
			}
		}
	}
}
