/*
 * Turns Base64 text holding encoded image bytes into a WPF ImageSource by loading a BitmapImage
 * from a memory stream. The Image control only holds it, and its Source is that same BitmapImage.
 * Text that is not valid Base64 throws FormatException.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Evvevo.POS.Core.Helpers

{
    public static class QRCodeHelper
    {
        public static ImageSource StringtoQRCodeConverter(this String text)
        {
            var bytes = Convert.FromBase64String(text);
            BitmapImage qrCodeImage = new BitmapImage();
            qrCodeImage.BeginInit();
            qrCodeImage.StreamSource = new MemoryStream(bytes);
            qrCodeImage.EndInit();
            Image img = new Image();
            img.Source= qrCodeImage;
            return img.Source;
        }
    }
}
