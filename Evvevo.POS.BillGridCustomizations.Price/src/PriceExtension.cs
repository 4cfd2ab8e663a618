/*
 * Registers a price customization for the bill grid as an extension, exposing fixed identity
 * values and building one new PriceCustomization per call for a given product.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.BillGridCustomizations.Price.Model;
using System;
using System.Resources;

namespace Evvevo.POS.BillGridCustomizations.Price
{
    public class PriceExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName
        {
            get
            {
                return "BillGridCustomization";
            }
        }

        /// <summary>
        /// Reuses the identifier defined on PriceCustomization.
        /// </summary>
        public override Guid UID => PriceCustomization.PriceCustomizationExtensionUID;

        public override string Name => Core.Properties.Resources.BillGridCustomizationsExtension_Price;

        public override string UniqueName => "Price";

        public override string Author => "Evvevo";

        public override string Description => string.Empty;

        public override object DataProvider => null;

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // The "N" format gives 32 hex digits without hyphens, so every instance gets a
            // distinct identifier even for the same product.
            return new PriceCustomization(product, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N}", Guid.NewGuid()), Name);
        }

    }
}
