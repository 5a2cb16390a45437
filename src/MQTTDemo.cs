/*
 * Starts a broker connection without waiting for it. Connect replaces any earlier client, hooks up
 * the message handler, connects and subscribes, and logs a warning instead of throwing on any
 * failure.
 */
using System;
using System.Threading.Tasks;
using GameFramework;
using MQTTnet;
using StarForce;
using UnityEngine;

namespace MQTTDemo
{
    /// <summary>
    /// Listens for the logged-in user's push messages on the broker (STARFORCE_MQTT, host:port) on the
    /// topic user/&lt;user id&gt;; each message is logged and fired as a ReceiveEvent.
    /// </summary>
    public static class MQTTDoNetDemo
    {
        private static IMqttClient s_Client;

        public static void Start(string userId)
        {
            // The task is discarded; errors never reach the caller because Connect catches them.
            _ = Connect(userId);
        }

        private static async Task Connect(string userId)
        {
            try
            {
                if (s_Client != null)
                {
                    // Only one client is kept; the previous one is disposed before the new one
                    // replaces it.
                    s_Client.Dispose();
                }
                // For example broker.local:1883 splits into host broker.local and port 1883; a
                // value without a port throws on address[1], and the catch logs it.
                string[] address = (Environment.GetEnvironmentVariable("STARFORCE_MQTT") ?? "127.0.0.1:1883").Split(':');
                IMqttClient client = new MqttClientFactory().CreateMqttClient();
                s_Client = client;
                // Hooked up before connecting, so no message on the subscribed topic is missed.
                client.ApplicationMessageReceivedAsync += e =>
                {
                    string message = e.ApplicationMessage.ConvertPayloadToString();
                    Debug.Log("MQTT message: " + message);
                    GameEntry.Event.Fire(null, ReferencePool.Acquire<ReceiveEvent>().Fill(message));
                    return Task.CompletedTask;
                };
                await client.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer(address[0], int.Parse(address[1])).WithClientId("StarForce-" + userId).Build());
                await client.SubscribeAsync(new MqttClientSubscribeOptionsBuilder().WithTopicFilter("user/" + userId).Build());
                Debug.Log("MQTT connected, topic user/" + userId);
            }
            catch (Exception exception)
            {
                Debug.LogWarning("MQTT connect failed: " + exception.Message);
            }
        }
    }
}
