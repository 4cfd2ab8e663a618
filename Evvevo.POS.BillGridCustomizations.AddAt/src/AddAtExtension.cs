/*
 * Declares the extension entry for an "Additional" bill grid customization, taking its identifier
 * from AddAtCustomization's constant and building a new AddAtCustomization for each product passed
 * to BuildNew.
 */
using Evvevo.POS.BillGridCustomizations.AddAt.Model;
using Evvevo.POS.Core.Extension;
using System;

namespace Evvevo.POS.BillGridCustomizations.AddAt
{
	public class AddAtExtension : BillGridCustomizationExtensionBase
	{
		public override string CategoryName => "BillGridCustomization";

		/// <summary>
		/// Reads the constant declared on AddAtCustomization rather than holding its own value.
		/// </summary>
		public override Guid UID { get { return AddAtCustomization.AddAtCustomizationExtensionUID; } }

		public override string UniqueName => "Additional";

		public override string Name => Core.Properties.Resources.BillGridCustomizationsExtension_Additional;

		public override string Author => "Evvevo";

		public override string Description => string.Empty;

		public override object DataProvider => null;

		public override BillGridCustomizationBase BuildNew(object product)
		{
			// Each call makes a new GUID in "N" format (32 hex digits, no hyphens), so two
			// customizations built for the same product get different identifiers.
			return new AddAtCustomization(product, System.Guid.NewGuid().ToString("N", System.Globalization.CultureInfo.InvariantCulture), Name);
		}
	}
}
