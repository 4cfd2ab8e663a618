/*
 * Models payment entry. PaymentType describes a configured tender, and PaymentWrapper holds one
 * payment against it with amounts and card, cheque, loyalty, voucher and currency details.
 * DenominationHelper records a count for one denomination. PaymentWrapper derives its display
 * values from its own fields: the paid amount plus service charge as currency text, the amount
 * times 100, and a service-charge caption with a visibility shown only for credit card payments.
 * CustomerRegTypeList exposes the CustomerRegType enum values.
 */
using Evvevo.POS.Core.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;


namespace Evvevo.POS.Core.Domain.Models
{
    public static class CustomerRegTypeList
    {
        public static IEnumerable<CustomerRegType> Values
        {
            // Each read calls EnumHelper.GetValues again, so no sequence is cached between reads.
            get { return EnumHelper.GetValues<CustomerRegType>(); }
        }
    }

    public class DenominationHelper
    {
        public int Id { get; set; }
        public double Value { get; set; }
        public string Description { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// TotalValue is stored and not computed here from Value and Count, so the caller must keep
        /// it equal to Value times Count, for example 500 × 3 = 1500.
        /// </summary>
        public double TotalValue { get; set; }
        public long PaymentId { get; set; }
        public int CouponId { get; set; }
    }
    public class PaymentType
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public long GroupId { get; set; }
        public string ProcessingType { get; set; }
        public string PaymentApiKey { get; set; }
        public string AddonServiceUserId { get; set; }
        public string PaymentProvider { get; set; }
        public int VendorCode { get; set; }
        public string VendorName { get; set; }
        public string Status { get; set; }
        public int Priority { get; set; }
        public long LedgerCode { get; set; }
        public string ImageUrl { get; set; }
        public bool IsFavorite{ get; set; }
        public bool IsAllowExcess { get; set; }
        public bool OpenCashDrawer { get; set; }
        public bool ShowCouponList { get; set; }
        public bool AllowDenominations { get; set; }
        public bool ShowPosDenominations { get; set; }
        public bool IsCustomerMandatory { get; set; }
        public long AddonPk { get; set; }
        public long InsurancePk { get; set; }
        /// <summary>
        /// The tender's service charge settings are separate from the same-named properties on
        /// PaymentWrapper; nothing here copies one to the other.
        /// </summary>
        public double ServiceCharge { get; set; }
        public double ServiceChargeAmount { get; set; }
    }

    public class PaymentWrapper
    {
        public PaymentType Payment { get; set; }

        public double PaidAmount { get; set; } = 0;
        public string PaidAmountWithCurrency
        {
            get
            {
                // Adds the service charge before formatting, so PaidAmount 100 with
                // ServiceChargeAmount 2 is shown as the currency text for 102, while PaidAmount
                // itself stays 100.
                return (PaidAmount + ServiceChargeAmount).RoundedStringWithCurrency();
            }
        }


        public double PaidAmountInPaise
        {
            get
            {
                // Multiplies without rounding, so 12.345 becomes 1234.5 rather than a whole number
                // of paise, and the service charge is not included.
                return PaidAmount * 100;
            }
        }

        public double Amount { get; set; }

        public double Balance { get; set; }

        public dynamic Bundle { get; set; }

        public string TransactionId { get; set; }

        public string POSPaymentType { get; set; }

        public long POSPaymentTypeId { get; set; }

        public string POSPaymentTypeName { get; set; }

        public double AlreadyPaid { get; set; }

        public PaymentCatagory PaymentCatagory { get; set; }

        public dynamic Customer { get; set; }

        public dynamic Product { get; set; }

        public dynamic Doctor { get; set; }
        public dynamic InsuranceResponse { get; set; }

        public bool IsSuccess { get; set; }

        public dynamic Payments { get; set; }

        public dynamic CouponMasters { get; set; }

        public string PaymentTypeName { get; set; }

        public List<DenominationHelper> DenominationHelpers { get; set; }

        public dynamic SelectedPayment { get; set; }

        public dynamic SelectedCouponMaster { get; set; }

        public dynamic RrnCnDetails { get; set; }

        public string ChequeBankName { get; set; }

        public string ChequeBranch { get; set; }

        public string ChequeBankShortName { get; set; }

        public string ChequeBsrCode { get; set; }

        public DateTime ChequeDate { get; set; }

        public IEnumerable LoyaltyPrograms { get; set; }

        public dynamic SelectedLoyaltyProgram { get; set; }

        public IEnumerable BankDetails { get; set; }

        public IEnumerable GiftVouchers { get; set; }

        public dynamic RedeemedVoucherList { get; set; }
        public IEnumerable CurrencyMasters { get; set; }

        public dynamic SelectedCurrencyMaster { get; set; }

        public double ExchangeRate { get; set; }

        public long GroupId { get; set; }

        public double RedeemPoints { get; set; } = 0;

        public double RedeemPointsInAmount { get; set; } = 0;

        public double TotalRedeemPoints { get; set; } = 0;

        public double TotalRedeemAmount { get; set; } = 0;

        /// <summary>
        /// These text fields start as empty strings instead of null, so they can be concatenated or
        /// measured without a null check until someone assigns null.
        /// </summary>
        public string CardName { get; set; } = string.Empty;

        public string CardNumber { get; set; } = string.Empty;

        public string Note { get; set; } = string.Empty;

        public string ChequeNumber { get; set; } = string.Empty;

        public string WalletReferenceNumber { get; set; } = string.Empty;

        public double CurrencyAmount { get; set; } = 0;

        public string PrescriptionNumber { get; set; }

        public string ErrorMessage { get; set; }

        public double ServiceCharge { get; set; }

        public double ServiceChargeAmount { get; set; }
        public string ServiceChargeIncludedUI
        {
            get
            {
                // ServiceCharge is formatted with the invariant culture, so 2.5 always shows as
                // "2.5" whatever the UI culture, while the amount uses the currency formatter. The
                // result looks like "(2.5% " followed by the resource text and the formatted
                // amount, then ")".
                return $"({ServiceCharge.ToString(CultureInfo.InvariantCulture)}% {Evvevo.POS.Core.Properties.Resources.Service_Charge_Included}{ServiceChargeAmount.RoundedStringWithCurrency()})";
            }
        }
        public Visibility ServiceChargeIncludedVisibility
        {
            get
            {
                // Visible only when POSPaymentType equals "CREDIT CARD" ignoring case and
                // ServiceCharge is above zero. A null POSPaymentType or a zero charge collapses
                // the caption.
                return string.Equals(POSPaymentType, "CREDIT CARD", StringComparison.OrdinalIgnoreCase) && ServiceCharge > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

    }
}
