/*
 * Declares one customer that an offer applies to.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOfferCustomers   
    {        
        long CustomerId { get; set; }
        int OfferId { get; set; }                
        int Id { get; set; }
    }
}
