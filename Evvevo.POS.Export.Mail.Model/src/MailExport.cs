using System.Globalization;
using System.Reflection;
using System;
using System.Runtime.InteropServices;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Export.Pdf.Model;

namespace Evvevo.POS.Export.Mail.Model
{
    public class MailExport : ExportBase
    {
        public override bool SendMail { get; set; } = true;
        /// <summary>
        /// Read once from application settings when the type is first used, so a changed setting
        /// needs a restart.
        /// </summary>
        public static readonly Guid MailExtensionUID = Properties.Settings.Default.ExtensionUID;
        public ExportWrapper Export { get; set; }
        public string FilePath { get; set; } = string.Empty;

        public MailExport(ExportWrapper exportWrapper, string id, string name) : base(exportWrapper, MailExtensionUID, id, name)
        {
            this.Export = exportWrapper;
        }

        public override OperationResult<ExportWrapper> OnPerformExportCustomization(string printerName, string exportFileName)
        {
            try
            {
                // The PDF export saves and mails the bill and replaces Export when it returns. A
                // fresh GUID in "N" form gives each PDF export its own id.
                this.Export = new PdfExport(this.Export, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), base.Name).OnPerformExportCustomization(printerName, exportFileName).Result;
            }
            catch (Exception exception)
            {
                // Logged as a plug-in failure and rethrown, so the caller sees the mail failed.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty,
                        InternalExceptionType.ExtensionProcess, ErrorCode.PluginFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw;
            }

            return new OperationResult<ExportWrapper>() { Result = this.Export };
        }

        /// <summary>
        /// The mail needs a print profile and its field list for the attached PDF, and the mail
        /// data the host puts on the wrapper.
        /// </summary>
        public override bool AreParametersOk()
        {
            return ExportWrapper.PrintFieldDetails != null && ExportWrapper.PrintProfileDetail != null && ExportWrapper.MailInvoiceData != null;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<string> OnSuccessResultMessage() =>
           new OperationResult<string>() { Result = "Your Mail export was completed" };
    }
}
