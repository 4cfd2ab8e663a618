/*
 * Decodes a field's base64 image. With a Graphics it draws the image straight onto that surface
 * and returns null. Otherwise it builds a stretched WPF Image positioned on a Canvas. Any
 * exception is logged and an empty Image is returned in its place.
 */
#region NAMESPACES
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Exceptions;
using Image = System.Windows.Controls.Image;
#endregion


namespace Evvevo.POS.ExportRuntime.ControlBase
{
    public static class ImageControl
    {
        public static Image GetImage(PrintFieldDetail fieldDetail, double fontSize, double adjustedHeight, double pixelValue, bool isSetTop = true, Graphics graphics = null)
        {
            try
            {
                Image imageblock = null;
                // This path skips the empty check and ignores isSetTop and adjustedHeight. A null
                // ImageObject throws during decoding, and so does an empty one once the bytes are
                // read as an image; both end in the catch block.
                if (graphics != null)
                {
                    var stream = Convert.FromBase64String(fieldDetail.ImageObject);
                    System.Drawing.Image bmp = ByteToImage(stream);
                    graphics.DrawImage(bmp, new RectangleF(Helpers.Utils.ToSingle(fieldDetail.XPosition * pixelValue), Helpers.Utils.ToSingle(fieldDetail.YPosition * pixelValue), Helpers.Utils.ToSingle(fieldDetail.ControlWidth * pixelValue), Helpers.Utils.ToSingle(fieldDetail.ControlHeight * pixelValue)));
                }
                else if (!string.IsNullOrEmpty(fieldDetail.ImageObject))
                {
                    byte[] stream = Convert.FromBase64String(fieldDetail.ImageObject);
                    var imageSource = ByteToImageSource(stream);
                    imageblock = new Image
                    {
                        Source = imageSource,
                        Width = fieldDetail.ControlWidth * pixelValue,
                        Height = fieldDetail.ControlHeight * pixelValue,
                        Stretch = Stretch.Fill
                    };
                    Canvas.SetLeft(imageblock, (fieldDetail.XPosition) * pixelValue);
                    if (isSetTop)
                    {
                        // adjustedHeight shifts the image up by that many paper units before
                        // scaling.
                        Canvas.SetTop(imageblock, (fieldDetail.YPosition - adjustedHeight) * pixelValue);
                    }
                }
                return imageblock;
            }
            catch (Exception ex)
            {
                // Returning a new empty Image rather than null lets the caller add the result
                // without a null check.
                var internalException = Core.Exceptions.ExceptionHandler.Exception(ex, "", "");
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return new Image();
            }
        }

        private static ImageSource ByteToImageSource(byte[] imageData)
        {
            return ToImage(imageData);
        }

        /// <summary>
        /// This method is used to Convert byte to image with use of memory stream
        /// </summary>
        /// <param name="imageData"></param>
        /// <returns></returns>
        private static System.Drawing.Image ByteToImage(byte[] imageData)
        {
            using (var memoryStream = new MemoryStream(imageData))
            {
                using (var streamImage = System.Drawing.Image.FromStream(memoryStream))
                {
                    // Image.FromStream needs its stream alive for the image's lifetime. Copying
                    // into a new Bitmap lets both the stream and the temporary image be disposed.
                    return new Bitmap(streamImage);
                }
            }
        }

        //Convert Byte to wpfImage
        private static BitmapImage ToImage(byte[] array)
        {
            using (var ms = new System.IO.MemoryStream(array))
            {
                var image = new BitmapImage();
                image.BeginInit();
                // Without OnLoad, decoding would be deferred until first use, after the using
                // block has already disposed ms.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                return image;
            }
        }

    }
}
