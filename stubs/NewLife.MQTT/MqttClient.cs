/*
 * Replacement for the NewLife.MQTT package, holding only the members MqttHelper calls, speaking
 * MQTT 3.1.1 over TCP. ConnectAsync opens the socket, sends CONNECT (clean session, client id,
 * user name and password when set, 60 s keep-alive) and waits for CONNACK; it then starts a read
 * loop and a PINGREQ timer and raises Connected. SubscribeAsync sends SUBSCRIBE at QoS 0 and waits
 * for SUBACK. Every PUBLISH the broker delivers raises Received with its topic and payload; QoS 1
 * is answered with PUBACK and QoS 2 with PUBREC/PUBCOMP. There is no automatic reconnect: after a
 * dropped connection ConnectAsync may be called again. Dispose sends DISCONNECT and closes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NewLife.Log;
using NewLife.MQTT.Messaging;

namespace NewLife.MQTT
{
	/// <summary>A minimal MQTT 3.1.1 client: connect, subscribe, receive.</summary>
	public class MqttClient : IDisposable
	{
		private const int DefaultPort = 1883;
		private const ushort KeepAliveSeconds = 60;
		private static readonly TimeSpan AckTimeout = TimeSpan.FromSeconds(15);

		private Session _session;

		/// <summary>Where connection events and errors are written; may be null.</summary>
		public ILog Log { get; set; }

		/// <summary>Broker address: "host", "host:port", "tcp://host:port" or "mqtt://host:port". The port defaults to 1883.</summary>
		public string Server { get; set; }

		public string ClientId { get; set; }

		/// <summary>Sent in CONNECT when not empty.</summary>
		public string UserName { get; set; }

		/// <summary>Sent in CONNECT when not null and a user name is set (MQTT 3.1.1 allows no password without a user name).</summary>
		public string Password { get; set; }

		/// <summary>Raised once CONNACK accepted the connection and the read loop is running.</summary>
		public event EventHandler Connected;

		/// <summary>Raised on the read-loop thread for every PUBLISH the broker delivers.</summary>
		public event EventHandler<EventArgs<PublishMessage>> Received;

		/// <summary>Connects and raises Connected. The task faults when the socket, CONNECT or CONNACK fails.</summary>
		public async Task ConnectAsync()
		{
			if (_session != null && !_session.IsClosed) throw new InvalidOperationException("MQTT client is already connected.");
			var (host, port) = ParseServer(Server);
			var session = new Session(this, host + ":" + port);
			try
			{
				await session.OpenAsync(host, port, BuildConnect()).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				session.Close(false);
				Log?.Error("MQTT connect to {0}:{1} failed: {2}", host, port, ex.Message);
				throw;
			}
			_session = session;
			Log?.Info("MQTT connected to {0}:{1} as {2}", host, port, ClientId);
			try { Connected?.Invoke(this, EventArgs.Empty); }
			catch (Exception ex) { Log?.Error("MQTT Connected handler failed: {0}", ex); }
		}

		/// <summary>Subscribes to one topic filter at QoS 0 and completes when SUBACK grants it.</summary>
		public Task SubscribeAsync(string topic)
		{
			if (string.IsNullOrEmpty(topic)) throw new ArgumentException("Topic filter is empty.", nameof(topic));
			var session = _session;
			if (session == null || session.IsClosed) throw new InvalidOperationException("MQTT client is not connected.");
			return session.SubscribeAsync(topic, 0);
		}

		/// <summary>Sends DISCONNECT and closes the socket.</summary>
		public void Dispose() => _session?.Close(true);

		private byte[] BuildConnect()
		{
			var hasUser = !string.IsNullOrEmpty(UserName);
			var hasPassword = hasUser && Password != null;
			var body = new List<byte>();
			AppendString(body, "MQTT");
			body.Add(4); // protocol level 3.1.1
			body.Add((byte)(0x02 | (hasUser ? 0x80 : 0) | (hasPassword ? 0x40 : 0))); // clean session
			body.Add(KeepAliveSeconds >> 8);
			body.Add(KeepAliveSeconds & 0xFF);
			AppendString(body, ClientId ?? "");
			if (hasUser) AppendString(body, UserName);
			if (hasPassword) AppendString(body, Password);
			return body.ToArray();
		}

		private static (string host, int port) ParseServer(string server)
		{
			var s = server?.Trim();
			if (string.IsNullOrEmpty(s)) throw new InvalidOperationException("MqttClient.Server is not set.");
			if (s.Contains("://"))
			{
				var uri = new Uri(s);
				if (uri.Scheme != "tcp" && uri.Scheme != "mqtt") throw new NotSupportedException("Only plain TCP MQTT is supported: " + s);
				return (uri.Host, uri.Port > 0 ? uri.Port : DefaultPort);
			}
			var colon = s.LastIndexOf(':');
			if (colon > 0 && s.IndexOf(':') == colon) return (s.Substring(0, colon), int.Parse(s.Substring(colon + 1)));
			return (s, DefaultPort);
		}

		private static void AppendString(List<byte> buffer, string value)
		{
			var bytes = Encoding.UTF8.GetBytes(value);
			if (bytes.Length > 0xFFFF) throw new ArgumentException("MQTT string longer than 65535 bytes.");
			buffer.Add((byte)(bytes.Length >> 8));
			buffer.Add((byte)bytes.Length);
			buffer.AddRange(bytes);
		}

		/// <summary>One TCP connection; a new one is made by each ConnectAsync.</summary>
		private sealed class Session
		{
			private readonly MqttClient _owner;
			private readonly string _endpoint;
			private readonly TcpClient _tcp = new TcpClient { NoDelay = true };
			private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
			private readonly ConcurrentDictionary<ushort, TaskCompletionSource<byte[]>> _pending = new ConcurrentDictionary<ushort, TaskCompletionSource<byte[]>>();
			private readonly HashSet<ushort> _qos2Received = new HashSet<ushort>();
			private Stream _stream;
			private Timer _pingTimer;
			private int _lastReceived, _nextId, _closed;

			public Session(MqttClient owner, string endpoint)
			{
				_owner = owner;
				_endpoint = endpoint;
			}

			public bool IsClosed => Volatile.Read(ref _closed) != 0;

			public async Task OpenAsync(string host, int port, byte[] connectBody)
			{
				// NetworkStream ignores cancellation tokens on .NET Framework, so the timeout closes the socket.
				using (var timeout = new CancellationTokenSource(AckTimeout))
				using (timeout.Token.Register(() => _tcp.Close()))
				{
					try
					{
						await _tcp.ConnectAsync(host, port).ConfigureAwait(false);
						_stream = _tcp.GetStream();
						await WriteAsync(0x10, connectBody).ConfigureAwait(false);
						var (header, body) = await ReadPacketAsync().ConfigureAwait(false);
						if (header >> 4 != 2 || body.Length < 2) throw new InvalidDataException("Expected CONNACK, got packet type " + (header >> 4) + ".");
						if (body[1] != 0) throw new IOException("Broker refused the connection: " + ConnackReason(body[1]) + ".");
					}
					catch (Exception) when (timeout.IsCancellationRequested)
					{
						throw new TimeoutException("No CONNACK from " + host + ":" + port + " within " + AckTimeout.TotalSeconds + " s.");
					}
				}
				_lastReceived = Environment.TickCount;
				_ = ReadLoopAsync();
				var period = KeepAliveSeconds * 1000 / 2;
				_pingTimer = new Timer(_ => Ping(), null, period, period);
			}

			public async Task SubscribeAsync(string topic, byte qos)
			{
				var id = (ushort)(Interlocked.Increment(ref _nextId) % 0xFFFF + 1);
				var tcs = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
				_pending[id] = tcs;
				var body = new List<byte> { (byte)(id >> 8), (byte)id };
				AppendString(body, topic);
				body.Add(qos);
				await WriteAsync(0x82, body.ToArray()).ConfigureAwait(false);
				if (await Task.WhenAny(tcs.Task, Task.Delay(AckTimeout)).ConfigureAwait(false) != tcs.Task)
				{
					_pending.TryRemove(id, out _);
					throw new TimeoutException("No SUBACK for " + topic + ".");
				}
				var ack = await tcs.Task.ConfigureAwait(false);
				if (ack.Length < 3 || ack[2] == 0x80) throw new IOException("Broker rejected the subscription to " + topic + ".");
				_owner.Log?.Info("MQTT subscribed to {0} with QoS {1}", topic, ack[2]);
			}

			public void Close(bool sendDisconnect)
			{
				if (Interlocked.Exchange(ref _closed, 1) != 0) return;
				_pingTimer?.Dispose();
				if (sendDisconnect && _stream != null && _writeLock.Wait(1000))
				{
					try { _stream.Write(new byte[] { 0xE0, 0 }, 0, 2); }
					catch (Exception) { }
					finally { _writeLock.Release(); }
				}
				_tcp.Close();
				foreach (var id in _pending.Keys)
					if (_pending.TryRemove(id, out var tcs)) tcs.TrySetException(new IOException("MQTT connection closed."));
			}

			private async Task ReadLoopAsync()
			{
				try
				{
					while (!IsClosed)
					{
						var (header, body) = await ReadPacketAsync().ConfigureAwait(false);
						_lastReceived = Environment.TickCount;
						var id = body.Length >= 2 ? (ushort)(body[0] << 8 | body[1]) : (ushort)0;
						switch (header >> 4)
						{
							case 3: await OnPublishAsync(header, body).ConfigureAwait(false); break;
							case 9: if (_pending.TryRemove(id, out var tcs)) tcs.TrySetResult(body); break; // SUBACK
							case 6: // PUBREL: the QoS 2 exchange ends with PUBCOMP
								lock (_qos2Received) _qos2Received.Remove(id);
								await WriteAsync(0x70, body.Length >= 2 ? new[] { body[0], body[1] } : new byte[2]).ConfigureAwait(false);
								break;
							// 13 is PINGRESP; its arrival already refreshed _lastReceived.
						}
					}
				}
				catch (Exception ex)
				{
					if (!IsClosed) _owner.Log?.Warn("MQTT connection to {0} lost: {1}", _endpoint, ex.Message);
				}
				finally
				{
					Close(false);
				}
			}

			private async Task OnPublishAsync(byte header, byte[] body)
			{
				var qos = (header >> 1) & 3;
				var topicLength = body[0] << 8 | body[1];
				var topic = Encoding.UTF8.GetString(body, 2, topicLength);
				var pos = 2 + topicLength;
				ushort id = 0;
				if (qos > 0)
				{
					id = (ushort)(body[pos] << 8 | body[pos + 1]);
					pos += 2;
				}
				var payload = new byte[body.Length - pos];
				Buffer.BlockCopy(body, pos, payload, 0, payload.Length);

				// A QoS 2 message redelivered before its PUBREL was already handed to the caller.
				bool duplicate = false;
				if (qos == 2) lock (_qos2Received) duplicate = !_qos2Received.Add(id);
				if (!duplicate)
				{
					try { _owner.Received?.Invoke(_owner, new EventArgs<PublishMessage>(new PublishMessage(topic, payload))); }
					catch (Exception ex) { _owner.Log?.Error("MQTT Received handler failed for {0}: {1}", topic, ex); }
				}
				if (qos == 1) await WriteAsync(0x40, new[] { (byte)(id >> 8), (byte)id }).ConfigureAwait(false); // PUBACK
				else if (qos == 2) await WriteAsync(0x50, new[] { (byte)(id >> 8), (byte)id }).ConfigureAwait(false); // PUBREC
			}

			private void Ping()
			{
				if (IsClosed) return;
				if (Environment.TickCount - _lastReceived > KeepAliveSeconds * 1500)
				{
					_owner.Log?.Warn("MQTT broker {0} silent for more than 1.5 keep-alive periods; closing", _endpoint);
					Close(false);
					return;
				}
				WriteAsync(0xC0, new byte[0]).ContinueWith(t => Close(false), TaskContinuationOptions.OnlyOnFaulted);
			}

			private async Task WriteAsync(byte header, byte[] body)
			{
				var packet = new List<byte>(body.Length + 5) { header };
				var length = body.Length;
				do
				{
					var digit = (byte)(length % 128);
					length /= 128;
					packet.Add(length > 0 ? (byte)(digit | 0x80) : digit);
				} while (length > 0);
				packet.AddRange(body);
				var bytes = packet.ToArray();
				await _writeLock.WaitAsync().ConfigureAwait(false);
				try { await _stream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false); }
				finally { _writeLock.Release(); }
			}

			private async Task<(byte header, byte[] body)> ReadPacketAsync()
			{
				var one = new byte[1];
				await ReadExactAsync(one, 1).ConfigureAwait(false);
				var header = one[0];
				int length = 0, shift = 0;
				do
				{
					if (shift > 21) throw new InvalidDataException("Malformed MQTT remaining length.");
					await ReadExactAsync(one, 1).ConfigureAwait(false);
					length |= (one[0] & 0x7F) << shift;
					shift += 7;
				} while ((one[0] & 0x80) != 0);
				var body = new byte[length];
				await ReadExactAsync(body, length).ConfigureAwait(false);
				return (header, body);
			}

			private async Task ReadExactAsync(byte[] buffer, int count)
			{
				for (var read = 0; read < count;)
				{
					var n = await _stream.ReadAsync(buffer, read, count - read).ConfigureAwait(false);
					if (n == 0) throw new EndOfStreamException("Broker closed the connection.");
					read += n;
				}
			}

			private static string ConnackReason(byte code)
			{
				switch (code)
				{
					case 1: return "unacceptable protocol version";
					case 2: return "client identifier rejected";
					case 3: return "server unavailable";
					case 4: return "bad user name or password";
					case 5: return "not authorized";
					default: return "return code " + code;
				}
			}
		}
	}
}
