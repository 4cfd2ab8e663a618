/*
 * Registers the open-item bill grid customization as an extension: it supplies fixed identity
 * metadata and builds a new OpenItemCustomization for a product on request.
 */
using Evvevo.POS.BillGridCustomizations.OpenItem.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using System;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.OpenItem
{
    public class OpenItemExtension : BillGridCustomizationExtensionBase
    {
        #region Overridden Members

        public override string CategoryName => "BillGridCustomization";

        /// <summary>
        /// Reuses the customization class's identifier, so the extension and its customizations
        /// report the same UID.
        /// </summary>
        public override Guid UID => OpenItemCustomization.OpenItemCustomizationExtensionUID;

        public override string Name => Resources.BillGridCustomizationsExtension_OpenItem;

        public override string UniqueName => "OpenItem";

        public override string Author => "Evvevo";

        public override string Description => string.Empty;

        public override object DataProvider => null;

        #endregion

        #region BillGridCustomizationExtensionBase Implements

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Each call makes a fresh id, so two customizations built for one product still
            // differ. Format "N" gives 32 hex digits with no hyphens.
            return new OpenItemCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
        #endregion
    }
}
