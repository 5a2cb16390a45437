using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using StarForce.Player;
using StarForce.Server;
using UnityEngine;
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
        private static readonly StringWriter s_Printed = new StringWriter();
        // Writes from any thread lock this synchronized writer; reading what was printed locks it too.
        private static readonly TextWriter s_Console = TextWriter.Synchronized(new Tee(Console.Out, s_Printed));

        static App()
        {
            Console.SetOut(s_Console);
        }

        private sealed class Tee : TextWriter
        {
            private readonly TextWriter m_First, m_Second;

            public Tee(TextWriter first, TextWriter second)
            {
                m_First = first;
                m_Second = second;
            }

            public override System.Text.Encoding Encoding
            {
                get { return m_First.Encoding; }
            }

            public override void Write(char value)
            {
                m_First.Write(value);
                m_Second.Write(value);
            }
        }

        public static void ClearPrinted()
        {
            lock (s_Console)
            {
                s_Printed.GetStringBuilder().Clear();
            }
        }

        /// <summary>
        /// The last value that a printed line matching the pattern shows in its group 1, as a person reads it off the console.
        /// </summary>
        public static string LastPrinted(string pattern)
        {
            string printed;
            lock (s_Console)
            {
                printed = s_Printed.ToString();
            }
            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(printed, pattern);
            return matches.Count == 0 ? null : matches[matches.Count - 1].Groups[1].Value;
        }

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
        /// Lets that much real time pass, as the player's wait does.
        /// </summary>
        public static void Wait(float seconds)
        {
            Launcher.Run(seconds, true);
        }

        /// <summary>
        /// Runs frames, letting real time pass for replies, until the condition holds.
        /// </summary>
        public static void RunUntil(Func<bool> condition, float timeoutSeconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();
            System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
            while (!condition())
            {
                seen.UnionWith(Tips);
                Assert.True(watch.Elapsed.TotalSeconds < timeoutSeconds, "timed out; forms " + string.Join(", ", Pages.Select(page => page.Name)) + "; tips seen " + string.Join(", ", seen));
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
            get { return Player.Program.VisibleTips().Select(Player.Program.TipText).ToArray(); }
        }
    }
}
