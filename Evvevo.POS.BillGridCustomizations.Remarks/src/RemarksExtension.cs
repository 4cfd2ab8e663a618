/*
 * Describes the remarks bill-grid extension through fixed category, identity and text values, and
 * builds a new remarks customization for a product on each request.
 */
using System;
using System.Globalization;

using Evvevo.POS.Core.Extension;
using Evvevo.POS.BillGridCustomizations.Remarks.Model;

namespace Evvevo.POS.BillGridCustomizations.Remarks
{
    public class RemarksExtension : BillGridCustomizationExtensionBase
    {
        public override String CategoryName
        {
            get { return "BillGridCustomization"; }
        }

        public override Guid UID
        {
            // The identifier is read from RemarksCustomization instead of being declared here.
            get { return RemarksCustomization.AddCustomizationExtensionUID; }
        }

        public override String Name
        {
            get { return Core.Properties.Resources.Note; }
        }

        public override String UniqueName
        {
            get { return "Remarks"; }
        }

        public override String Author
        {
            get { return "Evvevo"; }
        }

        public override String Description
        {
            get { return "Item Note"; }
        }

        public override Object DataProvider
        {
            get { return null; }
        }

        public override BillGridCustomizationBase BuildNew(Object product)
        {
            // Each call makes a new 32-hex-digit id with no hyphens ("N" format), so two builds
            // for the same product still get distinct ids; the localized Name becomes the
            // customization's label.
            return new RemarksCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
