/*
 * Holds one tax as a SQLite row and a JSON object: its value, type, status, formula, optional
 * percentage, group and deletion flag. Its TaxGroup members are a cascading child list. GroupPk is
 * kept out of both the table and the JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Tax : ITaxBase
    {
        /// <summary>
        /// This primary key has no AutoIncrement, so the id arrives with the data.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public double Value { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        [Column("formulaId")]
        [JsonProperty("formulaId")]
        public int FormulaId { get; set; }

        /// <summary>
        /// This is nullable, so a missing percentage stays null instead of becoming 0.
        /// </summary>
        [Column("percentage")]
        [JsonProperty("percentage")]
        public double? Percentage { get; set; }

        [Column("groupId")]
        [JsonProperty("groupId")]
        public long GroupId { get; set; }

        [Column("isDeleted")]
        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        /// <summary>
        /// With CascadeOperation.All, SQLiteNetExtensions inserts, reads and deletes these TaxGroup
        /// rows along with the tax.
        /// </summary>
        [Column("taxGroups")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("taxGroups")]
        public List<TaxGroup> TaxGroups { get; set; }

        [Column("isExemptedTax")]
        [JsonProperty("isExemptedTax")]
        public bool IsExemptedTax { get; set; }

        [Column("taxType")]
        [JsonProperty("taxType")]
        public string TaxType { get; set; }

        [JsonIgnore] // Not required to make call to back end
        [Ignore]
        public long GroupPk { get; set; }
    }
}
