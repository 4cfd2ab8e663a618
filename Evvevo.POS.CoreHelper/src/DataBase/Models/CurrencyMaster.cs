/*
 * Describes one currency, its display format and its exchange rates, in SQLite and JSON. The
 * exchange rates are child rows linked back through ExchangeRateMaster.CurrencyId. PaymentObject
 * is the only member kept purely in memory.
 */
using System.Collections.Generic;

using SQLite;

using Newtonsoft.Json;

using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Has no JsonObject attribute, but the JsonProperty names still control the keys Json.NET
    /// uses.
    /// </summary>
    public class CurrencyMaster : Evvevo.POS.Core.Domain.Interfaces.ICurrencyMaster<ExchangeRateMaster, Payment> 
    {
        [Column("id"), PrimaryKey, JsonProperty("id")]
        public long Id { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }
        [Column("country"), JsonProperty("country")]
        public string Country { get; set; }

        [Column("symbol"), JsonProperty("symbol")]
        public string Symbol { get; set; }

        [Column("decimalSymbol"), JsonProperty("decimalSymbol")]
        public string DecimalSymbol { get; set; }

        [Column("digitsAfterDecimal"), JsonProperty("digitsAfterDecimal")]
        public long DigitsAfterDecimal { get; set; }

        [Column("companyId"), JsonProperty("companyId")]
        public long CompanyId { get; set; }

        /// <summary>
        /// IsActive is stored as text, not as a bool, so callers compare string values.
        /// </summary>
        [Column("isActive"), JsonProperty("isActive")]
        public string IsActive { get; set; }

        [Column("syncTs"), JsonProperty("syncTs")]
        public long SyncTs { get; set; }

        /// <summary>
        /// CascadeOperation.All makes the SQLiteNetExtensions WithChildren calls load, insert and
        /// delete these rates together with the currency.
        /// </summary>
        [Column("exchangeRateMasters"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("exchangeRateMasters")]
        public List<ExchangeRateMaster> ExchangeRateMasters { get; set; }

        /// <summary>
        /// Ignore and JsonIgnore keep this payment out of both the table and the JSON, so its value
        /// is lost after a reload.
        /// </summary>
        [Ignore, JsonIgnore]
        public Payment PaymentObject { get; set; }
    }
}
