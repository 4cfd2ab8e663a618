/*
 * Export contract that builds an untyped document from an ExportWrapper, with the page-title flag
 * defaulting to false, plus properties for text-based printing.
 */
using Evvevo.POS.Core.Domain.Models;
using System.Drawing.Printing;

namespace Evvevo.POS.Core.Export.ExportHelper
{
    public interface IExportConfiguration
    {
        System.Object GetFlowDocument(ExportWrapper exportWrapper, System.Boolean shouldConsiderPageTitle = false);
        /// <summary>
        /// Matches the PrintPageEventHandler signature, so it can be attached to a PrintDocument's
        /// PrintPage event.
        /// </summary>
        void InvokeTextBasedPrint(System.Object sender, PrintPageEventArgs e);

        ExportWrapper TextBasedExportWrapper
        {
            get;
            set;
        }

        System.Boolean TextBasedShouldConsiderPageTitle
        {
            get;
            set;
        }
    }
}
