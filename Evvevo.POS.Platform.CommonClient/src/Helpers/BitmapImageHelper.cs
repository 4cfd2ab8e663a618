/*
 * Converts between WPF BitmapImage objects and raw image bytes, for storing images and rebuilding
 * them for display. Saving always re-encodes the image as JPEG, while loading decodes any format
 * WPF can read.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace Evvevo.POS.Platform.CommonClient.Helpers
{
    public static class BitmapImageHelper
    {
        /// <summary>
        /// A null image gives null; otherwise one frame is JPEG-encoded into a memory stream and
        /// its bytes are copied out.
        /// </summary>
        public static byte[] ConvertToByteArray(BitmapImage bitmapImage)
        {
            byte[] data =null;
            if (bitmapImage != null)
            {
                var encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                using (var ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    data = ms.ToArray();
                }
            }
            return data;
        }

        public static BitmapImage ConvertByteArrayToBitMapImage(byte[] byteArray)
        {
            var bitmapImage = new BitmapImage();

            // Null or empty input returns a BitmapImage that was never initialized.
            if (byteArray != null && byteArray.Length > 0)
            {
                using (var stream = new MemoryStream(byteArray))
                {
                    stream.Position = 0;
                    bitmapImage.BeginInit();
                    // OnLoad makes EndInit read the whole stream, so the image stays usable after
                    // the using block disposes it.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = stream;
                    bitmapImage.EndInit();
                }
            }

            return bitmapImage;
        }
    }
}
