/*
 * Holds everything a bill printout needs as plain settable properties. PrintModel carries the
 * bill-level header, customer, shop, location, totals, tax, payment, loyalty, offer and
 * multi-currency values. Products holds one PrintProduct per line item, SaleTaxSummary holds tax
 * rows, and PrintPrescription holds optional left/right prescription data. No member computes
 * anything, so a total matches its parts only if the code filling the model sets it that way.
 * Nothing carries JSON attributes, and every list and nested object starts as null and every
 * number as zero until assigned.
 */
using System;
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    /// <summary>
    /// Amounts are mostly doubles, but several payment totals and quantities are strings, so their
    /// printed text is whatever the filling code formats.
    /// </summary>
    public class PrintModel : IPrintModel
    {
        /// <summary>
        /// Plain doubles that default to 0, so an unset advance, delivery amount or balance reads
        /// the same as a real zero.
        /// </summary>
        public double AdvanceAmount { get; set; }
        public double DeliveryAmount { get; set; }
        public double Balance { get; set; }
        /// <summary>
        /// Dates and times are pre-formatted strings; no parsing or culture handling happens here,
        /// so the value stays exactly as assigned.
        /// </summary>
        public string BillDate { get; set; }
        public string BillDateTime { get; set; }
        /// <summary>
        /// Both a code and a display name are kept; nothing here ties one to the other.
        /// </summary>
        public string BillType { get; set; }
        public string BillTypeName { get; set; }
        public string DeliveryBill { get; set; }
        /// <summary>
        /// Customer identity and tax numbers are strings, so identifiers with leading zeros or
        /// letters pass through unchanged.
        /// </summary>
        public string CustomerAddress1 { get; set; }
        public string CustomerAddress2 { get; set; }
        public string CustomerStateName { get; set; }
        public string CustomerStateCode { get; set; }
        public string CustomerMobile { get; set; }
        public string CustomerName { get; set; }
        public string CustomerId { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerGstNumber { get; set; }
        public string CustomerPanNumber { get; set; }
        public string CustomerAadharNumber { get; set; }
        public string CustomerVatTin { get; set; }
        public string CustomerPinCode { get; set; }
        /// <summary>
        /// The shipping block is separate from the billing address and is not copied from it, so it
        /// stays null unless filled on its own.
        /// </summary>
        public string CustomerShippingName { get; set; }
        public string CustomerShippingDoorNo { get; set; }
        public string CustomerShippingStreet { get; set; }
        public string CustomerShippingLandmark { get; set; }
        public string CustomerShippingPlace { get; set; }
        public string CustomerShippingPincode { get; set; }
        public string CustomerShippingMobile { get; set; }
        public double Outstanding { get; set; }
        public string InvoiceNo { get; set; }
        public string SalesActAsOrderNo { get; set; }
        public string AdjustedBillNo { get; set; }
        public string JobOrderNumber { get; set; }
        public string SalesOrderNumber { get; set; }
        /// <summary>
        /// Integer key of the sales order, 0 when none is set, unlike SalesOrderNumber, which is
        /// free text.
        /// </summary>
        public int SalesOrderPk { get; set; }
        /// <summary>
        /// Prefixes are held apart from the numbers; the combined InvoiceNoWithPrefixAndSeqDigit
        /// and OrderNoWithPrefixAndSeqDigit further down are separate properties, not built from
        /// these.
        /// </summary>
        public string InvoicePrefix { get; set; }
        public string TransactionPrefix { get; set; }
        public string SalesActAsOrderPrefix { get; set; }
        public string RegisterName { get; set; }
        public string SalesManName { get; set; }
        public string ShopAddress { get; set; }
        public string ShopAddress2 { get; set; }
        public string ShopCity { get; set; }
        public string ShopGstNo { get; set; }
        public string ShopMobile { get; set; }
        public string ShopName { get; set; }
        public string OrgName { get; set; }
        public string BranchName { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// Tendered amount in the base currency and in the alternate currency; no conversion
        /// between the two happens here.
        /// </summary>
        public double TenderedAmount { get; set; }
        public double MultiCurrencyTenderedAmount { get; set; }
        public string Time { get; set; }
        public double TotalAmount { get; set; }
        /// <summary>
        /// Each discount appears both as a number and as a ready-to-print string with its sign or
        /// label, and the string is not rebuilt when the number changes.
        /// </summary>
        public double TotalBillDiscountAmount { get; set; }
        public string TotalBillDiscountAmountWithSign { get; set; }
        public double TotalBillDiscountPercentage { get; set; }
        public string TotalBillDiscountPercentageWithLabel { get; set; }
        public string TotalBillDiscountPercentageAboveTaxWithLabel { get; set; }
        public double BillOfferTotalAmount { get; set; }
        public double TotalItemDiscountAmount { get; set; }
        public string TotalItemDiscountAmountWithLabel { get; set; }
        public double TotalPriceWithoutTax { get; set; }
        /// <summary>
        /// Bill-level product and quantity counts are strings, while PrintProduct.TotalQuantity is
        /// a long, so moving a value between them needs a conversion.
        /// </summary>
        public string TotalProducts { get; set; }
        public string TotalQuantity { get; set; }
        public string TotalFreeQuantity { get; set; }
        public string TotalQuantityandProductsWithLabel { get; set; }
        /// <summary>
        /// TotalTaxAmount is stored on its own and is not computed from the CGST, SGST, IGST, UTGST
        /// and cess fields that follow.
        /// </summary>
        public double TotalTaxAmount { get; set; }
        public double TotalCGSTAmount { get; set; }
        public double TotalSGSTAmount { get; set; }
        public double TotalIGSTAmount { get; set; }
        public double TotalCalamityCessAmount { get; set; }
        public double TotalCessAmount { get; set; }
        public double TotalUTGSTAmount { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Short lens and frame text, kept apart from the detailed PrintPrescription object.
        /// </summary>
        public string LeftLens { get; set; }
        public string RightLens { get; set; }
        public string Frame { get; set; }
        public string SalesMan { get; set; }
        public string DeliveryDate { get; set; }
        public string DeliveryTime { get; set; }
        public string DeliveryMode { get; set; }
        public string EmrNumber { get; set; }


        /// <summary>
        /// Line items in the order they were added; null until assigned, so code looping over it
        /// needs a null check, and an empty list yields no rows.
        /// </summary>
        public List<PrintProduct> Products { get; set; }

        /// <summary>
        /// Tax summary rows, also null until assigned.
        /// </summary>
        public List<SaleTaxSummary> SaleTaxSummary { get; set; }

        /// <summary>
        /// Per-tender totals are strings that are already formatted, unlike the double totals
        /// above.
        /// </summary>
        public string TotalCashAmount { get; set; }
        public string TotalCreditCardAmount { get; set; }
        public string TotalWalletAmount { get; set; }
        public string TotalCreditSaleAmount { get; set; }
        public string TotalChequeAmount { get; set; }
        public string TotalCouponAmount { get; set; }
        public string TotalRRNAmount { get; set; }
        /// <summary>
        /// Bill-level saving, held apart from each PrintProduct.ItemWiseSavedAmount; nothing here
        /// sums those into it.
        /// </summary>
        public double YouHaveSavedAmount { get; set; }
        /// <summary>
        /// Unicode counterparts of the customer name and address, each set independently of the
        /// plain fields.
        /// </summary>
        public string CustomerUnicodeName { get; set; }
        public string CustomerUnicodeDoor { get; set; }
        public string CustomerUnicodeStreet { get; set; }
        public string CustomerUnicodeArea { get; set; }
        public string CustomerArea { get; set; }
        public string ShopState { get; set; }
        public string ShopCstNo { get; set; }
        public string ShopLicenseNo1 { get; set; }
        public string ShopBillPrintMsg1 { get; set; }
        public string ShopBillPrintMsg2 { get; set; }
        /// <summary>
        /// Financial year bounds are strings, not dates.
        /// </summary>
        public string ShopFinancialYearStart { get; set; }
        public string ShopFinancialYearEnd { get; set; }
        /// <summary>
        /// ShopStateCode is an int, while CustomerStateCode and LocationStateCode are strings, so
        /// comparing them needs a conversion.
        /// </summary>
        public int ShopStateCode { get; set; }


        public string ShopNarration1 { get; set; }
        public string ShopNarration2 { get; set; }
        /// <summary>
        /// Supplied text; it is not generated from any total here.
        /// </summary>
        public string AmountInWords { get; set; }
        public double GrossAmount { get; set; }
        public double TotalDiscountAmount { get; set; }

        public double BillAmountWithoutDiscount { get; set; }
        /// <summary>
        /// Round-off is stored as a number and, separately, as a string with the currency symbol;
        /// changing one leaves the other as it was.
        /// </summary>
        public double RoundOffAmount { get; set; }
        public string RoundOffAmountWithCurrencySymbol { get; set; }

        public string ChequeBankName { get; set; }
        public string ChequeNumber { get; set; }
        public string ChequeDate { get; set; }


        public string CardName { get; set; }
        public string CardNumber { get; set; }
        /// <summary>
        /// Nested prescription block, null unless one is assigned.
        /// </summary>
        public PrintPrescription PrintPrescription { get; set; }
        public double TotalAmountWithoutTax { get; set; }
        public double TenderedCashAmount { get; set; }

        public double GrossTotalAmount { get; set; }
        /// <summary>
        /// Loyalty values for earned, current and redeemed, each in points and as an amount; no
        /// points-to-amount rate is applied here.
        /// </summary>
        public double LoyaltyPoints { get; set; }
        public double LoyaltyAmount { get; set; }
        public double CurrentLoyaltyPoints { get; set; }
        public double CurrentLoyaltyAmount { get; set; }
        public double RedeemedLoyaltyPoints { get; set; }
        public double RedeemedLoyaltyAmount { get; set; }

        /// <summary>
        /// Bill offer as amount, name and percentage; BillOfferPrecentage is not derived from
        /// BillOfferAmount.
        /// </summary>
        public double BillOfferAmount { get; set; }
        public double ItemOfferTotalAmount { get; set; }
        public string BillOfferName { get; set; }
        public double BillOfferPrecentage { get; set; }
        public string CurrencySymbol { get; set; }

        public string LocationBillPrefix { get; set; }

        public string InvoiceNoWithoutPrefix { get; set; }
        /// <summary>
        /// Full invoice number text, stored independently of InvoiceNo, InvoicePrefix and
        /// InvoiceNoWithoutPrefix.
        /// </summary>
        public string InvoiceNoWithPrefixAndSeqDigit { get; set; }

        public string OrderNoWithPrefixAndSeqDigit { get; set; }

        /// <summary>
        /// Location details run parallel to the Shop fields, and the two blocks are filled
        /// independently.
        /// </summary>
        public string LocationName { get; set; }

        public string LocationMobile { get; set; }

        public string LocationAddress { get; set; }

        public string LocationCountryName { get; set; }

        public string LocationStateName { get; set; }

        public string LocationStateCode { get; set; }

        public string LocationCity { get; set; }

        public string LocationPinCode { get; set; }

        public string LocationCstNo { get; set; }

        public string LocationGstNo { get; set; }
        public string SalesActAsOrderNoWithoutPrefix { get; set; }
        public string ShopEmail { get; set; }
        public string SalesManMobile { get; set; }

        /// <summary>
        /// Scheme offer values for the bill; ItemSchemeOfferTotalAmount is not summed here from
        /// each PrintProduct.ItemSchemeOfferAmount.
        /// </summary>
        public double BillSchemeOfferAmount { get; set; }
        public double BillSchemeOfferPercentage { get; set; }
        public double TotalItemVolume { get; set; }
        public double ItemSchemeOfferTotalAmount { get; set; }

        public double TotalFlatOfferDiscountAmount { get; set; }

        /// <summary>
        /// Item totals with and without item discount, and the bill and item discount totals below,
        /// are all stored values; no member here enforces any relation between them.
        /// </summary>
        public double TotalItemAmountWithoutItemDiscount { get; set; }
        public double TotalItemAmount { get; set; }

        public double TotalItemPrice { get; set; }

        public double BillDiscountTotalAmount { get; set; }

        public double ItemDiscountTotalAmount { get; set; }
        /// <summary>
        /// Optional nested DirectPrintString object, null unless set.
        /// </summary>
        public DirectPrintString DirectPrintString { get; set; }

        public string CustomerNifNumber { get; set; }
        /// <summary>
        /// Credit limit as a double and credit days as an int, both 0 when unset.
        /// </summary>
        public double CreditLimit { get; set; }
        public int CreditDays { get; set; }
        public string SaleBillInfo { get; set; }
        public string BillRemarks { get; set; }
        public string UniqueReferenceNo { get; set; }
        public string CustomerAddress3 { get; set; }
        public string CustomerCity { get; set; }
        public string CustomerDistrict { get; set; }
        public string CustomerStreet { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerContactPerson { get; set; }

        public string CustomerCID { get; set; }
        /// <summary>
        /// E-invoice status, Irn and QrCode are strings carried through as given; no QR content is
        /// generated here.
        /// </summary>
        public string EInvoiceStatus { get; set; }
        public string Irn { get; set; }
        public string QrCode { get; set; }
        public string Narration { get; set; }
        public string TenderType { get; set; }
        public string ReceiptVoucherNumber { get; set; }


        public string ShopPanNumber { get; set; }
        /// <summary>
        /// Receipt balances and the receipt total are strings, unlike the double Balance and
        /// Outstanding above.
        /// </summary>
        public string ReceiptAfterBalance { get; set; }
        public string ReceiptBeforeBalance { get; set; }
        public string TotalReceipts { get; set; }

        public string EwayNumber { get; set; }  
        public string EwayStatus { get; set; }

        public string CustomerCategoryName { get; set; }

        /// <summary>
        /// Stored figure, not summed here from the products with zero tax.
        /// </summary>
        public double SumOfZeroTaxItemAmountWithoutItemDiscount { get; set; }

        public string Billnos { get; set; }

        /// <summary>
        /// Multi-currency totals sit beside their base-currency counterparts, together with
        /// MultiCurrencyRate and MultiCurrencySymbol. No field is converted from another here, so
        /// changing the rate updates no amount.
        /// </summary>
        public double MultiCurrencyTotTaxAmount { get; set; }
        public double MultiCurrencyBillDiscAmount { get; set; }
        public double MultiCurrencyNetAmount { get; set; }
        public double MultiCurrencySubTotal { get; set; }
        public double MultiCurrencySubTotalWithoutItemDiscount { get; set; }
        public double MultiCurrencySubTotalWithoutTotalDiscount { get; set; }
        public double SubTotalWithoutItemDiscount { get; set; }
        public double SubTotalWithoutTotalDiscount { get; set; }
        public double MultiCurrencyRate { get; set; }
        public string MultiCurrencySymbol { get; set; }
        /// <summary>
        /// Customer dates are strings like the other dates in this model.
        /// </summary>
        public string CustomerBirthDate { get; set; } 
        public string CustomerAnniversityDate { get; set; }
        public string CustomerPhone1 { get; set; }
        public string CustomerPhone2 { get; set; }
        public string CustomerPhone3 { get; set; }
        /// <summary>
        /// DeliveryChargeAmount is an int and so holds only whole values; DeliveryCharges below is
        /// a double and is set separately.
        /// </summary>
        public int DeliveryChargeAmount { get; set; }

        public double ServiceChargeAmount { get; set; }

        public double TotalPackingAmount { get; set; }
        /// <summary>
        /// Order type, delivery, table, waiter and steward details; TotalGuest is 0 when unset.
        /// </summary>
        public string OrderType { get; set; }
        public string DeliveryAddress { get; set; }
        public string DeliveryTypeName { get; set; }
        public string TableName { get; set; }
        public string WaiterName { get; set; }
        public int TotalGuest { get; set; }
        public string StewardName { get; set; }
        public double TenderTaxAmount { get; set; }
        public string PaymentType { get; set; }

        public string UnicodePaymentName { get; set; }
        /// <summary>
        /// Bill-level combo item values, set independently of the combo fields on each
        /// PrintProduct.
        /// </summary>
        public string ComboItemName { get; set; }
        public string ComboItemVariantName { get; set; }
        public double ComboItemQuantity { get; set; }
        public string UnicodeTableName { get; set; }
        public string UnicodeOrderTypeName { get; set; }
        public string DoNumber { get; set; }
        /// <summary>
        /// Held as a double, not as text.
        /// </summary>
        public double OnlineRefNo { get; set; }
        public string ChannelName { get; set; }
        public string TransactionCancelRemarks { get; set; }
        public double SumOfMrpMultipliedWithQuantity { get; set; }
        public double SumOfMrp { get; set; }
        /// <summary>
        /// PackingCharges is a separate property from TotalPackingAmount above, and neither is
        /// derived from the other.
        /// </summary>
        public double DeliveryCharges { get; set; }
        public double MiscellaneousCharges { get; set; }
        public double PackingCharges { get; set; }
        public double FreightCharges { get; set; }
        /// <summary>
        /// Profit amount and percentage are stored; no calculation from margins or prices happens
        /// here.
        /// </summary>
        public double TotalProfitAmount { get; set; }
        public double TotalProfitPerc { get; set; }
        public double CreditCardServiceChargeAmount { get; set; }
        /// <summary>
        /// Stored apart from TotalAmount and the service charge fields; nothing here subtracts one
        /// from another.
        /// </summary>
        public double TotalAmountWithoutServiceCharge { get; set; }
        public double PendingAmount { get; set; }
    }

    /// <summary>
    /// Left and right values come in matching pairs: each L-prefixed property has an R-prefixed
    /// twin of the same type, so a change to one side needs the same change to the other. Reference
    /// numbers are ints, and every other value is a string kept as supplied, with no numeric
    /// parsing.
    /// </summary>
    public class PrintPrescription : IPrintPrescription
    {
        /// <summary>
        /// Integer customer code, 0 when unset; nothing links it to PrintModel.CustomerCode, which
        /// is a string.
        /// </summary>
        public int CustCode { get; set; }

        public string LReferenceName { get; set; }

        public int LReferenceNo { get; set; }

        public string LLenses { get; set; }

        public string LSvkry { get; set; }

        public string LSph { get; set; }

        public string LCyl { get; set; }

        public string LAxis { get; set; }

        public string LAddi { get; set; }

        public string LPd { get; set; }

        public string LVa { get; set; }

        public string LPrism { get; set; }

        public string LFh { get; set; }

        public string LUs { get; set; }

        public string LLensdia { get; set; }

        public string LBc { get; set; }

        public string RReferenceName { get; set; }

        public int RReferenceNo { get; set; }

        public string RLenses { get; set; }

        public string RSvkry { get; set; }

        public string RSph { get; set; }

        public string RCyl { get; set; }

        public string RAxis { get; set; }

        public string RAddi { get; set; }

        public string RPd { get; set; }

        public string RVa { get; set; }

        public string RPrism { get; set; }

        public string RFh { get; set; }

        public string RUs { get; set; }

        public string RLensdia { get; set; }

        public string RBc { get; set; }
    }

    /// <summary>
    /// One printed line item. Like the bill model, every amount is stored as given, and none is
    /// computed here from price, quantity or tax.
    /// </summary>
    public class PrintProduct : IPrintProduct
    {
        public string Name { get; set; }
        public string BarcodeValue { get; set; }
        public double Mrp { get; set; }
        public double Price { get; set; }
        public double RateWithoutTax { get; set; }
        /// <summary>
        /// Quantity and FreeQuantity are strings, while TotalQuantity further down is a long.
        /// </summary>
        public string Quantity { get; set; }
        public string FreeQuantity { get; set; }
        public double Amount { get; set; }
        /// <summary>
        /// Amounts with and without discounts are separate stored values; none is derived from
        /// Price, Quantity or ItemDiscountAmount here.
        /// </summary>
        public double ItemAmountWithoutItemDiscount { get; set; }
        public double ItemAmount { get; set; }
        public double ItemAmountWithoutDiscount { get; set; }
        public double ItemPriceWithoutDiscount { get; set; }

        public double ItemDiscountAmount { get; set; }
        public double ItemDiscountPercentage { get; set; }
        /// <summary>
        /// Weighing and unit details: Meters is a double, and SellBy and AllowUnit are free text.
        /// </summary>
        public bool IsWeighable { get; set; }
        public string SellBy { get; set; }
        /// <summary>
        /// Row number, 0 when unset; nothing here sorts Products by it, so list order is what any
        /// loop sees.
        /// </summary>
        public int RowNo { get; set; }
        public double Meters { get; set; }
        public string AllowUnit { get; set; }
        public string OpenItemRemarks { get; set; }
        public string UnicodeName { get; set; }
        public string AliasName { get; set; }
        public string ItemType { get; set; }
        /// <summary>
        /// 64-bit item identifier, separate from the string barcode and EAN fields.
        /// </summary>
        public Int64 Id { get; set; }
        public string ProductType { get; set; }
        public string TaxType { get; set; }
        public string EanCode { get; set; }
        public string Rack { get; set; }
        public string Shelf { get; set; }
        public string Box { get; set; }
        public double Tax { get; set; }
        public double ItemBillDiscountAmount { get; set; }
        public string BillNo { get; set; }
        public string BatchNo { get; set; }
        /// <summary>
        /// Expiry date with and without time are two separate strings; neither is cut from the
        /// other here.
        /// </summary>
        public string ExpiryDate { get; set; }
        public string ExpiryDateWithoutTime { get; set; }
        /// <summary>
        /// GstSumPercentage and ItemTaxPercentage are stored independently.
        /// </summary>
        public double GstSumPercentage { get; set; }
        public double ItemTaxPercentage { get; set; }
        public string CategoryName { get; set; }
        public long CategoryId { get; set; }
        public string HsnCode { get; set; }
        /// <summary>
        /// Per-item CGST and SGST amounts and percentages are stored values, not computed from
        /// ItemAmountWithoutTax.
        /// </summary>
        public double ItemCgstAmount { get; set; }
        public double ItemCgstPercentage { get; set; }
        public double ItemSgstAmount { get; set; }
        public double ItemSgstPercentage { get; set; }
        public double ItemAmountWithoutTax { get; set; }
        /// <summary>
        /// Ten numbered category slots beside CategoryName; any slot left unfilled stays null.
        /// </summary>
        public string CategoryName1 { get; set; }
        public string CategoryName2 { get; set; }
        public string CategoryName3 { get; set; }
        public string CategoryName4 { get; set; }
        public string CategoryName5 { get; set; }
        public string CategoryName6 { get; set; }
        public string CategoryName7 { get; set; }
        public string CategoryName8 { get; set; }
        public string CategoryName9 { get; set; }
        public string CategoryName10 { get; set; }
        /// <summary>
        /// Five serial number slots; an item with more serial numbers has no place for the rest.
        /// </summary>
        public string SerialNumber1 { get; set; }
        public string SerialNumber2 { get; set; }
        public string SerialNumber3 { get; set; }
        public string SerialNumber4 { get; set; }
        public string SerialNumber5 { get; set; }
        public double PriceWithoutItemDiscount { get; set; }
        public double ItemWiseSavedAmount { get; set; }
        public string ItemOfferName { get; set; }
        public double ItemOfferAmount { get; set; }
        public double ItemOfferPercentage { get; set; }
        public string ItemRemarks { get; set; }
        /// <summary>
        /// Unit conversion values are strings, except ConversionItemRate further down, which is a
        /// double.
        /// </summary>
        public string ConversionName { get; set; }
        public string ConversionQuantity { get; set; }
        public string ConversionFreeQuantity { get; set; }
        public string ConversionRate { get; set; }
        public string ConversionFactor { get; set; }
        /// <summary>
        /// Warranty length as a long, 0 when unset.
        /// </summary>
        public long WarrantyMonth { get; set; }
        public double VolumePerUnit { get; set; }
        /// <summary>
        /// Stored value, not computed here as VolumePerUnit times quantity.
        /// </summary>
        public double TotalVolume { get; set; }
        public double ItemSchemeOfferAmount { get; set; }
        public double ItemSchemeOfferPercentage { get; set; }
        public string ManufactureName { get; set; }
        public string Pack { get; set; }
        public string Description { get; set; }

        public double FlatOfferDiscountAmount { get; set; }
        public double FlatOfferDiscountPercent { get; set; }

        public double ConversionItemRate { get; set; }
        public string NoOfCartons { get; set; }
        /// <summary>
        /// Receipt values; ReceiptBillNo is a long, while BillNo above is a string.
        /// </summary>
        public double ReceiptAmount { get; set; }
        public double ReceiptItemDiscountAmount { get; set; }
        public double ReceiptItemDiscountPercentage { get; set; }
        public long ReceiptBillNo { get; set; }
        public string BillReference {get; set;}
        public string BillDate { get; set; }
        /// <summary>
        /// Balance is a string at item level but a double on PrintModel.
        /// </summary>
        public string Balance { get; set; }
        /// <summary>
        /// Exchange rate and multi-currency item values are set together by the caller; no
        /// conversion with the base amounts happens here.
        /// </summary>
        public double ExchangeRate { get; set; }
        public double MultiCurrencyItemRate { get; set; }
        public double MultiCurrencyItemAmt { get; set; }
        public double MultiCurrencyItemTotTaxAmount { get; set; }
        public double MultiCurrencyItemDiscountAmount { get; set; }
        public string MultiCurrencySymbol { get; set; }
        public string BillType { get; set; } 
        public long TotalQuantity { get; set; }
        /// <summary>
        /// Stored separately from HsnCode and not cut from it here.
        /// </summary>
        public string HsnCode4Char { get; set; }
        public string VariantName { get; set; }
        public string UnicodeVariantName { get; set; }
        public string UnicodeItemName { get; set; }
        public string BrandingName { get; set; }
        public string UnicodeOrderTypeName { get; set; }
        /// <summary>
        /// Modifier price, amount and amount with tax are strings, while ModifierQuantity is a
        /// double.
        /// </summary>
        public string ModifierName { get; set; }
        public string ModifierSellingPrice { get; set; }
        public string ModifierAmount { get; set; }
        public double ModifierQuantity { get; set; }
        public string ModifierAmountWithTax { get; set; }
        public string UnicodeModifierName { get; set; }
        public string ComboItemName { get; set; }
        public string ComboItemVariantName { get; set; }
        public double ComboItemQuantity { get; set; }
        public string PreparationStatus { get; set; }
        /// <summary>
        /// Margin amount and percentage are stored values, not computed here from price or Mrp.
        /// </summary>
        public double ItemMarginAmount { get; set; }
        public double ItemMarginPercentage { get; set; }
    }
}
