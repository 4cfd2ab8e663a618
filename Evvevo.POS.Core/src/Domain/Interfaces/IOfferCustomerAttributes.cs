/*
 * Declares one customer category attribute that an offer targets.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOfferCustomerAttributes
    {
        long CategoryId { get; set; }
        int OfferId { get; set; }
        int CategoryTypeCode { get; set; }
    }
} 
