/*
 * Parent row for an item's matrix category links, keyed by the item id and owning a list of
 * MatrixCategoryId children.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class MatrixCategory : IMatrixCategory<MatrixCategoryId>
    {

        [Column("itemId")]
        [PrimaryKey]
        public int ItemId { get; set; }

        /// <summary>
        /// The relationship attribute keeps this list out of the table; cascading WithChildren
        /// calls insert, read and delete the linked rows together with this row.
        /// </summary>
        [Column("matrixCategoryIds")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<MatrixCategoryId> MatrixCategoryIds { get; set; }
    }
}
