/*
 * Describes a discount bill-grid customization to the extension host through fixed metadata and
 * creates new customization instances on request. The extension's identity comes from a constant
 * on DiscountCustomization, and its localized name is passed into every instance it builds.
 */
using System;
using Evvevo.POS.BillGridCustomizations.Discount.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.Discount
{
    public class DiscountExtension : BillGridCustomizationExtensionBase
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
                // Reuses the customization's own constant, so the extension and the customizations
                // it creates share one identifier.
                return DiscountCustomization.DiscountCustomizationExtensionUID;
            }
        }

        public override string UniqueName
        {
            get
            {
                return "Discount";
            }
        }

        public override string Name
        {
            get
            {
                return Resources.BillGridCustomizationsExtension_Discount;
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
                // Null means this extension supplies no data provider.
                return null;
            }
        }

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Each call gives the new customization a fresh GUID in "N" format, which is 32 hex
            // digits with no hyphens.
            return new DiscountCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }
    }
}
