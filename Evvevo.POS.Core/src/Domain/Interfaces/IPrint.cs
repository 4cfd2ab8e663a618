/*
 * Declares property-only contracts for bill print data, printed line items, print layout profiles
 * and product setup, plus one contract that mixes flags with helper methods. Two generic
 * containers bind their lists to element contracts: IPrintProfileDetail<T> holds T items that must
 * implement IPrintPageTitle, and IProductInformation<T> holds T items that must implement
 * IProductInformationField. IProductList<T, U> binds one T to IDemoUrl and a list of U to
 * IStoreUrl. Nothing here holds state or logic, and every property has both get and set, so
 * implementations choose the defaults and keep related values consistent.
 */
using System;
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Element contract for IPrintProfileDetail&lt;T&gt;.PrintPageTitle; any type used as that
    /// list's T must implement every member here.
    /// </summary>
    public interface IPrintPageTitle
    {
        long Id { set; get; }
        /// <summary>
        /// Declared long, the same type as IPrintProfileDetail.ProfileCode, so the two compare
        /// directly without conversion.
        /// </summary>
        long ProfileCode { set; get; }
        int PageNo { set; get; }
        string PageTitle { set; get; }
        string type { set; get; }
    }

    /// <summary>
    /// The L-prefixed and R-prefixed members form two mirrored sets of fifteen, and each set uses
    /// the same suffixes in the same order. A new value for one side usually needs its twin on the
    /// other side to keep that symmetry.
    /// </summary>
    public interface IPrintPrescription
    {
        /// <summary>
        /// An int, unlike CustomerId on IPrintModel, which is a string; moving a value between them
        /// needs a parse or a format step.
        /// </summary>
        int CustCode { set; get; }

        string LReferenceName { set; get; }

        /// <summary>
        /// The only int in the L set; the other fourteen L members are strings, so numeric input
        /// for them must be formatted by the implementer.
        /// </summary>
        int LReferenceNo { set; get; }

        string LLenses { set; get; }

        string LSvkry { set; get; }

        string LSph { set; get; }

        string LCyl { set; get; }

        string LAxis { set; get; }

        string LAddi { set; get; }

        string LPd { set; get; }

        string LVa { set; get; }

        string LPrism { set; get; }

        string LFh { set; get; }

        string LUs { set; get; }

        string LLensdia { set; get; }

        string LBc { set; get; }

        string RReferenceName { set; get; }

        /// <summary>
        /// Same type rule as LReferenceNo: the only int in the R set.
        /// </summary>
        int RReferenceNo { set; get; }

        string RLenses { set; get; }

        string RSvkry { set; get; }

        string RSph { set; get; }

        string RCyl { set; get; }

        string RAxis { set; get; }

        string RAddi { set; get; }

        string RPd { set; get; }

        string RVa { set; get; }

        string RPrism { set; get; }

        string RFh { set; get; }

        string RUs { set; get; }

        string RLensdia { set; get; }

        string RBc { set; get; }
    }

    /// <summary>
    /// Flat bill-level print record that mixes double amounts with preformatted strings. Several
    /// values appear twice, once as a number and once as display text, and nothing in the interface
    /// links the two forms, so each must be set on its own.
    /// </summary>
    public interface IPrintModel
    {
        /// <summary>
        /// A double here, while IPrintProduct.Balance is a string, so copying between the bill and
        /// a line needs a conversion in one direction.
        /// </summary>
        double Balance { set; get; }
        string BillDate { set; get; }
        string BillType { set; get; }
        string BillTypeName { set; get; }
        string DeliveryBill { set; get; }
        string CustomerAddress1 { set; get; }
        string CustomerStateName { set; get; }
        string CustomerMobile { set; get; }
        string CustomerName { set; get; }
        string CustomerId { set; get; }
        string CustomerGstNumber { set; get; }
        string CustomerPanNumber { set; get; }
        string CustomerAadharNumber { set; get; }
        string CustomerVatTin { set; get; }
        string CustomerShippingName { set; get; }
        string CustomerShippingDoorNo { set; get; }
        string CustomerShippingStreet { set; get; }
        string CustomerShippingLandmark { set; get; }
        string CustomerShippingPlace { set; get; }
        string CustomerShippingPincode { set; get; }
        string CustomerShippingMobile { set; get; }
        /// <summary>
        /// A double, like Balance, so arithmetic can run on it before it is printed.
        /// </summary>
        double Outstanding { set; get; }
        string InvoiceNo { set; get; }
        string AdjustedBillNo { set; get; }
        string SalesOrderNumber { set; get; }
        string InvoicePrefix { set; get; }
        string TransactionPrefix { set; get; }
        string RegisterName { set; get; }
        string ShopAddress { set; get; }
        string ShopCity { set; get; }
        string ShopGstNo { set; get; }
        string ShopMobile { set; get; }
        string ShopName { set; get; }
        string OrgName { set; get; }
        string BranchName { set; get; }
        double TenderedAmount { set; get; }
        string Time { set; get; }
        double TotalAmount { set; get; }
        double TotalBillDiscountAmount { set; get; }
        /// <summary>
        /// Text twin of TotalBillDiscountAmount. Setting the double does not update this string, so
        /// a change to the amount leaves a stale label unless both are assigned.
        /// </summary>
        string TotalBillDiscountAmountWithSign { set; get; }
        double TotalBillDiscountPercentage { set; get; }
        /// <summary>
        /// The percentage has two label forms besides the raw double on the line above, and each of
        /// the three is assigned independently.
        /// </summary>
        string TotalBillDiscountPercentageWithLabel { set; get; }
        string TotalBillDiscountPercentageAboveTaxWithLabel { set; get; }
        double BillOfferTotalAmount { set; get; }
        double TotalItemDiscountAmount { set; get; }
        string TotalItemDiscountAmountWithLabel { set; get; }
        double TotalPriceWithoutTax { set; get; }
        string TotalProducts { set; get; }
        string TotalQuantity { set; get; }
        string TotalFreeQuantity { set; get; }
        /// <summary>
        /// Quantity totals are strings, unlike the double money totals, so any summing must parse
        /// them first.
        /// </summary>
        string TotalQuantityandProductsWithLabel { set; get; }
        double TotalTaxAmount { set; get; }
        string UserName { set; get; }
        string LeftLens { set; get; }
        string RightLens { set; get; }
        string Frame { set; get; }
        string SalesMan { set; get; }
        string DeliveryTime { set; get; }
        string DeliveryMode { set; get; }
        string EmrNumber { set; get; }
        /// <summary>
        /// The per-tender totals from here through TotalRRNAmount are strings, while TotalAmount
        /// and TenderedAmount are doubles; reconciling tenders against the bill total needs
        /// parsing.
        /// </summary>
        string TotalCashAmount { set; get; }
        string TotalCreditCardAmount { set; get; }
        string TotalWalletAmount { set; get; }
        string TotalCouponAmount { set; get; }
        string TotalRRNAmount { set; get; }

        double YouHaveSavedAmount { set; get; }
        string ShopState { set; get; }
        string ShopCstNo { set; get; }
        string ShopLicenseNo1 { set; get; }
        string ShopBillPrintMsg1 { set; get; }
        string ShopBillPrintMsg2 { set; get; }
        string ShopFinancialYearStart { set; get; }
        string ShopFinancialYearEnd { set; get; }
        /// <summary>
        /// The one int in the shop group; the other shop values are strings.
        /// </summary>
        int ShopStateCode { set; get; }
        string ShopNarration1 { set; get; }
        string ShopNarration2 { set; get; }
        string AmountInWords { set; get; }
        double GrossAmount { set; get; }
        double TotalDiscountAmount { set; get; }
        double BillAmountWithoutDiscount { set; get; }
        double RoundOffAmount { set; get; }
        /// <summary>
        /// Display twin of RoundOffAmount, with the same rule as TotalBillDiscountAmountWithSign:
        /// both must be assigned.
        /// </summary>
        string RoundOffAmountWithCurrencySymbol { set; get; }
        string ChequeBankName { set; get; }
        string ChequeNumber { set; get; }
        string ChequeDate { set; get; }
        string CardName { set; get; }
        string CardNumber { set; get; }
        double TotalAmountWithoutTax { set; get; }
        double TenderedCashAmount { set; get; }
        double LoyaltyPoints { set; get; }
        double LoyaltyAmount { set; get; }
        double CurrentLoyaltyPoints { set; get; }
        double CurrentLoyaltyAmount { set; get; }
        double BillOfferAmount { set; get; }
        /// <summary>
        /// The name is spelled as shown, and implementers must match it exactly, since C# resolves
        /// interface members by exact name.
        /// </summary>
        double BillOfferPrecentage { set; get; }
        double ItemOfferTotalAmount { set; get; }
        string BillOfferName { set; get; }

        double TotalCalamityCessAmount { set; get; }
        double TotalCessAmount { set; get; }

        string CurrencySymbol { set; get; }
        string LocationBillPrefix { set; get; }
        string InvoiceNoWithoutPrefix { set; get; }
        /// <summary>
        /// CreditLimit is a double and CreditDays an int, so a day count can only hold whole days.
        /// </summary>
        double CreditLimit { set; get; }
        int CreditDays { set; get; }
        /// <summary>
        /// Stands beside InvoiceNo and InvoiceNoWithoutPrefix as separate strings; none is derived
        /// from another by the interface.
        /// </summary>
        string InvoiceNoWithPrefixAndSeqDigit { set; get; }
        string OrderNoWithPrefixAndSeqDigit { set; get; }
        string SaleBillInfo { set; get; }
        string BillRemarks { set; get; }
        string UniqueReferenceNo { set; get; }
        string Narration { set; get; }
        string TenderType { set; get; }
        string ReceiptVoucherNumber { set; get; }
        string ShopPanNumber { set; get; }
        string ReceiptAfterBalance { set; get; }
        string ReceiptBeforeBalance { set; get; }
        double TotalProfitPerc { set; get; }
        double TotalProfitAmount { set; get; }

    }

    /// <summary>
    /// Per-line print contract, kept separate from IPrintModel so a bill can carry many of these.
    /// Money values are doubles, but quantities, dates and balance are strings.
    /// </summary>
    public interface IPrintProduct
    {
        string Name { set; get; }
        string BarcodeValue { set; get; }
        double Mrp { set; get; }
        double Price { set; get; }
        bool IsWeighable { set; get; }
        string SellBy { set; get; }
        /// <summary>
        /// Quantity and FreeQuantity are strings even though IsWeighable is a bool, so fractional
        /// quantities are carried as text and must be parsed before any calculation.
        /// </summary>
        string Quantity { set; get; }
        string FreeQuantity { set; get; }
        double Amount { set; get; }
        /// <summary>
        /// Three pre-discount amounts sit side by side with ItemAmount; the interface does not
        /// compute any of them from the others.
        /// </summary>
        double ItemAmountWithoutDiscount { set; get; }
        double ItemAmountWithoutItemDiscount { set; get; }
        double ItemAmount { set; get; }
        double ItemPriceWithoutDiscount { set; get; }
        double ItemDiscountAmount { set; get; }
        double ItemDiscountPercentage { set; get; }
        /// <summary>
        /// An int row position, apart from Id, which is a long; the two are not interchangeable
        /// without a cast.
        /// </summary>
        int RowNo { set; get; }
        double Meters { set; get; }
        string AllowUnit { set; get; }
        string OpenItemRemarks { set; get; }
        string AliasName { set; get; }
        string ItemType { set; get; }
        /// <summary>
        /// A long, while IProductInformationField.Id and IProductInformation.Id are ints.
        /// </summary>
        long Id { set; get; }
        string ProductType { set; get; } 

        string TaxType { set; get; }
        string EanCode { set; get; }
        string Rack { set; get; }
        string Shelf { set; get; }
        string Box { set; get; }
        double Tax { set; get; }
        double ItemBillDiscountAmount { set; get; }
        string BillNo { set; get; }
        string BatchNo { set; get; }
        string ExpiryDate { set; get; }
        string ExpiryDateWithoutTime { set; get; }
        double GstSumPercentage { set; get; }
        double ItemTaxPercentage { set; get; }
        string CategoryName { set; get; }
        /// <summary>
        /// A long id next to a string name; CategoryName1 to CategoryName10 below are extra string
        /// slots with no numeric ids on this contract.
        /// </summary>
        long CategoryId { set; get; }
        string HsnCode { set; get; }
        double ItemCgstAmount { set; get; }
        double ItemCgstPercentage { set; get; }
        double ItemSgstAmount { set; get; }
        double ItemSgstPercentage { set; get; }
        double ItemAmountWithoutTax { set; get; }
        /// <summary>
        /// Ten numbered category name slots, which line up in count with Cat1 to Cat10 on
        /// IProductCatCombination; names here are strings while those are ints.
        /// </summary>
        string CategoryName1 { set; get; }
        string CategoryName2 { set; get; }
        string CategoryName3 { set; get; }
        string CategoryName4 { set; get; }
        string CategoryName5 { set; get; }
        string CategoryName6 { set; get; }
        string CategoryName7 { set; get; }
        string CategoryName8 { set; get; }
        string CategoryName9 { set; get; }
        string CategoryName10 { set; get; }
        /// <summary>
        /// Five fixed serial slots; a line with more serials has nowhere to put the extras on this
        /// contract.
        /// </summary>
        string SerialNumber1 { set; get; }
        string SerialNumber2 { set; get; }
        string SerialNumber3 { set; get; }
        string SerialNumber4 { set; get; }
        string SerialNumber5 { set; get; }
        double PriceWithoutItemDiscount { set; get; }
        double ItemWiseSavedAmount { set; get; }
        string ItemOfferName { set; get; }
        double ItemOfferAmount { set; get; }
        double ItemOfferPercentage { set; get; }
        string ItemRemarks { set; get; }
        string ConversionName { set; get; }
        string ConversionQuantity { set; get; }
        string ConversionRate { set; get; }
        string ConversionFactor { set; get; }
        long WarrantyMonth { set; get; }
        double ReceiptAmount { set; get; }
        double ReceiptItemDiscountAmount { set; get; }
        double ReceiptItemDiscountPercentage { set; get; }
        /// <summary>
        /// A long, whereas BillNo and BillReference on this contract are strings.
        /// </summary>
        long ReceiptBillNo { set; get; }
        string BillReference { set; get; }
        string BillDate { set; get; }
        /// <summary>
        /// A string here, unlike the double Balance on IPrintModel.
        /// </summary>
        string Balance { set; get; }
        /// <summary>
        /// ExchangeRate and the MultiCurrency amounts are independent doubles; setting the rate
        /// does not recompute the converted values.
        /// </summary>
        double ExchangeRate { set; get; }
        double MultiCurrencyItemRate { set; get; }
        double MultiCurrencyItemAmt { set; get; }
        double MultiCurrencyItemTotTaxAmount { set; get; }
        double MultiCurrencyItemDiscountAmount { set; get; }       
        string MultiCurrencySymbol { set; get; }
        double ItemMarginAmount { set; get; }
        double ItemMarginPercentage { set; get; }
    }

    /// <summary>
    /// Layout record for one profile. The constraint lets code that reads PrintPageTitle use the
    /// IPrintPageTitle members on each element without casting, and ProfileCode has the same long
    /// type on both sides.
    /// </summary>
    public interface IPrintProfileDetail<T> where T : IPrintPageTitle
    {
        
        long ProfileCode { set; get; }
       
        string ProfileType { set; get; }
       
        string ProfileName { set; get; }
        /// <summary>
        /// The size, position and height values are plain doubles with no unit or range enforced by
        /// the interface.
        /// </summary>
        double PaperWidth { set; get; }
       
        double PaperHeight { set; get; }
        double HeaderWidth { set; get; }
        double HeaderHeight { set; get; }
        double FooterHeight { set; get; }
        double TaxSummaryTop { set; get; }
        double TaxSummaryHeight { set; get; }
        double TaxSummaryWidth { set; get; }
        double TaxSummaryLeft { set; get; }
        long SyncTS { set; get; }
        double PageHeaderHeight { set; get; }
        double PageFooterHeight { set; get; }
        string FormName { set; get; }
        string PrintPageHeader { set; get; }
        /// <summary>
        /// Each section pairs a top value with a height: PageHeaderHeightTop with PageHeaderHeight,
        /// HeaderHeightTop with HeaderHeight, and so on. The interface does not check that sections
        /// fit inside PaperHeight.
        /// </summary>
        double PageHeaderHeightTop { set; get; }
        double HeaderHeightTop { set; get; }
        double DetailHeightTop { set; get; }
        double DetailHeight { set; get; }
        double FooterHeightTop { set; get; }
        double PageFooterHeightTop { set; get; }
        /// <summary>
        /// The five Show flags are independent bools, one for each section that has a top and
        /// height pair above.
        /// </summary>
        bool ShowPageHeader { set; get; }
        bool ShowHeader { set; get; }
        bool ShowDetail { set; get; }
        bool ShowPageFooter { set; get; }
        bool ShowFooter { set; get; }
        /// <summary>
        /// A double, so a row height can be fractional; multiplying it by a row count gives a
        /// detail height in the same unit.
        /// </summary>
        double EachRowDetailHeight { set; get; }
        bool IsLocalLanguageEnabled { set; get; }
        /// <summary>
        /// An int, so nothing in the type stops zero or negative values.
        /// </summary>
        int NumberOfCopies { set; get; }
        bool IsMultiProfilePrint { set; get; }
        /// <summary>
        /// A single string beside the long ProfileCode, so several codes must be packed into text
        /// and parsed by whoever reads them.
        /// </summary>
        string ProfileCodes { set; get; }
        bool IsItemGroupingEnabled { set; get; }
        string CurrencyName { set; get; }
        string CurrencyUnitName { set; get; }
        /// <summary>
        /// List&lt;T&gt; can be null or empty; the interface gives no default, so callers should
        /// not assume it is populated.
        /// </summary>
        List<T> PrintPageTitle { set; get; }
    }

    /// <summary>
    /// Every profile code here is a string, while IPrintProfileDetail.ProfileCode is a long, so
    /// looking up a detail from one of these needs a parse.
    /// </summary>
    public interface IPrintProfileSettings
    {
        int Id { set; get; }
        string SalesPrintProfileCode { set; get; }
        string SalesOrderPrintProfileCode { set; get; }
        string JobOrderPrintProfileCode { set; get; }
        string SalesReturnPrintProfileCode { set; get; }
        string CollectionEntryPrintProfileCode { set; get; }
        string DueInvoicePrintProfileCode { set; get; }
    }

    /// <summary>
    /// Ten int category slots plus string codes; none of the slots is nullable, so an unused slot
    /// still holds an int value.
    /// </summary>
    public interface IProductCatCombination
    {
        long Id { set; get; }
        int Cat1 { set; get; }
        int Cat2 { set; get; }
        int Cat3 { set; get; }
        int Cat4 { set; get; }
        int Cat5 { set; get; }
        int Cat6 { set; get; }
        int Cat7 { set; get; }
        int Cat8 { set; get; }
        int Cat9 { set; get; }
        int Cat10 { set; get; }
        string OptCategory { set; get; }
        /// <summary>
        /// Eancode differs only in casing from IPrintProduct.EanCode; C# treats the two as distinct
        /// names.
        /// </summary>
        string Eancode { set; get; }
        string CombId { set; get; }
    }

    /// <summary>
    /// Element contract for IProductInformation&lt;T&gt;.ProductInformationFields.
    /// </summary>
    public interface IProductInformationField
    {
        int Id { set; get; }
        string Name { set; get; }
        string Field { set; get; }
        string FieldType { set; get; }
        string SourceObject { set; get; }
        int Position { set; get; }
        string Status { set; get; }
        /// <summary>
        /// An int, the same type as IProductInformation.Id, so the two compare without conversion.
        /// </summary>
        int ProductInfoId { set; get; }
        int AutoId { set; get; }
    }

    /// <summary>
    /// Container whose constraint gives typed access to the field members of each list item;
    /// Position and Status appear both here and on each field.
    /// </summary>
    public interface IProductInformation<T> where T : IProductInformationField
    {
        int Id { set; get; }
        string Name { set; get; }
        int Position { set; get; }
        string Status { set; get; }
        /// <summary>
        /// Same rule as PrintPageTitle: no default, so the list may be null or empty.
        /// </summary>
        List<T> ProductInformationFields { set; get; }
    }

    /// <summary>
    /// T and U are constrained to IDemoUrl and IStoreUrl. StoreUrl holds many U while DemoUrl holds
    /// a single T.
    /// </summary>
    public interface IProductList<T, U> where T:IDemoUrl where U:IStoreUrl
    {
        string Name { set; get; }
        string BaseProductCode { set; get; }
        bool IsSignupAvailable { set; get; }
        List<U> StoreUrl { set; get; }
        T DemoUrl { set; get; }
        string UrlExtension { set; get; }
    }

    /// <summary>
    /// Mostly bool switches plus helper methods, so code that takes this contract reads flags and
    /// calls helpers through one reference.
    /// </summary>
    public interface IProductSpecifications
    {
        bool IsRegisterCreationRequired { set; get; }
        bool IsChildItem { set; get; }
        bool ValidateOtherChargesVisibility { set; get; }
        bool IsAuthTokenGenerateForDONumber { set; get; }
        bool ShowSalesMan { set; get; }
        bool ShowTargetPrinting { set; get; }
        bool IsAutoSessionCreation { set; get; }
        bool IsCompanyDataContextRequired { set; get; }
        bool ShowDeliveryBill { set; get; }
        bool ShowSessionDenomination { set; get; }
        bool ShowEnableLANOption { set; get; }
        string HeaderComapanyLogoName { set; get; }
        string OutletLocationName { set; get; }
        bool IsApplicableSpecialRateOffer { set; get; }
        bool ShowLoyaltyProgramWiseLoyaltyPointInTender { set; get; }
        string SamBaseProductName { set; get; }
        bool ConsiderGrossAmountAsPriceForInclusiveItems { set; get; }
        bool CreditLimitValidationWhileCustomerAddition { set; get; }
        bool RestrictDiscountIfPriceLevelApplied { set; get; }
        bool RestrictOffersIfPriceLevelApplied { set; get; }
        bool RestrictBillCancel { set; get; }
        bool IsBillEditOption { set; get; }
        bool IsShowLoyaltyTenderBasedOnLoyaltyPoints { set; get; }
        bool IsFlatOfferApplicable { set; get; }
        bool ShouldPostMenuAudit { set; get; }
        /// <summary>
        /// The same int type as the places parameter of MultiCurrencyRound; the interface does not
        /// connect them, so a caller that wants this value must pass it in.
        /// </summary>
        int MultiCurrecyRoundOffValue { set; get; }
        bool CalculatePreviousLevelLoyaltyPoint { set; get; }
        bool ConsiderDynamicExchangeRate { set; get; }
        bool RestrictMultiCurrencyInSplit { set; get; }
        bool IsSkuGroupingSyncValidations { set; get; }
        bool RestrictPostSkuNoWithSale { set; get; }
        bool RestrictPriceLevelInSO { set; get; }
        bool DontShowReportMenu { set; get; }
        bool SkipRegisterCreationScreenIfOneRegisterIsAvailable { set; get; }
        bool RestrictPersonalization { set; get; }
        bool IsCustomerLiveFetch { set; get; }
        bool DefaultCustomerCategoryCodeValidationForOffer { set; get; }
        bool ShowStockInQuantityPopup { set; get; }
        bool InlineFreeQuantity { set; get; }
        string BillDiscountContent { set; get; }
        bool IsDefaultDeliveryBill { set; get; }
        bool IsExtraCustomerDetailsVisible { set; get; }
        /// <summary>
        /// A bool despite its name; it holds only two states.
        /// </summary>
        bool CustomerInvoiceType { set; get; }
        /// <summary>
        /// An int, so the threshold is whole units only.
        /// </summary>
        int ExpressPaymentThreshold { set; get; }
        string UserMenuHelp { set; get; }
        bool IsReceiptsApplicable { set; get; }
        bool IsItemConfigPriorityForRateEdit { set; get; }
        bool IsItemWisePropertyConsideredForFree { set; get; }
        bool AllowToCreateDeliveryAddress { set; get; }
        bool RestrictAutoBillDiscountForSalesOrder { set; get; }
        bool RestrictQuickAddCustomerAndEdit { set; get; }
        bool SetPriceLevelNull { set; get; }
        bool ValidateSaleReturnFromServerMenuRights { set; get; }
        bool ExpiryValidation { set; get; }
        bool IsConsideredRegisterKeyForSessionCreation { set; get; }
        bool IsConsideredPaymentSummaryForSessionClose { set; get; }
        bool HasSalesOrderOption { set; get; }
        bool HasSalesReturn { set; get; }
        bool HasReceiptOption { set; get; }
        bool ShowOutofStockVisibilityForItem { set; get; }
        bool ShowPaymentTerminal { set; get; }
        bool ConsiderItemUrlDirectly { set; get; }
        bool ShowFavorites { set; get; }
        bool IsClientAuditNeeded { set; get; }
        bool IsRestaurantVerticalAvailable { set; get; }
        bool ConsiderDiscountConfigForOffers { set; get; }
        bool ConsiderStockWithoutMRPForSalesorder { set; get; }
        bool LubricantVertical { set; get; }
        bool FreightChargesVisibility { set; get; }
        bool DeliveryChargesVisibility { set; get; }
        bool SchemeDiscountValidation { set; get; }
        bool IsSettlementRequired { set; get; }
        bool CalculateProfitMargin { set; get; }
        bool ShowRateHistoryInLineItemEdit { set; get; }
        bool ConsiderSalesOrderPkForPosting { set; get; }
        /// <summary>
        /// Both flags default to false. C# takes default argument values from the type the call is
        /// made through, so calls through this interface use these false defaults even if an
        /// implementation declares others.
        /// </summary>
        string SetCompanyDataContextIfRequired(string endPoint, bool isCompanyDataContextRequiredForApi= false, bool isAccountsContext = false);
        bool VerifyMinimumVersion(string productVersion);
        string GetDisplayVersion();
        List<PaymentCatagory> GetBillCancelPaymentCatagoryTypes();
        /// <summary>
        /// Takes and returns Object, so callers must cast the result and the compiler cannot check
        /// either type.
        /// </summary>
        Object FilterSyncMeta(Object syncMeta);
        Dictionary<string, string> GetMenuAuditDataMap();
        /// <summary>
        /// Both values are passed in explicitly, so the result depends only on its arguments as far
        /// as this signature shows.
        /// </summary>
        double MultiCurrencyRound(double input,int places);
        /// <summary>
        /// Theme is a parameter, so one implementation can return a different path for each theme
        /// value.
        /// </summary>
        string GetAboutLogoPath(Theme theme);
        bool ShowDeliveryOption();
        /// <summary>
        /// DateTime is a value type, so an implementation cannot return null and must always supply
        /// a date.
        /// </summary>
        DateTime GetDefaultExpiryDate();
        /// <summary>
        /// Like FilterSyncMeta, this returns Object, so the caller must cast it to the type it
        /// expects.
        /// </summary>
        Object SetSaleHistoryColumnsVisibility(bool customerVisibility);
    }

}
