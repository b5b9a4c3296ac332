/*
 * Serves canned HTTP answers on a fresh loopback port and records each request for the tests to
 * inspect. Answer registers a status and body by path suffix. The Serve loop, started by the
 * constructor, records each request's method, path, query, headers and UTF-8 body in Requests,
 * then replies with a matching answer or a 404 with an empty body. Requests and the answer table
 * are locked because Serve runs on a pool thread while tests read and write them. Dispose closes
 * the listener, which ends the loop through IsListening or the exception caught around
 * GetContextAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace WinSorting.Tests
{
	/// <summary>The backend the tests talk to: an HttpListener on 127.0.0.1 that records each request and answers by path.</summary>
	public sealed class TestBackend : IDisposable
	{
		public class Received
		{
			public string Method, Path, Query, Body;
			public NameValueCollectionLike Headers;
		}

		/// <summary>
		/// Header names are compared ignoring case, so a lookup such as Content-Type matches
		/// however the client spelled it.
		/// </summary>
		public class NameValueCollectionLike : Dictionary<string, string>
		{
			public NameValueCollectionLike() : base(StringComparer.OrdinalIgnoreCase) { }
		}

		private readonly HttpListener _listener = new HttpListener();
		private readonly Dictionary<string, Tuple<int, string>> _answers = new Dictionary<string, Tuple<int, string>>();
		public readonly List<Received> Requests = new List<Received>();
		public readonly string Url;

		public TestBackend()
		{
			Url = "http://127.0.0.1:" + FreePort() + "/";
			_listener.Prefixes.Add(Url);
			_listener.Start();
			Task.Run(Serve);
		}

		/// <summary>
		/// Binding port 0 lets the OS pick a free port; it is read back and the probe is stopped so
		/// the caller can bind it.
		/// </summary>
		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Answers every request whose path ends with <paramref name="path"/>.</summary>
		public TestBackend Answer(string path, string body, int status = 200)
		{
			lock (_answers) _answers[path] = Tuple.Create(status, body);
			return this;
		}

		public Received Last(string path)
		{
			// Matches by path suffix and returns null when no recorded request matches.
			lock (Requests) return Requests.LastOrDefault(r => r.Path.EndsWith(path));
		}

		private async Task Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await _listener.GetContextAsync(); }
				catch (Exception) { return; }
				var received = new Received { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath, Query = context.Request.Url.Query, Headers = new NameValueCollectionLike() };
				foreach (string key in context.Request.Headers.AllKeys) received.Headers[key] = context.Request.Headers[key];
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) received.Body = reader.ReadToEnd();
				lock (Requests) Requests.Add(received);
				Tuple<int, string> answer;
				// Any registered path that the request path ends with counts as a match; with no
				// match, the reply is 404 with an empty body.
				lock (_answers) answer = _answers.Where(a => received.Path.EndsWith(a.Key)).Select(a => a.Value).FirstOrDefault() ?? Tuple.Create(404, "");
				var bytes = Encoding.UTF8.GetBytes(answer.Item2);
				context.Response.StatusCode = answer.Item1;
				// The length is set before writing, so the response goes out with a fixed
				// Content-Length.
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}
}
