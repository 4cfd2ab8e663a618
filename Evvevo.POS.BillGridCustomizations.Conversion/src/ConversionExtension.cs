/*
 * Registers the conversion bill grid customization as an extension. Fixed properties describe it:
 * its category, the UID constant declared on ConversionCustomization, and a display name read from
 * resources. BuildNew creates a new ConversionCustomization for a given product.
 */
using Evvevo.POS.BillGridCustomizations.Conversion.Model;
using Evvevo.POS.Core.Extension;
using System;
using Evvevo.POS.Core.Properties;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.Conversion
{
    public class ConversionExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName
        {
            get { return "BillGridCustomization"; }
        }

        public override Guid UID
        {
            // Reuses the constant from ConversionCustomization rather than declaring a second GUID
            // here.
            get { return ConversionCustomization.ConversionCustomizationExtensionUID; }
        }

        public override string Name
        {
            get { return Resources.BillGridCustomizationsExtension_Conversion; }
        }

        public override string UniqueName { get { return "Conversion"; } }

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

        public override POS.Core.Extension.BillGridCustomizationBase BuildNew(object product)
        {
            // Each instance gets a new GUID in "N" format, which is 32 hex digits without hyphens.
            // It also receives this extension's resource-based Name.
            return new ConversionCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
