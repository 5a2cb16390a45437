using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace StarForce
{
    /// <summary>
    /// Makes QR codes (ZXing.Net) and puts pictures together.
    /// </summary>
    public static class QRCodeUtility
    {
        private const int QRSize = 256;

        /// <summary>
        /// A QRSize x QRSize picture of the text's QR code, black on white.
        /// </summary>
        public static Texture2D GenerateQRImageConstantSize(string text)
        {
            BarcodeWriterPixelData writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions { Width = QRSize, Height = QRSize, Margin = 1, CharacterSet = "UTF-8" }
            };
            ZXing.Rendering.PixelData data = writer.Write(text);
            Texture2D texture = new Texture2D(data.Width, data.Height);
            for (int row = 0; row < data.Height; row++)
            {
                for (int x = 0; x < data.Width; x++)
                {
                    // Pixels are BGRA, top row first; Texture2D counts rows from the bottom.
                    int i = (row * data.Width + x) * 4;
                    texture.SetPixel(x, data.Height - 1 - row, new Color(data.Pixels[i + 2] / 255f, data.Pixels[i + 1] / 255f, data.Pixels[i] / 255f, data.Pixels[i + 3] / 255f));
                }
            }
            texture.Apply();
            return texture;
        }

        public static Texture2D TextureToTexture2D(Texture texture)
        {
            Texture2D source = texture as Texture2D;
            Texture2D copy = new Texture2D(texture.width, texture.height);
            copy.SetPixels(source.GetPixels());
            copy.Apply();
            return copy;
        }

        /// <summary>
        /// The background with the QR code drawn on it, its lower-left corner at (x, y).
        /// </summary>
        public static Texture2D MixImageAndQRCode(Texture2D background, Texture2D qrCode, int x, int y)
        {
            Texture2D result = TextureToTexture2D(background);
            for (int j = 0; j < qrCode.height; j++)
            {
                for (int i = 0; i < qrCode.width; i++)
                {
                    result.SetPixel(x + i, y + j, qrCode.GetPixel(i, j));
                }
            }
            result.Apply();
            return result;
        }

        /// <summary>
        /// A transparent width x height canvas with the image in its middle.
        /// </summary>
        public static Texture2D MergeImage(Texture2D image, int width, int height)
        {
            Texture2D canvas = new Texture2D(width, height);
            canvas.SetPixels(new Color[width * height]);
            return MixImageAndQRCode(canvas, image, (width - image.width) / 2, (height - image.height) / 2);
        }
    }
}
