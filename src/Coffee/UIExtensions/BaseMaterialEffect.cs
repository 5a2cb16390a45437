using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// Effect mode.
    /// </summary>
    public enum EffectMode
    {
        /// <summary>
        /// None is first, so a default EffectMode has value 0 and reads as None.
        /// </summary>
        None,
        Grayscale,
        Sepia,
        Nega,
        Pixel
    }

    /// <summary>
    /// Effect area.
    /// </summary>
    public enum EffectArea
    {
        RectTransform,
        Fit,
        Character,
    }
}
