/*
 * Turns the flow documents of a print profile into one PDF file and, when there is mail data for
 * the invoice, mails that file as an attachment. OnPerformExportCustomization builds the documents
 * and can write a per-copy title into each one. SaveAsPDF renders each document to XPS in memory
 * and then to a temporary PDF. MergeMultiplePDFIntoSinglePDF joins these PDFs and adds a "Page X
 * of Y" footer. FilePath is the state shared between the calls: SaveAsPDF sets it on the mail
 * path, and the mail step reads it afterwards, so saving must finish before the mail is sent.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Export.ExportHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.DataBase.Models.Export;
using Evvevo.POS.DataAccess.BusinessAccess.Mail;
using Evvevo.POS.ExportRuntime.ExportBase;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Xps;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Windows;

namespace Evvevo.POS.Export.Pdf.Model
{
    public class PdfExport : ExportBase
    {
        #region Fields
        /// <summary>
        /// Read once from the application settings and passed to the base constructor as this
        /// extension's identifier.
        /// </summary>
        public static readonly Guid PdfExtensionUID = Properties.Settings.Default.ExtensionUID;
        #endregion

        /// <summary>
        /// A static constructor runs before any instance exists, so the font setting is in place
        /// before any XFont is created or any XPS page is converted.
        /// </summary>
        static PdfExport()
        {
            // PDFsharp 6 reads fonts from the Windows font folder only when told to.
            PdfSharp.Fonts.GlobalFontSettings.UseWindowsFontsUnderWindows = true;
        }

        #region FilePath
        /// <summary>
        /// Set only by SaveAsPDF when mail data is present. Otherwise it stays empty.
        /// </summary>
        public string FilePath { get; set; } = string.Empty;
        #endregion

        #region Constructors
        public PdfExport(ExportWrapper exportWrapper, string id, string name)
            : base(exportWrapper, PdfExtensionUID, id, name)
        {
            // Export keeps the wrapper given here, while the methods below read both Export and
            // the base class's ExportWrapper.
            Export = exportWrapper;
        }
        #endregion

        #region Public Propery
        public ExportWrapper Export { get; set; }
        #endregion

        #region Export Block Customization

        #region OnPerformExportCustomization
        public override OperationResult<ExportWrapper> OnPerformExportCustomization(string printerName, string exportFileName)
        {
            try
            {
                IExportConfiguration export = new ExportWrapperBase();
                // If the result is not an ExportResult, nothing is rendered, but the mail step
                // below still runs.
                ExportResult result = export.GetFlowDocument(ExportWrapper, true) as ExportResult;
                if (result != null)
                {
                    List<FlowDocument> exportResult = result.FlowDocuments as List<FlowDocument>;
                    List<PrintPageTitle> printPageTitle = (ExportWrapper.PrintProfileDetail as PrintProfileDetail).PrintPageTitle;
                    // The match ignores case. If any title has type Cloud, only Cloud titles are
                    // kept, so [Cloud page 1, Local page 1] becomes [Cloud page 1]. Otherwise
                    // every title is kept.
                    if (printPageTitle != null && printPageTitle.Any(i => i.type.ToLower().Equals("Cloud".ToLower())))
                    {
                        printPageTitle = printPageTitle.Where(i => i.type.ToLower().Equals("Cloud".ToLower())).ToList();
                    }
                    // The copy loop runs NumberOfCopies times, so a count of zero or less renders
                    // nothing.
                    int printCount = result.NumberOfCopies;
                    if (result.ShouldPrint)
                    {
                        for (int i = 0; i < printCount; i++)
                        {
                            // A fresh list on each copy pass holds one paginator per flow
                            // document, in the order of exportResult.
                            List<DocumentPaginator> documentPaginator = new List<DocumentPaginator>();

                            foreach (FlowDocument doc in exportResult)
                            {
                                if (printPageTitle != null && printPageTitle.Any())
                                {
                                    // This expects the first block of every document to be a
                                    // BlockUIContainer holding a Canvas whose children are all
                                    // Canvases. Any other layout throws, and the outer catch logs
                                    // and rethrows the error.
                                    BlockUIContainer blockUIContainer = doc.Blocks.FirstOrDefault() as BlockUIContainer;
                                    Canvas child = blockUIContainer.Child as Canvas;
                                    foreach (Canvas childCanvas in child.Children)
                                    {
                                        foreach (object item in childCanvas.Children)
                                        {
                                            // The TextBlock named after ColumnType.DecimalPlaces
                                            // serves as the title slot. On pass i it gets the
                                            // title whose PageNo is i+1: pass 0 takes page 1, pass
                                            // 1 takes page 2, and no match gives empty text. The
                                            // same document object is changed in place on every
                                            // pass.
                                            if (item != null && item is TextBlock && (item as TextBlock).Name == ColumnType.DecimalPlaces.ToString())
                                            {
                                                (item as TextBlock).Text = printPageTitle.FirstOrDefault(p => p.PageNo == i + 1)?.PageTitle ?? string.Empty;
                                            }
                                        }
                                    }
                                }

                                // The paginator is taken after the title text is set, so the
                                // rendered output shows this pass's title.
                                documentPaginator.Add(((IDocumentPaginatorSource)doc).DocumentPaginator);
                            }
                            // The copies come laid out, one set of documents per copy under its
                            // own title, with a copy count of 1, as for print. SaveAsPDF so runs
                            // once and writes every copy into the one file, and the dialog is
                            // shown once unless the invoice is mailed.
                            SaveAsPDF(documentPaginator, exportFileName);
                        }
                    }
                }

                // This runs after rendering and depends on SaveAsPDF having set FilePath on the
                // mail path.
                if (Export.MailInvoiceData != null)
                {
                    byte[] content = File.ReadAllBytes(FilePath);
                    // The PDF bytes go to Base64 and are then URL-encoded, so "+", "/" and "="
                    // become %2b, %2f and %3d in the attachment string.
                    string uriString = HttpUtility.UrlEncode(Convert.ToBase64String(content), System.Text.Encoding.UTF8);
                    MailInvoiceData MailInvoice = ExportWrapper.MailInvoiceData as MailInvoiceData;
                    MailInvoice.AttachmentContent = uriString;

                    TriggerMail triggerMail = new TriggerMail();
                    triggerMail.SaleInvoiceMail(MailInvoice, CancellationToken.None);
                }                
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "",
                                                                                    Core.Exceptions.InternalExceptionType.ExtensionProcess,
                                                                                    Core.Exceptions.ErrorCode.ExportToPdfFailure, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                // A bare throw keeps the original stack trace after the error is logged.
                throw;
            }
            // Reached only when the export succeeded; a failure is logged and rethrown to the
            // caller.
            return new OperationResult<ExportWrapper>() { Result = Export };
        }
        #endregion

        /// <summary>
        /// The export needs a print profile and its field list, as the host checks before it
        /// runs an export.
        /// </summary>
        public override bool AreParametersOk()
        {
            return ExportWrapper.PrintFieldDetails != null && ExportWrapper.PrintProfileDetail != null;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        #region OnSuccessResultMessage
        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>() { Result = "Your Pdf export was completed" };
        }
        #endregion

        #region SaveAsPDF
        /// <summary>
        /// Returns true on success and also when the user cancels the dialog. Any error is logged
        /// and gives false instead of being thrown.
        /// </summary>
        public bool SaveAsPDF(List<DocumentPaginator> documentPaginator, string exportFileName)
        {
            try
            {
                // A mailed bill is named after the mail text, which holds a "/": not a file name.
                exportFileName = string.Join("_", exportFileName.Split(Path.GetInvalidFileNameChars()));
                SaveFileDialog dlg = new SaveFileDialog();
                
                dlg.InitialDirectory = Core.Settings.ConfigFileResolver.ConfigInfo.ExportFolderPath;
                dlg.FileName = exportFileName;
                dlg.DefaultExt = ".pdf";
                dlg.Filter = "PDF Documents (.pdf)|*.pdf";

                if (Export.MailInvoiceData != null)
                {
                    // The mail path skips the user's choice and builds the path from the export
                    // folder: name Bill_42 gives ExportFolder\Bill_42.pdf.
                    dlg.FileName = string.Format("{0}\\{1}{2}", Core.Settings.ConfigFileResolver.ConfigInfo.ExportFolderPath, exportFileName, ".pdf");
                    FilePath = dlg.FileName;
                }

                // With mail data the dialog is never shown and the save is treated as accepted.
                bool? result = Export.MailInvoiceData != null ? true : dlg.ShowDialog();

                if (result == true)
                {
                    // Any existing file at the target is removed before the merged file is saved
                    // there.
                    if (File.Exists(dlg.FileName))
                    {
                        File.Delete(dlg.FileName);
                    }
                    int Count = 1;
                    List<string> filePath = new List<string>();
                    foreach (DocumentPaginator paginator in documentPaginator)
                    {
                        MemoryStream memoryStream = new MemoryStream();
                        // The XPS package is written into a MemoryStream. The document and package
                        // are closed to flush their parts, and the stream is then read again by
                        // PdfSharp.Xps below.
                        Package container = Package.Open(memoryStream, FileMode.Create);
                        XpsDocument xpsDoc = new XpsDocument(container);
                        XpsDocumentWriter xpsWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
                        xpsWriter.Write(paginator);
                        xpsDoc.Close();
                        container.Close();

                        // Temporary files go in the dialog's initial directory, not the folder the
                        // user picked. Name Bill_42 and Count 2 give tempBill_42_2.pdf, and an
                        // empty name gives tempPOS_Bill_1.pdf.
                        string filePathName = Path.Combine(dlg.InitialDirectory, "temp" + (!string.IsNullOrEmpty(exportFileName) ? exportFileName : "POS_Bill") + "_" + Count.ToString() + ".pdf");

                        filePath.Add(filePathName);

                        PdfSharp.Xps.XpsModel.XpsDocument xpsDocument = PdfSharp.Xps.XpsModel.XpsDocument.Open(memoryStream);
                        XpsConverter.Convert(xpsDocument, filePathName, 0);

                        Count++;
                    }
                    // The temporary files are merged in paginator order into the chosen file.
                    MergeMultiplePDFIntoSinglePDF(dlg.FileName, filePath);
                }
                return true;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "",
                                                                                        Core.Exceptions.InternalExceptionType.ExtensionProcess,
                                                                                        Core.Exceptions.ErrorCode.PdfGenerationFailed, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                // Failures end here, with only a log entry and a false result.
                return false;
            }

        }
        #endregion

        #region MergeMultiplePDFIntoSinglePDF
        /// <summary>
        /// Joins the files' pages in list order, deleting each temporary file after its pages are
        /// imported. It then stamps a footer on every page and saves one compressed file.
        /// </summary>
        private void MergeMultiplePDFIntoSinglePDF(string outputFilePath, List<string> pdfFiles)
        {
            PdfDocument targetDocument = new PdfDocument();
            foreach (string pdfFile in pdfFiles)
            {
                PdfDocument pdfDocument = PdfReader.Open(pdfFile, PdfDocumentOpenMode.Import);
                // The target takes the version of each source in turn, so the last file's version
                // remains.
                targetDocument.Version = pdfDocument.Version;

                foreach (PdfPage page in pdfDocument.Pages)
                {
                    targetDocument.AddPage(page);
                }
                File.Delete(pdfFile);
            }                

            XFont font = new XFont("Verdana", 9);
            XBrush brush = XBrushes.Black;
            // The total is counted once, after all imports, so two files of 3 pages each give
            // "Page 4 of 6" on the first page of the second file.
            string pageCount = targetDocument.Pages.Count.ToString(); 

            for (int i = 0; i < targetDocument.Pages.Count; i++)
            {
                PdfPage page = targetDocument.Pages[i];
                // The footer box starts at the left edge and sits 10 points above the
                // bottom. Its width is the full page width, and the text is centred inside that
                // box.
                XRect rect = new XRect(0, page.Height - font.Height - 10, page.Width, font.Height);

                // Each page's graphics object is disposed before the next page is drawn on.
                using (XGraphics gfx = XGraphics.FromPdfPage(page))
                {
                    gfx.DrawString("Page " + (i + 1).ToString() + " of " + pageCount, font, brush, rect, XStringFormats.Center);
                }
            }

            // Content streams are compressed when the merged document is saved.
            targetDocument.Options.CompressContentStreams = true;
            targetDocument.Options.NoCompression = false;
            targetDocument.Save(outputFilePath); 
        }
        #endregion

        #endregion
    }
}
