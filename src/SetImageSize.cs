/*
 * Scales a texture to a new size by nearest-pixel sampling into a fresh texture.
 */
using UnityEngine;

namespace StarForce
{
    public static class SetImageSize
    {
        /// <summary>
        /// The texture scaled to width x height (nearest pixel).
        /// </summary>
        public static Texture2D ReSetTextureSize(Texture2D texture, int width, int height)
        {
            Texture2D result = new Texture2D(width, height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Integer division floors the source coordinate: scaling 100 wide to 50, x = 3
                    // reads source x 6.
                    result.SetPixel(x, y, texture.GetPixel(x * texture.width / width, y * texture.height / height));
                }
            }
            // Uploads the SetPixel writes; without it the texture draws without them.
            result.Apply();
            return result;
        }
    }
}
