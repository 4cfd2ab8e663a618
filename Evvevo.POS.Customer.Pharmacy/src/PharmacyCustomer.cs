using System;
using Evvevo.POS.Customer.Default.Model;

namespace Evvevo.POS.Customer.Pharmacy.Model
{
    /// <summary>
    /// The pharmacy customer: the same record, pick lists and field checks as the default
    /// customer, under the pharmacy extension's identifier. This vertical has no Model part, so
    /// the class sits in the extension's own assembly.
    /// </summary>
    public class PharmacyCustomer : DefaultCustomer
    {
        /// <summary>
        /// Fixed identifier of the pharmacy customer extension.
        /// </summary>
        public static readonly Guid PharmacyExtensionUID = new Guid("bd83c3ef-8e37-60e7-7078-afe35b57ff30");

        public PharmacyCustomer(object gstStateMasters, object customerAttributesVisibility, object customerCategories,
                                object customerRoutes, object customerPriceLevel, string id, string name)
            : base(PharmacyExtensionUID, gstStateMasters, customerAttributesVisibility, customerCategories, customerRoutes, customerPriceLevel, id, name)
        {
        }
    }
}
