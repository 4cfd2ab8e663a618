/*
 * Builds WPF FlowDocument pages for printing a sale from a print profile (paper and band sizes,
 * copies) and a list of positioned field definitions, and wraps them in an ExportResult.
 * GetFlowDocument and the PrintPage-style InvokeTextBasedPrint walk the wrapper's profile entries;
 * a value-based entry is split into one cloned model per product category. RootCreateFlowDocument
 * loads the profile into instance properties, then PerformCreateFlowDocument starts
 * CreateFlowDocument once per numbered copy or once in total. CreateFlowDocument lays out one
 * page's header, page header, additional fields, detail rows and footers; AssignDetailsPane closes
 * a full page and recurses into CreateFlowDocument for the next one. All steps share state through
 * properties and the static adjustedHeight, which every entry point resets first.
 */
using Evvevo.POS.Core.Domain.Models;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;
using System.Reflection;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.ExportRuntime.PaneBase;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Helpers;
using System.Globalization;
using Evvevo.POS.ExportRuntime.Helpers;
using System.Windows.Media;
using System.IO;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Windows;
using System.Drawing.Printing;
using System.Collections;
using Newtonsoft.Json;
using System.Threading;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Core.Export.ExportHelper;

namespace Evvevo.POS.ExportRuntime.ExportBase
{
    /// <summary>
    /// Each run overwrites the layout properties below, and the page-building methods read them
    /// rather than taking parameters, so one instance serves one run at a time.
    /// </summary>
    public class ExportWrapperBase : IExportConfiguration
    {
        /// <summary>
        /// Inputs for InvokeTextBasedPrint, which has a print-event signature and cannot take them
        /// as arguments; set them before each call, because a call with event args clears them.
        /// </summary>
        public ExportWrapper TextBasedExportWrapper { get; set; }
        public bool TextBasedShouldConsiderPageTitle { get; set; }

        /// <summary>
        /// Vertical offset, in profile units, that the header, detail, footer and additional-field
        /// panes receive by ref and may change; it is subtracted (times Pixel) from detail
        /// positions and from the unpaginated page height. Being static, it is shared by every
        /// instance.
        /// </summary>
        private static double adjustedHeight = 0;

        /// <summary>
        /// Page currently being filled; CreateNewFlowDocument replaces it for each new page.
        /// </summary>
        private FlowDocument FlowDocumentWrapper { get; set; }
        /// <summary>
        /// Finished pages in print order, handed to ExportResult by GeneratePrintResult.
        /// </summary>
        private List<FlowDocument> FlowDocuments { get; set; }
        private Canvas ParentCanvas { get; set; }
        private PaperType PaperType { get; set; }
        private ExportWrapper ExportWrapper { get; set; }
        private PrintProfileDetail PrintProfileDetail { get; set; }
        private bool IsPagination { get; set; }
        public double PageHeight = 0;
        private double Pixel { get; set; }
        /// <summary>
        /// Height of one detail row in profile units; RootCreateFlowDocument uses 4.233 when the
        /// profile gives zero or less.
        /// </summary>
        private double EachRowDetailHeight { get; set; }
        private ExportResult ExportResult { get; set; }
        private List<PrintFieldDetail> PrintFieldDetails { get; set; }
        private bool ShouldConsiderPageTitle { get; set; }
        /// <summary>
        /// Copy number passed to the header and footer panes: 1 to NumberOfCopies when copies are
        /// rendered separately, else 0.
        /// </summary>
        private long CopyNo { get; set; }
        /// <summary>
        /// Detail height of the last page of a copy, carried back up through the recursive page
        /// calls so the first call's report footer uses the final page's height.
        /// </summary>
        private double LastPageDetailHeight { get; set; }

        /// <summary>
        /// Returns the ExportResult as object. A value-based entry groups products by CategoryId,
        /// and each group gets its own JSON clone of the model and its own wrapper with HasPixel
        /// set, so every category is laid out as separate pages. GeneratePrintResult runs once
        /// after all entries.
        /// </summary>
        public object GetFlowDocument(ExportWrapper exportWrapper, bool shouldConsiderPageTitle = false)
        {
            // Reset because the static offset and the page list keep their values from any earlier
            // run.
            adjustedHeight = 0;
            FlowDocuments = new List<FlowDocument>();
            ShouldConsiderPageTitle = shouldConsiderPageTitle;

