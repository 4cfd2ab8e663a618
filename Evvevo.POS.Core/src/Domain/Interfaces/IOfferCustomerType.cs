/*
 * Declares a customer type that an offer applies to.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOfferCustomerType
    {
        int CustomerTypeId { get; set; }
        int OfferId { get; set; }
        int Id { get; set; }
    }
}
