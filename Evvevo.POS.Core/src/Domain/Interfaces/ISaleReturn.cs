/*
 * Declares the settable header of a sale return: session and register, company scope, customer,
 * totals and tax, discounts, payment and tender figures, and links back to the original bill and
 * any manual bill. ReturnDate, SaleDate, BillDate and ManualBillDate are strings while
 * ReturnDateTime is a DateTime, so one moment may be held twice in different forms. Organization
 * is typed as object, so readers must cast it to the type the implementer stores.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISaleReturn
    {
        /// <summary>
        /// Id is int here, while SessionId, CustomerId and LocationId are long.
        /// </summary>
        int Id { get; set; }
        string ClientUID { get; set; }
        long SessionId { get; set; }
        string RegisterName { get; set; }
        string BillRegisterName { get; set; }
        string ReturnDate { get; set; }
        long CompanyId { get; set; }
        int DivisionId { get; set; }
        long LocationId { get; set; }
        long CustomerId { get; set; }
        double TotalAmount { get; set; }
        bool IsGstExempted { get; set; }
        string TaxType { get; set; }
        double TotalTaxAmount { get; set; }
        double TotalInclusiveTaxAmount { get; set; }
        double RoundOffAmount { get; set; }
        string Status { get; set; }
        string UserId { get; set; }
        string Remarks { get; set; }
        double PaymentAmount { get; set; }
        double TotalProducts { get; set; }
        double TotalQuantity { get; set; }
        double TotalFreeQuantity { get; set; }
        double TotalBillDiscountAmount { get; set; }
        double TotalBillDiscountPercentage { get; set; }
        double TotalItemDiscountAmount { get; set; }
        string BillType { get; set; }
        string ConfigDetails { get; set; }
        string DeviceId { get; set; }
        long PriceLevelId { get; set; }
        string SaleDate { get; set; }
        long RepCode { get; set; }
        string UserName { get; set; }
        double TenderedAmount { get; set; }
        double Balance { get; set; }
        double TotalPriceWithoutTax { get; set; }
        object Organization { get; set; }
        string BillTypeName { get; set; }
        string BillDate { get; set; }
        string SaleId { get; set; }
        /// <summary>
        /// BillNo is a string here, while ISaleLoyaltyDetail uses a long and ISaleRrnDetails an
        /// int, so matching returns to those records needs a conversion.
        /// </summary>
        string BillNo { get; set; }
        string TransactionRefNo { get; set; }
        DateTime ReturnDateTime { get; set; }
        int OfferCode { get; set; }
        string ManualBillNo { get; set; }
        double ManualBillAmount { get; set; }
        string ManualBillDate { get; set; }
    }
}
