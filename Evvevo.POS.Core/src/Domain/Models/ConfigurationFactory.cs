/*
 * Holds the resolved settings for a POS session. It keeps the raw configuration lists for
 * organization, register, user and menus, plus many flattened flags and values covering discount
 * limits, credit checks, back-dated entry windows, scanning, printing and per-user limits. Apart
 * from four helper methods it is plain data. Those methods read two string-coded settings,
 * PaymentAccess and RestrictOrSplitInvoiceBasedOnLimit, and turn their codes into booleans by
 * exact ordinal string comparison. Nothing in the class validates fields or links them, so a raw
 * list entry and its flattened property agree only if whoever fills the object makes them agree.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvevo.POS.Core.Domain.Models
{
    public class ConfigurationFactory
    {

        public List<IConfiguration> Configuration { get; set; }

        /// <summary>
        /// RegisterConfiguration and RegisterConfigurations are two separate lists of the same
        /// element type; assigning one does not fill the other.
        /// </summary>
        public List<IRegisterConfiguration> RegisterConfiguration { get; set; }

        public List<IUserConfiguration> UserConfiguration { get; set; }

        public List<IUserMenu> UserMenu { get; set; }

        /// <summary>
        /// AccountsUserMenu is a separate list from UserMenu, with the same element type; the class
        /// does not merge or compare them.
        /// </summary>
        public List<IUserMenu> AccountsUserMenu { get; set; }

        public List<IRegisterConfiguration> RegisterConfigurations { get; set; }


        public IOrganization Organization { get; set; }

        /// <summary>
        /// Integer settings such as RoundOffValue, DefaultQty and DecimalDigits have no range
        /// checks here, so zero or negative values pass through unchanged.
        /// </summary>
        public int RoundOffValue { get; set; }
        public int DefaultQty { get; set; }

        public bool IsWeighable { get; set; }
        public int DecimalDigits { get; set; }
        public double MaxBillDiscount { get; set; }
        public double MaxBillDiscountAmount { get; set; }
        public string TaxType { get; set; }

        public bool EnablePriceLevels { get; set; }
        public double DefaultBillDiscount { get; set; }
        public bool IsUnicode { get; set; }

        public ILocation Location { get; set; }

        public IOutletLocationDetails LocationDetails { get; set; }
        public bool CounterInvoiceSequence { get; set; }

        public bool IsSalesManPasswordRequired { get; set; }

        public bool ShouldPreLoadTenderAmount { get; set; }

        public bool FindIMEI { get; set; }

        public bool ShouldCallServiceSale { get; set; }
        public int DefaultConversion { get; set; }

        public bool AllowRemarksForOpenItem { get; set; }
        public int AvgSalesQtyinDays { get; set; }

        public bool CustomerMandatoryForRRN { get; set; }

        public bool CustomerMandatory { get; set; }

        public bool ShowCustomerBalanceInRRN { get; set; }

        public bool CreateCreditNoteFromExistingRrnCn { get; set; }

        public bool AllowMultipleConfigurationInWeighableBarcode { get; set; }

        /// <summary>
        /// The Allowed...DiscountMode settings are plain ints, not DiscountMode values, so nothing
        /// checks them against that enum when they are set.
        /// </summary>
        public int AllowedBillDiscountMode { get; set; }

        public int AllowedItemDiscountMode { get; set; }

        public int AllowedOrgLevelDiscountType { get; set; }

        public int AllowedUserBillDiscountMode { get; set; }

        public int AllowedUserItemDiscountMode { get; set; }

        public bool AllowItemDiscount { get; set; }

        /// <summary>
        /// This configuration key is used to pring packing charge amount at POS
        /// </summary>
        public bool PackingCharge { get; set; }

        /// <summary>
        /// This configuration key is used to print delivery charge amount at POS
        /// </summary>
        public bool DeliveryCharge { get; set; }
        /// <summary>
        /// This configuration key is used to print freight charge amount at POS
        /// </summary>
        public bool FreightCharge { get; set; }
        /// <summary>
        /// This configuration key is used to print misc charge amount at POS
        /// </summary>
        public bool MiscelleneousCharge { get; set; }

        public bool AdditionalValidationForRRN { get; set; }

        public bool ConfirmOffersOnlyBeforePayment { get; set; }

        public bool SerachByScanOnly { get; set; }
        public bool IsVATTaxType { get; set; }

        public bool AlertMinimumStock { get; set; }

        public bool DisableItemGrouping { get; set; }

        /// <summary>
        /// The initializer writes false, which is also the default for a bool, so a new instance
        /// reads false either way.
        /// </summary>
        public bool ConfirmBeforePrint { get; set; } = false;

        public bool PerformCustomerAdditionFirstBeforeBilling { get; set; }

        public int ItemAdditionOnSequenceOrder { get; set; }

        public bool AutoBatchSelection { get; set; }

        public bool DoNotConsiderRatesInBatches { get; set; }

        public bool AllowItemWisePriceLevel { get; set; }

        public bool CustomerAliasSearch { get; set; }

        public bool DisplayInactiveRep { get; set; }

        public bool RestrictDiscountIfPriceLevelApplied { get; set; }

        public bool RestrictOffersIfPriceLevelApplied { get; set; }

        public bool CreditDaysValidationBlocking { get; set; }

        public bool CreditLimitValidationBlocking { get; set; }

        public bool RestrictSplitTender { get; set; }

        public int AcceptLastNDaysBillsForCancel { get; set; }

        public bool BillCancelOnlyAllowedDuebillPayment { get; set; }

        public bool BillCancelOnlyAllowedNonCashPayment { get; set; }

        public BillCancelReasonType BillCancelReasonType { get; set; }

        public bool ItemDeleteConfirmation { get; set; }

        public bool IsDynamicAssembly { get; set; }

        public bool PromptAdvanceAmount { get; set; }

        public bool AutoSOEnabled { get; set; }

        public bool PackageBasedTracking { get; set; }

        public bool CustomerInvoiceToOrder { get; set; }

        public bool BatchLOVUsingCTRLENTERKey { get; set; }

        public bool SellingRateFromItemMaster { get; set; }

        public bool TransacionFetchFromOffline { get; set; }

        public long AppendCounterCodeAsBillPrefix { get; set; }

        public bool ItemWiseDiscountAllowed { get; set; }

        public bool RestrictBillDiscIfItemDiscApplied { get; set; }

        public bool ScannedItemNotFoundPopupHideUsingCtrlEnter { get; set; }

        public bool DontConsiderCreditLimit { get; set; }

        public bool PrintingSelectionAtEveryTime { get; set; }

        public bool SellingRateShouldNotBeLessThanLandingCost { get; set; }

        public bool SellingRateShouldNotBeLessThanPurchasePrice { get; set; }

        public bool RateEditAllowMrpValidation { get; set; }

        public bool MultiCurrencyInSales { get; set; }

        public bool IsPricePolicyEnabled { get; set; }

        public bool AllowReturnInSales { get; set; }

        public bool AllowSalesOrderOption { get; set; }
        public int AllowSalesOrderCreate { get; set; }

        public bool AllowSalesReturnOption { get; set; }

        public bool AllowReceiptOption { get; set; }

        public bool AllowBulkOrderConversionOption { get; set; }

        public bool AllowCollectionEntry { get; set; }

        public bool AllowSOToSalesOption { get; set; }

        public bool DontConsiderCreditDays { get; set; }

        public bool IsServerDateValidationRequired { get; set; }

        public bool IsFullBillReturnEnabled { get; set; }

        public bool AllowBackDatedEntries { get; set; }

        public bool RestrictPaymentTypes { get; set; }

        public string DefaultTender { get; set; }

        public FreeSelectionMode FreeSelectionMode { get; set; }

        /// <summary>
        /// This day count is held independently of AllowBackDatedEntries; nothing here checks that
        /// the flag and the count agree.
        /// </summary>
        public int NoOfDaysAllowedForBackDateEntries { get; set; }

        public bool ConsiderStockUptoBackDatedEntry { get; set; }

        public int AcceptLastNDaysBillsForEdit { get; set; }

        public int ShowlastNdaysbills { get; set; }

        public bool MandateSessionCloseWhileExit { get; set; }

        public bool DoNotGroupBatches { get; set; }

        public bool AssignCustomerInfoToShippingAddress { get; set; }

        public bool DontShowZeroStockBatches { get; set; }

        public bool DontShowZeroStockItem { get; set; }
        public bool DisplayCartOrderAsDescending { get; set; }

        /// <summary>
        /// Nullable, so this setting has three states: null is distinct from false, and reading
        /// .Value while it is null throws InvalidOperationException.
        /// </summary>
        public bool? ShowSessionSummary { get; set; }

        public bool OfferStreamDiscountOption { get; set; }

        public double NifMandatoryForBillMoreThan { get; set; }

        public long WalkInCustomerID { get; set; }

        public bool NifMandatoryForCustomers { get; set; }

        public bool ApplyAllOffer { get; set; }

        public long RestrictBillingWithOfflineStockMoreThanNDays { get; set; }

        public int AutoSyncIntervel { get; set; }

        public bool DontAllowBillingPriceMaster { get; set; }

        public bool RestrictCreditSaleAfterLimitReached { get; set; }

        public bool HasSessionTrackingEnabled { get; set; }

        public bool HasSessionDenominationEnabled { get; set; }

        public double DefaultOpeningCashValue { get; set; }
        public bool ApplySellingRateFromConversionMaster { get; set; }

        public bool ControlOnMinimumMargin { get; set; }

        public double MinimumMarginFromProfitConfig { get; set; }

        public bool WarningOnMinimumMarginControl { get; set; }

        public bool ShowProfitInBilling { get; set; }

        public string ConfigurationsForProfit { get; set; }

        public bool ShowBatchNoInAdditionalInformation { get; set; }
        public bool AllowReturnOnlyWithBillNumber { get; set; }
        public bool AllowManualBillNumber { get; set; }

        public bool ScanOnlyByItemAliasName { get; set; }

        public bool ShowAddressInSearchLov { get; set; }

        public bool AllowSalesOption { get; set; }
        public bool ExecuteJSTaxFormula { get; set; }
        public bool AllowMultipleCustomersInCollectionEntry { get; set; }

        public bool PharmacyValidation { get; set; }

        public string DateFormat { get; set; }

        public bool ShowDeliveryOptions { get; set; }

        public bool FreeQuantityAutoSelection { get; set; }

        public bool FreeValidation { get; set; }

        public bool ShowFreeQunatity { get; set; }

        public bool ApplyOfferForSalesOrder { get; set; }


        /// <summary>
        /// Stored as a long, matching the type of PriceLevelId on a cart, so it can be copied
        /// across without conversion.
        /// </summary>
        public long DefaultPriceLevelId { get; set; }
        public long SalesOrderExpiryDate { get; set; }

        public int DoNotAllowIfExpiryIsWithinNDays { get; set; }

        public int WarnIfExpiryIsWithinNDays { get; set; }
        public int StockFlow { get; set; }

        public bool ShowDealerAppAcknowledgement { get; set; }

        public bool DontSyncCustomerMaster { get; set; }

        public bool ShowProductImageInCart { get; set; }

        public bool HasOnlineOrders { get; set; }

        public bool SalesOrderCancel { get; set; }

        public bool SalesOrderEdit { get; set; }

        public bool ShouldCheckEasyBarcodeForScanning { get; set; }

        public bool ShouldCheckSerialNoForScanning { get; set; }

        public bool ShouldCheckEancodeDetailForScanning { get; set; }

        public bool ShouldCheckMatrixEancodeForScanning { get; set; }

        public bool Settlement { get; set; }

        public bool SameDaySettlement { get; set; }

        public bool DontAllowItemIfEANCodeMapped { get; set; }

        public bool ViewPreviousRates { get; set; }
        /// <summary>
        /// A string code read through the three methods below, each of which matches one exact
        /// code. Any other value, including null, empty or a padded " 1", makes all three return
        /// false.
        /// </summary>
        public string RestrictOrSplitInvoiceBasedOnLimit { get; set; }

        public bool AllowJantaSales { get; set; }

        public bool AllowRateEditInSales { get; set; }
        public bool SaveQuickAddCustomer { get; set; }
        public bool AllowTransactionOption { get; set; }

        public bool AllowSession { get; set; }

        public bool AllowInvoiceThroughSO { get; set; }

        public bool SalesPersonDisabled { get; set; }

        public bool OrderSalesPersonMandatory { get; set; }

        public bool PhysicalStockReconcillation { get; set; }

        /// <summary>
        /// A string code interpreted only by PaymentAccessForUser below.
        /// </summary>
        public string PaymentAccess { get; set; }

        /// <summary>
        /// Returns false only for the exact codes "0" and "2"; every other value, including null,
        /// "1" or "0 " with a trailing space, returns true. For example, PaymentAccess = "2" gives
        /// false, while PaymentAccess = null gives true.
        /// </summary>
        public bool PaymentAccessForUser()
        {
            if (PaymentAccess == "0" || PaymentAccess == "2")
            {
                return false;
            }

            return true;
        }

        public bool AllowEmbeddedBarcode { get; set; }

        /// <summary>
        /// True only when the code is exactly "1". For example, "1" gives true, while "2" and null
        /// give false.
        /// </summary>
        public bool ShouldSplitMultiInvoiceWithAllCategory()
        {
            if (RestrictOrSplitInvoiceBasedOnLimit == "1")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the code is exactly "2", so it can never be true together with
        /// ShouldSplitMultiInvoiceWithAllCategory.
        /// </summary>
        public bool ShouldSplitMultiInvoiceCategoryWise()
        {
            if (RestrictOrSplitInvoiceBasedOnLimit == "2")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the code is exactly "3". All three methods compare the same single
        /// string, so at most one of them is true at any time.
        /// </summary>
        public bool RestrictItemAdditionBasedOnCategoryLimit()
        {
            if (RestrictOrSplitInvoiceBasedOnLimit == "3")
            {
                return true;
            }

            return false;
        }

        public bool AllowUserDeliveryOption { get; set; }

        public bool AllowUserProductsOnlyByScan { get; set; }
        /// <summary>
        /// User-level limits sit beside the organization-level ones, such as
        /// UserWiseMaxBillDiscount next to MaxBillDiscount. This class does not choose between them
        /// or combine them.
        /// </summary>
        public double UserWiseMaxBillDiscount { get; set; }
        public bool AllowUserCreditSale { get; set; }
        public int CustomerPermission { get; set; }
        /// <summary>
        /// UserMaxPrice and UserMinPrice are independent ints; nothing here checks that the minimum
        /// does not exceed the maximum.
        /// </summary>
        public int UserMaxPrice { get; set; }
        public int UserMinPrice { get; set; }
        public int AllowUserCashIn { get; set; }
        public int AllowUserCashOut { get; set; }

        public bool AllowCollectionDue { get; set; }
    }

}
