/*
 * Declares settable Unicode name, address and area strings for a customer keyed by a long
 * CustomerId, with a long SyncTS.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IUnicodeCustomer
    {
        long CustomerId { get; set; }
        string CustomerUnicodeName { get; set; }
        string CustomerUnicodeAddress1 { get; set; }
        string CustomerUnicodeAddress2 { get; set; }
        string CustomerUnicodeArea { get; set; }
        long SyncTS { get; set; }
    }
}
