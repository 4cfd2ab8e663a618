/*
 * Describes a sales order both as a SQLite row and as a JSON object using the names in the
 * JsonProperty attributes. Amounts, tax splits, customer, staff and location codes are flat
 * columns. Detail lines and prescription records are child lists that SQLiteNetExtensions writes
 * and reads with the order when its with-children calls are used. Several other properties are
 * kept out of the table with Ignore, out of JSON with JsonIgnore, or out of both, and then live
 * only in memory.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Title only feeds JSON schema metadata; it does not wrap or rename the serialized object.
    /// </summary>
    [JsonObject(Title = "optSalesOrder")]
    public class SalesOrder : ISaleOrder
    {
        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// OrderNo is the primary key and is not auto-incremented, so it must be set before insert
        /// and be unique per order.
        /// </summary>
        [Column("orderNo")]
        [JsonProperty("orderNo")]
        [PrimaryKey]
        public long OrderNo { get; set; }

        [Column("orderDate")]
        [JsonProperty("orderDate")]
        public string OrderDate { get; set; }

        [Column("custCode")]
        [JsonProperty("custCode")]
        public long CustCode { get; set; }

        [Column("custInfo")]
        [JsonProperty("custInfo")]
        public string CustInfo { get; set; }

        [Column("orderAmnt")]
        [JsonProperty("orderAmnt")]
        public double OrderAmount { get; set; }

        /// <summary>
        /// Computed from OrderAmount on every read through DoubleHelper, so it never goes stale but
        /// is neither stored nor serialized.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public string OrderAmountWithCurrency => DoubleHelper.RoundedStringWithCurrency(OrderAmount);

        [Column("noOfItems")]
        [JsonProperty("noOfItems")]
        public int NumberOfItems { get; set; }

        [Column("advAmnt")]
        [JsonProperty("advAmnt")]
        public double AdvanceAmount { get; set; }

        [Column("roundOff")]
        [JsonProperty("roundOff")]
        public double RoundOff { get; set; }

        [Column("deliveryAmnt")]
        [JsonProperty("deliveryAmnt")]
        public double DeliveryAmount { get; set; }

        [Column("packingAmnt")]
        [JsonProperty("packingAmnt")]
        public double PackingAmount { get; set; }

        [Column("freightAmnt")]
        [JsonProperty("freightAmnt")]
        public double FreightAmount { get; set; }

        [Column("miscAmnt")]
        [JsonProperty("miscAmnt")]
        public double MiscellaneousAmount { get; set; }

        [Column("totalTaxAmnt")]
        [JsonProperty("totalTaxAmnt")]
        public double TotalTaxAmount { get; set; }

        [Column("sgst")]
        [JsonProperty("sgst")]
        public double SgstAmount { get; set; }

        [Column("cgst")]
        [JsonProperty("cgst")]
        public double CgstAmount { get; set; }

        [Column("igst")]
        [JsonProperty("igst")]
        public double IgstAmount { get; set; }

        [Column("cessAmnt")]
        [JsonProperty("cessAmnt")]
        public double CessAmount { get; set; }

        [Column("calamityCessAmnt")]
        [JsonProperty("calamityCessAmnt")]
        public double CalamityCessAmount { get; set; }

        [Column("repCode")]
        [JsonProperty("repCode")]
        public long RepCode { get; set; }

        /// <summary>
        /// JsonIgnore takes effect over the JsonProperty name, so the salesman name is stored in
        /// SQLite but not written to or read from JSON.
        /// </summary>
        [Column("salesManName")]
        [JsonProperty("salesManName")]
        [JsonIgnore]
        public string SalesManName { get; set; }

        [Column("remarks")]
        [JsonProperty("remarks")]
        public string Remarks { get; set; }

        //CounterCodeAndIndexItem
        [Column("counterCode")]
        [JsonProperty("counterCode")]
        public string CounterCode { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [Column("compId")]
        [JsonProperty("compId")]
        public long CompanyId { get; set; }

        [Column("divId")]
        [JsonProperty("divId")]
        public int DivisionId { get; set; }

        [Column("locId")]
        [JsonProperty("locId")]
        public long LocationId { get; set; }

        [Column("ordTime")]
        [JsonProperty("ordTime")]
        public string OrderTime { get; set; }

        [Column("docCode")]
        [JsonProperty("docCode")]
        public int DoctorCode { get; set; }

        [Column("otherTaxPerc")]
        [JsonProperty("otherTaxPerc")]
        public double OtherTaxPercentage { get; set; }

        [Column("othersTaxOpt")]
        [JsonProperty("othersTaxOpt")]
        public int OtherTaxOption { get; set; }

        [Column("custLocation")]
        [JsonProperty("custLocation")]
        public int CustomerLocation { get; set; }

        [Column("channelCode")]
        [JsonProperty("channelCode")]
        public int ChannelCode { get; set; }

        /// <summary>
        /// OneToMany derives from sqlite-net's Ignore, so no soDtl column is created. The details
        /// are saved and loaded as separate rows by the cascade calls, and a plain Insert or Get
        /// skips them.
        /// </summary>
        [Column("soDtl")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("soDtl")]
        public List<SalesOrderDetail> SalesOrderDetails { get; set; }

        /// <summary>
        /// Not sent in JSON and not stored as a column; held in memory only.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("jobOrderDetails")]
        [Column("jobOrderDetails")]
        [Ignore]
        public List<JobOrder> JobOrderDetails { get; set; }
        
        /// <summary>
        /// Prescription masters follow the same cascade pattern as the detail lines and live in
        /// their own table rather than in a column.
        /// </summary>
        [Column("prescriptionMast")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("prescriptionMast")]
        public List<OptPrescriptionMaster> PrescriptionMasters { get; set; }

        /// <summary>
        /// The status enum is stored as an integer and, with no converter applied, serialized as
        /// its numeric value. SaleToSOStatus further down uses the same enum.
        /// </summary>
        [Column("status")]
        [JsonProperty("status")]
        public SalesOrderStaus SalesOrderStatus { get; set; }

        [Column("orderPk")]
        [JsonProperty("orderPk")]
        public int OrderPk { get; set; }

        [Column("offerCode")]
        [JsonProperty("offerCode")]
        public double OfferCode { get; set; }

        [Column("offerAmount")]
        [JsonProperty("offerAmount")]
        public double OfferAmount { get; set; }

        [Column("billOfferPercentage")]
        [JsonProperty("billOfferPercentage")]
        public double BillOfferPercentage { get; set; }

        [Column("billOfferAmount")]
        [JsonProperty("billOfferAmount")]
        public double BillOfferAmount { get; set; }

        [Column("billOfferTotalAmount")]
        [JsonProperty("billOfferTotalAmount")]
        public double BillOfferTotalAmount { get; set; }

        [Column("voucherNo")]
        [JsonProperty("voucherNo")]
        public int VoucherNo { get; set; }

        /// <summary>
        /// Payments are read from and written to JSON under payments, but Ignore keeps them out of
        /// the table, so an order read back from SQLite has this list null.
        /// </summary>
        [Column("payments")]
        [JsonProperty("payments")]
        [Ignore]
        public List<SalePayment> Payments { get; set; }

        /// <summary>
        /// Stored with the order but excluded from JSON, so an order deserialized from JSON keeps
        /// SessionId at zero until it is set.
        /// </summary>
        [Column("sessionId")]
        [JsonProperty("sessionId")]
        [JsonIgnore]
        public int SessionId { get; set; }

        [Column("deliveryMode")]
        [JsonProperty("deliveryMode")]
        public int DeliveryMode { get; set; }

        [Column("clientUID")]
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }

        /// <summary>
        /// Neither stored nor serialized; these objects exist only while the order is in memory and
        /// must be rebuilt after loading.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public SaleOrderCustomer Customers { get; set; }

        [Ignore]
        [JsonIgnore]
        public List<SaleTax> Taxes { get; set; }

        #region NotImplementedInAngularPOS

        /// <summary>
        /// The properties in this region are likewise memory-only and are filled by neither the
        /// database nor JSON.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public TotalSaleTaxSummary TotalSaleTaxSummary { get; set; }

        [JsonIgnore]
        [Ignore]
        public List<SaleProductTax> ProductTaxes { get; set; }

        [JsonIgnore]
        [Ignore]
        public IList<SaleTaxSummary> SaleTaxSummary { get; set; }

        [JsonIgnore]
        [Ignore]
        public object Organization { get; set; }
        #endregion NotImplementedInAngularPOS

        [JsonIgnore]
        [Ignore]
        public List<OptPrescriptionDtl> PrescriptionDtls { get; set; }

        /// <summary>
        /// A second status field on the same enum, stored and serialized as soStatus separately
        /// from status.
        /// </summary>
        [Column("soStatus")]
        [JsonProperty("soStatus")]
        public SalesOrderStaus SaleToSOStatus { get; set; }

        [Column("billDiscountAmount")]
        [JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        [Column("billDiscountPercent")]
        [JsonProperty("billDiscountPercent")]
        public double BillDiscountPercent { get; set; }

        /// <summary>
        /// DeliveryName is stored in SQLite but left out of JSON, since JsonIgnore overrides the
        /// JsonProperty name.
        /// </summary>
        [JsonIgnore]
        [Column("deliveryName")]
        [JsonProperty("deliveryName")]
        public string DeliveryName { get; set; }
    }
}
