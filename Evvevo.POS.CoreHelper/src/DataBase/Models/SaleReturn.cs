/*
 * Models a refund document as one JSON object: header identifiers, dates, totals, tax, discount
 * and offer figures, and nested lists of returned products, taxes, payments, serials, customers,
 * ingredients and matrix details. Members marked JsonIgnore stay in memory only and carry display,
 * print and e-invoice values that are not sent. Where a member also has a JsonProperty name,
 * JsonIgnore still wins. TotalAmountWithCurrency is the only computed member, and it reads from
 * TotalAmount.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLiteNetExtensions.Attributes;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Domain.Models;


namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Title is schema metadata only. It does not wrap the serialized object under a refund key.
    /// </summary>
    [JsonObject(Title = "refund")]
    public class SaleReturn : ISaleReturn
    {
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }

        [JsonProperty("billNo")]
        public string BillNo { get; set; }

        [JsonProperty("sessionId")]
        public long SessionId { get; set; }

        [JsonIgnore]
        [JsonProperty("invoiceNo")]
        public string InvoiceNo { get; set; }

        [JsonProperty("adjustedBillNo")]
        public string AdjustedBillNo { get; set; }

        [JsonProperty("registerName")]
        public string RegisterName { get; set; }

        [JsonProperty("billRegisterName")]
        public string BillRegisterName { get; set; }

        [JsonProperty("returnDate")]
        public string ReturnDate { get; set; }

        [JsonIgnore]
        [JsonProperty("saleDate")]
        public string SaleDate { get; set; }

        [JsonIgnore]
        [JsonProperty("transactionPrefix")]
        public string TransactionPrefix { get; set; }

        [JsonProperty("companyId")]
        public long CompanyId { get; set; }

        [JsonProperty("divisionId")]
        public int DivisionId { get; set; }

        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [JsonProperty("customerId")]
        public long CustomerId { get; set; }

        [JsonProperty("totalAmount")]
        public double TotalAmount { get; set; }

        /// <summary>
        /// This is computed on every read from TotalAmount through DoubleHelper, so it always
        /// follows TotalAmount. JsonIgnore keeps the display text out of the payload.
        /// </summary>
        [JsonIgnore]
        public string TotalAmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(this.TotalAmount);
            }
        }

        /// <summary>
        /// IsGstExempted and TaxType pass through as sent, and no member here applies them to the
        /// tax totals.
        /// </summary>
        [JsonProperty("isGstExempted")]
        public bool IsGstExempted { get; set; }

        [JsonProperty("taxType")]
        public string TaxType { get; set; }

        [JsonProperty("totalTaxAmount")]
        public double TotalTaxAmount { get; set; }

        [JsonProperty("totalInclusiveTaxAmount")]
        public double TotalInclusiveTaxAmount { get; set; }

        [JsonProperty("roundOffAmount")]
        public double RoundOffAmount { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("remarks")]
        public string Remarks { get; set; }

        [JsonProperty("paymentAmount")]
        public double PaymentAmount { get; set; }

        /// <summary>
        /// TotalProducts and TotalQuantity are doubles, so fractional counts are carried exactly as
        /// given.
        /// </summary>
        [JsonProperty("totalProducts")]
        public double TotalProducts { get; set; }

        [JsonProperty("totalQuantity")]
        public double TotalQuantity { get; set; }

        /// <summary>
        /// Free quantity is held locally and not sent, unlike TotalQuantity.
        /// </summary>
        [JsonIgnore]
        public double TotalFreeQuantity { get; set; }

        [JsonProperty("totalBillDiscountAmount")]
        public double TotalBillDiscountAmount { get; set; }

        [JsonProperty("totalBillDiscountPercentage")]
        public double TotalBillDiscountPercentage { get; set; }

        [JsonProperty("totalItemDiscountAmount")]
        public double TotalItemDiscountAmount { get; set; }

        [JsonProperty("billType")]
        public string BillType { get; set; }

        [JsonProperty("configDetails")]
        public string ConfigDetails { get; set; }

        /// <summary>
        /// Each list is sent as a JSON array under its name. No list is created here, so a list
        /// that is never assigned stays null.
        /// </summary>
        [JsonProperty("products")]
        public IList<SaleProductReturn> Products { get; set; }

        [JsonProperty("productTaxes")]
        public IList<SaleProductTax> ProductTaxes { get; set; }

        [JsonProperty("payments")]
        public IList<SaleReturnPayment> Payments { get; set; }

        [JsonProperty("serialDetails")]
        public IList<SaleSerialDetail> SerialDetails { get; set; }

        [JsonProperty("customers")]
        public IList<SaleReturnCustomer> Customers { get; set; }

        /// <summary>
        /// Doctors, denominations and customer attributes stay local, because JsonIgnore keeps them
        /// off the refund JSON.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("doctors")]
        public IList<SaleDoctor> Doctors { get; set; }

        [JsonProperty("ingredients")]
        public IList<SaleIngredient> Ingredients { get; set; }

        [JsonIgnore]
        [JsonProperty("denominations")]
        public IList<SaleDenomination> Denominations { get; set; }

        [JsonIgnore]
        [JsonProperty("saleCustomerAttribute")]
        public IList<SaleCustomerAttribute> CustomerAttributes { get; set; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("taxes")]
        public IList<SaleTax> Taxes { get; set; }

        [JsonIgnore]
        [JsonProperty("priceLevelId")]
        public long PriceLevelId { get; set; }

        /// <summary>
        /// The JSON carries ClientUID and BillNo but not this Id.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("repCode")]
        public long RepCode { get; set; }

        /// <summary>
        /// From here, the JsonIgnore members are working values such as tendered amount, balance,
        /// price without tax and tax summaries. Nothing in this class sets them, and they are never
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public string UserName { get; set; }

        [JsonIgnore]
        public double TenderedAmount { get; set; }

        [JsonIgnore]
        public double Balance { get; set; }

        [JsonIgnore]
        public double TotalPriceWithoutTax { get; set; }

        [JsonIgnore]
        public TotalSaleTaxSummary TotalSaleTaxSummary { get; set; }

        [JsonIgnore]
        public IList<SaleTaxSummary> SaleTaxSummary { get; set; }

        /// <summary>
        /// It is typed as object, so any organization model can be attached. It is not serialized.
        /// </summary>
        [JsonIgnore]
        public object Organization { get; set; }

        [JsonIgnore]
        public string BillTypeName { get; set; }

        [JsonIgnore]
        public string BillDate { get; set; }

        [JsonIgnore]
        public string SaleId { get; set; }

        [JsonProperty("matrixDetails")]
        public List<SaleMatrixDetail> MatrixDetails { get; set; }

        /// <summary>
        /// The C# name differs from the wire name, and this value travels as govtApiRefno.
        /// </summary>
        [JsonProperty("govtApiRefno")]
        public string TransactionRefNo { get; set; }

        /// <summary>
        /// SalesType goes on the wire as a true or false flag, not as a name or code.
        /// </summary>
        [JsonProperty("salesType")]
        public bool SalesType { get; set; }

        /// <summary>
        /// This travels as extraCessAmount, without the Total prefix.
        /// </summary>
        [JsonProperty("extraCessAmount")]
        public double TotalExtraCessAmount { get; set; }

        /// <summary>
        /// ReturnDateTime is not sent. The payload carries the ReturnDate string instead.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("returnDateTime")]
        public DateTime ReturnDateTime { get; set; }

        /// <summary>
        /// OfferCode is sent but OfferAmount is not. Likewise, the bill offer percentage and amount
        /// are sent but BillOfferTotalAmount is not.
        /// </summary>
        [JsonProperty("offerCode")]
        public int OfferCode { get; set; }

        [JsonIgnore]
        [JsonProperty("offerAmount")]
        public double OfferAmount { get; set; }

        [JsonProperty("billOfferPercentage")]
        public double BillOfferPercentage { get; set; }

        [JsonProperty("billOfferAmount")]
        public double BillOfferAmount { get; set; }

        [JsonIgnore]
        [JsonProperty("billOfferTotalAmount")]
        public double BillOfferTotalAmount { get; set; }

        /// <summary>
        /// The scheme discount code, percentage and amount are sent side by side, and nothing here
        /// derives one from another.
        /// </summary>
        [JsonProperty("schemeBillDiscountOfferCode")]
        public int SchemeBillDiscountOfferCode { get; set; }

        [JsonProperty("schemeBillDiscountPercentage")]
        public double SchemeBillDiscountPercentage { get; set; }

        [JsonProperty("schemeBillDiscountAmount")]
        public double SchemeBillDiscountAmount { get; set; }

        /// <summary>
        /// This travels as totalFlatOfferDiscountAmount.
        /// </summary>
        [JsonProperty("totalFlatOfferDiscountAmount")]
        public double TotalFlatOfferAmount { get; set; }

        /// <summary>
        /// Print output is held on the object but never serialized.
        /// </summary>
        [JsonIgnore]
        public DirectPrintString PrintString { get; set; }

        /// <summary>
        /// The manual bill fields are sent as given. ManualBillDate is a string, so its format is
        /// whatever the caller writes.
        /// </summary>
        [JsonProperty("manualBillNo")]
        public string ManualBillNo { get; set; }

        [JsonProperty("manualBillAmount")]
        public double ManualBillAmount { get; set; }

        [JsonProperty("manualBillDate")]
        public string ManualBillDate { get; set; }

        /// <summary>
        /// E-invoice status, IRN and QR code are held locally only, because JsonIgnore overrides
        /// their JsonProperty names.
        /// </summary>
        [JsonProperty("eInvoiceStatus")]
        [JsonIgnore]
        public string EInvoiceStatus { get; set; }

        [JsonProperty("irn")]
        [JsonIgnore]
        public string Irn { get; set; }

        [JsonProperty("qrCode")]
        [JsonIgnore]
        public string QrCode { get; set; }
    }
}
