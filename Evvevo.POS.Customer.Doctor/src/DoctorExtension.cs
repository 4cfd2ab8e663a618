/*
 * Declares a customer extension in the Customers category, keyed by the DefaultDoctor extension
 * UID, whose factory ignores all five passed arguments and returns a new DefaultDoctor.
 */
using System;
using System.Globalization;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Customer.Doctor.Model;

namespace Evvevo.POS.Customer.Doctor
{
	public class DoctorExtension : CustomerExtensionBase
	{
		public override string CategoryName => "Customers";

		public override Guid UID
		{
			get { return DefaultDoctor.DoctorExtensionUID; }
		}

		public override string Name => "Doctor";

		public override string Author => "Evvevo";

		public override string Description => string.Empty;

		public override object DataProvider => null;

		public override CustomerBase BuildNew(object gstStateMasters, object customerAttributesVisibility,
			object customerCategories, object customerRoute, object customerPriceLevel)
		{
			// The "N" format writes the new Guid as 32 hex digits without hyphens, so each built
			// customer gets its own id string; Name ("Doctor") goes in as the second argument.
			return new DefaultDoctor(Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
		}
	}
}
