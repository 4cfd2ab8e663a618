/*
 * Exposes the free bill-grid customization to the extension host through fixed identity strings,
 * an identifier shared with FreeCustomization and a resource-based name, and acts as a factory
 * that builds a new FreeCustomization for a given product.
 */
using Evvevo.POS.BillGridCustomizations.Free.Model;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Extension;
using System;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.Free
{
    public class FreeExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName
        {
            get { return "BillGridCustomization"; }
        }

        public override Guid UID
        {
            get { return FreeCustomization.FreeCustomizationExtensionUID; }
        }

        public override string Name
        {
            get { return Evvevo.POS.Core.Properties.Resources.BillGridCustomizationsExtension_Free; }
        }

        public override string UniqueName
        {
            get { return "Free"; }
        }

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
            // No data provider is offered, so callers receive null.
            get { return null; }
        }

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Each call creates a separate instance keyed by a new GUID in "N" format (32 hex
            // digits, no dashes) and passes along this extension's Name.
            return new FreeCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }
    }
}
