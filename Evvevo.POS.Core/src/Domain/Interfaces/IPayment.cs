/*
 * Declares a payment method with its vendor, ledger, display order and behaviour flags, plus its
 * supported add-ons list.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// T must implement ISupportedAddons, which fixes the type of SupportedAddons.
    /// </summary>
    public interface IPayment<T>
        where T : ISupportedAddons
    {
        long Id { get; set; }
        string Name { get; set; }
        string Type { get; set; }
        string ProcessingType { get; set; }
        string PaymentProvider { get; set; }
        int VendorCode { get; set; }
        string VendorName { get; set; }
        string Status { get; set; }
        int Priority { get; set; }
        long LedgerCode { get; set; }
        string ImageUrl { get; set; }
        bool IsFavorite { get; set; }
        /// <summary>
        /// AllowExcess, OpenCashDrawer, AllowDenominations and IsCustomerMandatory are separate
        /// switches per payment method.
        /// </summary>
        bool AllowExcess { get; set; }
        bool OpenCashDrawer { get; set; }
        bool ShowCouponList { get; set; }
        bool AllowDenominations { get; set; }
        bool ShowPosDenominations { get; set; }
        bool IsCustomerMandatory { get; set; }
        List<T> SupportedAddons { get; set; }
        long MultiCurrencyId { get; set; }
        int DisplayOrder { get; set; }
        /// <summary>
        /// AddonPk and MultiCurrencyId are long keys beside the method's own Id.
        /// </summary>
        long AddonPk { get; set; }
    }
}
