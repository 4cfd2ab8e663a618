/*
 * Describes a bill-grid customization extension through fixed metadata and acts as a factory,
 * creating one ReturnCustomization for each product passed to BuildNew.
 */
using Evvevo.POS.BillGridCustomizations.Return.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using System;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.Return
{
    public class ReturnExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName
        {
            get { return "BillGridCustomization"; }
        }

        public override Guid UID
        {
            get
            {
                // Reuses the identifier that ReturnCustomization holds as a static value, so the
                // extension and its customizations share one ID.
                return ReturnCustomization.ReturnCustomizationExtensionUID;
            }
        }

        public override string Name
        {
            get { return Resources.BillGridCustomizationsExtension_MarkAsReturn; }
        }

        public override string UniqueName
        {
            get { return "Return"; }
        }

        public override string Author
        {
            get { return "Evvevo"; }
        }

        public override string Description
        {
            get { return "Return Item"; }
        }

        public override object DataProvider
        {
            get { return null; }
        }

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Each call gets a fresh identifier: format "N" gives 32 hexadecimal digits with no
            // hyphens, and the localized Name is passed along.
            return new ReturnCustomization(product, System.Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
