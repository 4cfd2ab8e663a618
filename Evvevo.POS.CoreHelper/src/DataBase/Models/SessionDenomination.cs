/*
 * Records the count and total of one denomination within a session. It is a SQLite row linked to
 * the session by SessionId and also a JSON object under the attribute names.
 */
using Newtonsoft.Json;
using SQLite;
using Evvevo.POS.Core.Helpers;
using SQLiteNetExtensions.Attributes;
using Evvevo.POS.Core.Domain.Interfaces;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SessionDenomination : ISessionDenomination
    {
        /// <summary>
        /// sqlite-net fills Id on insert. JsonIgnore keeps it out of JSON, so rows read from JSON
        /// start at zero and get a fresh Id when inserted.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("Id")]
        [Column("Id")]
        [PrimaryKey]
        [AutoIncrement]
        public long Id { get; set; }

        //Column Data Mappings
        [Column("sessionId")]
        [JsonProperty("sessionId")]
        [ForeignKey(typeof(Session))]
        public long SessionId { get; set; }

        //Column Data Mappings
        [Column("denominationId")]
        [JsonProperty("denominationId")]
        public long DenominationId { get; set; }

        //Column Data Mappings
        [Column("denominationName")]
        [JsonProperty("denominationName")]
        public string DenominationName { get; set; }

        //Column Data Mappings
        [Column("denominationValue")]
        [JsonProperty("denominationValue")]
        public double DenominationValue { get; set; }

        /// <summary>
        /// Recomputed from DenominationValue on each read and excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public string DenominationValueWithCurrency => DoubleHelper.RoundedStringWithCurrency(DenominationValue);

        //Column Data Mappings
        [Column("count")]
        [JsonProperty("count")]
        public long Count { get; set; }

        //Column Data Mappings
        [Column("totalValue")]
        [JsonProperty("totalValue")]
        public double TotalValue { get; set; }

        /// <summary>
        /// TotalValue is a stored value set by callers, not derived here from Count and
        /// DenominationValue, so this string shows whatever was stored.
        /// </summary>
        [JsonIgnore]
        public string TotalValueWithCurrency => DoubleHelper.RoundedStringWithCurrency(TotalValue);

    }
}
