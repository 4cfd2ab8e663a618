/*
 * Builds an XPS file from the export's flow documents, which the user saves through a file dialog.
 * OnPerformExportCustomization asks an ExportWrapperBase for the flow documents and, when the
 * result says to print, collects one paginator per document. It then hands that list to SaveAsXps.
 * SaveAsXps shows the dialog, removes any file already at the chosen path, and writes every page
 * through a private merger that joins the paginators into one continuous document. Setting the
 * merger's page size lays out each inner paginator and adds up their page counts, so that setter
 * must run before any page is read.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Export.ExportHelper;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.ExportRuntime.ExportBase;
using Evvevo.POS.Export.Xps.Model.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using DocumentPage = System.Windows.Documents.DocumentPage;


namespace Evvevo.POS.Export.Xps.Model
{
    public class XpsExport : ExportBase
    {
        /// <summary>
        /// The id is read once from the application settings and passed to the base constructor of
        /// every instance.
        /// </summary>
        public static readonly Guid XpsExtensionUID = Settings.Default.ExtensionUID;

        public XpsExport(ExportWrapper exportWrapper, string id, string name) : base(exportWrapper, XpsExtensionUID, id, name)
        {
            // Export holds the same wrapper given to the base, and it is what the operation result
            // hands back.
            Export = exportWrapper;
        }

        public ExportWrapper Export { get; set; }

        public override OperationResult<ExportWrapper> OnPerformExportCustomization(string printerName, string exportFileName)
        {
            IExportConfiguration exportConfiguration = new ExportWrapperBase();
            // If GetFlowDocument does not return an ExportResult, no file is saved, but a result
            // is still returned below.
            if (exportConfiguration.GetFlowDocument(ExportWrapper, false) is ExportResult result)
            {
                var flowDocuments = result.FlowDocuments as List<FlowDocument>;
                var documentPaginatorList = new List<DocumentPaginator>();
                // When ShouldPrint is false the list stays empty, so SaveAsXps still shows the
                // dialog but writes nothing, because it needs at least one paginator.
                if (result.ShouldPrint)
                {
                   foreach (var flowDocument in flowDocuments)
                    {
                        IDocumentPaginatorSource paginatorSource = flowDocument;
                        documentPaginatorList.Add(paginatorSource.DocumentPaginator);
                    }                    
                }

               SaveAsXps(documentPaginatorList, exportFileName);
            }

           
            // The result carries Export whether or not a file was written.
            return new OperationResult<ExportWrapper>()
            {
                Result = Export
            };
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
                Result = "Your Xps export was completed"
            };
        }

        /// <summary>
        /// Returns false only when an exception is caught and logged, so a cancelled dialog or an
        /// empty list still returns true.
        /// </summary>
        public bool SaveAsXps(List<DocumentPaginator> documentPaginator, string exportFileName)
        {
            try
            {
                var saveFileDialog = new SaveFileDialog
                {
                    InitialDirectory = ConfigFileResolver.ConfigInfo.ExportFolderPath,
                    FileName = !string.IsNullOrEmpty(exportFileName) ? exportFileName : "POS_Bill",
                    DefaultExt = ".xps",
                    Filter = "XPS Documents (.xps)|*.xps"
                };

                var dialogResult = saveFileDialog.ShowDialog();
                if (dialogResult == true && documentPaginator?.Count > 0)
                {
                    var xpsName = saveFileDialog.FileName;
                    // Deleting first means the package below is created new, rather than opened
                    // over the old file's contents.
                    if (System.IO.File.Exists(xpsName))
                    {
                        System.IO.File.Delete(xpsName);
                    }
                    var xpsDocument = new XpsDocument(xpsName, FileAccess.ReadWrite);
                    var xpsDocumentWriter = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
                    var serializationManager = new XpsSerializationManager(new XpsPackagingPolicy(xpsDocument), false);
                    // The first document's page size is used for all pages, and passing it to the
                    // merger applies it to every paginator.
                    Size frameSize = documentPaginator.FirstOrDefault().PageSize;
                    serializationManager.SaveAsXaml(new DocumentPaginatorMerger(documentPaginator, new Size(frameSize.Width, frameSize.Height)));
                    xpsDocument.Close();
                }


                return true;
            }
            catch (Exception exception)
            {
                // Any failure in the dialog, the file handling or serialization is wrapped as a
                // bill-print error and logged, not rethrown.
                InternalException localizedEx = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.CreatingBillPrint, ExceptionType.ERROR);
                Log.Error(localizedEx, System.Reflection.MethodInfo.GetCurrentMethod());
                return false;
            }

        }
       

        /// <summary>
        /// To hold document paginator
        /// </summary>
        private class DocumentPaginatorMerger : DocumentPaginator
        {
            /// <summary>
            /// The paginators are kept in order, and page numbers run through them in that order.
            /// </summary>
            private IList<DocumentPaginator> documentPaginators;
            private int pageCount;
            private Size pageSize;

            public DocumentPaginatorMerger(IList<DocumentPaginator> documentPaginators, Size pageSize)
            {
                this.documentPaginators = documentPaginators;
                // Assigning through the property rather than the field runs the layout, so
                // PageCount is ready as soon as the merger is built.
                this.PageSize = pageSize;
            }

            /// <summary>
            /// True only when every inner paginator reports a valid count.
            /// </summary>
            public override bool IsPageCountValid
            {
                get
                {
                    foreach (var paginator in documentPaginators)
                    {
                        if (!paginator.IsPageCountValid)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }

            public override int PageCount
            {
                get { return pageCount; }
            }

            public override Size PageSize
            {
                get
                {
                    return pageSize;
                }
                set
                {
                    pageSize = value;
                    // The total is reset before summing so that each assignment recounts from
                    // zero; for example, paginators of 2 and 3 pages give 5.
                    pageCount = 0;
                    foreach (var paginator in documentPaginators)
                    {
                        paginator.PageSize = value;
                        paginator.ComputePageCount();
                        pageCount += paginator.PageCount;
                    }
                }
            }

            public override IDocumentPaginatorSource Source
            {
                get { return documentPaginators.FirstOrDefault().Source; }
            }

            /// <summary>
            /// Finds the page by subtracting each paginator's count until the number falls inside
            /// one. For example, with counts 2 and 3, page 3 is not below 2 and becomes 1, then 1
            /// is below 3, so page 1 of the second paginator is returned. A number past the total
            /// returns null.
            /// </summary>
            public override DocumentPage GetPage(int pageNumber)
            {
                int pageInDocument = pageNumber;
                DocumentPage page = null;
                foreach (var paginator in documentPaginators)
                {
                    if (pageInDocument < paginator.PageCount)
                    {
                        page = paginator.GetPage(pageInDocument);
                        break;
                    }

                    pageInDocument -= paginator.PageCount;
                }

                return page;
            }
        }
    }
}
