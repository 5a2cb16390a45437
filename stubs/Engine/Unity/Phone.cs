// Stand-in for the phone itself (camera, photo library, gallery, notifications, status bar), called by the app's NativeCall.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Phone
    {
        // Set by the player's "photo file" command.
        public static string NextPhotoFile { get; set; }

        // The camera, the photo library and the QR scanner all see this file; null when there is none.
        public static byte[] TakePhoto()
        {
            string f = NextPhotoFile;
            return string.IsNullOrEmpty(f) || !File.Exists(f) ? null : File.ReadAllBytes(f);
        }

        public static string SaveToGallery(byte[] image, string fileName)
        {
            string dir = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "gallery"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, Path.GetFileName(fileName));
            File.WriteAllBytes(path, image ?? new byte[0]);
            Console.Out.WriteLine("Saved to gallery " + path);
            return path;
        }

        public static void Notify(string title, string body) { Console.Out.WriteLine("Notification: " + title + " " + body); }
        public static void SetStatusBar(string state) { Console.Out.WriteLine("Status bar: " + state); }
    }
}