            foreach (ProfileWrapperData item in exportWrapper.PrintWrapperData)
            {
                if (item.IsValueBasedPrint)
                {
                    var printModel = (PrintModel)(exportWrapper.PrintModel);
                    // GroupBy keeps categories in order of first appearance and products in their
                    // original order; for categories A, B, A the groups are A with products 1 and
                    // 3, then B with product 2.
                    var prodList = printModel.Products.GroupBy(i => i.CategoryId, (key, g) => new { CategoryId = key, PrintProduct = g.ToList() }).ToList();
                    foreach (var p in prodList)
                    {
                        // Replacing Products on the clone leaves the shared model's full product
                        // list in place for the next group.
                        var categoryPrintModel = this.Clone((PrintModel)(exportWrapper.PrintModel));
                        categoryPrintModel.Products = p.PrintProduct;

                        var wrapper = new ExportWrapper
                        {
                            Name = "POS",
                            HasPixel = true,
                            PrintProfileDetail = item.PrintProfileDetail,
                            PrintFieldDetails = item.PrintFieldDetails,
                            PrintModel = categoryPrintModel
                        };

                        RootCreateFlowDocument(item, wrapper);
                    }
                    // Skips the plain call below so a value-based entry is not also rendered with
                    // every product.
                    continue;
                }
                RootCreateFlowDocument(item, exportWrapper);
            }
            GeneratePrintResult();
            return ExportResult;
        }

        /// <summary>
        /// Matches the PrintPage handler signature. The graphics from the event args are passed to
        /// every pane; with null args the layout runs with no graphics, no result is produced and
        /// the state is kept. With args, the result is generated and a custom PaperSize of 600 by
        /// 4400 hundredths of an inch is set.
        /// </summary>
        public void InvokeTextBasedPrint(object sender, PrintPageEventArgs e)
        {
            try
            {
                adjustedHeight = 0;
                FlowDocuments = new List<FlowDocument>();
                ShouldConsiderPageTitle = TextBasedShouldConsiderPageTitle;
                ExportWrapper = TextBasedExportWrapper;

                System.Drawing.Graphics graphics = null;
                if (e != null)
                {
                    graphics = e.Graphics;
                }
                foreach (ProfileWrapperData item in ExportWrapper.PrintWrapperData)
                {
                    if (item.IsValueBasedPrint)
                    {
                        var printModel = (PrintModel)(ExportWrapper.PrintModel);
                        var prodList = printModel.Products.GroupBy(i => i.CategoryId,
                            (key, g) => new { CategoryId = key, PrintProduct = g.ToList() }).ToList();
                        foreach (var p in prodList)
                        {
                            PrintModel model = this.Clone((PrintModel)(ExportWrapper.PrintModel));
                            model.Products = p.PrintProduct;

                            var wrapper = new ExportWrapper
                            {
                                Name = "POS",
                                HasPixel = true,
                                PrintProfileDetail = item.PrintProfileDetail,
                                PrintFieldDetails = item.PrintFieldDetails,
                                PrintModel = model
                            };

                            RootCreateFlowDocument(item, wrapper, graphics);
                        }
                        continue;
                    }
                    RootCreateFlowDocument(item, ExportWrapper, graphics);
                }
                if (e != null)
                {
                    GeneratePrintResult();
                    e.PageSettings.PaperSize = new PaperSize("GoBill", 600, 4400);
                }
            }
            finally
            {
                // Runs even when layout throws, so after any call with event args both wrapper
                // properties are null and TextBasedExportWrapper must be set again; ExportResult
                // is kept.
                if (e != null)
                {
                    ParentCanvas = null;
                    FlowDocuments = null;
                    FlowDocumentWrapper = null;
                    ExportWrapper = null;
                    TextBasedExportWrapper = null;
                }
            }
        }

        /// <summary>
        /// Copies one profile entry into the shared properties every later method reads, so it must
        /// run before any page is built for that entry.
        /// </summary>
        private void RootCreateFlowDocument(ProfileWrapperData item, ExportWrapper exportWrapper, System.Drawing.Graphics graphics = null)
        {
            PrintProfileDetail = item.PrintProfileDetail as PrintProfileDetail;
            PrintFieldDetails = item.PrintFieldDetails as List<PrintFieldDetail>;
            ExportWrapper = exportWrapper;
            EachRowDetailHeight = (PrintProfileDetail.EachRowDetailHeight > 0) ? PrintProfileDetail.EachRowDetailHeight : 4.233;
            // ConstValues.Pixel is the number of WPF device-independent pixels (1/96 in) per
            // millimetre. With HasPixel, a profile value of 80 becomes about 302.36 px; without
            // it, values are used as they are.
            Pixel = exportWrapper.HasPixel ? ConstValues.Pixel : 1;
            // IsPagination decides whether pages get a fixed height and whether detail rows split
            // into further pages.
            IsPagination = Utils.ShouldSetHeight(PrintProfileDetail);
            PaperType = Utils.GetPaperType(PrintProfileDetail);
            // Page numbers restart for each profile entry.
            PropValueFinder.PrintPageNumber = 0;
            // When page titles count, the whole layout repeats per copy with its number, for
            // example copies 1, 2 and 3 for NumberOfCopies 3, and GeneratePrintResult then asks
            // for one printed copy; otherwise one layout is built and the copy count goes to the
            // printer.
            if (ShouldConsiderPageTitle)
            {
                for (int i = 0; i < PrintProfileDetail.NumberOfCopies; i++)
                {
                    PerformCreateFlowDocument(i + 1, graphics);
                }
            }
            else
            {
                PerformCreateFlowDocument(0, graphics);
            }
        }

