// Stand-in for UnityEngine.Application, Camera, SystemInfo, GUIUtility and Handheld (Unity engine), written from the app's calls.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // STARFORCE_DATA, default ~/.starforce/data; read on each access and created if missing.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("STARFORCE_DATA");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".starforce", "data");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
    }

    public sealed class Camera : Behaviour
    {
        static Camera s_Main;

        // Always present: made on first use (and again after PlayerLoop.Reset destroyed it).
        public static Camera main
        {
            get
            {
                if (s_Main == null) s_Main = new GameObject("Main Camera").AddComponent<Camera>();
                return s_Main;
            }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
        public static string operatingSystem { get { return "Android OS 11 / API-30 (stand-in)"; } }
        public static string deviceModel { get { return "StandIn Phone"; } }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.Out.WriteLine("Vibrate"); }
    }
}
