/*
 * Registers a bill-grid customization extension. Its BuildNew wraps a product in a new
 * PriceLevelCustomization, passing a fresh GUID string and the display name read from application
 * settings.
 */
using Evvevo.POS.BillGridCustomizations.PriceLevel.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using System;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.PriceLevel
{
    public class PriceLevelExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName => "BillGridCustomization";

        /// <summary>
        /// Returns the constant exposed by PriceLevelCustomization, so the extension and its
        /// customizations share one identifier.
        /// </summary>
        public override Guid UID
        {
            get
            {
                return PriceLevelCustomization.PriceLevelCustomizationExtensionUID;
            }
        }

        /// <summary>
        /// Read from settings on every access rather than cached.
        /// </summary>
        public override string Name => AppSettings.WebReporter.AppType.PriceLevelHeaderText;

        public override string UniqueName => "PriceLevel";

        public override string Author => "EvveVo";

        public override string Description => "Extension to change the price level for item level";

        public override object DataProvider => null;

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // The "N" format gives 32 hex digits without hyphens, so each call gets a distinct
            // string, even for the same product.
            return new PriceLevelCustomization(
                    product,
                    Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture),
                    Name
                );
        }
    }
}
