/*
 * Describes a PDF export extension through fixed metadata and, via BuildNew, creates a new
 * PdfExport for each export wrapper it receives.
 */
#region

using System;
using System.Globalization;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Export.Pdf.Model;

#endregion

namespace Evvevo.POS.Export.Pdf {
    public class PdfExtension : ExportExtensionBase {
        public override string CategoryName => "Exports";

        /// <summary>
        /// The identifier comes from PdfExport's static value, so the extension and its exports
        /// share one UID.
        /// </summary>
        public override Guid UID => PdfExport.PdfExtensionUID;

        public override string Name => Core.Properties.Resources.Download;

        public override string Author => "Evvevo";

        public override string UniqueName => "Pdf";

        public override string Description => Core.Properties.Resources.ExportExtension_PDF_Desc;

        public override object DataProvider => null;

        public override ExportBase BuildNew(ExportWrapper exportWrapper) {
            // The "N" format yields 32 hex digits without hyphens, giving each export a fresh
            // identifier.
            return new PdfExport(exportWrapper, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
