using GameFramework;
using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// The signature pad's camera: captures what the person drew on the pad.
    /// </summary>
    public class TestCapCamera : MonoBehaviour
    {
        /// <summary>
        /// Fires GetTexture2D with the drawn signature, or with null when nothing was drawn. The
        /// pad's strokes come from the phone's screen (in the player, the picture last given with
        /// photo).
        /// </summary>
        public void CapAlphaCam()
        {
            Texture2D signature = new Texture2D(2, 2);
            if (!signature.LoadImage(Phone.TakePhoto()))
            {
                signature = null;
            }
            GameEntry.Event.Fire(this, ReferencePool.Acquire<GetTexture2D>().Fill(signature));
        }
    }
}
