/*
 * Declares an item's list of matrix category links. T must implement IMatrixCategoryId.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IMatrixCategory<T> where T : IMatrixCategoryId
    {
        int ItemId { get; set; }
        List<T> MatrixCategoryIds { get; set; }
    }
}
