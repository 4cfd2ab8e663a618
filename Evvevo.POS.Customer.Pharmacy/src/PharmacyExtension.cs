/*
 * Registers a customer extension in the Customers category whose BuildNew factory creates
 * PharmacyCustomer objects, passing the five lookup arguments through unchanged.
 */
using System;
using Evvevo.POS.Customer.Pharmacy.Model;
using System.Globalization;

namespace Evvevo.POS.Customer.Pharmacy
{
    public class PharmacyExtension: Core.Extension.CustomerExtensionBase
    {
        public override string CategoryName => "Customers";

        /// <summary>
        /// Uses the identifier defined on PharmacyCustomer, so the extension and the customers it
        /// builds report the same UID.
        /// </summary>
        public override Guid UID => PharmacyCustomer.PharmacyExtensionUID;

        public override string Name => "Pharmacy";

        public override string Author => "Evvevo";

        public override string Description => string.Empty;

        public override object DataProvider => null;

        public override Core.Extension.CustomerBase BuildNew(object gstStateMasters, object customerAttributesVisibility, object customerCategories, object customerRoute, object customerPriceLevel)
        {
            // Each new customer gets a fresh Guid in "N" format (32 hex digits, no hyphens), plus
            // this extension's Name.
            return new PharmacyCustomer(gstStateMasters, customerAttributesVisibility, customerCategories, customerRoute, customerPriceLevel, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
