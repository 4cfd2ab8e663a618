/*
 * Describes the "Delete" bill-grid customization as an extension, with fixed identity metadata and
 * a factory that creates a DeleteCustomization for a given product.
 */
using Evvevo.POS.BillGridCustomizations.Delete.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using System;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.Delete
{
    public class DeleteExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName
        {
            get { return "BillGridCustomization"; }
        }

        public override Guid UID
        {
            get
            {
                // The extension's UID comes from a constant on DeleteCustomization, so the
                // extension and the customizations it builds share one identifier.
                return DeleteCustomization.DeleteCustomizationExtensionUID;
            }
        }

        public override string UniqueName
        {
            get { return "Delete"; }
        }

        public override string Name
        {
            get { return Resources.BillGridCustomizationsExtension_Delete; }
        }

        public override string Author
        {
            get { return "Evvevo"; }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override object DataProvider
        {
            get { return null; }
        }

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Each call gets a fresh instance ID: format "N" gives 32 hex digits with no hyphens,
            // and invariant culture keeps it independent of locale. The localized Name becomes the
            // instance's display name.
            return new DeleteCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
