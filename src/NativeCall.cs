using System;
using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// The phone's camera, photo library and gallery. A picture taken or chosen reaches the callback;
    /// cancelling (no picture) calls nothing.
    /// </summary>
    public static class NativeCall
    {
        public static void OpenCamera(Action<Texture2D> action)
        {
            Deliver(Phone.TakePhoto(), action);
        }

        public static void OpenPhoto(Action<Texture2D> action)
        {
            Deliver(Phone.TakePhoto(), action);
        }

        public static void SavePhoto(Texture2D texture, object userData)
        {
            Phone.SaveToGallery(texture.EncodeToPNG(), Guid.NewGuid().ToString("N") + ".png");
        }

        private static void Deliver(byte[] photo, Action<Texture2D> action)
        {
            Texture2D texture = new Texture2D(2, 2);
            if (photo != null && texture.LoadImage(photo))
            {
                action(texture);
            }
        }
    }
}
