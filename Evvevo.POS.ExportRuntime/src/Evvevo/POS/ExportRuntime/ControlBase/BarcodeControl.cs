/*
 * Renders a Code 128 barcode with ZXing into a System.Drawing bitmap, turns it into a WPF Image
 * and centres it horizontally on the paper. ToWpfImage records the bitmap's width in the static
 * imageWidth field and CalculateLeftMargin reads it back. For that reason GenerateCode128 has to
 * convert the image before it computes the margin. Because the field is static, every call shares
 * it. AxHostConverter exposes AxHost's protected helpers that convert between System.Drawing
 * images and COM IPictureDisp pictures.
 */
#region NAMESPACES
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.ExportRuntime.Helpers;
using Image = System.Windows.Controls.Image;
using WinImage = System.Drawing.Image;
using AxHost = System.Windows.Forms.AxHost;
using BARCODEWIZLib;
#endregion

namespace Evvevo.POS.ExportRuntime.ControlBase
{
    public static class BarcodeControl
    {
        /// <summary>
        /// Width in WPF units of the last bitmap converted by ToWpfImage; CalculateLeftMargin reads
        /// it.
        /// </summary>
        private static double imageWidth;

        public static Image GenerateCode128(string content, double width, double height, double pixelValue, PrintFieldDetail fieldDetail, double paperWidth)
        {
            // ZXing's bitmap width comes from fieldDetail.BarcodeWidth and its height from height.
            // PureBarcode is set when the text is not visible, so ZXing leaves out the
            // human-readable line.
            var barcodeWriter = new ZXing.BarcodeWriter<System.Drawing.Bitmap> { Renderer = new BitmapRenderer(), Format = ZXing.BarcodeFormat.CODE_128, Options = new ZXing.Common.EncodingOptions { Width = Convert.ToInt32(fieldDetail.BarcodeWidth), Height = Convert.ToInt32(height), PureBarcode = !fieldDetail.IsBarcodeTextVisible } };
            Image img = null;
            var barcodeBitmap = barcodeWriter.Write(content);
            // Code_128_B is passed, so ToWpfImage does not resize the image, and the control-size
            // arguments have no effect here.
            img = barcodeBitmap.ToWpfImage(fieldDetail.ControlWidth * pixelValue, fieldDetail.ControlHeight * pixelValue, enumSYMBOLOGY.Code_128_B);
            // Has to come after ToWpfImage, because it reads the imageWidth that call just stored.
            var leftMargin = CalculateLeftMargin(paperWidth, pixelValue);

            if (img != null)
            {
                Canvas.SetLeft(img, leftMargin);
                // The top offset reuses the barcode height argument, scaled by pixelValue.
                Canvas.SetTop(img, height * pixelValue);
            }

            return img;
        }

        private static double CalculateLeftMargin(double paperWidth, double pixelValue)
        {
            // Converts the image width back into paper units and subtracts it from the paper
            // width. Example: paperWidth 80, pixelValue 3.7795, imageWidth 189 gives 189 / 3.7795
            // = 50, then (80 − 50) / 2 = 15, then 15 × 3.7795 ≈ 56.7 units. An image wider than
            // the paper gives a negative margin.
            var imageSize = paperWidth - (imageWidth / pixelValue);
            return imageSize / 2 * pixelValue;
        }

        //Convert Drawing.image to wpf image
        private static Image ToWpfImage(this WinImage img, double controlWidth, double controlHeight, BARCODEWIZLib.enumSYMBOLOGY barcodeType)
        {
            var stream = new System.IO.MemoryStream();
            // BMP keeps the bitmap lossless as it passes into the WPF decoder.
            img.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
            BitmapImage result = new BitmapImage();
            result.BeginInit();
            // OnLoad decodes the whole stream during EndInit, so the BitmapImage no longer needs
            // the stream afterwards.
            result.CacheOption = BitmapCacheOption.OnLoad;
            result.StreamSource = stream;
            result.EndInit();
            
            Image imageControl = new Image() { Source = result, HorizontalAlignment = HorizontalAlignment.Center };
            // BitmapImage.Width is in device-independent units, derived from the pixel size and
            // the DPI stored in the file.
            imageWidth = result.Width;
            if(barcodeType == enumSYMBOLOGY.QR_Code)
            {
                imageControl.Width = controlWidth;
                imageControl.Height = controlHeight;
            }
            return imageControl;
        }

        /// <summary>
        /// Subclasses AxHost only to reach its protected static picture converters. The private
        /// constructor passes an empty CLSID to the base and blocks any instance from being
        /// created.
        /// </summary>
        internal class AxHostConverter : AxHost
        {
            public static stdole.IPictureDisp ImageToPictureDisp(WinImage image)
            {
                return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
            }

            public static WinImage PictureDispToImage(stdole.IPictureDisp pictureDisp)
            {
                return GetPictureFromIPicture(pictureDisp);
            }

            private AxHostConverter() : base(string.Empty)
            {
            }
        }
    }
}
