/*
 * Declares a settable pair of int Id and int InvoiceNo.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IUnsyncedSale
    {
        int Id { get; set; }
        int InvoiceNo { get; set; }
    }
}
