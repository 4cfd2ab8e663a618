/*
 * Holds the working state of one sale cart: its identity, running totals and discount breakdowns,
 * tax split-ups, customer and order links, and flags for edit, reprint, sales-order loading and
 * payment screens. Apart from the constructor defaults it has no behaviour, so outside code writes
 * every total. Each numeric value and its UI string counterpart are separate properties, and
 * nothing here keeps them in step. Several links, such as Customer, SalesMan and the values in
 * VerticalObjects, are dynamic, so member access on them is bound at runtime and a misspelt member
 * fails only when that line runs.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using System;
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Models
{
    public class CartSegment
    {
        /// <summary>
        /// The Guid passed in becomes CartId. The constructor gives the two dates and several text
        /// fields non-null defaults. Dictionaries, dynamic links, UI strings and other members it
        /// does not set start as null, and numeric totals start at zero.
        /// </summary>
        public CartSegment(Guid id)
        {
            this.CartId = id;
            // DateTime.Now.Date reads the local clock and drops the time part, so a cart created
            // at 17:45 gets that day at 00:00 as its BillDate.
            this.BillDate = DateTime.Now.Date;
            // Each cart gets its own config object, so a change to one cart's CartConfigSegment
            // reaches another cart only if the same instance is assigned to both.
            this.CartConfigSegment = new CartConfigSegment();
            BillRemarks = string.Empty;
            DONumber = string.Empty;
            this.ManualBillAmount = 0;
            this.ManualBillNumber = string.Empty;
            // ManualBillDate starts at the same midnight value as BillDate, but the two are
            // independent properties afterwards.
            this.ManualBillDate = DateTime.Now.Date;
        }
        public CartConfigSegment CartConfigSegment { get; set; }
        public CartType CartType { get; set; }

        public bool IsPrintScreen { get; set; }

        public bool IsSaveSalesScreen { get; set; }


        public Guid CartId { get; set; }

        public double TotalAmount { get; set; }

        public double AdvanceAmount { get; set; }

        /// <summary>
        /// UI-prefixed strings such as UITotalAmount are set separately from their double
        /// counterparts and stay null until assigned.
        /// </summary>
        public string UITotalAmount { get; set; }

        public double TotalItemDiscountAmount { get; set; }

        public double TotalSchemeItemDiscountAmount { get; set; }

        public double TotalSpecialItemDiscountAmount { get; set; }

        public double TotalFlatItemDiscountAmount { get; set; }

        public double TotalSchemeBillDiscountAmount { get; set; }

        public double TotalSpecialBillDiscountAmount { get; set; }

        public double SchemeBillDiscountPercent { get; set; }

        public double SpecialBillDiscountPercent { get; set; }

        public double TotalInclusiveTaxAmount { get; set; }

        public double TotalBillDiscountAmount { get; set; }

        public double TotalBillDiscountPercentage { get; set; }

        public double TotalDiscountAmount { get; set; }

        public string UITotalDiscountAmount { get; set; }

        public double BillDiscountPercentage { get; set; }

        public double BillDiscountAmount { get; set; }

        public DiscountMode BillDiscountMode { get; set; }

        public double TotalPriceWithoutTax { get; set; }

        public double SubTotal { get; set; }

        public double TotalTaxAmount { get; set; }

        public string UITotalTaxAmount { get; set; }

        public string UITotalPriceWithoutTax { get; set; }

        public string UISubTotal { get; set; }

        public double RoundOffAmount { get; set; }

        public string RoundOffType { get; set; }

        public string UIRoundOffAmount { get; set; }


        public int TotalProduct { get; set; }

        public double TotalQuantity { get; set; }

        public double TotalFreeQuantity { get; set; }

        public double TotalVolume { get; set; }

        public double DeliveryCharge { get; set; }

        public double MiscCharges { get; set; }

        /// <summary>
        /// Keys are ITaxBase instances, so lookups rely on how those objects implement equality:
        /// two tax objects that look alike but do not override Equals and GetHashCode count as
        /// different keys.
        /// </summary>
        public Dictionary<ITaxBase, double> CartTaxSplitUp { get; set; }

        public Dictionary<ITaxBase, double> CartModifierTaxSplitUp { get; set; }

        /// <summary>
        /// Typed as dynamic, so the compiler checks no members on Customer; a wrong member name
        /// shows up only as a runtime binder exception.
        /// </summary>
        public dynamic Customer { get; set; }

        public dynamic SalesMan { get; set; }

        public dynamic UnicodeCustomer { get; set; }

        public dynamic CustomerAttributes { get; set; }

        /// <summary>
        /// The string keys pick out arbitrary dynamic values; this class puts no rule on which keys
        /// are present.
        /// </summary>
        public Dictionary<string, dynamic> VerticalObjects { get; set; }

        public long PriceLevelId { get; set; }

        public string PriceLevelName { get; set; }

        public string PriceLevelType { get; set; }

        /// <summary>
        /// SaleReturn, SalesOrderDetail, DeliveryMode, EditedSale, OrderType and ShortcutsList are
        /// typed as object, so readers must cast back to whatever type was stored.
        /// </summary>
        public object SaleReturn { get; set; }
        public int OfferCode { get; set; }
        public int SchemeOfferCode { get; set; }
        public bool IsOfferApplied { get; set; }

        public dynamic HomeDeliveryAttribute { get; set; }
        public IDeliveryAddress DeliveryAddress { get; set; }
        public dynamic PrescriptionDetails { get; set; }
        public int CurrentChannel { get; set; }
        public bool IsEditMode { get; set; }
        public object SalesOrderDetail { get; set; }
        public object DeliveryMode { get; set; }
        public bool IsExternalStateCode { get; set; }
        public int ExternalStateCode { get; set; }
        public bool IsSOLoading { get; set; }
        public int SalesOrderPk { get; set; }
        public long SalesOrderNumber { get; set; }
        public bool IsBulkOrder { get; set; }
        public bool IsSynchronousMode { get; set; }
        public double TotalItemExtraCess { get; set; }

        /// <summary>
        /// The special and scheme bill discounts each keep their own DiscountMode, separate from
        /// BillDiscountMode, so setting one mode leaves the other two unchanged.
        /// </summary>
        public DiscountMode SpecialBillDiscountMode { get; set; }
        public DiscountMode SchemeBillDiscountMode { get; set; }
        public bool IsSoToSalesLoadingProcess { get; set; }
        public DateTime BillDate { get; set; }
        public bool IsBillEdit { get; set; }
        public bool IsOrderEdit { get; set; }
        public long BillEditInvoiceNo { get; set; }
        public string SaleId { get; set; }
        public object EditedSale { get; set; }
        public bool IsTaxBeforeDiscount { get; set; }
        public bool IsReprint { get; set; }
        public double TotalProfitPercentage { get; set; }
        public double TotalProfitAmount { get; set; }
        public string UITotalProfitPercentage { get; set; }
        public string UITotalProfitAmount { get; set; }
        /// <summary>
        /// Remarks for the bill generated
        /// </summary>
        public string BillRemarks { get; set; }
        public string DONumber { get; set; }
        public string ManualBillNumber { get; set; }
        public double ManualBillAmount { get; set; }
        public DateTime ManualBillDate { get; set; }
        public long SalesOrderCommonPk { get; set; }
        public bool IsDefaultBillDiscountSetFromCustomer { get; set; }
        public string PrescriptionNo { get; set; }
        public bool LoadPrescription { get; set; }
        public object OrderType { get; set; }
        public double PackingCharge { get; set; }
        public double FreightCharges { get; set; }

        public object ShortcutsList { get; set; }

        public double TotalNetLoanAmount { get; set; }
        public bool ShouldResetAdvanceAmount { get; set; }

        /// <summary>
        /// This property will have the sale order number content used to display on message popup during through SO billing
        /// </summary>
        public string SONOContent { get; set; }

        public double InvoiceRecordPaymentPending { get; set; }
        public bool IsRecordPayment { get; set; }

        public bool IsPaymentSuccessPage { get; set; }
        public double WriteOffAmount { get; set; }
        public double PendingAmount { get; set; }
        public double PaidAmount { get; set; }
        public double CreditsAppliedAmount { get; set; }

    }
}
