/*
 * Describes an order type: its tax formulas, its location, and the switches for packing, printing,
 * token, loyalty, salesman, online, delivery and customer handling. Column names and JSON keys are
 * identical, so payloads map straight onto rows. Most switches are strings rather than booleans,
 * while CustomerApplicable and IsDeleted are bools, so the string flags are tested by comparing
 * text. Each row carries its own created, updated and sync timestamps.
 */
using Newtonsoft.Json;
using SQLite;
using System;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OrderType
    {
        /// <summary>
        /// AutoId, not Id, is the primary key. The table enforces uniqueness only on AutoId, so
        /// several rows may share an Id, and a lookup by Id can return more than one row.
        /// </summary>
        [SQLite.Column("autoId"), Newtonsoft.Json.JsonProperty("autoId")]
        [PrimaryKey]
        public long AutoId { get; set; }

        [SQLite.Column("id"), Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }

        [SQLite.Column("name"), Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// TaxFormula and GSTFormulaId hold numeric ids as longs; nothing in this class resolves
        /// them to formulas.
        /// </summary>
        [SQLite.Column("taxFormula"), Newtonsoft.Json.JsonProperty("taxFormula")]
        public long TaxFormula { get; set; }
        [SQLite.Column("gstFormulaId"), Newtonsoft.Json.JsonProperty("gstFormulaId")]
        public long GSTFormulaId { get; set; }
        /// <summary>
        /// This is a string flag rather than a bool, like the other *Applicable switches except
        /// CustomerApplicable.
        /// </summary>
        [SQLite.Column("packingAmountApplicable"), Newtonsoft.Json.JsonProperty("packingAmountApplicable")]
        public string PackingAmountApplicable { get; set; }
        [SQLite.Column("enableDefaultDiscount"), Newtonsoft.Json.JsonProperty("enableDefaultDiscount")]
        public string EnableDefaultDiscount { get; set; }
        [SQLite.Column("status"), Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }
        [SQLite.Column("locationId"), Newtonsoft.Json.JsonProperty("locationId")]
        public long LocationId { get; set; }
        [SQLite.Column("locationName"), Newtonsoft.Json.JsonProperty("locationName")]
        public string LocationName { get; set; }
        [SQLite.Column("locationTaxType"), Newtonsoft.Json.JsonProperty("locationTaxType")]
        public string LocationTaxType { get; set; }
        /// <summary>
        /// Left at 0 when the payload omits noOfCopies.
        /// </summary>
        [SQLite.Column("noOfCopies"), Newtonsoft.Json.JsonProperty("noOfCopies")]
        public int NoOfCopies { get; set; }
        [SQLite.Column("tokenNoApplicable"), Newtonsoft.Json.JsonProperty("tokenNoApplicable")]
        public string TokenNoApplicable { get; set; }
        [SQLite.Column("kotPrintApplicable"), Newtonsoft.Json.JsonProperty("kotPrintApplicable")]
        public string KotPrintApplicable { get; set; }
        [SQLite.Column("receiptPrintApplicable"), Newtonsoft.Json.JsonProperty("receiptPrintApplicable")]
        public string ReceiptPrintApplicable { get; set; }
        [SQLite.Column("loyaltyApplicable"), Newtonsoft.Json.JsonProperty("loyaltyApplicable")]
        public string LoyaltyApplicable { get; set; }
        [SQLite.Column("isDineIn"), Newtonsoft.Json.JsonProperty("isDineIn")]
        public string IsDineIn { get; set; }
        [SQLite.Column("salesmanApplicable"), Newtonsoft.Json.JsonProperty("salesmanApplicable")]
        public string SalesmanApplicable { get; set; }
        [SQLite.Column("onlineApplicable"), Newtonsoft.Json.JsonProperty("onlineApplicable")]
        public string OnlineApplicable { get; set; }
        [SQLite.Column("deliveryChargeApplicable"), Newtonsoft.Json.JsonProperty("deliveryChargeApplicable")]
        public string DeliveryChargeApplicable { get; set; }
        /// <summary>
        /// The only applicability switch typed as bool, so it is tested directly rather than by
        /// comparing text.
        /// </summary>
        [SQLite.Column("customerApplicable"), Newtonsoft.Json.JsonProperty("customerApplicable")]
        public bool CustomerApplicable { get; set; }
        [SQLite.Column("telephoneOrderApplicable"), Newtonsoft.Json.JsonProperty("telephoneOrderApplicable")]
        public string TelephoneOrderApplicable { get; set; }
        [SQLite.Column("orderLimit"), Newtonsoft.Json.JsonProperty("orderLimit")]
        public double OrderLimit { get; set; }

        [SQLite.Column("isDeleted"), Newtonsoft.Json.JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// sqlite-net stores DateTime as ticks or as text depending on the connection's
        /// storeDateTimeAsTicks setting. Rows must therefore be written and read through
        /// connections opened the same way.
        /// </summary>
        [SQLite.Column("createdAt"), Newtonsoft.Json.JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }

        [SQLite.Column("updatedAt"), Newtonsoft.Json.JsonProperty("updatedAt")]
        public DateTime UpdatedAt { get; set; }

        [SQLite.Column("syncTS"), Newtonsoft.Json.JsonProperty("syncTS")]
        public long SyncTS { get; set; }
    }
}
