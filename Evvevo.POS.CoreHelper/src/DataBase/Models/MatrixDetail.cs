/*
 * Holds one matrix variant of an item: a string id, the item id, and ten slots, each a category
 * number beside its name. With no JSON attributes, Json.NET uses the property names as keys, while
 * the table uses the column names shown.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class MatrixDetail : IMatrixDetail
    {
        [Column("id")]
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Indexed so all variants of one item can be found without a table scan.
        /// </summary>
        [Indexed]
        [Column("itemId")]
        public long ItemId { get; set; }

        /// <summary>
        /// Each numbered slot pairs a category number with its name; only the name columns are
        /// indexed, so lookups are meant to go by name.
        /// </summary>
        [Column("category1")]
        public int Category1 { get; set; }

        [Indexed]
        [Column("category1Name")]
        public string Category1Name { get; set; }

        [Column("category2")]
        public int Category2 { get; set; }

        [Indexed]
        [Column("category2Name")]
        public string Category2Name { get; set; }

        [Column("category3")]
        public int Category3 { get; set; }

        [Indexed]
        [Column("category3Name")]
        public string Category3Name { get; set; }

        [Column("category4")]
        public int Category4 { get; set; }

        [Indexed]
        [Column("category4Name")]
        public string Category4Name { get; set; }

        [Column("category5")]
        public int Category5 { get; set; }

        [Indexed]
        [Column("category5Name")]
        public string Category5Name { get; set; }

        [Column("category6")]
        public int Category6 { get; set; }

        [Indexed]
        [Column("category6Name")]
        public string Category6Name { get; set; }

        [Column("category7")]
        public int Category7 { get; set; }

        [Indexed]
        [Column("category7Name")]
        public string Category7Name { get; set; }

        [Column("category8")]
        public int Category8 { get; set; }

        [Indexed]
        [Column("category8Name")]
        public string Category8Name { get; set; }

        [Column("category9")]
        public int Category9 { get; set; }

        [Indexed]
        [Column("category9Name")]
        public string Category9Name { get; set; }

        [Column("category10")]
        public int Category10 { get; set; }

        [Indexed]
        [Column("category10Name")]
        public string Category10Name { get; set; }
    }
}
