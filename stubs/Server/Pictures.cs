// Stand-in for the backend's picture services: reading a QR code in an uploaded picture, and the OSS
// image processing (x-oss-process) that the file host applies to a stored picture.
using System.IO;
using System.Text.RegularExpressions;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using ZXing;
using ZXing.Common;

namespace StarForce.Server
{
    public static class Pictures
    {
        // The text of the QR code in the picture, or null when there is none (or it is no picture).
        public static string ReadQrCode(byte[] picture)
        {
            if (picture == null || picture.Length == 0) return null;
            Image<Rgb24> image;
            try { image = Image.Load<Rgb24>(picture); }
            catch (UnknownImageFormatException) { return null; }
            catch (InvalidImageContentException) { return null; }
            using (image)
            {
                var rgb = new byte[image.Width * image.Height * 3];
                image.CopyPixelDataTo(rgb);
                var source = new RGBLuminanceSource(rgb, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.RGB24);
                // The search for the code's corner marks misses some codes; a straight-on picture is then read as it stands.
                return (Reader(false).Decode(source) ?? Reader(true).Decode(source))?.Text;
            }
        }

        static BarcodeReaderGeneric Reader(bool straight) =>
            new BarcodeReaderGeneric { Options = new DecodingOptions { TryHarder = !straight, PureBarcode = straight, PossibleFormats = new[] { BarcodeFormat.QR_CODE } } };

        // x-oss-process such as "image/auto-orient,1/resize,m_lfit,w_1080/format,jpg": fit within the width, then JPEG.
        public static byte[] Process(byte[] picture, string process)
        {
            if (string.IsNullOrEmpty(process)) return picture;
            using var image = Image.Load<Rgba32>(picture);
            image.Mutate(x => x.AutoOrient());
            Match width = Regex.Match(process, @"resize,[^/]*w_(\d+)");
            if (width.Success && image.Width > int.Parse(width.Groups[1].Value))
                image.Mutate(x => x.Resize(int.Parse(width.Groups[1].Value), 0));
            var ms = new MemoryStream();
            if (process.Contains("format,jpg")) image.SaveAsJpeg(ms);
            else image.SaveAsPng(ms);
            return ms.ToArray();
        }
    
        // The platform's hand signature that goes into a person's document: a dark stroke on white.
        public static byte[] HandSignature()
        {
            using var image = new Image<Rgba32>(300, 120, new Rgba32(255, 255, 255, 255));
            for (int x = 20; x < 280; x++)
            {
                int y = 60 + (int)(30 * System.Math.Sin(x / 18.0));
                for (int d = -2; d <= 2; d++) image[x, y + d] = new Rgba32(20, 20, 60, 255);
            }
            var ms = new MemoryStream();
            image.SaveAsPng(ms);
            return ms.ToArray();
        }
    }
}