        /// <summary>
        /// Starts a copy on a first page with zero detail height from product index 0, and logs the
        /// elapsed time in the finally block, so the time is logged even when layout throws.
        /// </summary>
        private void PerformCreateFlowDocument(long copyNo = 0, System.Drawing.Graphics graphics = null)
        {
            PropValueFinder.PrintPageNumber = 0;
            double wholeHeight = 0;
            Stopwatch sw = Stopwatch.StartNew();
            CopyNo = copyNo;
            try
            {
                CreateFlowDocument(wholeHeight, 0, true, false, graphics);
                Log.Info(wholeHeight.ToString(), null);
            }
            finally
            {
                sw.Stop();

                Log.Info(string.Format("Time taken for {0} copy : {1} seconds / {2} milliseconds / {3} minutes", copyNo, sw.Elapsed.TotalSeconds, sw.ElapsedMilliseconds, sw.Elapsed.TotalMinutes), MethodBase.GetCurrentMethod());
            }
        }
        /// <summary>
        /// Deep copy by a Json.NET round trip with null members left out of the JSON; if
        /// serialising or deserialising throws, the same instance is returned, so the caller then
        /// shares the object.
        /// </summary>
        private T Clone<T>(T source)
        {
            try
            {
                var serializerSettings = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                };
                var serializeObject = JsonConvert.SerializeObject(source, serializerSettings);
                return JsonConvert.DeserializeObject<T>(serializeObject);
            }
            catch
            {
                return source;
            }
        }

        /// <summary>
        /// Decodes base64 image data into bytes and loads them through a MemoryStream; malformed
        /// base64 makes Convert.FromBase64String throw a FormatException.
        /// </summary>
        private BitmapImage BitmapToImageSource(string base64String)
        {
            byte[] byteBuffer = Convert.FromBase64String(base64String);
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = new MemoryStream(byteBuffer);
            bitmapImage.EndInit();

            return bitmapImage;
        }

        /// <summary>
        /// Uses the profile of the last entry processed. With fiscal printing the result always
        /// asks for one copy; otherwise, for example, NumberOfCopies 2 asks for 2 copies unless
        /// each copy was already rendered as its own pages, in which case it asks for 1.
        /// </summary>
        private void GeneratePrintResult()
        {
            if (Evvevo.POS.Core.Settings.AppSettings.WebReporter.CountrySpecific.IsFiscalPrint)
            {
                ExportResult = new ExportResult
                {
                    FlowDocuments = FlowDocuments,
                    NumberOfCopies = 1,
                    ShouldPrint = true
                };
            }
            else
            {
                var numberOfCopies = PrintProfileDetail.NumberOfCopies;

                ExportResult = new ExportResult
                {
                    FlowDocuments = FlowDocuments,
                    NumberOfCopies = (ShouldConsiderPageTitle) ? 1 : numberOfCopies,
                    ShouldPrint = true
                };
            }
        }

