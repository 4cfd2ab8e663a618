/*
 * Declares a payment group with its invoice prefix and sales-as-order prefix.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPaymentGroup
    {
        long Id { get; set; }
        string Name { get; set; }
        string Status { get; set; }
        long SyncTs { get; set; }
        string InvoicePrefix { get; set; }
        string SalesActAsOrderPrefix { get; set; }
    }
}
