/*
 * Maps a combination of up to ten category values for an item to an EAN code and a price, with
 * every text column indexed for lookup.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class MatrixEanCode : IMatrixEanCode
    {
        [Column("id")]
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Text here, while MatrixDetail keeps its item id as a long.
        /// </summary>
        [Indexed]
        [Column("itemId")]
        public string ItemId { get; set; }

        [Indexed]
        [Column("category1")]
        public string Category1 { get; set; }

        [Indexed]
        [Column("category2")]
        public string Category2 { get; set; }

        [Indexed]
        [Column("category3")]
        public string Category3 { get; set; }

        [Indexed]
        [Column("category4")]
        public string Category4 { get; set; }

        [Indexed]
        [Column("category5")]
        public string Category5 { get; set; }

        [Indexed]
        [Column("category6")]
        public string Category6 { get; set; }

        [Indexed]
        [Column("category7")]
        public string Category7 { get; set; }

        [Indexed]
        [Column("category8")]
        public string Category8 { get; set; }

        [Indexed]
        [Column("category9")]
        public string Category9 { get; set; }

        [Indexed]
        [Column("category10")]
        public string Category10 { get; set; }

        /// <summary>
        /// Indexed so a scanned code can be matched to its row and price.
        /// </summary>
        [Indexed]
        [Column("eanCode")]
        public string EanCode { get; set; }

        /// <summary>
        /// Double, so prices carry binary rounding; not indexed.
        /// </summary>
        [Column("price")]
        public double Price { get; set; }

    }
}
