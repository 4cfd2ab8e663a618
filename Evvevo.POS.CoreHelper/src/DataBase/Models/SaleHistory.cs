/*
 * Describes JSON rows for sale items, each carrying invoice, customer and line-item fields plus a
 * list of serial numbers. The properties have no Column attributes, so only the JSON key mapping
 * is declared, and several property names differ from their keys. A few properties marked Ignore
 * and JsonIgnore, including WPF Visibility values, exist only in memory and are never filled by
 * deserialization.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    using Evvevo.POS.Core.Domain.Interfaces;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using SQLite;

    /// <summary>
    /// In Newtonsoft.Json, Title feeds JSON schema generation and does not change the serialized
    /// property keys.
    /// </summary>
    [JsonObject(Title = "saleHistory")]
    public class SaleHistory : ISaleHistory<SerialDetail>
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("name")]
        public string CustomerName { get; set; }

        [JsonProperty("address")]
        public string CustomerPlace { get; set; }

        /// <summary>
        /// The invoice date and number arrive as strings; InvoiceDate and InvoiceNo below are
        /// separate typed properties that deserialization leaves at their defaults.
        /// </summary>
        [JsonProperty("invoiceDate")]
        public string BillDate { get; set; }

        [JsonProperty("invoiceNo")]
        public string BillNo { get; set; }

        [JsonProperty("registerId")]
        public string RegisterId { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("itemId")]
        public string ItemId { get; set; }

        [JsonProperty("rowNo")]
        public int RowNo { get; set; }

        [JsonProperty("itemName")]
        public string ItemName { get; set; }

        [JsonProperty("skuNo")]
        public string SkuNo { get; set; }

        [JsonProperty("quantity")]
        public double Quantity { get; set; }

        [JsonProperty("freeQuantity")]
        public double FreeQuantity { get; set; }

        [JsonProperty("isFree")]
        public bool IsFree { get; set; }

        [JsonProperty("isReplacement")]
        public bool IsReplacement { get; set; }

        [JsonProperty("itemAmount")]
        public double Amount { get; set; }

        [JsonProperty("itemDiscAmount")]
        public double ItemDiscountAmount { get; set; }

        /// <summary>
        /// Pdisc and Cdisc hold the item and bill discount percentages under the keys
        /// "itemDiscPerc" and "billDiscPerc".
        /// </summary>
        [JsonProperty("itemDiscPerc")]
        public double Pdisc { get; set; }

        [JsonProperty("billDiscAmount")]
        public double BillDiscountAmount { get; set; }

        [JsonProperty("billDiscPerc")]
        public double Cdisc { get; set; }

        [JsonProperty("itemRate")]
        public double Price { get; set; }

        [JsonProperty("locationId")]
        public int LocationId { get; set; }

        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [JsonProperty("conversionName")]
        public string ConversionName { get; set; }

        [JsonProperty("mrp")]
        public double Mrp { get; set; }

        [JsonProperty("itemTaxPercentage")]
        public double ItemTaxPercentage { get; set; }

        [JsonProperty("sdisc")]
        public double Sdisc { get; set; }

        [JsonProperty("landing")]
        public double Landing { get; set; }

        [JsonProperty("repName")]
        public string RepName { get; set; }

        [JsonProperty("expiryDate")]
        public string ExpiryDate { get; set; }

        [JsonProperty("skuId")]
        public string SkuID { get; set; }

        /// <summary>
        /// This stays null when the JSON omits "serialDetails", so readers must handle a missing
        /// list as well as an empty one.
        /// </summary>
        [JsonProperty("serialDetails")]
        public List<SerialDetail> SerialDetails { get; set; }

        [JsonProperty("transactionType")]
        public string TransactionType { get; set; }

        [Ignore]
        [JsonIgnore]
        public string IsFreeValue { get; set; }

        [Ignore]
        [JsonIgnore]
        public DateTime InvoiceDate { get; set; }

        [Ignore]
        [JsonIgnore]
        public long InvoiceNo { get; set; }

        /// <summary>
        /// System.Windows.Visibility ties this model to WPF; these values are set in code only and
        /// are neither persisted nor serialized.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public Visibility FreeQuantityVisibility { get; set; }

        [Ignore]
        [JsonIgnore]
        public Visibility ZeroFreeQuantityVisibility { get; set; }
    }

    /// <summary>
    /// Holds one serial entry for an item row: BillNo, ItemCode and RowNo alongside two serial
    /// strings. BillNo is an int here, while SaleHistory.BillNo is a string.
    /// </summary>
    public class SerialDetail
    {
        [JsonProperty("billNo")]
        public int BillNo { get; set; }

        [JsonProperty("itemCode")]
        public int ItemCode { get; set; }

        [JsonProperty("rowNo")]
        public int RowNo { get; set; }

        [JsonProperty("serial1")]
        public string Serial1 { get; set; }

        [JsonProperty("serial2")]
        public string Serial2 { get; set; }
    } 
    }
