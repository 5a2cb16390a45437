// Stand-in for UnityEngine.Texture, Texture2D and Sprite (Unity engine), written from the app's calls: real pixels via ImageSharp.
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    // Pixel (x, y) counts from the bottom-left corner, as in Unity; files are stored top row first.
    public class Texture2D : Texture
    {
        Image<Rgba32> m_Image;

        public Texture2D(int width, int height)
        {
            m_Image = new Image<Rgba32>(width < 1 ? 1 : width, height < 1 ? 1 : height);
        }

        public override int width { get { return m_Image.Width; } }
        public override int height { get { return m_Image.Height; } }

        // Decodes PNG/JPEG and takes the decoded image's size; false (texture unchanged) when it can't.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            try
            {
                Image<Rgba32> img = Image.Load<Rgba32>(data);
                m_Image.Dispose();
                m_Image = img;
                return true;
            }
            catch (System.Exception) { return false; }
        }

        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream()) { m_Image.SaveAsPng(ms); return ms.ToArray(); }
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (var ms = new MemoryStream())
            {
                m_Image.SaveAsJpeg(ms, new JpegEncoder { Quality = quality });
                return ms.ToArray();
            }
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge; Unity clamps or repeats
            // them by the texture's wrapMode, whose default is Repeat.
            x = x < 0 ? 0 : x >= width ? width - 1 : x;
            y = y < 0 ? 0 : y >= height ? height - 1 : y;
            Rgba32 p = m_Image[x, height - 1 - y];
            return new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
        }

        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            m_Image[x, height - 1 - y] = new Rgba32(c.r, c.g, c.b, c.a);
        }

        // Row by row from the bottom.
        public Color[] GetPixels()
        {
            var px = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) px[y * width + x] = GetPixel(x, y);
            return px;
        }

        public void SetPixels(Color[] colors)
        {
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) SetPixel(x, y, colors[y * width + x]);
        }

        /// <summary>
        /// Empty because this stub has no GPU copy of the pixels; in Unity, pixels that are set
        /// show in rendering only after Apply.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored, so the sprite covers the whole texture; Unity cuts the
        /// sprite to the rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }
}
