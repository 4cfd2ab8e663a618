/*
 * Declares one numbered condition of an offer, with a double start-to-end value range and a notify
 * amount.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOfferCondition
    {
        int OfferId { get; set; }
        int SlNo { get; set; }
        string OfferOn { get; set; }
        string OfferBasedOn { get; set; }
        string OfferCondition { get; set; }
        double OfferStartValue { get; set; }
        double OfferEndValue { get; set; }
        double NotifyAmount { get; set; }
        /// <summary>
        /// OfferStatisfied is a string, not a bool.
        /// </summary>
        string OfferStatisfied { get; set; }
        int Id { get; set; }
    }
}
