/*
 * Builds one MQTT client from the MqttConfig in CommonSettings. Once connected, it subscribes to
 * the configured topic plus "/" plus update_code. Each JSON payload is a list of order-line
 * entries, which becomes an MqttMsg raised on the static mqttReceived event with a null sender.
 * update_code must be set before the connection completes, because the subscription reads it at
 * that moment.
 */
using ZensaLix.Utils;
using Newtonsoft.Json;
using NewLife.MQTT;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZensaLix.Models
{
    public static class MqttHelper
    {
        public static event EventHandler<MqttMsg> mqttReceived;
        public static string update_code;
        private static MqttClient mc;
        public static string client_id;


        public static void ClearAllDelegatesOfTheEventHandler()
        {
            if (mqttReceived != null)
            {
                // The loop walks a copy of the invocation list, so removing handlers inside it is
                // allowed. Once every handler is removed, the event is null again.
                foreach (Delegate d in mqttReceived.GetInvocationList())
                    mqttReceived -= (EventHandler<MqttMsg>)d;
            }
        }

        public static void startMqtt()
        {
            var config = CommonSettings.Instance.MqttConfig;
            client_id = config.client_id;
            mc = new MqttClient
            {
                Log = NewLife.Log.XTrace.Log,
                Server = config.point,
                ClientId = config.client_id,
                UserName = config.username,
                Password = config.password
            };
            mc.Connected += Mc_Connected;
            mc.ConnectAsync();
        }

        private static void Mc_Received(object sender, NewLife.EventArgs<NewLife.MQTT.Messaging.PublishMessage> e)
        {
            var reqJson = e.Arg.Payload.ToStr();
            MqttMsg msg = new MqttMsg();
            try
            {
                var msgEntityList = JsonConvertUtils.JsonToObject<List<MqttMsgEntity>>(reqJson);
                msg.order_commodity_ids = msgEntityList.Select(p => p.order_commodity_id).ToList();
                var first = msgEntityList.First();
                // Only the first entry's client_id is compared. If it matches this station's id,
                // the whole batch is dropped as the station's own message. An empty list makes
                // First throw, and the catch drops it the same way as malformed JSON.
                if (first.client_id == client_id)
                {
                    return;
                }
                mqttReceived?.Invoke(null, msg);
            }
            catch (Exception)
            {
                return;
            }
        }


        private static void Mc_Connected(object sender, EventArgs e)
        {
            mc.SubscribeAsync(CommonSettings.Instance.MqttConfig.topic + "/" + update_code);
            mc.Received -= Mc_Received;
            mc.Received += Mc_Received;
        }
    }

    public class MqttMsg : EventArgs
    {
        public List<string> order_commodity_ids { get; set; }
        public string client_id { get; set; }
    }

    public class MqttMsgEntity
    {
        public int type { get; set; }
        public string order_commodity_id { get; set; }
        public string client_id { get; set; }

    }
}
