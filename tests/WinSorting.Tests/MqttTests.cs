/*
 * Runs a minimal MQTT broker on a loopback TcpListener and checks that MqttHelper subscribes to
 * topic/update_code and raises mqttReceived for one line only. The broker task reads CONNECT and
 * answers CONNACK. It reads SUBSCRIBE and acknowledges it with the same packet identifier. It then
 * publishes three payloads: one from the helper's own client id A, one that is not JSON, and one
 * from B. The test waits for a received event, then for the broker task, before stopping the
 * listener.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZensaLix.Models;
using ZensaLix.Models.JsonModels.Public;

namespace WinSorting.Tests
{
	public class MqttTests
	{
		/// <summary>
		/// Skips the fixed header byte, then decodes the remaining length seven bits at a time
		/// while the high bit is set; for example 0x81 0x01 gives 1 + (1 &lt;&lt; 7) = 129. Read
		/// may return fewer bytes than asked, so the loop runs until the body is full.
		/// </summary>
		private static byte[] ReadPacket(Stream stream)
		{
			stream.ReadByte();
			int length = 0, shift = 0, b;
			do { b = stream.ReadByte(); length |= (b & 0x7F) << shift; shift += 7; } while ((b & 0x80) != 0);
			var body = new byte[length];
			for (int read = 0; read < length;) read += stream.Read(body, read, length - read);
			return body;
		}

		private static void Publish(Stream stream, string topic, string payload)
		{
			var t = Encoding.UTF8.GetBytes(topic);
			var p = Encoding.UTF8.GetBytes(payload);
			// QoS 0 PUBLISH with a one-byte remaining length and a two-byte topic length whose
			// high byte is 0, so topic and payload together must stay within 125 bytes.
			var packet = new List<byte> { 0x30, (byte)(2 + t.Length + p.Length), 0, (byte)t.Length };
			packet.AddRange(t);
			packet.AddRange(p);
			stream.Write(packet.ToArray(), 0, packet.Count);
		}

		[Fact]
		public void OrderLinesFromOtherStationsAreRaisedOnMqttReceived()
		{
			var broker = new TcpListener(IPAddress.Loopback, 0);
			broker.Start();
			int port = ((IPEndPoint)broker.LocalEndpoint).Port;
			string subscribedTopic = null;
			var brokerTask = Task.Run(() =>
			{
				using (var client = broker.AcceptTcpClient())
				{
					var stream = client.GetStream();
					ReadPacket(stream);
					stream.Write(new byte[] { 0x20, 2, 0, 0 }, 0, 4);
					var subscribe = ReadPacket(stream);
					// The SUBSCRIBE body starts with the two-byte packet identifier and then the
					// two-byte topic length, so the topic begins at offset 4 and its length is the
					// low byte at offset 3.
					subscribedTopic = Encoding.UTF8.GetString(subscribe, 4, subscribe[3]);
					stream.Write(new byte[] { 0x90, 3, subscribe[0], subscribe[1], 0 }, 0, 5);
					Thread.Sleep(300);
					Publish(stream, "t/u", "[{\"type\":1,\"order_commodity_id\":\"8\",\"client_id\":\"A\"}]");
					Publish(stream, "t/u", "not json");
					Publish(stream, "t/u", "[{\"type\":1,\"order_commodity_id\":\"9\",\"client_id\":\"B\"}]");
					Thread.Sleep(1000);
				}
			});

			var received = new List<MqttMsg>();
			var done = new ManualResetEventSlim();
			// The event is static, so handlers left by other tests are cleared first.
			MqttHelper.ClearAllDelegatesOfTheEventHandler();
			MqttHelper.mqttReceived += (s, e) => { received.Add(e); done.Set(); };
			CommonSettings.Instance.MqttConfig = new MqttConfig { point = "127.0.0.1:" + port, client_id = "A", topic = "t" };
			MqttHelper.update_code = "u";
			MqttHelper.startMqtt();

			Assert.True(done.Wait(10000));
			brokerTask.Wait(10000);
			broker.Stop();
			Assert.Equal("t/u", subscribedTopic);
			Assert.Single(received);
			// Only B's line is expected: A's line comes from the helper's own client id, and the
			// bad JSON before B's line must not stop it.
			Assert.Equal(new[] { "9" }, received[0].order_commodity_ids);
		}
	}
}
