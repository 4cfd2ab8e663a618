/*
 * Declares the same four int members as ISubCondition, but as a separate type.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISubIssue
    {
        int SlNo { get; set; }
        int ItemId { get; set; }
        int OfferId { get; set; }
        int Id { get; set; }
    }
}
