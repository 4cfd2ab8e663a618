/*
 * Maps one sale matrix row both to a local SQLite table and to a JSON payload, using the same
 * camelCase name for each column and its JSON key. Rows tie to their parent Sale through the
 * ClientUID foreign key declared for SQLiteNetExtensions.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// One row of item categories for a sale, linked through ClientUID.
    /// </summary>
    [JsonObject]
    public class SaleMatrixDetail : ISaleMatrixDetail
    {
        /// <summary>
        /// Newtonsoft lets JsonIgnore override the JsonProperty beside it, so the parent key is
        /// stored locally but left out of serialized JSON and not filled on deserialization.
        /// </summary>
        [JsonIgnore]
        [Column("clientUID"), JsonProperty("clientUID"), ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        [Column("rowNo"), JsonProperty("rowNo")]
        public int RowNo { get; set; }

        /// <summary>
        /// Category columns are non-nullable integers, so a value absent from incoming JSON stays
        /// 0.
        /// </summary>
        [Column("category1"), JsonProperty("category1")]
        public int Category1 { get; set; }

        [Column("category2"), JsonProperty("category2")]
        public int Category2 { get; set; }

        /// <summary>
        /// ItemCode is the only text data column, and it stays null when unset.
        /// </summary>
        [Column("itemCode"), JsonProperty("itemCode")]
        public string ItemCode { get; set; }

        [Column("category3"), JsonProperty("category3")]
        public int Category3 { get; set; }

        [Column("category4"), JsonProperty("category4")]
        public int Category4 { get; set; }

        [Column("category5"), JsonProperty("category5")]
        public int Category5 { get; set; }

        [Column("category6"), JsonProperty("category6")]
        public int Category6 { get; set; }

        [Column("category7"), JsonProperty("category7")]
        public int Category7 { get; set; }

        [Column("category8"), JsonProperty("category8")]
        public int Category8 { get; set; }

        [Column("category9"), JsonProperty("category9")]
        public int Category9 { get; set; }

        /// <summary>
        /// The layout stops at ten fixed category columns per row.
        /// </summary>
        [Column("category10"), JsonProperty("category10")]
        public int Category10 { get; set; }

        /// <summary>
        /// Local auto key, never sent; RowNo carries the row order in the payload.
        /// </summary>
        [JsonIgnore]
        [Column("id"), JsonProperty("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }
}
