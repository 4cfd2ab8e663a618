/*
 * One field of a transaction prefix, stored in SQLite under its own generated AutoId and linked to
 * its TransactionPrefixes parent through TransPrefixId. The JSON names map incoming fields onto
 * columns. Id is the identifier from JSON and, because it is not the key, it may repeat across
 * rows.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class TransactionPrefixFields : ITransactionPrefixFields
    {
        /// <summary>
        /// There is no JsonIgnore or JsonProperty here, so Newtonsoft still writes this local key
        /// under the name AutoId.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        [Column("autoId")]
        public long AutoId { get; set; }

        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// The column name is SyncTS while the JSON key is syncTS.
        /// </summary>
        [Column("SyncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [ForeignKey(typeof(TransactionPrefixes))]
        [Column("transPrefixId"), JsonProperty("transPrefixId")]
        public long TransPrefixId { get; set; }

        [Column("value"), JsonProperty("value")]
        public string Value { get; set; }

        [Column("format"), JsonProperty("format")]
        public string Format { get; set; }

        [Column("position"), JsonProperty("position")]
        public int Position { get; set; }

        [Column("length"), JsonProperty("length")]
        public int Length { get; set; }

        [Column("delimiter"), JsonProperty("delimiter")]
        public string Delimiter { get; set; }

        [Column("companyCode"), JsonProperty("companyCode")]
        public string CompanyCode { get; set; }

        [Column("locationId"), JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }
    }
}
