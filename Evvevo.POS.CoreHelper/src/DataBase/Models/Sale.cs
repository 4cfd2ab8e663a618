/*
 * Holds one point-of-sale bill as a single object that is both a SQLite table row and a JSON
 * payload. Each property's Column attribute fixes its stored column name and its JsonProperty
 * attribute fixes its JSON key, so either can differ from the C# name. Ignore keeps a property out
 * of the table and JsonIgnore keeps it out of JSON. Detail records such as line items, taxes and
 * payments hang off the sale as OneToMany lists that the SQLite extension library cascades with
 * the parent. A few read-only properties build display text from stored totals and from global
 * AppSettings flags on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Domain.Models;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// In its default opt-out mode JsonObject serializes every public property not marked
    /// JsonIgnore, so a new property without JsonIgnore appears in JSON under its C# name. SQLite
    /// likewise maps such a property as a column unless it carries Ignore.
    /// </summary>
    [JsonObject]
    public class Sale : ISale
    {
        /// <summary>
        /// SQLite does not generate this string key, so the caller must assign a unique value
        /// before the first insert. A second row with the same value violates the primary key.
        /// </summary>
        [PrimaryKey]               
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }

        /// <summary>
        /// Carries both Ignore and JsonIgnore, so it lives only in memory. It is never saved or
        /// serialized and reads back null after a reload.
        /// </summary>
        [Ignore, JsonIgnore]
        public string OldCartClientUID { get; set; }

        /// <summary>
        /// A separate column from the ClientUID key, so rows are looked up by ClientUID rather than
        /// by this value.
        /// </summary>
        [Column("saleId"), JsonIgnore]
        [JsonProperty("id")]
        public string SaleId { get; set; }

        /// <summary>
        /// Held in memory only; the stored invoice identity is InvoiceNo and InvoiceNoWithPrefix.
        /// </summary>
        [Ignore, JsonIgnore]
        [JsonProperty("billNo")]
        public string BillNo { get; set; }

        [Column("sessionId")]
        [JsonProperty("sessionId")]
        public long SessionId { get; set; }

        [Column("registerName")]
        [JsonProperty("registerName")]
        public string RegisterName { get; set; }

        [Column("registerId") , JsonIgnore]
        [JsonProperty("registerId")]
        public long RegisterId { get; set; }

        [Column("invoiceNo")] 
        [JsonProperty("invoiceNo")]
        public long InvoiceNo { get; set; }

        [Column("salesOrderNo") ]
        [JsonProperty("salesOrderNo")]
        public string SalesOrderNo { get; set; }

        /// <summary>
        /// Both dates are kept as strings. SaleDateTime below parses BillDateTime, not SaleDate.
        /// </summary>
        [Column("saleDate")]
        [JsonProperty("saleDate")]
        public string SaleDate { get; set; }

        [Column("billDateTime")]
        [JsonProperty("billDateTime")]
        public string BillDateTime { get; set; }

        [Column("companyId")]
        [JsonProperty("companyId")]
        public long CompanyId { get; set; }

        [Column("divisionId")]
        [JsonProperty("divisionId")]
        public int DivisionId { get; set; }

        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("customerId")]
        [JsonProperty("customerId")]
        public long CustomerId { get; set; }

        /// <summary>
        /// A transient display name; only CustomerId is stored and serialized.
        /// </summary>
        [Ignore, JsonIgnore]
        public string CustomerNameForDisplay { get; set; }

        [Ignore, JsonIgnore]
        public int SerialNO { get; set; }

        /// <summary>
        /// The display properties below and BalanceDue all derive from this total.
        /// </summary>
        [Column("totalAmount")]
        [JsonProperty("totalAmount")]
        public double TotalAmount { get; set; }
        
        [Column("subTotalAmount"), JsonIgnore]
        [JsonProperty("subTotalAmount")]
        public double SubTotalAmount { get; set; }

        [Ignore]
        [JsonIgnore]
        public string TotalAmountWithCurrency
        {
            get
            {
                // Formatted from TotalAmount on every get, so the text always reflects the current
                // total.
                return TotalAmount.RoundedStringWithCurrency();
            }
        }

        [Ignore]
        [JsonIgnore]
        public string TotalAmountWithCurrencyWithoutServiceCharge
        {
            get
            {
                // Subtracts the stored service charge before formatting. For example, TotalAmount
                // 1050 with ServiceChargeAmount 50 formats 1000.
                return (TotalAmount - ServiceChargeAmount).RoundedStringWithCurrency();
            }
        }
        
        [Ignore, JsonIgnore]
        public Visibility ShowTransactionPrefix
        {
            get
            {
                // Null, empty and whitespace-only prefixes all collapse the element, so "  " hides
                // it just as null does. Any other text makes it visible.
                return string.IsNullOrWhiteSpace(TransactionPrefix) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        [Ignore, JsonIgnore]
        public string InvoiceDetail
        {
            get
            {
                // Reads a global settings flag at call time, so the same sale can display
                // differently if the flag changes. When the flag is set it shows
                // InvoiceNoWithPrefix as stored, which may be null. Otherwise it shows the bare
                // number, so InvoiceNo 1024 shows "1024".
                return AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? InvoiceNoWithPrefix : InvoiceNo.ToString();
            }
        }

        [Column("isGstExempted"), JsonProperty("isGstExempted")]
        public bool IsGstExempted { get; set; }

        [Column("taxType")]
        [JsonProperty("taxType")]
        public string TaxType { get; set; }

        [Column("totalTaxAmount")]
        [JsonProperty("totalTaxAmount")]
        public double TotalTaxAmount { get; set; }

        [Column("totalInclusiveTaxAmount")]
        [JsonProperty("totalInclusiveTaxAmount")]
        public double TotalInclusiveTaxAmount { get; set; }

        [Column("roundOffAmount")]
        [JsonProperty("roundOffAmount")]
        public double RoundOffAmount { get; set; }

        /// <summary>
        /// Stored locally in the table but kept out of JSON by JsonIgnore.
        /// </summary>
        [Column("roundOffType"), JsonIgnore]
        public string RoundOffType { get; set; }

        /// <summary>
        /// This is the stored status. DisplayStatus at the end of the class is a separate in-memory
        /// value.
        /// </summary>
        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        [Column("isAutoMode"), JsonIgnore]
        [JsonProperty("isAutoMode")]
        public bool IsAutoMode { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [Column("thirdPartyUserId"), JsonIgnore]
        public string ThirdPartyUserId { get; set; }

        /// <summary>
        /// The column is "remark" but the JSON key is "remarks". Editing either string changes
        /// which stored column or JSON key the value maps to.
        /// </summary>
        [Column("remark")]
        [JsonProperty("remarks")]
        public string Remark { get; set; }

        [Column("paymentAmount")]
        [JsonProperty("paymentAmount")]
        public double PaymentAmount { get; set; }

        [Column("totalProducts")]
        [JsonProperty("totalProducts")]
        public double TotalProducts { get; set; }

        [Column("totalQuantity")]
        [JsonProperty("totalQuantity")]
        public double TotalQuantity { get; set; }

        [Column("totalFreeQuantity")]
        [JsonProperty("totalFreeQuantity")]
        public double TotalFreeQuantity { get; set; }

        [Column("totalBillDiscountAmount")]
        [JsonProperty("totalBillDiscountAmount")]
        public double TotalBillDiscountAmount { get; set; }

        [Column("totalBillDiscountPercentage")]
        [JsonProperty("totalBillDiscountPercentage")]
        public double TotalBillDiscountPercentage { get; set; }

        [Column("totalItemDiscountAmount")]
        [JsonProperty("totalItemDiscountAmount")]
        public double TotalItemDiscountAmount { get; set; }

        [Column("billType"),JsonProperty("billType")]
        public string BillType { get; set; }

        [Column("configDetails")]
        [JsonProperty("configDetails")]
        public string ConfigDetails { get; set; }

        [Column("invoicePrefix")]
        [JsonProperty("invoicePrefix")]
        public string InvoicePrefix { get; set; }

        /// <summary>
        /// The C# name and the column name "sequenceDigit" differ, so existing tables depend on the
        /// string, not the property name.
        /// </summary>
        [Column("sequenceDigit"), JsonIgnore]
        [JsonProperty("invoiceSequenceDigits")]
        public int InvoiceSequenceDigit { get; set; }

        [Column("orderSequenceDigits"), JsonIgnore]
        [JsonProperty("orderSequenceDigits")]
        public int OrderSequenceDigit { get; set; }

        /// <summary>
        /// Stored under "orderPrefix" even though the property is named SalesActAsOrderPrefix.
        /// </summary>
        [Column("orderPrefix"), JsonProperty("orderPrefix"), JsonIgnore]
        public string SalesActAsOrderPrefix { get; set; }

        [Column("priceLevelId")]
        [JsonProperty("priceLevelId")]
        public long PriceLevelId { get; set; }

        /// <summary>
        /// Declared as long, unlike the double amounts around it, so it holds whole units only.
        /// </summary>
        [Column("writeOffAmount"), JsonProperty("writeOffAmount")]
        public long WriteOffAmount { get; set; }

        [Column("creditsAppliedAmount"), JsonProperty("creditsAppliedAmount")]
        public long CreditsAppliedAmount { get; set; }

        /// <summary>
        /// Each OneToMany list marked CascadeOperation.All is read, inserted and deleted together
        /// with the sale when the extension library's WithChildren operations are used. Each child
        /// type needs a foreign key that refers back to this sale.
        /// </summary>
        [Column("products"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("products")]
        public List<SaleProduct> Products { get; set; }

        [Column("serialDetails"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("serialDetails")]
        public List<SaleSerialDetail> SerialDetails { get; set; }

        [Column("taxes"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("taxes")]
        public List<SaleTax> Taxes { get; set; }

        [Column("productTaxes"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("productTaxes")]
        public List<SaleProductTax> ProductTaxes { get; set; }

        [Column("payments"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("payments")]
        public List<SalePayment> Payments { get; set; }

        [Column("loyaltyDetails"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("loyaltyDetails")]
        public List<SaleLoyaltyDetail> LoyaltyDetails { get; set; }

        [Column("denominations"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("denominations")]
        public List<SaleDenomination> Denominations { get; set; }

        [Column("customers"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("customers")]
        public List<SaleCustomer> Customers { get; set; }

        [Column("doctors"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("doctors")]
        public List<SaleDoctor> Doctors { get; set; }

        [Column("rrnDetails"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("rrnDetails")]
        public List<SaleRrnDetails> SaleRrnDetails { get; set; }

        [Column("cnDetails"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("cnDetails")]
        public List<SaleCnDetails> SaleCnDetails { get; set; }

        [Column("ingredients"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("ingredients")]
        public List<SaleIngredient> Ingredients { get; set; }

        /// <summary>
        /// Cascaded with the sale in SQLite like the other child lists but kept out of JSON by
        /// JsonIgnore.
        /// </summary>
        [Column("customerAttributes"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("customerAttributes"), JsonIgnore]
        public List<SaleCustomerAttribute> CustomerAttributes { get; set; }

        [Column("matrixDetails"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("matrixDetails")]
        public List<SaleMatrixDetail> MatrixDetails { get; set; }

        [Column("insuranceClaim"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("insuranceClaim")]
        public List<SaleInsurance> InsuranceClaim { get; set; }

        [Column("prescriptionDetails"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("prescriptionDetails")]
        public List<SalePrescriptionDtl> PrescriptionDetails { get; set; }

        [Column("deviceId"), JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [Column("repCode")]
        [JsonProperty("repCode")]
        public long RepCode { get; set; }

        [Ignore, JsonIgnore]
        public string UserName { get; set; }

        /// <summary>
        /// The amount handed over is stored locally only. The change given is Balance, which is
        /// serialized.
        /// </summary>
        [Column("tenderedAmount"), JsonIgnore]
        public double TenderedAmount { get; set; }

        /// <summary>
        /// Stored in column "balance" but sent in JSON as "balanceGiven".
        /// </summary>
        [Column("balance")]
        [JsonProperty("balanceGiven")]
        public double Balance { get; set; }

        [Ignore]
        [JsonIgnore]
        public string BalanceWithCurrency
        {
            get
            {
                // Formats the stored Balance. It does not derive from the payments list, unlike
                // BalanceDue.
                return Balance.RoundedStringWithCurrency();
            }
        }

        /// <summary>
        /// This and the following Ignore plus JsonIgnore members are working values for display or
        /// printing. They are lost on save and absent from JSON.
        /// </summary>
        [Ignore, JsonIgnore]
        public double TotalPriceWithoutTax { get; set; }

        [Ignore, JsonIgnore]
        public object Organization { get; set; }

        [Ignore, JsonIgnore]
        public string BillTypeName { get; set; }

        /// <summary>
        /// Kept in the table but not serialized, unlike the in-memory BillTypeName above it.
        /// </summary>
        [Column("headerBillTypeName"), JsonIgnore]
        public string HeaderBillTypeName { get; set; }

        [Column("shipmentStatus"), JsonProperty("shipmentStatus")]
        public string ShipmentStatus { get; set; }

        [Ignore, JsonIgnore]
        public string BillDate { get; set; }

        [Ignore, JsonIgnore]
        public List<SaleTaxSummary> SaleTaxSummary { get; set; }
        
        [Ignore, JsonIgnore]
        public TotalSaleTaxSummary TotalSaleTaxSummary { get; set; }

        [Column("offerCode"),JsonProperty("offerCode")]
        public int OfferCode { get; set; }

        [Column("offerAmount"),JsonProperty("offerAmount")]
        public double OfferAmount { get; set; }

        [Column("billOfferPercentage"),JsonProperty("billOfferPercentage")]
        public double BillOfferPercentage { get; set; }

        [Column("billOfferAmount"),JsonProperty("billOfferAmount")]
        public double BillOfferAmount { get; set; }

        [Column("billOfferTotalAmount"),JsonProperty("billOfferTotalAmount")]
        public double BillOfferTotalAmount { get; set; }

        /// <summary>
        /// InvoiceDetail shows this prefixed number when the third-party login flag is on.
        /// </summary>
        [Column("invoiceNoWithPrefix"),JsonProperty("invoiceNoWithPrefix")]
        public string InvoiceNoWithPrefix { get; set; }

        [Column("orderNoWithPrefix"), JsonProperty("orderNoWithPrefix"), JsonIgnore]
        public string SalesActAsOrderNoWithPrefix { get; set; }

        [Column("transactionTypeMessage"),JsonProperty("transactionTypeMessage"), JsonIgnore]
        public string TransactionTypeMessage { get; set; }

        [Column("advanceAmount"),JsonProperty("advanceAmount")]
        public double AdvanceAmount { get; set; }

        [Column("deliveryCharge"),JsonProperty("deliveryCharge")]
        public double DeliveryCharge { get; set; }

        [Column("miscellaneousCharges"),JsonProperty("miscellaneousCharges")]
        public double MiscellaneousCharges { get; set; }

        [Column("salesOrderPk"),JsonProperty("salesOrderPk")]
        public int SalesOrderPk { get; set; }

        [Column("orderNo"), JsonProperty("orderNo"), JsonIgnore]
        public long OrderNo { get; set; }

        [Column("isDeliveryBill"),JsonProperty("isDeliveryBill")]
        public bool IsDeliveryBill { get; set; }

        [Column("expectedDeliveryDate"),JsonProperty("expectedDeliveryDate")]
        public string ExpectedDeliveryDate { get; set; }

        [Column("expectedDeliveryTime"),JsonProperty("expectedDeliveryTime")]
        public string ExpectedDeliveryTime { get; set; }

        [Column("deliveryType")]
        [JsonProperty("deliveryType")]
        public int DeliveryType { get; set; }

        /// <summary>
        /// Stored locally for display but not serialized; only RepCode travels in JSON.
        /// </summary>
        [Column("repName"),JsonIgnore]
        public string RepName { get; set; }

        /// <summary>
        /// Mapped to "govtApiRefno" in both the table and JSON, despite the property name
        /// TransactionRefNo.
        /// </summary>
        [Column("govtApiRefno")]
        [JsonProperty("govtApiRefno")]
        public string TransactionRefNo { get; set; }

        [Column("extraCessAmount"),JsonProperty("extraCessAmount")]
        public double ExtraCessAmount { get; set; }

        [Column("salesType"), JsonProperty("salesType")]
        public bool SalesType { get; set; }

        [Column("channel"), JsonProperty("channel")]
        public string Channel { get; set; }

        /// <summary>
        /// A print payload kept only in memory; it is rebuilt or lost after a reload.
        /// </summary>
        [Ignore, JsonIgnore]
        public DirectPrintString PrintString { get; set; }

        [Column("billDiscountMode")]
        [JsonProperty("billDiscountMode")]
        public string BillDiscountMode { get; set; }

        /// <summary>
        /// Stored in the table only and never serialized.
        /// </summary>
        [Column("billTime"), JsonIgnore]
        public string BillTime { get; set; }

        [Ignore, JsonIgnore]
        public bool IsLiveFetchedBill { get; set; }

        [Column("transactionPrefix"),JsonProperty("transactionPrefix")]
        public string TransactionPrefix { get; set; }

        /// <summary>
        /// Cascaded with the sale like the other OneToMany lists, and serialized as
        /// "giftVoucherDetails".
        /// </summary>
        [Column("giftVoucherDetails"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("giftVoucherDetails")]
        public List<SaleGiftVoucherDetail> GiftVoucherDetails { get; set; }

        [Column("invoiceType"), JsonProperty("invoiceType")]
        public string InvoiceType { get; set; }

        /// <summary>
        /// Holds a JSON text in memory only; it is not written to the table.
        /// </summary>
        [Ignore, JsonIgnore]
        public string SalesJSONString { get; set; }

        [Column("schemeBillDiscountAmount"),JsonProperty("schemeBillDiscountAmount")]
        public double SchemeBillDiscountAmount { get; set; }

        [Column("schemeBillDiscountPercentage"),JsonProperty("schemeBillDiscountPercentage")]
        public double SchemeBillDiscountPercentage { get; set; }

        [Column("schemeBillDiscountOfferCode"),JsonProperty("schemeBillDiscountOfferCode")]
        public int SchemeBillDiscountOfferCode { get; set; }

        [Column("isPaid"),JsonProperty("isPaid")]
        public bool IsPaid { get; set; }

        [Column("isBillEdit"),JsonProperty("isBillEdit"), JsonIgnore]
        public bool IsBillEdit { get; set; }

        /// <summary>
        /// The JSON and column name is "totalFlatOfferDiscountAmount", not the C# property name.
        /// </summary>
        [Column("totalFlatOfferDiscountAmount"), JsonProperty("totalFlatOfferDiscountAmount")]
        public double TotalFlatOfferAmount { get; set; }

        [Ignore, JsonProperty("voucherNo"), JsonIgnore]
        public long VoucherNo { get; set; }

        /// <summary>
        /// Not stored in the table but still serialized as "isOrderConvertedBill". Its value
        /// reaches JSON only if set in memory before serialization, and it reads false after a
        /// reload from SQLite.
        /// </summary>
        [Ignore, JsonProperty("isOrderConvertedBill")]
        public bool IsOrderConvertedBill { get; set; }

        [Ignore, JsonProperty("eInvoiceStatus"), JsonIgnore]
        public string EInvoiceStatus { get; set; }

        [Ignore, JsonProperty("irn"), JsonIgnore]
        public String Irn { get; set; }

        [Ignore, JsonProperty("qrCode"), JsonIgnore]
        public string QrCode { get; set; }

        [Column("eWayNo"),JsonIgnore,JsonProperty("eWayNo")]
        public string EWayNo { get; set; }

        [Column("eWayStatus"), JsonIgnore, JsonProperty("eWayStatus")]
        public string EWayStatus { get; set; }

        /// <summary>
        /// Column and JSON key are "userPrescriptionNo", differing from the property name.
        /// </summary>
        [JsonProperty("userPrescriptionNo")]
        [Column("userPrescriptionNo")]
        public string UserPrescriptionid { get; set; }

        [JsonProperty("prescriptionPk")]
        [Column("prescriptionPk")]
        public long PrescriptionPK { get; set; }

        [JsonProperty("repeatNumber")]
        [Column("repeatNumber")]
        public long RepeatNumber { get; set; }

        /// <summary>
        /// These keys are PascalCase, unlike the camelCase keys elsewhere. They must stay exactly
        /// as written because both the column names and the JSON keys follow them.
        /// </summary>
        [JsonProperty("TransactionCode")]
        [Column("TransactionCode")]
        public string TransactionCode { get; set; }
        [JsonProperty("HeaderResponseStatus")]
        [Column("HeaderResponseStatus")]
        public string HeaderResponseStatus { get; set; }
        [JsonProperty("PatientRefNumber")]
        [Column("PatientRefNumber")]
        public string PatientRefNumber { get; set; }
        [JsonProperty("PlanCode")]
        [Column("PlanCode")]
        public string PlanCode { get; set; }
        [JsonProperty("TotalClaimedAmount")]
        [Column("TotalClaimedAmount")]
        public double TotalClaimedAmount { get; set; }

        [JsonProperty("TotalAmountToBePaid")]
        [Column("TotalAmountToBePaid")]
        public double TotalAmountToBePaid { get; set; }
        /// <summary>
        /// Has JsonIgnore but no Ignore, so SQLite still stores it as a column named after the
        /// property, TotalItems. The same holds for InsuranceAmount below.
        /// </summary>
        [JsonIgnore]
        public string TotalItems { get; set; }
        [JsonIgnore]
        public string InsuranceAmount { get; set; }
        
        [Ignore, JsonIgnore]
        public bool IsStatusOverdue { get; set; }

        [Ignore, JsonIgnore]
        public bool IsStatusDue { get; set; }

        [Ignore, JsonIgnore]
        public int TokenNo { get; set; }

        [Ignore, JsonIgnore]
        public long OrderTypeId { get; set; }

        [Ignore, JsonIgnore]
        public List<RestaurantSaleModifierTax> ModifierTaxes { get; set; }

        /// <summary>
        /// In-memory service charge totals, separate from the stored ServiceChargeAmount near the
        /// end of the class.
        /// </summary>
        [Ignore, JsonIgnore]
        public double TotalServiceChargeAmount { get; set; }

        [Ignore, JsonIgnore]
        public double TotalInclusiveServiceChargeAmount { get; set; }

        [Column("packingCharge")]
        [JsonProperty("packingCharge")]
        public double PackingCharge { get; set; }

        [Ignore, JsonIgnore]
        public double TipsAmount { get; set; }

        /// <summary>
        /// A UI visibility value held only in memory, not a stored flag.
        /// </summary>
        [Ignore, JsonIgnore]
        public Visibility IsInActiveBill { get; set; }

        [Ignore, JsonIgnore]
        public List<RestaurantSaleModifier> Modifiers { get; set; }

        [JsonProperty("isAcknowledged"), Column("isAcknowledged"), JsonIgnore]
        public bool IsAcknowledged { get; set; }

        [Column("doNumber")]
        [JsonProperty("doNumber")]
        public string DoNumber { get; set; }

        /// <summary>
        /// FreightCharge maps to "shippingCharge" in both the table and JSON.
        /// </summary>
        [Column("shippingCharge")]
        [JsonProperty("shippingCharge")]
        public double FreightCharge { get; set; }

        /// <summary>
        /// Stored and serialized as given; it is not computed from Payments the way BalanceDue is.
        /// </summary>
        [Column("pendingAmount")]
        [JsonProperty("pendingAmount")]
        public double PendingAmount { get; set; }

        [Column("paymentStatus")]
        [JsonProperty("paymentStatus")]
        public string PaymentStatus { get; set; }

        [Ignore, JsonIgnore]
        public string BalanceDue
        {
            get
            {
                double balanceDue = 0;
                // When the online-orders setting is on, the result is always zero formatted and
                // Payments is not touched.
                if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
                {
                    return balanceDue.RoundedStringWithCurrency();
                }
                // Otherwise it is TotalAmount minus the sum of every payment's Amount. Total 500
                // with payments of 200 and 150 gives 150, and overpayment gives a negative figure.
                // Payments must be non-null here because LINQ Sum throws ArgumentNullException on
                // a null source, so the child list has to be loaded or initialised first.
                return (TotalAmount - (Payments.Sum(a => a.Amount))).RoundedStringWithCurrency();
            }
        }

        [Ignore, JsonIgnore]
        public DateTime SaleDateTime
        {
            // Parses BillDateTime through the ToDate helper with an empty argument on every read.
            // Nothing is cached, so each read repeats the parse.
            get { return BillDateTime.ToDate(""); }
        }

        /// <summary>
        /// Profit figures are stored and serialized as given; nothing in this class derives them.
        /// </summary>
        [Column("totalProfitAmount"),JsonProperty("totalProfitAmount")]
        public double TotalProfitAmount { get; set; }

        [Column("totalProfitPerc"), JsonProperty("totalProfitPerc")]
        public double TotalProfitPerc { get; set; }

        /// <summary>
        /// Stored and serialized as "serviceCharge". This is the value subtracted in
        /// TotalAmountWithCurrencyWithoutServiceCharge.
        /// </summary>
        [Column("serviceCharge"), JsonProperty("serviceCharge")]
        public double ServiceChargeAmount { get; set; }

        /// <summary>
        /// The percentage is kept alongside the amount; nothing here derives one from the other.
        /// </summary>
        [Column("serviceChargePercentage"), JsonProperty("serviceChargePercentage")]
        public double ServiceChargePercentage { get; set; }

        /// <summary>
        /// A display-only status held in memory, independent of the stored Status column.
        /// </summary>
        [Ignore, JsonIgnore]
        public string DisplayStatus { get; set; }
    }
}
