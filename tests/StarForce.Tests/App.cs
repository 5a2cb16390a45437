using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using StarForce.Player;
using StarForce.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StarForce.Tests
{
    /// <summary>
    /// The app on the player's launch scene, against the server stand-in started once for the tests.
    /// </summary>
    public static class App
    {
        private static StandInServer s_Server;

        public static StandInServer Server
        {
            get { return s_Server ?? (s_Server = Launcher.StartServer()); }
        }

        public static string NewDataFolder()
        {
            return Path.Combine(Path.GetTempPath(), "starforce-tests", Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Starts the app on that data folder (a new one when null) and runs its first frame.
        /// </summary>
        public static void Launch(string dataFolder = null)
        {
            Environment.SetEnvironmentVariable("STARFORCE_DATA", dataFolder ?? NewDataFolder());
            _ = Server;
            Launcher.BuildScene();
            Frames(Launcher.FrameSeconds);
        }

        public static void Frames(float seconds)
        {
            Launcher.Run(seconds, false);
        }

        /// <summary>
        /// Runs frames, letting real time pass for replies, until the condition holds.
        /// </summary>
        public static void RunUntil(Func<bool> condition, float timeoutSeconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < timeoutSeconds, "timed out");
                Frames(Launcher.FrameSeconds);
                Thread.Sleep(2);
            }
        }

        public static UGuiFormPage[] Pages
        {
            get { return GameEntry.UI.GetAllLoadedUIForms().Select(form => form.Logic).OfType<UGuiFormPage>().ToArray(); }
        }

        public static T Page<T>() where T : UGuiFormPage
        {
            return Pages.OfType<T>().FirstOrDefault();
        }

        public static string[] Tips
        {
            get
            {
                return GameEntry.Entity.GetAllLoadedEntities().Where(entity => entity.Logic is Tips && entity.Logic.Visible)
                    .Select(entity => entity.Logic.GetComponentInChildren<Text>().text).ToArray();
            }
        }
    }
}
