/*
 * Shapes a service-sale invoice for JSON. ServiceSales is the header and holds its lines as a list
 * of ServiceSalesDetails, which serializes as a nested "items" array. Neither class declares a
 * primary key, and each Column attribute repeats its JSON key.
 */
using System;
using System.Collections.Generic;
using Evvevo.POS.CoreHelper.HelperModels;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// One invoice line. TotalAmount is whatever the caller sets; nothing here derives it from
    /// Quantity, UnitPrice or Discount.
    /// </summary>
    public class ServiceSalesDetails
    {
        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("quantity")]
        [JsonProperty("quantity")]
        public double Quantity { get; set; }

        [Column("unitPrice")]
        [JsonProperty("unitPrice")]
        public double UnitPrice { get; set; }

        /// <summary>
        /// Serialized as a JSON array of strings; a null list is written as null.
        /// </summary>
        [Column("labels")]
        [JsonProperty("labels")]
        public List<string> Labels { get; set; }

        [Column("discount")]
        [JsonProperty("discount")]
        public double Discount { get; set; }

        [Column("totalAmount")]
        [JsonProperty("totalAmount")]
        public double TotalAmount { get; set; }

    }
    public class ServiceSales
    {
        /// <summary>
        /// Newtonsoft writes this DateTime in ISO 8601 form by default.
        /// </summary>
        [Column("invoiceDate")]
        [JsonProperty("invoiceDate")]
        public DateTime InvoiceDate { get; set; }

        [Column("cashier")]
        [JsonProperty("cashier")]
        public string Cashier { get; set; }

        [Column("informationTax")]
        [JsonProperty("informationTax")]
        public string InformationTax { get; set; }

        [Column("transactionType")]
        [JsonProperty("transactionType")]
        public string TransactionType { get; set; }

        [Column("paymentType")]
        [JsonProperty("paymentType")]
        public string PaymentType { get; set; }

        [Column("invoiceNumber")]
        [JsonProperty("invoiceNumber")]
        public long InvoiceNumber { get; set; }

        /// <summary>
        /// A null Items list is written as null, not as an empty array.
        /// </summary>
        [Column("items")]
        [JsonProperty("items")]
        public List<ServiceSalesDetails> Items { get; set; }

        /// <summary>
        /// A string here, so it serializes as a quoted value, unlike the numeric customerId in
        /// SaleCustomer.
        /// </summary>
        [Column("customerId")]
        [JsonProperty("customerId")]
        public string CustomerId { get; set; }

        [Column("vendorInvoiceId")]
        [JsonProperty("vendorInvoiceId")]
        public string VendorInvoiceId { get; set; }

        [Column("tinNo")]
        [JsonProperty("tinNo")]
        public string TinNo { get; set; }

    }
}
