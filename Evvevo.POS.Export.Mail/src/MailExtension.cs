/*
 * Describes the mail export to the host as an extension with fixed metadata, and builds a new
 * MailExport under a fresh identifier each time one is requested.
 */
using System;
using System.Globalization;

using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Export.Mail.Model;


namespace Evvevo.POS.Export.Mail
{
    public class MailExtension : ExportExtensionBase
    {
        public override string CategoryName
        {
            get { return "Exports"; }
        }

        public override Guid UID
        {
            // The identifier is read from MailExport, so the extension and the export type refer
            // to one shared value.
            get { return MailExport.MailExtensionUID; }
        }

        public override string Name
        {
            get { return Resources.ExportExtension_Mail; }
        }

        public override string Author
        {
            get { return "Evvevo"; }
        }

        public override string UniqueName
        {
            get { return "Mail"; }
        }

        public override string Description
        {
            get { return Resources.ExportExtension_Mail_Desc; }
        }

        public override object DataProvider
        {
            // Returning null means this extension supplies no data provider.
            get { return null; }
        }

        public override ExportBase BuildNew(ExportWrapper exportWrapper)
        {
            // The "N" format gives 32 hex digits with no hyphens, and each call yields a new id.
            // The export is named with this extension's localized Name.
            return new MailExport(exportWrapper, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }
    }
}
