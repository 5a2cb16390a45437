using UnityEngine;

namespace StarForce
{
    public static class RemoveBorderUtility
    {
        /// <summary>
        /// The picture cut down to the box around what is drawn on it: the white or transparent
        /// border goes. A blank picture comes back as it is.
        /// </summary>
        public static Texture2D RemoveBorder(Texture2D texture)
        {
            int left = texture.width, right = -1, bottom = texture.height, top = -1;
            for (int y = 0; y < texture.height; y++)
            {
                for (int x = 0; x < texture.width; x++)
                {
                    Color c = texture.GetPixel(x, y);
                    if (c.a > 0.1f && (c.r < 0.9f || c.g < 0.9f || c.b < 0.9f))
                    {
                        left = System.Math.Min(left, x);
                        right = System.Math.Max(right, x);
                        bottom = System.Math.Min(bottom, y);
                        top = System.Math.Max(top, y);
                    }
                }
            }
            if (right < 0)
            {
                return texture;
            }
            Texture2D result = new Texture2D(right - left + 1, top - bottom + 1);
            for (int y = bottom; y <= top; y++)
            {
                for (int x = left; x <= right; x++)
                {
                    result.SetPixel(x - left, y - bottom, texture.GetPixel(x, y));
                }
            }
            result.Apply();
            return result;
        }
    }
}
