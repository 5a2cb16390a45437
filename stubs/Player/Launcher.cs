// Stand-in for the Unity player (Unity engine): builds the app's launch scene and runs its frames.
using System;
using System.Threading;
using StarForce.Server;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce.Player
{
    public static class Launcher
    {
        public const float FrameSeconds = 1f / 30f;

        /// <summary>
        /// Starts the server stand-in in this process on 127.0.0.1 and points the app's settings at it.
        /// </summary>
        public static StandInServer StartServer()
        {
            StandInServer server = StandInServer.Start("http://127.0.0.1:0", 0);
            Environment.SetEnvironmentVariable("http_proxy", server.Url);
            Environment.SetEnvironmentVariable("STARFORCE_MQTT", "127.0.0.1:" + server.MqttPort);
            return server;
        }

        /// <summary>
        /// The launch scene: the GameEntry object with the framework's components, then the app's own.
        /// </summary>
        public static GameObject BuildScene()
        {
            PlayerLoop.Reset();
            GameObject gameEntry = new GameObject("GameEntry");
            foreach (Type type in new[] { typeof(EventComponent), typeof(UIComponent), typeof(WebRequestComponent), typeof(SettingComponent), typeof(EntityComponent), typeof(DataTableComponent), typeof(ResourceComponent), typeof(LocalizationComponent), typeof(ImageComponent), typeof(AliOssUpLoad), typeof(BadWordComponent), typeof(DocComponent), typeof(SweepQrCodeComponent), typeof(NotificationTest), typeof(GameEntry) })
            {
                gameEntry.AddComponent(type);
            }
            return gameEntry;
        }

        /// <summary>
        /// Runs frames for that long; realTime keeps the player's pace of about 30 frames a second.
        /// </summary>
        public static void Run(float seconds, bool realTime, Action afterFrame = null)
        {
            for (float t = 0; t < seconds; t += FrameSeconds)
            {
                PlayerLoop.RunFrame(FrameSeconds);
                afterFrame?.Invoke();
                if (realTime)
                {
                    Thread.Sleep((int)(FrameSeconds * 1000));
                }
            }
        }
    }
}
