// Stand-in for PdfSharp.Xps (XpsModel.XpsDocument.Open, XpsConverter.Convert): only the members
// 083 PdfExport calls. Each page of the XPS document is rendered by WPF and placed on a PDF page
// of the same size as an image.
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfSharp.Xps.XpsModel
{
    /// <summary>
    /// An XPS package read from a stream.
    /// </summary>
    public sealed class XpsDocument
    {
        private XpsDocument(Package package)
        {
            Package = package;
        }

        internal Package Package { get; }

        public static XpsDocument Open(Stream stream)
        {
            stream.Position = 0;
            return new XpsDocument(Package.Open(stream, FileMode.Open, FileAccess.Read));
        }
    }
}

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        /// <summary>
        /// Writes the fixed document at docIndex of the XPS document to pdfFilename, one PDF page
        /// per XPS page, at 1/96 inch per device-independent unit.
        /// </summary>
        public static void Convert(XpsModel.XpsDocument xpsDocument, string pdfFilename, int docIndex)
        {
            Uri packageUri = new Uri("pack://xpsconverter" + Guid.NewGuid().ToString("N") + ".xps");
            PackageStore.AddPackage(packageUri, xpsDocument.Package);
            try
            {
                using (var xps = new System.Windows.Xps.Packaging.XpsDocument(xpsDocument.Package, CompressionOption.NotCompressed, packageUri.AbsoluteUri))
                using (var pdf = new PdfDocument())
                {
                    DocumentPaginator paginator = xps.GetFixedDocumentSequence().References[docIndex].GetDocument(false).DocumentPaginator;
                    for (int i = 0; i < paginator.PageCount; i++)
                    {
                        DocumentPage documentPage = paginator.GetPage(i);
                        // Rendered at 192 dpi, twice the screen resolution, so text stays legible.
                        var bitmap = new RenderTargetBitmap((int)Math.Ceiling(documentPage.Size.Width * 2), (int)Math.Ceiling(documentPage.Size.Height * 2), 192, 192, PixelFormats.Pbgra32);
                        bitmap.Render(documentPage.Visual);
                        var encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(bitmap));
                        var png = new MemoryStream();
                        encoder.Save(png);
                        png.Position = 0;

                        PdfPage page = pdf.AddPage();
                        page.Width = XUnit.FromPoint(documentPage.Size.Width * 72 / 96);
                        page.Height = XUnit.FromPoint(documentPage.Size.Height * 72 / 96);
                        using (XGraphics gfx = XGraphics.FromPdfPage(page))
                        using (XImage image = XImage.FromStream(png))
                        {
                            gfx.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
                        }
                    }

                    pdf.Save(pdfFilename);
                }
            }
            finally
            {
                PackageStore.RemovePackage(packageUri);
            }
        }
    }
}
