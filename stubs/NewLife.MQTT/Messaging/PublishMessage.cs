/*
 * Replacement for the NewLife.MQTT package, holding only the members MqttHelper calls, speaking
 * MQTT 3.1.1 over TCP. PublishMessage is one PUBLISH packet the broker delivered: its topic and its
 * payload. MqttHelper reads the payload as text with Payload.ToStr().
 */
using System.Text;

namespace NewLife.MQTT.Messaging
{
	/// <summary>An application message received from the broker.</summary>
	public class PublishMessage
	{
		internal PublishMessage(string topic, byte[] payload)
		{
			Topic = topic;
			Payload = new MqttPayload(payload);
		}

		/// <summary>The topic name the message was published to.</summary>
		public string Topic { get; }

		/// <summary>The message body as sent by the publisher.</summary>
		public MqttPayload Payload { get; }
	}

	/// <summary>
	/// The body of a PUBLISH packet. It is a class with its own ToStr() so that callers need no
	/// extension-method namespace in scope to read it as text.
	/// </summary>
	public sealed class MqttPayload
	{
		private readonly byte[] _data;

		internal MqttPayload(byte[] data) => _data = data ?? new byte[0];

		/// <summary>Decodes the body as UTF-8; a leading byte-order mark is dropped.</summary>
		public string ToStr()
		{
			var skip = _data.Length >= 3 && _data[0] == 0xEF && _data[1] == 0xBB && _data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(_data, skip, _data.Length - skip);
		}

		public override string ToString() => ToStr();
	}
}
