/*
 * Holds a customer collection entry: the total received, register and session, the bills it
 * settles and the payments that made it up. Several fields are mapped to SQLite columns but hidden
 * from JSON. As a result, the serialized form carries only the customer, total amount, register
 * name, date, session, user, bills and payments.
 */
using SQLite;
using System;
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class CollectionEntry : ICollectionEntry
    {
        /// <summary>
        /// The property is named CustomerCode, but both the column and the JSON key are customerId.
        /// </summary>
        [Column("customerId")]
        [JsonProperty("customerId")]
        public long CustomerCode { get; set; }

        [Column("totalAmount")]
        [JsonProperty("totalAmount")]
        public double TotalAmount { get; set; }

        /// <summary>
        /// JsonIgnore overrides the JsonProperty name here and on the other hidden fields. These
        /// values are stored locally but never sent or read as JSON.
        /// </summary>
        [Column("locationId")]
        [JsonProperty("locationId")]
        [JsonIgnore]
        public long LocationId { get; set; }

        [Column("registerId")]
        [JsonProperty("registerId")]
        [JsonIgnore]
        public long RegisterId { get; set; }

        [Column("registerName")]
        [JsonProperty("registerName")]
        public string RegisterName { get; set; }

        /// <summary>
        /// Stored and serialized under the name tranDateTime as a raw string.
        /// </summary>
        [Column("tranDateTime")]
        [JsonProperty("tranDateTime")]
        public string TranDate { get; set; }

        [Column("sessionId")]
        [JsonProperty("sessionId")]
        public long SessionId { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [Column("invoiceNo")]
        [JsonProperty("invoiceNo")]
        [JsonIgnore]
        public string InvoiceNo { get; set; }

        [Column("bills")]
        [JsonProperty("bills")]
        public List<CollectionEntryBill> BillNos { get; set; }

        [Column("payments")]
        [JsonProperty("payments")]
        public List<CollectionEntryPayment> Payments { get; set; }

        [Column("Organization")]
        [JsonIgnore]
        public object Organization { get; set; }

        [Column("headerBillTypeName")]
        [JsonIgnore]
        public String HeaderBillTypeName { get; set; }

        [Column("SuccessId"), JsonIgnore]
        public String SuccessId { get; set; }
    }
}
