#region NAMESPACES
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;
#endregion

namespace Evvevo.POS.ExportRuntime.ControlBase
{
    /// <summary>
    /// Draws a ZXing bit matrix onto a System.Drawing bitmap, one pixel per module, black on white.
    /// ZXing.Net builds for .NET 5 and later carry no System.Drawing renderer of their own. Unless
    /// the options ask for a pure barcode, linear symbologies get the content printed under the bars.
    /// </summary>
    internal class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        private const BarcodeFormat TwoDimensionalFormats = BarcodeFormat.QR_CODE | BarcodeFormat.DATA_MATRIX | BarcodeFormat.AZTEC | BarcodeFormat.PDF_417 | BarcodeFormat.MAXICODE;

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var bitmap = new Bitmap(matrix.Width, matrix.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font("Arial", 10f))
            {
                graphics.Clear(Color.White);
                var showText = options != null && !options.PureBarcode && !string.IsNullOrEmpty(content) && (format & TwoDimensionalFormats) == 0;
                // The text takes the bottom rows, so the bars stop above it.
                var barHeight = showText ? matrix.Height - font.Height - 2 : matrix.Height;
                for (var y = 0; y < barHeight; y++)
                {
                    for (var x = 0; x < matrix.Width; x++)
                    {
                        if (matrix[x, y])
                        {
                            bitmap.SetPixel(x, y, Color.Black);
                        }
                    }
                }
                if (showText)
                {
                    var centred = new StringFormat { Alignment = StringAlignment.Center };
                    graphics.DrawString(content, font, Brushes.Black, new RectangleF(0, barHeight + 2, matrix.Width, font.Height), centred);
                }
            }
            return bitmap;
        }
    }
}
