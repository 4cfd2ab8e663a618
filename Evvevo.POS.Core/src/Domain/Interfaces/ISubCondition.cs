/*
 * Declares a settable row of four ints: SlNo, ItemId, OfferId and Id.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISubCondition
    {
        int SlNo { get; set; }
        int ItemId { get; set; }
        int OfferId { get; set; }
        int Id { get; set; }
    }
}
