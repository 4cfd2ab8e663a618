/*
 * Extension that builds Remove customizations for the bill grid; each call to BuildNew wraps the
 * given product in a new RemoveCustomization with a fresh identifier and this extension's
 * localized name.
 */
using Evvevo.POS.BillGridCustomizations.Remove.Model;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Extension;
using System;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.Remove
{
    public class RemoveExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName => "BillGridCustomization";

        /// <summary>
        /// Reuses the identifier exposed by RemoveCustomization instead of defining a separate one.
        /// </summary>
        public override Guid UID => RemoveCustomization.RemoveCustomizationExtensionUID;

        public override string UniqueName => "Remove";

        public override string Name => Core.Properties.Resources.BillGridCustomizationsExtension_Remove;

        /// <summary>
        /// Author of Customization
        /// </summary>
        public override string Author => "Evvevo";

        public override string Description => string.Empty;

        public override object DataProvider => null;

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Each call creates a new Guid in "N" format (32 hex digits, no hyphens), so two
            // customizations for the same product still get distinct identifiers.
            return new RemoveCustomization
                                        (
                                            product,
                                            Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture),
                                            this.Name
                                        );
        }
    }
}
