/*
 * Declares the "Meter" bill-grid customization extension through fixed identity properties, and
 * creates a new MeterCustomization for a product on each BuildNew call.
 */
using Evvevo.POS.BillGridCustomizations.Meter.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using System;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.Meter
{
    public class MeterExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName { get { return "BillGridCustomization"; } }

        /// <summary>
        /// Returns the static identifier defined on MeterCustomization, so the extension and the
        /// customizations it builds refer to the same value.
        /// </summary>
        public override Guid UID
        {
            get
            {
                return MeterCustomization.MeterCustomizationExtensionUID;
            }
        }

        public override string UniqueName
        {
            get
            {
                return "Meter";
            }
        }

        public override string Name
        {
            get
            {
                return Resources.BillGridCustomizationsExtension_Meter;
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
            get { return string.Empty; }
        }

        public override object DataProvider
        {
            get { return null; }
        }

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // The "N" format gives 32 hex digits without hyphens, so two customizations built for
            // the same product still get different identifiers; the customization also receives
            // this extension's Name.
            return new MeterCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
