/*
 * Declares a bill grid customization extension with fixed identity strings, and builds a new
 * LineItemEditCustomization for each product passed to BuildNew.
 */
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.Core.Extension;
using System;
using System.Globalization;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit
{
    public class LineItemEditExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName
        {
            get => "BillGridCustomization";
        }
        /// <summary>
        /// Returns the Guid held on LineItemEditCustomization, so the extension and the
        /// customizations it builds share one identifier.
        /// </summary>
        public override Guid UID
        {
            get
            {
                return LineItemEditCustomization.LineItemEditCustomizationExtensionUID;
            }
        }
        public override string UniqueName
        {
            get => "LineItemEdit";
        }
        public override string Name
        {
            get => "LineItemEdit";
        }
        public override string Author
        {
            get => "Evvevo";
        }
        public override string Description
        {
            get => string.Empty;
        }
        public override object DataProvider
        {
            get => null;
        }

        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Format "N" gives 32 hex digits with no hyphens, and a new Guid on each call gives
            // every built customization its own string, with Name passed after it.
            return new LineItemEditCustomization(product, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
