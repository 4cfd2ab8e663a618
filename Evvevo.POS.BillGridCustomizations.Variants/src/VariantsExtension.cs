using System;
using System.Globalization;
using Evvevo.POS.BillGridCustomizations.Variants.Model;
using Evvevo.POS.Core.Extension;

namespace Evvevo.POS.BillGridCustomizations.Variants
{
    /// <seealso cref="Evvevo.POS.Core.Extension.BillGridCustomizationExtensionBase" />
    public class VariantsExtension : BillGridCustomizationExtensionBase
    {
        /// <summary>
        /// The category string is returned exactly as written, so any code that matches extensions
        /// by category must use the same text.
        /// </summary>
        public override string CategoryName => "BillGridCustomization";

        /// <summary>
        /// Gets the uid.
        /// </summary>
        /// <value>
        /// The uid.
        /// </value>
        public override Guid UID => VariantsCustomization.VariantsCustomizationExtensionUID;

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name => "Variants";

        /// <summary>
        /// Gets the name of the unique.
        /// </summary>
        /// <value>
        /// The name of the unique.
        /// </value>
        public override string UniqueName => "Variants";

        /// <summary>
        /// Gets the author.
        /// </summary>
        /// <value>
        /// The author.
        /// </value>
        public override string Author => "EvveVo";
        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public override string Description => "Extension to change the variants and modifiers";

        /// <summary>
        /// Gets the data provider.
        /// </summary>
        /// <value>
        /// The data provider.
        /// </value>
        public override object DataProvider => null;

        /// <summary>
        /// Invoked when a new instance of the extension is required
        /// for creating a new extension context.
        /// </summary>
        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Each call gets a fresh Guid as its id, so two customizations built for the same
            // product never share one. Format "N" gives 32 hex digits with no hyphens or braces.
            // The extension's Name is passed on as the customization's name.
            return new VariantsCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
