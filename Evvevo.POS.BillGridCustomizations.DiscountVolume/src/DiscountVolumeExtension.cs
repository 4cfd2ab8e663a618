/*
 * Registers a bill grid customization extension under a fixed category and unique name, taking its
 * UID from a constant on DiscountVolumeCustomization. BuildNew creates a new customization for a
 * given product on each call, giving it a fresh id and the extension's display name.
 */
using Evvevo.POS.BillGridCustomizations.DisctVolume.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using System;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.DiscountVolume
{
    public class DiscountVolumeExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName { get { return "BillGridCustomization"; } }

        public override Guid UID
        {
            get { return DiscountVolumeCustomization.DiscountVolumeCustomizationExtensionUID; }
        }

        public override string UniqueName { get { return "DiscountVolume"; } }

        public override string Name { get { return Resources.BillGridCustomizationsExtension_DiscountVolume; } }

        public override string Author { get { return "Evvevo"; } }

        public override string Description { get { return string.Empty; } }

        public override Object DataProvider { get { return null; } }

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // The "N" format yields 32 hex digits with no hyphens, so each instance gets an id
            // that does not depend on the current culture.
            return new DiscountVolumeCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
