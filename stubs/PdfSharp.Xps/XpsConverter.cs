// Stand-in for PdfSharp.Xps (XpsModel.XpsDocument.Open, XpsConverter.Convert): only the members
// PdfExport calls. The fixed pages of the XPS package are read as markup and drawn on PDF
// pages of the same size: text (Glyphs) in Arial at its origin and size, and the straight-line
// paths (Path Data of M, L and Z) that draw rules and boxes; images and curves are left out.
using System;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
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
        private const string FixedRepresentation = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";

        /// <summary>
        /// Writes the fixed document at docIndex of the XPS document to pdfFilename, one PDF page
        /// per XPS page, at 1/96 inch per XPS unit.
        /// </summary>
        public static void Convert(XpsModel.XpsDocument xpsDocument, string pdfFilename, int docIndex)
        {
            Package package = xpsDocument.Package;
            Uri sequenceUri = PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), package.GetRelationshipsByType(FixedRepresentation).First().TargetUri);
            Uri documentUri = PartUri(sequenceUri, Markup(package, sequenceUri).Elements().ElementAt(docIndex));
            using (var pdf = new PdfDocument())
            {
                foreach (XElement pageContent in Markup(package, documentUri).Elements())
                {
                    XElement fixedPage = Markup(package, PartUri(documentUri, pageContent));
                    PdfPage page = pdf.AddPage();
                    page.Width = XUnit.FromPoint(Number(fixedPage, "Width") * 0.75);
                    page.Height = XUnit.FromPoint(Number(fixedPage, "Height") * 0.75);
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        gfx.ScaleTransform(0.75);
                        Draw(gfx, fixedPage);
                    }
                }
                pdf.Save(pdfFilename);
            }
        }

        private static XElement Markup(Package package, Uri partUri)
        {
            using (Stream stream = package.GetPart(partUri).GetStream(FileMode.Open, FileAccess.Read))
            {
                return XElement.Load(stream);
            }
        }

        private static Uri PartUri(Uri from, XElement reference)
        {
            return PackUriHelper.ResolvePartUri(from, new Uri((string)reference.Attribute("Source"), UriKind.Relative));
        }

        private static void Draw(XGraphics gfx, XElement container)
        {
            foreach (XElement element in container.Elements())
            {
                XGraphicsState state = gfx.Save();
                string transform = (string)element.Attribute("RenderTransform");
                if (transform != null)
                {
                    double[] m = transform.Split(',').Select(i => double.Parse(i, CultureInfo.InvariantCulture)).ToArray();
                    gfx.MultiplyTransform(new XMatrix(m[0], m[1], m[2], m[3], m[4], m[5]));
                }
                switch (element.Name.LocalName)
                {
                    case "Canvas":
                        Draw(gfx, element);
                        break;
                    case "Glyphs":
                        // The run is drawn as one string from UnicodeString. Its font, Indices and
                        // advance widths are ignored, unlike PdfSharp.Xps, which places glyphs
                        // with the font the package holds.
                        gfx.DrawString((string)element.Attribute("UnicodeString") ?? string.Empty, new XFont("Arial", Number(element, "FontRenderingEmSize")),
                            new XSolidBrush(Color((string)element.Attribute("Fill"))), Number(element, "OriginX"), Number(element, "OriginY"));
                        break;
                    case "Path":
                        DrawPath(gfx, element);
                        break;
                }
                gfx.Restore(state);
            }
        }

        /// <summary>
        /// A path of straight lines in the abbreviated geometry syntax, e.g. "F1 M 0,0 L 100,0 L 100,1 Z".
        /// </summary>
        private static void DrawPath(XGraphics gfx, XElement element)
        {
            string[] tokens = ((string)element.Attribute("Data") ?? string.Empty).Replace(",", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var path = new XGraphicsPath();
            XPoint? current = null;
            for (int i = 0; i < tokens.Length; i++)
            {
                switch (tokens[i])
                {
                    case "M":
                        path.StartFigure();
                        current = new XPoint(Coordinate(tokens, ++i), Coordinate(tokens, ++i));
                        break;
                    case "L":
                        var next = new XPoint(Coordinate(tokens, ++i), Coordinate(tokens, ++i));
                        path.AddLine(current.Value, next);
                        current = next;
                        break;
                    case "Z":
                        path.CloseFigure();
                        break;
                    case "F0":
                    case "F1":
                        break;
                    // Any token not handled above ends the whole path and nothing of it is drawn.
                    // That includes lowercase relative commands and a second point pair after one
                    // L, as in "M 0,0 L 10,0 20,0". So a path that mixes lines with a curve loses
                    // its straight segments too, whereas PdfSharp.Xps draws curves, arcs and such
                    // paths.
                    default:
                        // Curves and arcs are not drawn.
                        return;
                }
            }
            string stroke = (string)element.Attribute("Stroke");
            string fill = (string)element.Attribute("Fill");
            XPen pen = stroke == null ? null : new XPen(Color(stroke), element.Attribute("StrokeThickness") == null ? 1 : Number(element, "StrokeThickness"));
            XBrush brush = fill == null || !fill.StartsWith("#") ? null : new XSolidBrush(Color(fill));
            if (pen != null || brush != null)
            {
                gfx.DrawPath(pen, brush, path);
            }
        }

        private static double Coordinate(string[] tokens, int index) => double.Parse(tokens[index], CultureInfo.InvariantCulture);

        private static double Number(XElement element, string attribute) => double.Parse((string)element.Attribute(attribute), CultureInfo.InvariantCulture);

        /// <summary>
        /// An XPS colour, #AARRGGBB or #RRGGBB.
        /// </summary>
        private static XColor Color(string value)
        {
            if (string.IsNullOrEmpty(value) || !value.StartsWith("#"))
            {
                return XColors.Black;
            }
            uint argb = uint.Parse(value.Substring(1), NumberStyles.HexNumber);
            return value.Length == 7 ? XColor.FromArgb((int)(argb | 0xFF000000)) : XColor.FromArgb((int)argb);
        }
    }
}
