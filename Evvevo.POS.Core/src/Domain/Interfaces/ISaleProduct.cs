/*
 * Declares the settable line-item shape of a sale: identity and row numbering, pricing,
 * quantities, discounts from several sources, the tax split, unit conversion, returns and free
 * goods, offers and service charges. Money, rates and quantities are double, except
 * ServiceChargeAmount and PackingAmount, which are int. Some yes/no values are strings
 * (IsInclusiveTax, ServiceTaxApplicable, ServiceChargeApplicable) while others are bool, so the
 * code that writes and reads them must agree on the exact text used.
 */
using Evvevo.POS.Core.Domain.Models;
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISaleProduct
    {
        string ClientUID { get; set; }
        int AutoId { get; set; }
        /// <summary>
        /// RowNo and RowId are two separate int row numbers, alongside the int AutoId and AutoIncId
        /// keys; nothing here relates them, so keep the meaning each implementer gives them.
        /// </summary>
        int RowNo { get; set; }
        int RowId { get; set; }
        long Id { get; set; }
        string Name { get; set; }
        string BarcodeValue { get; set; }
        string Type { get; set; }
        /// <summary>
        /// PriceWithoutTax, Price, OriginalPrice and Mrp are independent doubles; setting one does
        /// not change the others.
        /// </summary>
        double PriceWithoutTax { get; set; }
        string PreparationStatus { get; set; }
        double VerticalType { get; set; }
        int SupplierId { get; set; }
        long LocationId { get; set; }
        string SkuNo { get; set; }
        double Price { get; set; }
        double OriginalPrice { get; set; }
        double Mrp { get; set; }
        double Quantity { get; set; }
        int BillRefRowNo { get; set; }
        double Amount { get; set; }
        double TaxAmount { get; set; }
        bool IsGstExempted { get; set; }
        long TaxId { get; set; }
        double ItemDiscountPercentage { get; set; }
        double ItemDiscountAmount { get; set; }
        double ItemProfit { get; set; }
        double ItemProfitPer { get; set; }
        double BillDiscountPercentage { get; set; }
        double BillDiscountAmount { get; set; }
        double SaleAbatementPercentage { get; set; }
        string GstCalculationBasedOn { get; set; }
        /// <summary>
        /// IsInclusiveTax and GstCalculationBasedOn are strings, not bools or enums, so comparisons
        /// must use the same literal text as the code that fills them.
        /// </summary>
        string IsInclusiveTax { get; set; }
        string Remark { get; set; }
        long PriceLevelId { get; set; }
        int PricePickedFrom { get; set; }
        /// <summary>
        /// The conversion group (id, name, rate, dividend, divisor, factor, volume, quantity) is
        /// stored flat as independent values, so changing one does not update the rest.
        /// </summary>
        int ConversionId { get; set; }
        string ConversionName { get; set; }
        double ConversionRate { get; set; }
        double Dividend { get; set; }
        double Divisor { get; set; }
        double ConversionFactor { get; set; }
        double ConversionVolume { get; set; }
        double ConversionQuantity { get; set; }
        int IU { get; set; }
        /// <summary>
        /// ExpiryDate is a string, unlike ISkuDetail.ExpiresAt, which is a DateTimeOffset; moving a
        /// value between them needs an explicit parse or format.
        /// </summary>
        string ExpiryDate { get; set; }
        bool CheckStatus { get; set; }
        double ReturnFreeQuantity { get; set; }
        double FreeQuantity { get; set; }
        double ReturnQuantity { get; set; }
        string SaleReturnStatus { get; set; }
        double Meters { get; set; }
        long RepCode { get; set; }
        double RepCommision { get; set; }
        bool IsUnicodeMapped { get; set; }
        string UnicodeName { get; set; }
        bool IsFree { get; set; }
        int OfferCode { get; set; }
        double OfferItemDiscountAmount { get; set; }
        double OfferItemDiscountPercent { get; set; }
        /// <summary>
        /// OfferItemSlno is declared double, unlike the int OfferCode it sits beside.
        /// </summary>
        double OfferItemSlno { get; set; }
        double OfferBillDiscountAmount { get; set; }
        double OfferBillDiscountPercent { get; set; }
        int AutoIncId { get; set; }
        long SkuId { get; set; }
        long CategoryId { get; set; }
        string HsnCode { get; set; }
        double ExtraCessAmount { get; set; }
        string OpenItemRemarks { get; set; }
        string ItemDiscountMode { get; set; }
        string ExemptedItemRemark { get; set; }
        long WarrantyMonth { get; set; }
        double TotalWithDiscount { get; set; }
        double FlatOfferDiscountAmount { get; set; }
        double FlatOfferDiscountAmountPerVolume { get; set; }
        double FlatOfferDiscountPercent { get; set; }
        double SchemeOfferItemDiscountAmount { get; set; }
        string Box { get; set; }
        string ServiceTaxApplicable { get; set; }
        string ServiceChargeApplicable { get; set; }
        /// <summary>
        /// ServiceChargeAmount and PackingAmount are int, so a double amount assigned to them needs
        /// an explicit cast, which drops any fraction (for example 12.75 becomes 12).
        /// </summary>
        int ServiceChargeAmount { get; set; }
        int PackingAmount { get; set; }
        /// <summary>
        /// The per-line CGST, SGST, IGST and cess amounts and percentages sit beside TaxAmount with
        /// no declared link; the code that sets them must keep them consistent.
        /// </summary>
        double CgstAmount { get; set; }
        double SgstAmount { get; set; }
        double IgstAmount { get; set; }
        double CessAmount { get; set; }
        double CgstPercentage { get; set; }
        double SgstPercentage { get; set; }
        double IgstPercentage { get; set; }
        /// <summary>
        /// DecimalPlaces is an int held on each line rather than in a shared setting.
        /// </summary>
        int DecimalPlaces { get; set; }
        double VolumePerUnit { get; set; }
        double SchemeBillDiscountAmount { get; set; }
        double SchemeBillDiscountPercentage { get; set; }
        double SchemeItemDiscountPercent { get; set; }
        long WarehouseId { get; set; }
        string DoNumber { get; set; }
    }
}
