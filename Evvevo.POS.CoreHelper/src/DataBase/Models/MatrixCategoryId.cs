/*
 * Child row linking an item to one sub and main category with a status, matched to its
 * MatrixCategory parent through ItemId.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class MatrixCategoryId : IMatrixCategoryId
    {
        [Indexed]
        [ForeignKey(typeof(MatrixCategory))]
        [Column("itemId")]
        public int ItemId { get; set; }

        [Indexed]
        [Column("status")]
        public string Status { get; set; }

        [Indexed]
        [Column("subCategoryId")]
        public int SubCategoryId { get; set; }

        [Indexed]
        [Column("mainCategoryId")]
        public string MainCategoryId { get; set; }

        /// <summary>
        /// Auto-assigned key, needed because ItemId repeats across children of one parent.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        public int Id { get; set; }
    }
}
