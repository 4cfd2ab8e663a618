/*
 * Registers an extension in the "BillGridCustomization" category that reports fixed metadata and
 * creates AddCustomization instances for a product. Each BuildNew call wraps the given product
 * with a fresh identifier and this extension's localized name.
 */
namespace Evvevo.POS.BillGridCustomizations.Add
{
    using System;
    using System.Globalization;

    using Evvevo.POS.BillGridCustomizations.Add.Model;
    using Evvevo.POS.Core.Extension;

    public class AddExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName
        {
            get
            {
                return "BillGridCustomization";
            }
        }

        public override Guid UID
        {
            get
            {
                // Reuses the static identifier exposed by AddCustomization rather than defining
                // one of its own.
                return AddCustomization.AddCustomizationExtensionUID;
            }
        }

        public override string UniqueName
        {
            get
            {
                return "Add";
            }
        }

        public override string Name
        {
            get
            {
                return Evvevo.POS.Core.Properties.Resources.BillGridCustomizationsExtension_Add;
            }
        }

        public override string Author
        {
            get
            {
                return "Evvevo";
            }
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object DataProvider
        {
            get
            {
                return null;
            }
        }

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Guid format "N" gives 32 hex digits with no hyphens, so each call gets a distinct
            // identifier, even for the same product.
            return new AddCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }
    }
}
