using Evvevo.POS.BillGridCustomizations.Qty.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using System;

namespace Evvevo.POS.BillGridCustomizations.Qty
{
    public class QtyExtension : BillGridCustomizationExtensionBase
    {
        /// <summary>
        /// Gets category name of the extension
        /// </summary>
        public override string CategoryName
        {
            get { return "BillGridCustomization"; }
        }

        /// <summary>
        /// Gets Guid of the extension
        /// </summary>
        public override Guid UID
        {
            // The UID is taken from QtyCustomization so the extension and the customizations it
            // builds report the same identity.
            get { return QtyCustomization.QtyCustomizationExtensionUID; }
        }

        /// <summary>
        /// Gets unique name of the extension
        /// </summary>
        public override string UniqueName
        {
            get { return "Quantity"; }
        }

        /// <summary>
        /// Gets Name of the extension
        /// </summary>
        public override string Name
        {
            // The display name comes from resources and may be localized. UniqueName stays a fixed
            // string.
            get { return Resources.BillGridCustomizationsExtension_Quantity; }
        }

        /// <summary>
        /// Gets author of the extension
        /// </summary>
        public override string Author
        {
            get { return "Evvevo"; }
        }

        /// <summary>
        /// Gets description of the extension
        /// </summary>
        public override string Description
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets data provider of the extension
        /// </summary>
        public override object DataProvider
        {
            get { return null; }
        }

        /// <summary>
        /// Instantiates new instance of the extension
        /// </summary>
        /// <param name="product">Product for which customization should be initiated</param>
        /// <returns>Customization</returns>
        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Each call gets a new identifier in "N" format, which is 32 hex digits with no
            // hyphens, so two customizations built for the same product never share an id. The
            // invariant culture keeps the text independent of the machine's locale.
            return new QtyCustomization(product, Guid.NewGuid().ToString("N", System.Globalization.CultureInfo.InvariantCulture), Name);
        }
    }
}
