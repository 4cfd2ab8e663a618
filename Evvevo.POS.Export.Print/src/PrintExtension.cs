/*
 * Describes a printer export extension through fixed metadata under the "Printer" category, with a
 * localized name and description, and creates a PrintExport for a given wrapper on each BuildNew
 * call.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Export.Print.Model;
using System;
using System.Globalization;

namespace Evvevo.POS.Export.Print
{
    public class PrintExtension : ExportExtensionBase
    {
        public override string CategoryName
        {
            get { return "Printer"; }
        }

        public override Guid UID
        {
            // Returns the identifier held as a static on PrintExport, so the extension and its
            // export type share one value.
            get { return PrintExport.PrintExtensionUID; }
        }

        public override string Name
        {
            get { return Resources.ExportExtension_Print; }
        }

        public override string UniqueName
        {
            get { return "Print"; }
        }

        public override string Author
        {
            get { return "Evvevo"; }
        }

        public override string Description
        {
            get { return Resources.ExportExtension_Print_Desc; }
        }

        public override object DataProvider
        {
            get { return null; }
        }

        public override ExportBase BuildNew(ExportWrapper exportWrapper)
        {
            // "N" formats the new GUID as 32 hex digits without hyphens, so each built export gets
            // a distinct string alongside the localized Name.
            return new PrintExport(exportWrapper, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
