using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using ZXing;
using ZXing.Common;

namespace StarForce
{
    /// <summary>
    /// The QR scanner: while it scans, it shows the camera's picture and decodes it (ZXing.Net)
    /// a few times a second; the decoded text goes into m_Result, which ShowQRCodePage polls.
    /// </summary>
    public class SweepQrCodeComponent : GameFrameworkComponent
    {
        private const float FrameInterval = 0.2f;

        public string m_Result;
        public RawImage m_cameraTexture;
        public RawImage m_ShowCameraTexture;

        private readonly BarcodeReaderGeneric m_Reader = new BarcodeReaderGeneric { Options = new DecodingOptions { TryHarder = true, PossibleFormats = new[] { BarcodeFormat.QR_CODE } } };
        // A code held straight before the camera, which the search for its corner marks sometimes misses.
        private readonly BarcodeReaderGeneric m_StraightReader = new BarcodeReaderGeneric { Options = new DecodingOptions { PureBarcode = true, PossibleFormats = new[] { BarcodeFormat.QR_CODE } } };
        private bool m_Scanning;
        private float m_NextFrameTime;

        /// <summary>
        /// The camera permission, which the phone grants.
        /// </summary>
        public bool CheckQRPermission()
        {
            return true;
        }

        public void SweepQRCode()
        {
            m_Scanning = true;
            m_NextFrameTime = 0;
        }

        public void StopQRCode()
        {
            m_Scanning = false;
        }

        private void Update()
        {
            if (!m_Scanning || Time.unscaledTime < m_NextFrameTime)
            {
                return;
            }
            m_NextFrameTime = Time.unscaledTime + FrameInterval;
            // The camera's picture (in the player, the picture last given with photo).
            Texture2D frame = new Texture2D(2, 2);
            if (!frame.LoadImage(Phone.TakePhoto()))
            {
                return;
            }
            m_cameraTexture.texture = frame;
            m_ShowCameraTexture.texture = frame;
            byte[] rgb = new byte[frame.width * frame.height * 3];
            for (int row = 0; row < frame.height; row++)
            {
                for (int x = 0; x < frame.width; x++)
                {
                    Color c = frame.GetPixel(x, frame.height - 1 - row);
                    int i = (row * frame.width + x) * 3;
                    rgb[i] = (byte)(c.r * 255);
                    rgb[i + 1] = (byte)(c.g * 255);
                    rgb[i + 2] = (byte)(c.b * 255);
                }
            }
            LuminanceSource picture = new RGBLuminanceSource(rgb, frame.width, frame.height, RGBLuminanceSource.BitmapFormat.RGB24);
            Result result = m_Reader.Decode(picture) ?? m_StraightReader.Decode(picture);
            if (result != null)
            {
                m_Result = result.Text;
            }
        }
    }
}