        /// <summary>
        /// Builds one page. detailHeight is the detail height in device units so far, productCount
        /// is the index of the first product to place, isFirstCall marks a copy's first page, which
        /// also gets the report header, and callFromDetailPane marks continuation pages created by
        /// AssignDetailsPane.
        /// </summary>
        private void CreateFlowDocument(double detailHeight, int productCount = 0, bool isFirstCall = false, bool callFromDetailPane = false, System.Drawing.Graphics graphics = null)
        {
            var fieldDetails = PrintFieldDetails;
            try
            {
                ParentCanvas = new Canvas();

                CreateNewFlowDocument();

                double pageHeight = 0;
                double pageWidth = PrintProfileDetail.PaperWidth * Pixel;

                // Increments once per page, so continuation pages get the next number.
                PropValueFinder.PrintPageNumber = PropValueFinder.PrintPageNumber + 1;

                // Only fixed bands count here: with Pixel 1, HeaderHeight 30, PageHeaderHeight 10
                // and PageFooterHeight 10 the first page reserves 50 and continuation pages
                // reserve 20.
                if (isFirstCall)
                {
                    pageHeight = (PrintProfileDetail.HeaderHeight * Pixel) + (PrintProfileDetail.PageHeaderHeight * Pixel) + (PrintProfileDetail.PageFooterHeight * Pixel);
                }
                else
                {
                    pageHeight = (PrintProfileDetail.PageHeaderHeight * Pixel) + (PrintProfileDetail.PageFooterHeight * Pixel);
                }

                // Without field definitions no content is laid out, but the empty page is still
                // added below.
                if (fieldDetails != null && fieldDetails.Any())
                {
                    if (isFirstCall)
                        AssignReportHeader(fieldDetails, callFromDetailPane, graphics, pageHeight, pageWidth);

                    // Headers and additional fields go first because their panes may change
                    // adjustedHeight, which the detail rows then use for their positions.
                    AssignPageHeader(fieldDetails, callFromDetailPane, graphics, pageHeight, pageWidth);

                    AssignAdditionalFields();

                    AssignDetailsPane(ref productCount, ref detailHeight, pageHeight, callFromDetailPane, graphics);

                    // Only the outermost call adds the report footer. By then any recursion has
                    // moved ParentCanvas to the last page, so the footer lands on the final page.
                    if (!callFromDetailPane)
                        AssignReportFooter(detailHeight, graphics);
                }

                // A null graphics means WPF output; with print graphics no height is set here and
                // this call adds no page.
                if (graphics == null)
                {
                    // Unpaginated height fits the content: with Pixel 1, header 30, page header
                    // 10, page footer 10, footer 40, details 200 and adjustedHeight 5, it is
                    // 30+10+10+40+200+50-5 = 335.
                    if (!IsPagination)
                        FlowDocumentWrapper.PageHeight = (PrintProfileDetail.HeaderHeight * Pixel) + (PrintProfileDetail.PageHeaderHeight * Pixel) + (PrintProfileDetail.PageFooterHeight * Pixel) + (PrintProfileDetail.FooterHeight * Pixel) + detailHeight + 50 - adjustedHeight * Pixel;

                    // Continuation pages are added by AssignDetailsPane before it recurses, and
                    // the outermost call adds the last page here, which keeps pages in order.
                    if (!callFromDetailPane)
                    {
                        BlockUIContainer blockUIContainer = new BlockUIContainer { Child = ParentCanvas };
                        FlowDocumentWrapper.Blocks.Add(blockUIContainer);
                        FlowDocuments.Add(FlowDocumentWrapper);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs a wrapped form of the failure and rethrows the wrapper's InnerException.
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }
            finally
            {
                fieldDetails = null;
            }
        }

        /// <summary>
        /// Report-header fields sorted top to bottom, rendered only on a copy's first page; the
        /// false flag tells HeaderPane this is not the page header.
        /// </summary>
        private void AssignReportHeader(List<PrintFieldDetail> printFieldDetails, bool callFromDetailPane, System.Drawing.Graphics graphics = null, double pageHeight = 0, double pageWidth = 0)
        {
            var fieldDetails = printFieldDetails.FindAll(i => i.FieldPosition == FieldPositionType.ReportHeader.ToString())?.OrderBy(i => i.YPosition)?.ToList();
            if (fieldDetails != null && fieldDetails.Any())
            {
                ParentCanvas.Children.Add(new HeaderPane().GetHeaders(fieldDetails, PrintProfileDetail, ExportWrapper.PrintModel as PrintModel, Pixel, false, callFromDetailPane, PaperType, ref adjustedHeight, graphics, CopyNo, pageHeight, pageWidth));
            }
        }
        /// <summary>
        /// Same as the report header but for page-header fields, on every page, with the
        /// page-header flag set.
        /// </summary>
        private void AssignPageHeader(List<PrintFieldDetail> printFieldDetails, bool callFromDetailPane, System.Drawing.Graphics graphics = null, double pageHeight = 0, double pageWidth = 0)
        {
            var fieldDetails = printFieldDetails.FindAll(i => i.FieldPosition == FieldPositionType.PageHeader.ToString())?.OrderBy(i => i.YPosition)?.ToList();
            if (fieldDetails != null && fieldDetails.Any())
            {
                ParentCanvas.Children.Add(new HeaderPane().GetHeaders(fieldDetails, PrintProfileDetail, ExportWrapper.PrintModel as PrintModel, Pixel, true, callFromDetailPane, PaperType, ref adjustedHeight, graphics, CopyNo, pageHeight, pageWidth));
            }
        }
        /// <summary>
        /// Fills the detail band and decides whether another page follows. When the detail fields
        /// include the fiscal block column and the model carries DirectPrintString, it draws only
        /// the header text, a 200 by 200 QR image and the footer text, adds their height, closes
        /// the page with the report footer and returns without product rows or pagination.
        /// </summary>
        private void AssignDetailsPane(ref int productCount, ref double detailHeight, double pageHeight, bool callFromDetailPane, System.Drawing.Graphics graphics = null)
        {
            var fieldDetails = PrintFieldDetails.FindAll(i => i.FieldPosition == FieldPositionType.Detail.ToString())?.OrderBy(i => i.YPosition)?.ToList();
            if (fieldDetails.Any(i => i.ColName == "PrintModel.FISCAL_PRINT_BLOCK") && (((PrintModel)ExportWrapper.PrintModel).DirectPrintString) != null)
            {
                var fiscalPrintBlock = fieldDetails.FirstOrDefault(i => i.ColName == "PrintModel.FISCAL_PRINT_BLOCK");
                double heightOfStackPanel = 0;
                StackPanel stackPanel = new StackPanel { Orientation = Orientation.Vertical };
                var header = new TextBlock
                {
                    Text = ((PrintModel)ExportWrapper.PrintModel).DirectPrintString.HeaderText.Replace("\r", string.Empty),
                    Width = double.NaN,
                    Height = double.NaN,
                    TextAlignment = System.Windows.TextAlignment.Justify,
                    FontFamily = Utils.GetFontFamily("Open Sans"),
                    FontSize = fiscalPrintBlock.FontSize
                };
                header.Measure(new Size());
                header.Arrange(new Rect());
                heightOfStackPanel = heightOfStackPanel + header.ActualHeight;
                stackPanel.Children.Add(header);
                // QRCodeText holds base64 image data, decoded by BitmapToImageSource.
                var qrCode = new Image { Source = (BitmapToImageSource((((PrintModel)ExportWrapper.PrintModel).DirectPrintString.QRCodeText))), Height = 200, Width = 200, };
                stackPanel.Children.Add(qrCode);
                qrCode.Measure(new Size());
                qrCode.Arrange(new Rect());
                heightOfStackPanel = heightOfStackPanel + qrCode.ActualHeight;
                var footer = new TextBlock
                {
                    Text = ((PrintModel)ExportWrapper.PrintModel).DirectPrintString.FooterText.Replace("\r", string.Empty),
                    Width = double.NaN,
                    Height = double.NaN,
                    FontFamily = Utils.GetFontFamily("Open Sans"),
                    FontSize = fiscalPrintBlock.FontSize
                };
                stackPanel.Children.Add(footer);
                footer.Measure(new Size());
                footer.Arrange(new Rect());
                heightOfStackPanel = heightOfStackPanel + footer.ActualHeight;
                Canvas mainCanvas = new Canvas();
                Canvas.SetTop(mainCanvas, PrintProfileDetail.DetailHeightTop * Pixel);
                Canvas.SetLeft(mainCanvas, fiscalPrintBlock.XPosition * Pixel);
                mainCanvas.Children.Add(stackPanel);
                ParentCanvas.Children.Add(mainCanvas);
                detailHeight = detailHeight + heightOfStackPanel;
                AssignPageFooter(detailHeight,true);
                return;
            }

            Canvas detailsCanvas = new Canvas();

            var printModel = ExportWrapper.PrintModel as PrintModel;
            var products = printModel?.Products?.ToList();

            if (fieldDetails != null && fieldDetails.Any())
            {
                StackPanel stackPanel = new StackPanel { Orientation = Orientation.Vertical };
                // firstProduct records where this page starts so a continuation page always
                // accepts its first product even when it alone overflows; otherwise the page would
                // break at once and the next call would restart at the same index forever.
                int n = productCount;
                int firstProduct = n;
                // Until a row is placed, productCount points just before the first product.
                productCount = n - 1;
                for (; n < products?.Count; n++)
                {
                    var product = products[n];
                    // Fields sharing a YPosition form one printed line; the fields are sorted by
                    // YPosition, so lines come out top to bottom.
                    var groupValues = fieldDetails?.GroupBy(x => x.YPosition);
                    // A model holding only this product, used by the hide checks and passed to
                    // DetailsPane.
                    var resultModel = (ExportWrapper.PrintModel as PrintModel).ToModel();
                    resultModel.Products = new List<PrintProduct>();
                    resultModel.Products.Add(product);
                    var rowCount = 0.0;
                    // rowCount is the number of non-empty lines for this product and is at least
                    // 1.
                    rowCount += GetRowCount(groupValues, ExportWrapper.PrintModel as PrintModel, product, resultModel, fieldDetails);

                    // The product's rows are added before the checks, so a product that would
                    // overflow ends the page. Fixed-height paper breaks when the bands plus
                    // details exceed the page height; continuous and DynamicDotNoMatrix paper
                    // break when details exceed the profile's DetailHeight. If the first product
                    // on a first page overflows, productCount stays at -1 and the next page starts
                    // at index 0.
                    if (IsPagination)
                    {
                        // With Pixel 1, a row height of 4.233 and two lines, the product adds
                        // 8.466.
                        detailHeight = detailHeight + ((EachRowDetailHeight * Pixel) * rowCount);
                        if ((detailHeight + pageHeight) > FlowDocumentWrapper.PageHeight && PaperType != PaperType.Continuous && !(callFromDetailPane && n == firstProduct))
                        {
                            break;
                        }
                        else if (detailHeight > (PrintProfileDetail.DetailHeight * Pixel) && (PaperType == PaperType.Continuous || PaperType == PaperType.DynamicDotNoMatrix) && !(callFromDetailPane && n == firstProduct))
                        {
                            break;
                        }
                    }
                    else
                    {
                        detailHeight = detailHeight + ((EachRowDetailHeight * Pixel) * rowCount);
                    }

                    // productCount now holds the last placed product, which the next page starts
                    // after.
                    productCount = n;
                    double rowHeight = 0;
                    // i counts lines drawn for this product and picks each line's slot among the
                    // rows already added.
                    int i = 0;
                    foreach (var details in groupValues)
                    {
                        var concatenatedForDetails = string.Empty;
                        var lineFields = details?.ToList();
                        if (!(lineFields).IsNullOrEmpty())
                        {
                            foreach (var printFieldDetail in lineFields)
                            {
                                // A PLU column contributes its column name and other columns their
                                // value; hidden fields add nothing. An empty line is skipped and
                                // takes no slot, matching how GetRowCount counted it.
                                var colType = EnumHelper.ParseEnum<ColumnType>(printFieldDetail.ColType);
                                if (colType == ColumnType.PLU)
                                {
                                    concatenatedForDetails += !Utils.ShouldHideProperty(printFieldDetail, fieldDetails, resultModel) ? printFieldDetail.ColName : string.Empty;
                                }
                                else
                                {
                                    concatenatedForDetails += !Utils.ShouldHideProperty(printFieldDetail, fieldDetails, resultModel) ? PropValueFinder.GetPropValueFinder(printFieldDetail, ExportWrapper.PrintModel as PrintModel, product) : string.Empty;
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(concatenatedForDetails) && concatenatedForDetails.Length > 0)
                        {
                            double detailPaneHeight = 0;
                            var top = PrintProfileDetail.DetailHeightTop * Pixel + detailHeight - ((EachRowDetailHeight * Pixel) * (rowCount - i)) - (adjustedHeight * Pixel);
                            stackPanel.Children.Add(new DetailsPane().GetDetails(details?.ToList(), PrintProfileDetail, product, ExportWrapper.PrintModel as PrintModel, Pixel, top, EachRowDetailHeight, out detailPaneHeight, ref adjustedHeight, resultModel, graphics));
                            // DetailsPane reports any extra height the line used, which pushes
                            // later lines and products down.
                            detailHeight = detailHeight + detailPaneHeight;
                            i++;
                        }
                    }
                }
                Canvas dCanvas = new Canvas();
                dCanvas.Children.Add(stackPanel);

                // Continuation pages on non-continuous paper have no report header, so the detail
                // band moves up by HeaderHeight; other pages offset it by adjustedHeight instead.
                if (callFromDetailPane && PaperType != PaperType.Continuous)
                {
                    Canvas.SetTop(dCanvas, PrintProfileDetail.DetailHeightTop * Pixel - (PrintProfileDetail.HeaderHeight * Pixel));
                }
                else
                {
                    Canvas.SetTop(dCanvas, (PrintProfileDetail.DetailHeightTop - adjustedHeight) * Pixel);
                }

                detailsCanvas.Children.Add(dCanvas);

                ParentCanvas.Children.Add(detailsCanvas);
            }
            // Products remain and pagination is on: the page is closed with a page footer without
            // the report footer, added to the page list, and the next page starts after the last
            // placed product, for example at index 6 of 10 when index 5 was the last placed. The
            // final page's detail height then flows back to the caller.
            if (fieldDetails != null && fieldDetails.Any() && products != null && (productCount + 1) < products.Count && IsPagination)
            {
                AssignPageFooter(detailHeight, false, graphics);
                BlockUIContainer blockUIContainer = new BlockUIContainer { Child = ParentCanvas };
                FlowDocumentWrapper.Blocks.Add(blockUIContainer);
                FlowDocuments.Add(FlowDocumentWrapper);
                CreateFlowDocument(0, productCount + 1, false, true, graphics);
                detailHeight = LastPageDetailHeight;
            }
            else
            {
                // On DynamicDotNoMatrix paper, when all products fit but details, bands and report
                // footer exceed the paper height, a further page starts at index Count, so it has
                // no product rows and carries only the footers.
                if (IsPagination && PaperType == PaperType.DynamicDotNoMatrix && detailHeight + pageHeight + (PrintProfileDetail.FooterHeight * Pixel) > PrintProfileDetail.PaperHeight * Pixel)
                {
                    AssignPageFooter(detailHeight, false, graphics);
                    BlockUIContainer blockUIContainer = new BlockUIContainer { Child = ParentCanvas };
                    FlowDocumentWrapper.Blocks.Add(blockUIContainer);
                    FlowDocuments.Add(FlowDocumentWrapper);
                    CreateFlowDocument(0, productCount + 1, false, true, graphics);
                    detailHeight = LastPageDetailHeight;
                }
                else
                {
                    // Last page of the copy: its height is recorded for the calls up the
                    // recursion, and its page footer includes the report footer.
                    LastPageDetailHeight = detailHeight;
                    AssignPageFooter(detailHeight, true, graphics);
                }
            }
        }
        /// <summary>
        /// Counts lines (YPosition groups) that produce any text for the product with the same
        /// rules as the drawing loop; with three lines whose second is fully hidden it returns 2,
        /// and it returns 1 when all are empty so each product takes at least one row.
        /// </summary>
        private double GetRowCount(IEnumerable<IEnumerable<PrintFieldDetail>> groupValues, PrintModel printModel, PrintProduct product, PrintModel selectedPrintModel, List<PrintFieldDetail> printFieldDetails)
        {
            var initial = 0.0;
            foreach (var details in groupValues)
            {
                var concatenatedForDetails = string.Empty;
                foreach (var printFieldDetail in details)
                {
                    var colType = EnumHelper.ParseEnum<ColumnType>(printFieldDetail.ColType);
                    if (colType == ColumnType.PLU)
                    {
                        concatenatedForDetails += !Utils.ShouldHideProperty(printFieldDetail, printFieldDetails, selectedPrintModel) ? printFieldDetail.ColName : string.Empty;
                    }
                    else
                    {
                        concatenatedForDetails += !Utils.ShouldHideProperty(printFieldDetail, printFieldDetails, selectedPrintModel) ? PropValueFinder.GetPropValueFinder(printFieldDetail, printModel, product) : string.Empty;
                    }
                }
                if (!string.IsNullOrEmpty(concatenatedForDetails) && concatenatedForDetails.Length > 0)
                {
                    initial = initial + 1;
                }
            }
            return initial == 0 ? 1 : initial;
        }
        /// <summary>
        /// For LINKED and Autono columns with word wrap on, measures the value and returns the
        /// largest number of wrapped lines any field needs, or 1 when none wrap. Meters is shown
        /// only when AllowUnit is "Y", and Autono uses the row number formatted with the invariant
        /// culture.
        /// </summary>
        private double CheckWordWrap(List<PrintFieldDetail> details, PrintProduct product)
        {
            var printModel = ExportWrapper.PrintModel as PrintModel;
            double detailHeight = 0;
            foreach (PrintFieldDetail detail in details)
            {
                var colType = EnumHelper.ParseEnum<ColumnType>(detail.ColType);
                double fieldDetailHeight = 0;
                if (colType == ColumnType.LINKED || colType == ColumnType.Autono)
                {
                    var fieldValue = string.Empty;
                    if (colType != ColumnType.Autono && detail.ColName == "PrintModel.Products.Meters")
                    {
                        fieldValue = product.AllowUnit == "Y" ? Core.Helpers.DoubleHelper.RoundedString(product.Meters) : string.Empty;
                        fieldDetailHeight = Convert.ToDouble(detail.TextWordWrap ? ShouldAddDetailHeight(detail.ControlWidth, MeasureString(fieldValue, detail.FontSize, detail.FontName)) : 0);
                        detailHeight = fieldDetailHeight > detailHeight ? fieldDetailHeight : detailHeight;
                    }
                    else
                    {
                        fieldValue = (colType != ColumnType.Autono ? PropValueFinder.GetPropValueFinder(detail, printModel, product)?.ToString() : product.RowNo.ToString(CultureInfo.InvariantCulture)) ?? string.Empty;
                        fieldDetailHeight = Convert.ToDouble(detail.TextWordWrap ? ShouldAddDetailHeight(detail.ControlWidth, MeasureString(fieldValue, detail.FontSize, detail.FontName)) : 0);
                        detailHeight = fieldDetailHeight > detailHeight ? fieldDetailHeight : detailHeight;
                    }
                }
            }
            return detailHeight == 0 ? 1 : detailHeight;
        }
        /// <summary>
        /// Width in WPF device-independent units of the text in a heavy, ultra-condensed face two
        /// points larger than the field's font size; only the width is returned.
        /// </summary>
        private double MeasureString(string candidate, int fontSize, string fontName)
        {
            var typeface = new Typeface(Utils.GetFontFamily(fontName), FontStyles.Normal, FontWeights.Heavy, FontStretches.UltraCondensed);
            var formattedText = new FormattedText(candidate, Thread.CurrentThread.CurrentCulture, System.Windows.FlowDirection.RightToLeft, typeface, fontSize + 2, Brushes.Black);
            var size = new Size(formattedText.Width, formattedText.Height);
            return size.Width;
        }
        /// <summary>
        /// Returns how many lines the text needs once the field width is converted to device units,
        /// or 0 when it fits or either width is zero: a 20-unit field at about 3.78 px each is 75.6
        /// wide, so text 160 wide gives 2.12, rounded up to 3.
        /// </summary>
        private double ShouldAddDetailHeight(double fieldWidth, double valueLength)
        {
            fieldWidth = fieldWidth * Pixel;
            if (fieldWidth != 0 && valueLength != 0 && fieldWidth < valueLength)
            {
                double rowCount = valueLength / fieldWidth;
                return Math.Ceiling(rowCount);
            }
            return 0;
        }
        /// <summary>
        /// The page-footer fields drive the output; report-footer-on-page fields are passed along
        /// for FooterPane to add when isPageContainsReportFooter is true. If there are no
        /// page-footer fields, nothing is drawn, even when report-footer-on-page fields exist.
        /// </summary>
        private void AssignPageFooter(double detailHeight, bool isPageContainsReportFooter, System.Drawing.Graphics graphics = null)
        {
            var fieldDetailsPage = PrintFieldDetails.FindAll(i => i.FieldPosition == FieldPositionType.PageFooter.ToString())?.OrderBy(i => i.YPosition)?.ToList();
            var fieldDetailsReport = PrintFieldDetails.FindAll(i => i.FieldPosition == FieldPositionType.ReportFooterOnPage.ToString())?.OrderBy(i => i.YPosition)?.ToList();
            if (fieldDetailsPage != null && fieldDetailsPage.Any())
            {
                ParentCanvas.Children.Add(new FooterPane().GetFooters(fieldDetailsPage, fieldDetailsReport, PrintProfileDetail, ExportWrapper.PrintModel as PrintModel, detailHeight, Pixel, true, IsPagination, isPageContainsReportFooter, PaperType, ref adjustedHeight, CopyNo, graphics));
            }
        }

        /// <summary>
        /// The reverse of AssignPageFooter: report-footer fields drive the output and
        /// page-footer-on-report fields are passed along, with the flag that marks this as not a
        /// page footer.
        /// </summary>
        private void AssignReportFooter(double detailHeight, System.Drawing.Graphics graphics = null)
        {
            var fieldDetailsPage = PrintFieldDetails.FindAll(i => i.FieldPosition == FieldPositionType.PageFooterOnReport.ToString())?.OrderBy(i => i.YPosition)?.ToList();
            var fieldDetailsReport = PrintFieldDetails.FindAll(i => i.FieldPosition == FieldPositionType.ReportFooter.ToString())?.OrderBy(i => i.YPosition)?.ToList();
            if (fieldDetailsReport != null && fieldDetailsReport.Any())
            {
                ParentCanvas.Children.Add(new FooterPane().GetFooters(fieldDetailsReport, fieldDetailsPage, PrintProfileDetail, ExportWrapper.PrintModel as PrintModel, detailHeight, Pixel, false, IsPagination, true, PaperType, ref adjustedHeight, CopyNo, graphics));
            }
        }

        /// <summary>
        /// Selects ADDITIONAL columns that have any field position, whatever band it names, and
        /// draws them on every page.
        /// </summary>
        private void AssignAdditionalFields()
        {
            var fieldDetails = PrintFieldDetails.FindAll(i => i.ColType == ColumnType.ADDITIONAL.ToString() && i.FieldPosition != null)?.OrderBy(i => i.YPosition)?.ToList();
            if (fieldDetails != null && fieldDetails.Any())
            {
                ParentCanvas.Children.Add(new AdditionalFieldsPane().GetAdditionalFields(fieldDetails, PrintProfileDetail, Pixel, ref adjustedHeight));
            }
        }

        /// <summary>
        /// Starts a new page with zero padding and the paper's width; the height is fixed to the
        /// paper only with pagination, otherwise CreateFlowDocument sets it after layout.
        /// </summary>
        private void CreateNewFlowDocument()
        {
            FlowDocumentWrapper = new FlowDocument { PagePadding = new Thickness(0), PageWidth = PrintProfileDetail.PaperWidth * Pixel };
            if (IsPagination)
            {
                FlowDocumentWrapper.PageHeight = PrintProfileDetail.PaperHeight * Pixel;
            }
            FlowDocumentWrapper.Name = ExportWrapper.Name;
        }
    }
}
