/*
 * Declares one link from an item to a sub category. MainCategoryId is a string while SubCategoryId
 * is an int.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IMatrixCategoryId
    {
        int ItemId { get; set; }
        int SubCategoryId { get; set; }
        string Status { get; set; }
        string MainCategoryId { get; set; }
        int Id { get; set; }
    }
}
