/*
 * Prints an export either as WPF flow documents or as text-based receipts through System.Drawing
 * printing, as a print extension of the export runtime. OnPerformExportCustomization picks the
 * path from a web-reporter config flag or a config-file setting and times the whole print. Both
 * paths first call AssignPrintServerName, which looks up the named printer among local and
 * connected queues and stores the matching queue and server in instance properties. The
 * flow-document path then reads PrintQueue from that state, so the lookup must run before
 * printing. Errors are logged and rethrown, and on success the stored Export is returned.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Export.ExportHelper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Printing;
using System.Reflection;
using System.Windows.Documents;
using Evvevo.POS.ExportRuntime.ExportBase;
using Evvevo.POS.CoreHelper.HelperModels;
using System.Windows.Controls;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Export.Print.Model.Properties;

namespace Evvevo.POS.Export.Print.Model
{
    public class PrintExport : ExportBase
    {
        #region Properties
        /// <summary>
        /// Read once from the application-scoped ExtensionUID setting when the type is initialized,
        /// and passed to the base constructor as this extension's identifier.
        /// </summary>
        public static readonly Guid PrintExtensionUID = Settings.Default.ExtensionUID;
        public ExportWrapper Export { get; set; }
        private string PrintServerName { get; set; }
        private string PrinterName { get; set; }
        /// <summary>
        /// Starts as true for every instance.
        /// </summary>
        public override bool IsAvailableTargetPrinters { get; set; } = true;
        /// <summary>
        /// Set by AssignPrintServerName only when a queue with a matching FullName is found;
        /// otherwise it keeps its previous value, which is null on a new instance.
        /// </summary>
        private PrintQueue PrintQueue { get; set; }
        private PrintModel PrintModel { get; set; }
        private UIElementCollection TextBlocks { get; set; }
        #endregion

        #region Constructor
        public PrintExport(ExportWrapper exportWrapper, string id, string name)
            : base(exportWrapper, PrintExtensionUID, id, name)
        {
            // Kept in its own property so both print paths can return it as the operation result.
            this.Export = exportWrapper;
        }
        #endregion

        #region Methods

        #region Override Methods
        /// <summary>
        /// This method is used to print documents.
        /// </summary>
        /// <param name="printerName">Printer Name</param>
        /// <returns>Returns the print result</returns>
        public override OperationResult<ExportWrapper> OnPerformExportCustomization(string printerName, string exportFileName)
        {
            // The stopwatch is stopped and logged in the finally block, so the elapsed time is
            // written even when a print path throws.
            Stopwatch timer = Stopwatch.StartNew();
            Log.Info("Print started");
            try
            {
                // Text printing is chosen when either the ENBTXTPRNT web-reporter flag or the
                // config file's IsTextBasedPrint is true; only when both are false is the
                // flow-document path used. The text path does not use exportFileName.
                return (AppSettings.WebReporter.GetConfigBoolValues("ENBTXTPRNT") || ConfigFileResolver.ConfigInfo.IsTextBasedPrint) ? ThermalReceiptTextPrint(printerName) : FlowDocumentBasedPrint(printerName, exportFileName);
            }
            finally
            {
                timer.Stop();
                Log.Info("Print completed time taken " + timer.ElapsedMilliseconds);
                timer = null;
            }

        }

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

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>()
            {
                Result = "Your print export was completed"
            };
        }

        #endregion

        /// <summary>
        /// If user has select flow document as print format, it will invoke this method.
        /// </summary>
        /// <param name="printerName">Printer name</param>
        /// <returns>Returns operation result with export</returns>
        private OperationResult<ExportWrapper> FlowDocumentBasedPrint(string printerName, string exportFileName)
        {
            try
            {
                Log.Debug("Starting Normal print", MethodBase.GetCurrentMethod());
                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                IExportConfiguration exportWrapperBase = new ExportWrapperBase();
                Log.Debug("before AssignPrintServerName", MethodBase.GetCurrentMethod());
                AssignPrintServerName(printerName);
                Log.Debug("After AssignPrintServerName", MethodBase.GetCurrentMethod());
                // With no server name resolved the local print server is used; otherwise the
                // server that hosts the matched queue.
                PrintServer printServer = string.IsNullOrEmpty(PrintServerName) ? new PrintServer() : new PrintServer(PrintServerName);
                Log.Debug("before GetFlowDocument", MethodBase.GetCurrentMethod());
                // If the result is not an ExportResult, the as cast yields null and nothing is
                // printed, yet the method still returns a result.
                ExportResult exportResult = exportWrapperBase.GetFlowDocument(this.ExportWrapper, true) as ExportResult;
                Log.Debug("After GetFlowDocument", MethodBase.GetCurrentMethod());
                if (exportResult != null)
                {
                    bool shouldProceed = exportResult.ShouldPrint;
                    List<FlowDocument> flowDocuments = exportResult.FlowDocuments as List<FlowDocument>;
                    Log.Debug($"No. of documents : {flowDocuments.Count}", MethodBase.GetCurrentMethod());
                    // ShouldPrint lets the document builder hold back printing; the documents are
                    // still built and counted first.
                    if (shouldProceed)
                    {
                        foreach (var doc in flowDocuments)
                        {
                            Log.Debug("before print", MethodBase.GetCurrentMethod());
                            // Assigned from the queue found by AssignPrintServerName above, so
                            // every document goes to that same queue.
                            printDialog.PrintQueue = PrintQueue;
                            Log.Debug("print object created", MethodBase.GetCurrentMethod());
                            // Each document sets the page size from its own PageWidth and
                            // PageHeight, so documents of different sizes in one batch each print
                            // at their own size.
                            printDialog.PrintTicket.PageMediaSize = new PageMediaSize(doc.PageWidth, doc.PageHeight);
                            IDocumentPaginatorSource idpSource = doc;
                            Log.Debug("before print", MethodBase.GetCurrentMethod());
                            // The job description is the export file name plus "Printing.", with
                            // "POS" when the name is null or empty: "Receipt" gives
                            // "ReceiptPrinting." and an empty name gives "POSPrinting.".
                            printDialog.PrintDocument(idpSource.DocumentPaginator, (!string.IsNullOrEmpty(exportFileName) ? exportFileName : "POS") + "Printing.");
                            Log.Debug("After print", MethodBase.GetCurrentMethod());
                        }
                    }
                }
                printServer.Dispose();
                printDialog = null;
                Log.Debug("Method ends", MethodBase.GetCurrentMethod());
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // A bare throw rethrows the original exception with its stack trace after logging,
                // so the caller still sees the failure and OnPerformExportCustomization still logs
                // the elapsed time.
                throw;
            }
            return new OperationResult<ExportWrapper>()
            {
                Result = this.Export
            };
        }

        /// <summary>
        /// If user has select text based format, it will invoke this method.
        /// </summary>
        /// <param name="printerName">Printer name</param>
        /// <returns>Returns operation result with export</returns>
        private OperationResult<ExportWrapper> ThermalReceiptTextPrint(string printerName)
        {
            try
            {
                Log.Debug("Starting text based print", MethodBase.GetCurrentMethod());
                IExportConfiguration wrapperBase = new ExportWrapperBase();
                // The PrintPage handler attached below belongs to this wrapper and works from the
                // export set here; page titles are left out of the text output.
                wrapperBase.TextBasedExportWrapper = base.ExportWrapper;
                wrapperBase.TextBasedShouldConsiderPageTitle = false;
                Log.Debug("before AssignPrintServerName", MethodBase.GetCurrentMethod());
                AssignPrintServerName(printerName);
                Log.Debug("After AssignPrintServerName", MethodBase.GetCurrentMethod());
                System.Drawing.Printing.PrinterSettings printerSettings = new System.Drawing.Printing.PrinterSettings();
                // The printerName argument is used as given here, not the queue name resolved by
                // AssignPrintServerName.
                printerSettings.PrinterName = printerName;
                // One controller instance is shared by every document created in the loop.
                PrintController printController = new StandardPrintController();
                if (this.ExportWrapper != null)
                {
                    // One print job is created and sent per entry in PrintWrapperData; the entry
                    // itself is not handed to the handler, so the page content is decided by
                    // wrapperBase.InvokeTextBasedPrint.
                    foreach (var wrapperData in ExportWrapper.PrintWrapperData)
                    {
                        System.Drawing.Printing.PrintDocument doc = new System.Drawing.Printing.PrintDocument();
                        doc.PrintController = printController;
                        doc.PrintPage += new PrintPageEventHandler(wrapperBase.InvokeTextBasedPrint);
                        doc.PrinterSettings = printerSettings;
                        // Print blocks until the job has been spooled and raises PrintPage for
                        // each page, so the document can be disposed right after it returns.
                        doc.Print();
                        doc.Dispose();
                    }
                }
                Log.Debug("Method end", MethodBase.GetCurrentMethod());
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw;
            }
            return new OperationResult<ExportWrapper>()
            {
                Result = this.Export
            };
        }

        /// <summary>
        /// Get print queue and print server name from print queue collection.
        /// </summary>
        /// <param name="printerName">Printer Name</param>
        private void AssignPrintServerName(string printerName)
        {
            // Only local queues and connections to shared printers are enumerated, and only
            // through the local print server.
            EnumeratedPrintQueueTypes[] enumerationFlags = { EnumeratedPrintQueueTypes.Connections, EnumeratedPrintQueueTypes.Local };
            PrintQueueIndexedProperty[] printQueuePropertyFilter = { PrintQueueIndexedProperty.Name };
            PrintServer myPrintServer = new PrintServer();
            PrintQueueCollection myPrintQueues = myPrintServer.GetPrintQueues(printQueuePropertyFilter, enumerationFlags);
            foreach (PrintQueue printQueue in myPrintQueues)
            {
                Log.Info($"FullName:{printQueue.FullName}");
                Log.Info($"Name:{printQueue.Name}");
                Log.Info($"PrinterName:{printerName}");
                // An exact, case-sensitive comparison with FullName; the first match wins and
                // stops the search, and with no match the stored properties keep their earlier
                // values.
                if (printQueue.FullName == printerName)
                {
                    PrintQueue = printQueue;
                    // The hosting server's name is what FlowDocumentBasedPrint later uses to open
                    // its PrintServer.
                    PrintServerName = printQueue.HostingPrintServer.Name;
                    Log.Info(PrintServerName);
                    PrinterName = printQueue.Name;
                    Log.Info(PrinterName);
                    break;
                }
            }
            myPrintServer.Dispose();
        }
        #endregion
    }
}
