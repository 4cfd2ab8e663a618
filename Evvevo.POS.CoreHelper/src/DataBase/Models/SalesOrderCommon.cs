/*
 * Models a sales order as one header object with nested lists of customers, products, payments,
 * taxes, modifiers and invoices, mapped to SQLite-net columns and to Newtonsoft.Json keys by the
 * attributes on each property. Properties marked both Ignore and JsonIgnore live only in memory.
 * Some are set by callers, and others are computed on each read from stored fields, DoubleHelper,
 * localized Resources text and AppSettings.WebReporter.AppType.ThirdPartyLoginAccess. That setting
 * changes how the order date and the payment status are produced. The smaller classes describe the
 * list entries, and the customer and payment classes extend the shared sale models.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Newtonsoft.Json;
    using SQLite;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The order header. ClientUID is the SQLite primary key, not Id or OrderRefNo. Several
    /// properties carry JsonIgnore next to a JsonProperty name. Newtonsoft.Json gives JsonIgnore
    /// precedence, so those values stay in the table but are never written to or read from JSON.
    /// Properties with both Ignore and JsonIgnore are neither stored nor serialized.
    /// </summary>
    public class SalesOrderCommon
    {
        /// <summary>
        /// Gets or sets the RefNo of the Order(Same across all client and same as main PK in server)
        /// </summary>
        [Column("orderRefNo")]
        [JsonProperty("orderRefNo")]
        public long OrderRefNo { get; set; }

        [Column("doNumber")]
        [JsonProperty("doNumber")]
        public string DoNumber { get; set; }

        /// <summary>
        /// Gets or sets the date of the Order in Client level.
        /// </summary>
        [Column("orderDate")]
        [JsonProperty("orderDate")]
        public string OrderDate { get; set; }

        /// <summary>
        /// Display-only text held in memory. Nothing in this class sets it, so it stays null until
        /// a caller assigns it; the same holds for DisplayDeliveryTime below.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string DisplayOrderDate { get; set; }
        [Ignore]
        [JsonIgnore]
        public string DisplayDeliveryTime { get; set; }

        /// <summary>
        /// A stored and serialized column, but not the table key; rows are keyed by ClientUID.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the Order No.
        /// </summary>
        [Column("orderNoWithPrefix")]
        [JsonProperty("orderNoWithPrefix")]
        public string OrderNoWithPrefix { get; set; }

        /// <summary>
        /// Gets or sets the numeric part of order no
        /// </summary>
        [JsonIgnore]
        [Column("orderSequenceDigits")]
        [JsonProperty("orderSequenceDigits")]
        public int OrderSequenceDigit { get; set; }

        /// <summary>
        /// Gets or sets the billed status of the Order
        /// </summary>
        [Column("billedStatus")]
        [JsonProperty("billedStatus")]
        public string BilledStatus { get; set; }

        /// <summary>
        /// Get the display formatted Order date.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string OrderDateAsFormat
        {
            // The format depends on the login mode. Third-party access parses through DateHelper
            // and prints with the configured date format. Every other mode parses one fixed layout
            // and prints day/month/two-digit year.
            get
            {
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    // DateHelper.ToDate receives an empty format string. Taking .Date then zeroes
                    // the time of day, so any time fields in ConfigurationFactory.DateFormat print
                    // as midnight.
                    var orderDate = DateHelper.ToDate(this.OrderDate, "");
                    return orderDate.Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat);
                }
                else
                {
                    DateTime date;
                    // Only the exact layout of year-month-day, a space, then 24-hour time with
                    // seconds will parse. A T separator, missing seconds or a null OrderDate makes
                    // TryParseExact return false, and the property yields an empty string instead
                    // of throwing. Invariant culture makes the slash separators print as slashes
                    // on every device.
                    return DateTime.TryParseExact(this.OrderDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date.ToString("dd/MM/yy", CultureInfo.InvariantCulture) : string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the name of the first customer bound with this order
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string CustomerName
        {
            get
            {
                // Null-safe along the whole chain. A null or empty Customers list, or a first
                // customer whose Name is null, gives an empty string. Only the first customer in
                // list order is read.
                return Customers?.FirstOrDefault()?.Name ?? string.Empty;
            }
        }

        [Ignore]
        [JsonIgnore]
        public string CustomerMobile
        {
            get
            {
                // Follows the same rule as CustomerName. It returns the Mobile of the first
                // customer only, never Mobile1, and gives an empty string when the list, its first
                // entry or the number is null.
                return Customers?.FirstOrDefault()?.Mobile ?? string.Empty;
            }
        }

        /// <summary>
        /// Stored in the billTime column under a different property name, and kept out of JSON.
        /// </summary>
        [JsonIgnore]
        [Column("billTime")]
        public string OrderTime { get; set; }

        /// <summary>
        /// Gets or sets the total amount for this Order
        /// </summary>
        [Column("totalAmount")]
        [JsonProperty("totalAmount")]
        public double TotalAmount { get; set; }

        /// <summary>
        /// Gets the total amount with currency amount for this Order
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string TotalAmountWithCurrency
        {
            get
            {
                // Recomputed from TotalAmount on every read, so it follows later changes to the
                // total. The text comes from DoubleHelper.RoundedStringWithCurrency.
                return DoubleHelper.RoundedStringWithCurrency(TotalAmount);
            }
        }

        /// <summary>
        /// Has neither Column nor Ignore, so SQLite-net maps it to a column named after the
        /// property itself. JsonIgnore overrides the JsonProperty name and keeps it out of JSON.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("transactionPrefix")]
        public string TransactionPrefix { get; set; }

        [Column("remarks")]
        [JsonProperty("remarks")]
        public string Remarks { get; set; }

        [Column("sessionId")]
        [JsonProperty("sessionId")]
        public long SessionId { get; set; }
        
        [Column("totalProducts")]
        [JsonProperty("totalProducts")]
        public double TotalProducts { get; set; }

        [Column("totalQuantity")]
        [JsonProperty("totalQuantity")]
        public double TotalQuantity { get; set; }

        [Column("userCode")]
        [JsonProperty("userCode")]
        public long UserCode { get; set; }
        
        [Column("totalTaxAmount")]
        [JsonProperty("totalTaxAmount")]
        public double TotalTaxAmount { get; set; }

        [Column("totalInclusiveTaxAmount")]
        [JsonProperty("totalInclusiveTaxAmount")]
        public double TotalInclusiveTaxAmount { get; set; }

        [Column("registerName")]
        [JsonProperty("registerName")]
        public string RegisterName { get; set; }

        /// <summary>
        /// SQLite-net uses this string as the primary key. An Insert of a second object with the
        /// same ClientUID breaks the key constraint instead of adding a row.
        /// </summary>
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [PrimaryKey]
        public string ClientUID { get; set; }

        [Column("deviceId")]
        [JsonProperty ("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the company Id
        /// </summary>
        [Column("companyId")]
        [JsonProperty("companyId")]
        public long CompanyId { get; set; }

        /// <summary>
        /// Gets or sets the Division Id
        /// </summary>
        [Column("divisionId")]
        [JsonProperty("divisionId")]
        public int DivisionId { get; set; }

        /// <summary>
        /// Gets or sets the location Id
        /// </summary>
        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("isGstExempted")]
        [JsonProperty("isGstExempted")]
        public bool IsGstExempted { get; set; }

        [Column("taxType")]
        [JsonProperty("taxType")]
        public string TaxType { get; set; }

        [Column("totalBillDiscountAmount")]
        [JsonProperty("totalBillDiscountAmount")]
        public double TotalBillDiscountAmount { get; set; }

        [Column("totalBillDiscountPercentage")]
        [JsonProperty("totalBillDiscountPercentage")]
        public double TotalBillDiscountPercentage { get; set; }

        [Column("totalItemDiscountAmount")]
        [JsonProperty("totalItemDiscountAmount")]
        public double TotalItemDiscountAmount { get; set; }

        [Column("priceLevelId")]
        [JsonProperty("priceLevelId")]
        public long PriceLevelId { get; set; }

        /// <summary>
        /// Unlike most keys here, the column and JSON name are snake case, so payloads must use
        /// can_manually_fulfill.
        /// </summary>
        [Column("can_manually_fulfill")]
        [JsonProperty("can_manually_fulfill")]
        public bool CanManuallyFulfill { get; set; }

        [Column("orderType")]
        [JsonProperty("orderType")]
        public string OrderType { get; set; }

        [Column("isCalamityCessDuration")]
        [JsonProperty("isCalamityCessDuration")]
        public bool IsCalamityCessDuration { get; set; }

        [Column("configDetails")]
        [JsonProperty("configDetails")]
        public string ConfigDetails { get; set; }

        [Column("taxes")]
        [JsonProperty("taxes")]
        public List<SaleTax> Taxes { get; set; }

        [Column("productTaxes")]
        [JsonProperty("productTaxes")]
        public List<SaleProductTax> ProductTaxes { get; set; }

        /// <summary>
        /// CustomerName and CustomerMobile read only the first element, so the order of this list
        /// decides which customer is shown.
        /// </summary>
        [Column("customers")]
        [JsonProperty("customers")]
        public List<SalesOrderCommonCustomer> Customers { get; set; }

        [Column("products")]
        [JsonProperty("products")]
        public List<SalesOrderCommonProduct> Products { get; set; }

        /// <summary>
        /// PaymentStatus treats null and empty differently. An empty list is reported as Unpaid,
        /// but a null list never is.
        /// </summary>
        [Column("payments")]
        [JsonProperty("payments")]
        public List<SalesOrderCommonPayment> Payments { get; set; }

        [Column("matrixDetails")]
        [JsonProperty("matrixDetails")]
        public List<SaleMatrixDetail> MatrixDetails { get; set; }

        [Column("invoices")]
        [JsonProperty("invoices")]
        public List<SalesOrderCommonInvoice> Invoices { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the delivery status
        /// </summary>
        [Column("deliveryStatus")]
        [JsonProperty("deliveryStatus")]
        public string DeliveryStatus { get; set; }

        /// <summary>
        /// Gets or sets the customer name to display in customer order list
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string CustomerNameForDisplay { get; set; }

        /// <summary>
        /// UserName and the in-memory fields after it, up to TotalSaleTaxSummary, have both Ignore
        /// and JsonIgnore. None is stored or serialized, and none is set in this class.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string UserName { get; set; }

        [Ignore]
        [JsonIgnore]
        public double TotalPriceWithoutTax { get; set; }

        [Ignore]
        [JsonIgnore]
        public object Organization { get; set; }

        [Ignore]
        [JsonIgnore]
        public string BillTypeName { get; set; }

        [Ignore]
        [JsonIgnore]
        public string ConversionStatus { get; set; }

        /// <summary>
        /// Stored under headerBillTypeName but kept out of JSON. The BillTypeName above it is
        /// neither stored nor serialized.
        /// </summary>
        [JsonIgnore]
        [Column("headerBillTypeName")]
        public string HeaderBillTypeName { get; set; }

        [Ignore]
        [JsonIgnore]
        public IList<SaleTaxSummary> SaleTaxSummary { get; set; }

        [Ignore]
        [JsonIgnore]
        public TotalSaleTaxSummary TotalSaleTaxSummary { get; set; }

        /// <summary>
        /// Kept in the table. JsonIgnore wins over the JsonProperty name, so this amount never
        /// reaches JSON in either direction.
        /// </summary>
        [JsonIgnore]
        [Column("roundOffAmount")]
        [JsonProperty("roundOffAmount")]
        public double RoundOffAmount { get; set; }
        
        [JsonIgnore]
        [Column("repName")]
        public string RepName { get; set; }

        /// <summary>
        /// Same pattern: a stored column whose JsonProperty name has no effect because JsonIgnore
        /// is also present.
        /// </summary>
        [Column("serialDetails")]
        [JsonProperty("serialDetails")]
        [JsonIgnore]
        public List<SaleSerialDetail> SerialDetails { get; set; }

        /// <summary>
        /// OrderNo, OnlineStatus and Status below are all stored columns that JsonIgnore keeps out
        /// of JSON. A JSON payload can neither carry nor set them.
        /// </summary>
        [JsonIgnore]
        [Column("orderNo")]
        [JsonProperty("orderNo")]
        public long OrderNo { get; set; }

        [JsonIgnore]
        [Column("onlineStatus")]
        [JsonProperty("onlineStatus")]
        public string OnlineStatus { get; set; }

        /// <summary>
        /// DisplayStatus and PaymentStatus both read this raw code, so a change to the stored codes
        /// affects both.
        /// </summary>
        [JsonIgnore]
        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        [Ignore]
        [JsonIgnore]
        public string DisplayStatus
        {
            get
            {
                // Maps the codes A, C and FullSales to localized text from Resources. Any other
                // value, including Full supply, is returned unchanged. A null Status falls to the
                // default branch and shows as null.
                switch (Status)
                {
                    case "A":
                        return Resources.OrderAccepted;
                    case "C":
                        return Resources.OrderCancelled;
                    case "FullSales":
                        return Resources.OrderFullSales;
                    default:
                        return Status;
                }
            }
        }

        [Column("billDiscountMode")]
        [JsonProperty("billDiscountMode")]
        public string BillDiscountMode { get; set; }

        [Column("offerCode")]
        [JsonProperty("offerCode")]
        public int OfferCode { get; set; }

        [Column("offerAmount")]
        [JsonProperty("offerAmount")]
        public double OfferAmount { get; set; }

        /// <summary>
        /// Maps to the key billOfferPercent, not to its property name.
        /// </summary>
        [Column("billOfferPercent")]
        [JsonProperty("billOfferPercent")]
        public double BillOfferPercentage { get; set; }

        [Column("billOfferAmount")]
        [JsonProperty("billOfferAmount")]
        public double BillOfferAmount { get; set; }

        [Column("billOfferTotalAmount")]
        [JsonProperty("billOfferTotalAmount")]
        [JsonIgnore]
        public double BillOfferTotalAmount { get; set; }

        /// <summary>
        /// This and the next two properties map to keys beginning with billSchemeOffer, while their
        /// property names begin with SchemeBillDiscount.
        /// </summary>
        [Column("billSchemeOfferAmount")]
        [JsonProperty("billSchemeOfferAmount")]
        public double SchemeBillDiscountAmount { get; set; }

        [Column("billSchemeOfferPercent")]
        [JsonProperty("billSchemeOfferPercent")]
        public double SchemeBillDiscountPercentage { get; set; }

        [Column("billSchemeOfferCode")]
        [JsonProperty("billSchemeOfferCode")]
        public int SchemeBillDiscountOfferCode { get; set; }

        [Column("salesmanId")]
        [JsonProperty("salesmanId")]
        public long SalesmanId { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool CheckStatus { get; set; }

        [Column("channel")]
        [JsonProperty("channel")]
        public string Channel { get; set; }

        /// <summary>
        /// Bound to the key totalFlatOfferDiscountAmount, which differs from the property name.
        /// </summary>
        [Column("totalFlatOfferDiscountAmount")]
        [JsonProperty("totalFlatOfferDiscountAmount")]
        public double TotalFlatOfferAmount { get; set; }

        [Column("shippingCharge")]
        [JsonProperty("shippingCharge")]
        public double ShippingCharge { get; set; }

        [Column("packingCharge")]
        [JsonProperty("packingCharge")]
        public double PackingCharge { get; set; }

        [Column("miscellaneousCharges")]
        [JsonProperty("miscellaneousCharges")]
        public double MiscellaneousCharges { get; set; }

        [Column("registerId")]
        [JsonProperty("registerId")]
        public long RegisterId { get; set; }

        [Column("locationName")]
        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        [Column("orderTypeId")]
        [JsonProperty("orderTypeId")]
        public long OrderTypeId { get; set; }

        /// <summary>
        /// Stored but kept out of JSON, while DeliveryDate below is both stored and serialized.
        /// </summary>
        [Column("expectedDeliveryDate")]
        [JsonProperty("expectedDeliveryDate")]
        [JsonIgnore]
        public string ExpectedDeliveryDate { get; set; }
        
        [Column("advanceAmount")]
        [JsonProperty("advanceAmount")]
        public double AdvanceAmount { get; set; }

        [Column("billType")]
        [JsonProperty("billType")]
        public string BillType { get; set; }

        [Column("createdAt")]
        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        [Column("sgstAmount")]
        [JsonProperty("sgstAmount")]
        public double SgstAmount { get; set; }

        [Column("cgstAmount")]
        [JsonProperty("cgstAmount")]
        public double CgstAmount { get; set; }

        [Column("igstAmount")]
        [JsonProperty("igstAmount")]
        public double IgstAmount { get; set; }

        [Column("cessAmount")]
        [JsonProperty("cessAmount")]
        public double CessAmount { get; set; }

        [Column("childRefNo")]
        [JsonProperty("childRefNo")]
        public string ChildRefNo { get; set; }

        [Column("shippingMethod")]
        [JsonProperty("shippingMethod")]
        public string ShippingMethod { get; set; }

        [Column("shippingId")]
        [JsonProperty("shippingId")]
        public string ShippingId { get; set; }

        [Column("cancelledSessionId")]
        [JsonProperty("cancelledSessionId")]
        public string CancelledSessionId { get; set; }

        [Column("modifiers")]
        [JsonProperty("modifiers")]
        public List<SalesOrderCommonModifier> Modifiers { get; set; }

        [Column("modifierTaxes")]
        [JsonProperty("modifierTaxes")]
        public List<SalesOrderCommonModifierTax> ModifierTaxes { get; set; }

        [Column("paymentAmount")]
        [JsonProperty("paymentAmount")]
        public double PaymentAmount { get; set; }

        [Column("voucherNo")]
        [JsonProperty("voucherNo")]
        public int VoucherNo { get; set; }

        [Column("cashAmount")]
        [JsonProperty("cashAmount")]
        public double CashAmount { get; set; }

        [Column("creditAmount")]
        [JsonProperty("creditAmount")]
        public double CreditAmount { get; set; }

        [Column("cardAmount")]
        [JsonProperty("cardAmount")]
        public double CardAmount { get; set; }

        [Column("couponAmount")]
        [JsonProperty("couponAmount")]
        public double CouponAmount { get; set; }

        [Column("cardName")]
        [JsonProperty("cardName")]
        public string CardName { get; set; }

        [Column("cardHolderName")]
        [JsonProperty("cardHolderName")]
        public string CardHolderName { get; set; }

        [Column("cardNo")]
        [JsonProperty("cardNo")]
        public string CardNo { get; set; }

        [Column("couponName")]
        [JsonProperty("couponName")]
        public string CouponName { get; set; }

        [Column("invoicePrefix")]
        [JsonProperty("invoicePrefix")]
        public string InvoicePrefix { get; set; }

        [Column("orderPrefix")]
        [JsonProperty("orderPrefix")]
        public string OrderPrefix { get; set; }
        [Column("refNumber")]
        [JsonProperty("refNumber")]
        public string RefNumber { get; set; }

        [Column("shippingPincode")]
        [JsonProperty("shippingPincode")]
        public string ShippingPincode { get; set; }

        [Column("isOfferApplied")]
        [JsonProperty("isOfferApplied")]
        public bool IsOfferApplied { get; set; }
        [Column("totalVolume")]
        [JsonProperty("totalVolume")]
        public double TotalVolume { get; set; }

        [Column("isCalamityCessApplicable")]
        [JsonProperty("isCalamityCessApplicable")]
        public bool IsCalamityCessApplicable { get; set; }

        [Column("calamityCessAmount")]
        [JsonProperty("calamityCessAmount")]
        public double CalamityCessAmount { get; set; }
        [Column("companyCode")]
        [JsonProperty("companyCode")]
        public string CompanyCode { get; set; }
        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("deliveryDate")]
        [JsonProperty("deliveryDate")]
        public string DeliveryDate { get; set; }

        /// <summary>
        /// In-memory counterpart of DeliveryDate. Nothing here derives it from DeliveryDate, so it
        /// stays null unless assigned.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string DisplayDeliveryDate { get; set; }
        [Column("isTrackSerialBatchInPackage")]
        [JsonProperty("isTrackSerialBatchInPackage")]
        public bool IsTrackSerialBatchInPackage { get; set; }

        [Ignore]
        [JsonIgnore]
        public string PaymentStatus
        {
            // Besides the stored text, the result is Unpaid, paid or partially paid. A null
            // Payments list reads as partially paid, not unpaid, unless Status is Full supply or
            // FullSales. Overpaying also fails the exact sum test: a total of 100 against payments
            // of 60 and 50 sums to 110, so the order shows as partially paid unless Status marks
            // it full.
            get
            {
                // In third-party login mode, a non-empty stored paymentStatusDetail is returned as
                // it is. When that value is null or empty, the code falls through to the computed
                // status, as every other mode does.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !String.IsNullOrEmpty(paymentStatusDetail)) 
                {
                   return paymentStatusDetail;
                }
                else
                {
                    // Only a non-null, empty Payments list yields the literal text Unpaid, which
                    // is not taken from Resources like the other results. A null list skips this
                    // branch.
                    if (Payments != null ? Payments.Count() == 0 : false)
                        return "Unpaid";
                    else
                    {
                        // Counts as paid when the payment amounts sum exactly to TotalAmount, or
                        // when Status is "Full supply" or "FullSales", whatever the payments hold.
                        // The comparison is made in decimal, so 100.0 against payments of
                        // 33.33, 33.33 and 33.34 counts as paid. A null Payments list fails the
                        // sum test but can still show paid
                        // through Status.
                        return ((Payments != null ? (decimal)TotalAmount == Payments.Sum(a => (decimal)a.Amount) : false) || (Status == "Full supply" || Status == "FullSales")) ? Resources.Paid_Status :
                            Resources.Partially_Paid_Status;
                    }
                }
            }
        }

        /// <summary>
        /// The JSON key and column named paymentStatus bind to this property, not to the computed
        /// PaymentStatus, which is excluded from both. PaymentStatus returns this value in
        /// third-party login mode.
        /// </summary>
        [Column("paymentStatus")]
        [JsonProperty("paymentStatus")]
        public string paymentStatusDetail { get; set; }

        /// <summary>
        /// A selection flag held only in memory, never stored or sent.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool IsSelected { get; set; }

        [Column("isDeliveryBill")]
        [JsonProperty("isDeliveryBill")]
        public bool IsDeliveryBill { get; set; }

        [Column("deliveryType")]
        [JsonProperty("deliveryType")]
        public long DeliveryType { get; set; }

        ///<summary>
        ///The balance that yet to be paid/collected for the bill.
        ///</summary>
        [Column("pendingAmount")]
        [JsonProperty("pendingAmount")]
        public double PendingAmount { get; set; }

        /// <summary>
        /// Gets or sets AdjustmentAmount value.
        /// </summary>
        [Column("adjustment")]
        [JsonProperty("adjustment")]
        public double Adjustment { get; set; }

        ///<summary>
        ///Gets or sets whether the stats is overdue
        ///</summary>
        [Ignore]
        [JsonIgnore]
        public bool IsStatusOverdue { get; set; }
    }

    /// <summary>
    /// One entry of SalesOrderCommon.Invoices, with its total, pending balance and payment status
    /// as stored text. Its two currency strings are computed from the amounts on every read.
    /// </summary>
    public class SalesOrderCommonInvoice
    {
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("invoiceId")]
        [JsonProperty("invoiceId")]
        public long InvoiceId { get; set; }

        [Column("totalAmount")]
        [JsonProperty("totalAmount")]
        public double TotalAmount { get; set; }

        [Column("billDate")]
        [JsonProperty("billDate")]
        public string BillDate { get; set; }

        [Column("paymentStatus")]
        [JsonProperty("paymentStatus")]
        public string PaymentStatus { get; set; }

        [Column("invoiceNo")]
        [JsonProperty("invoiceNo")]
        public string InvoiceNo { get; set; }

        [Column("pendingAmount")]
        [JsonProperty("pendingAmount")]
        public double PendingAmount { get; set; }

        [Ignore]
        [JsonIgnore]
        public string PendingAmountAsCurrency
        {
            get
            {
                // Formats PendingAmount through DoubleHelper on each read. It is neither stored
                // nor serialized.
                return DoubleHelper.RoundedStringWithCurrency(PendingAmount);
            }
        }

        [JsonIgnore]
        public string TotalAmountWithCurrency
        {
            get
            {
                // Formatted the same way from TotalAmount and kept out of JSON by JsonIgnore.
                return DoubleHelper.RoundedStringWithCurrency(TotalAmount);
            }
        }
    }

    /// <summary>
    /// A customer of a sales order: the sale customer with its shipping address, plus the second
    /// mobile number and address line that orders carry. ShippingPinCode is the order's name for
    /// ShippingPincode.
    /// </summary>
    public class SalesOrderCommonCustomer : SaleCustomer
    {
        [Column("mobile1")]
        [JsonProperty("mobile1")]
        public string Mobile1 { get; set; }

        [Column("shippingAddress1")]
        [JsonProperty("shippingAddress1")]
        public string ShippingAddress1 { get; set; }

        [Ignore]
        [JsonIgnore]
        public string ShippingPinCode
        {
            // Reads and writes the inherited ShippingPincode, so both names share one value.
            // Ignore and JsonIgnore keep this alias out of the table and JSON, so the value is
            // held only under the inherited property.
            get { return ShippingPincode; }
            set { ShippingPincode = value; }
        }
    }

    /// <summary>
    /// A tender paid against a sales order; it keeps the sale payment's columns.
    /// </summary>
    public class SalesOrderCommonPayment : SalePayment
    {
    }

    /// <summary>
    /// A modifier sold with an order line (ItemRowNo), with its price, its share of the tax by
    /// type and any bill discount.
    /// </summary>
    public class SalesOrderCommonModifier
    {
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Used together with ItemId to place the modifier on an order line.
        /// </summary>
        [Column("itemRowNo")]
        [JsonProperty("itemRowNo")]
        public int ItemRowNo { get; set; }

        [Column("itemId")]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        [Column("quantity")]
        [JsonProperty("quantity")]
        public double Quantity { get; set; }

        [Column("price")]
        [JsonProperty("price")]
        public double Price { get; set; }

        [Column("originalPrice")]
        [JsonProperty("originalPrice")]
        public double OriginalPrice { get; set; }

        [Column("cost")]
        [JsonProperty("cost")]
        public double Cost { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("taxAmount")]
        [JsonProperty("taxAmount")]
        public double TaxAmount { get; set; }

        [Column("billDiscountAmount")]
        [JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        [Column("billDiscountPercentage")]
        [JsonProperty("billDiscountPercentage")]
        public double BillDiscountPercentage { get; set; }

        [Column("cgstAmount")]
        [JsonProperty("cgstAmount")]
        public double CgstAmount { get; set; }

        [Column("sgstAmount")]
        [JsonProperty("sgstAmount")]
        public double SgstAmount { get; set; }

        [Column("igstAmount")]
        [JsonProperty("igstAmount")]
        public double IgstAmount { get; set; }

        [Column("cessAmount")]
        [JsonProperty("cessAmount")]
        public double CessAmount { get; set; }
    }

    /// <summary>
    /// One tax of one modifier: the order line (RowNo, ItemId), the modifier and the tax type with
    /// its amount.
    /// </summary>
    public class SalesOrderCommonModifierTax
    {
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("rowNo")]
        [JsonProperty("rowNo")]
        public int RowNo { get; set; }

        [Column("itemId")]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        [Column("modifierId")]
        [JsonProperty("modifierId")]
        public long ModifierId { get; set; }

        /// <summary>
        /// The tax kind as free text; nothing in this class restricts which strings are accepted.
        /// </summary>
        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("goodsAmount")]
        [JsonProperty("goodsAmount")]
        public double GoodsAmount { get; set; }
    }
}
