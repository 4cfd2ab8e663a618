/*
 * Describes one restaurant sale as a single SQLite-net row and as a Newtonsoft JSON object, with
 * its detail lines held in child tables. Scalar properties map to columns and JSON keys of the
 * same camel-case name. The OneToMany lists are not columns: SQLiteNetExtensions stores each list
 * as rows of its own table, whose ClientUID foreign key holds this sale's ClientUID. In JSON the
 * lists travel nested inside the sale, whereas in the database they are joined back only through
 * the extension's WithChildren calls.
 */
using Evvevo.POS.Core.Domain.Models;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Opt-out member serialization: every public property is serialized unless marked JsonIgnore,
    /// so a property without JsonProperty still appears in JSON under its C# name.
    /// </summary>
    [JsonObject]
    public class RestaurantSale
    {
        [Column("sessionId")]
        [JsonProperty("sessionId")]
        public long SessionId { get; set; }

        /// <summary>
        /// An ordinary column, not the row key; rows are identified by ClientUID, so two stored
        /// sales may share a SaleId, and child rows never refer to it.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        public string SaleId { get; set; }

        [Column("registerId")]
        [JsonProperty("registerId")]
        public long RegisterId { get; set; }

        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("invoiceNo")]
        [JsonProperty("invoiceNo")]
        public string InvoiceNo { get; set; }

        [Column("tokenNo")]
        [JsonProperty("tokenNo")]
        public int TokenNo { get; set; }

        [Column("orderTypeId")]
        [JsonProperty("orderTypeId")]
        public long OrderTypeId { get; set; }

        /// <summary>
        /// Neither stored nor serialized, so it lives only on the in-memory object and is lost on
        /// every database or JSON round trip.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public DirectPrintString PrintString { get; set; }

        [Column("saleDate")]
        [JsonProperty("saleDate")]
        public string SaleDate { get; set; }

        [Column("totalAmount")]
        [JsonProperty("totalAmount")]
        public double TotalAmount { get; set; }

        [Column("totalTaxAmount")]
        [JsonProperty("totalTaxAmount")]
        public double TotalTaxAmount { get; set; }

        [Column("totalDiscountAmount")]
        [JsonProperty("totalDiscountAmount")]
        public double TotalDiscountAmount { get; set; }

        [Column("totalItemDiscountAmount")]
        [JsonProperty("totalItemDiscountAmount")]
        public double TotalItemDiscountAmount { get; set; }

        [Column("roundOffAmount")]
        [JsonProperty("roundOffAmount")]
        public double RoundOffAmount { get; set; }

        [Column("roundOffType")]
        [JsonProperty("roundOffType")]
        public int RoundOffType { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }    

        [Column("deliveryTypeId")]
        [JsonProperty("deliveryTypeId")]
        public int DeliveryTypeId { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [Column("notes")]
        [JsonProperty("notes")]
        public string Notes { get; set; }

        [Column("paymentAmount")]
        [JsonProperty("paymentAmount")]
        public double PaymentAmount { get; set; }

        [Column("totalProducts")]
        [JsonProperty("totalProducts")]
        public double TotalProducts { get; set; }

        [Column("totalQuantity")]
        [JsonProperty("totalQuantity")]
        public double TotalQuantity { get; set; }

        /// <summary>
        /// The table's primary key, and the value that every child row's ClientUID foreign key
        /// copies. It is a string without AutoIncrement, so the caller must assign it before the
        /// first insert. A plain Insert of a second sale with the same value fails on the key,
        /// while InsertOrReplace overwrites the stored sale.
        /// </summary>
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [PrimaryKey]
        public string ClientUID { get; set; }

        [Column("totalInclusiveTaxAmount")]
        [JsonProperty("totalInclusiveTaxAmount")]
        public double TotalInclusiveTaxAmount { get; set; }

        /// <summary>
        /// SQLiteNetExtensions relationship attributes derive from SQLite-net's Ignore, so the
        /// Column name here creates no column and matters only through JsonProperty. With
        /// CascadeOperation.All, the recursive WithChildren insert, read and delete calls carry
        /// these rows along with the sale, while plain SQLite-net calls leave the list untouched or
        /// null.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("itemTaxes")]
        [JsonProperty("itemTaxes")]
        public List<RestaurantSaleItemTax> ItemTaxes { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("modifierTaxes")]
        [JsonProperty("modifierTaxes")]
        public List<RestaurantSaleModifierTax> ModifierTaxes { get; set; }

        [Column("totalServiceChargeAmount")]
        [JsonProperty("totalServiceChargeAmount")]
        public double TotalServiceChargeAmount { get; set; }

        [Column("totalInclusiveServiceChargeAmount")]
        [JsonProperty("totalInclusiveServiceChargeAmount")]
        public double TotalInclusiveServiceChargeAmount { get; set; }

        [Column("totalPackingAmount")]
        [JsonProperty("totalPackingAmount")]
        public double TotalPackingAmount { get; set; }

        [Column("customerEmail")]
        [JsonProperty("customerEmail")]
        public string CustomerEmail { get; set; }

        [Column("customerDiscountPercentage")]
        [JsonProperty("customerDiscountPercentage")]
        public double CustomerDiscountPercentage { get; set; }

        [Column("customerDiscountAmount")]
        [JsonProperty("customerDiscountAmount")]
        public double CustomerDiscountAmount { get; set; }

        [Column("tipsAmount")]
        [JsonProperty("tipsAmount")]
        public double TipsAmount { get; set; }

        [Column("salesmanId")]
        [JsonProperty("salesmanId")]
        public long SalesmanId { get; set; }

        [Column("salesmanCommissionPerc")]
        [JsonProperty("salesmanCommissionPerc")]
        public string SalesmanCommissionPerc { get; set; }
        
        [Column("deliveryChargeAmount")]
        [JsonProperty("deliveryChargeAmount")]
        public double DeliveryChargeAmount { get; set; }

        [Column("deliveryChargeId")]
        [JsonProperty("deliveryChargeId")]
        public int DeliveryChargeId { get; set; }

        [Column("couponCode")]
        [JsonProperty("couponCode")]
        public string CouponCode { get; set; }

        [Column("cgstAmount")]
        [JsonProperty("cgstAmount")]
        public double CgstAmount { get; set; }

        [Column("sgstAmount")]
        [JsonProperty("sgstAmount")]
        public double SgstAmount { get; set; }

        /// <summary>
        /// IgstAmount and CessAmount are text, unlike the double CgstAmount and SgstAmount above,
        /// so they must be parsed before the tax parts are summed.
        /// </summary>
        [Column("igstAmount")]
        [JsonProperty("igstAmount")]
        public string IgstAmount { get; set; }

        [Column("cessAmount")]
        [JsonProperty("cessAmount")]
        public string CessAmount { get; set; }

        [Column("taxType")]
        [JsonProperty("taxType")]
        public string TaxType { get; set; }

        [Column("isExempted")]
        [JsonProperty("isExempted")]
        public bool IsExempted { get; set; }

        /// <summary>
        /// Has JsonIgnore but no Ignore, so it is a database column named after the property yet
        /// never appears in the sale's JSON.
        /// </summary>
        [JsonIgnore]
        public string SalesJSONString { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("items")]
        [JsonProperty("items")]
        public List<RestaurantSaleProduct> Items { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("modifiers")]
        [JsonProperty("modifiers")]
        public List<RestaurantSaleModifier> Modifiers { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("discounts")]
        [JsonProperty("discounts")]
        public List<RestaurantSaleDiscount> Discounts { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("taxes")]
        [JsonProperty("taxes")]
        public List<RestaurantSaleTax> Taxes { get; set; }

        /// <summary>
        /// RestaurantSalePayment uses ClientUID as its foreign key, so a recursive delete of the
        /// sale also removes its payment rows.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("payments")]
        [JsonProperty("payments")]
        public List<RestaurantSalePayment> Payments { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("customers")]
        [JsonProperty("customers")]
        public List<RestaurantSaleCustomer> Customers { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("deliveryDetails")]
        [JsonProperty("deliveryDetails")]
        public List<RestaurantSaleDeliveryDetail> DeliveryDetails { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("comboItems")]
        [JsonProperty("comboItems")]
        public List<RestaurantSaleComboItem> ComboItems { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("customerLoyalty")]
        [JsonProperty("customerLoyalty")]
        public List<RestaurantSaleCustomerLoyalty> CustomerLoyalty { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("packingItems")]
        [JsonProperty("packingItems")]
        public List<RestaurantSalePackingItem> PackingItems { get; set; }

        /// <summary>
        /// Has Ignore but no JsonIgnore, so it is never stored, yet it is written to JSON and read
        /// back under the key CustomerNameForDisplay.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string CustomerNameForDisplay { get; set; }
    }
}
