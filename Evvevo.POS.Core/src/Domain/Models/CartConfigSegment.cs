/*
 * Holds cart rules read from a server response; every flag starts false except
 * LoyaltyNotApplicable, which starts true until the response sets it.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// cart configuration Response from server
    /// </summary>
    public class CartConfigSegment
    {
        public bool IsCustomermandatory { get; set; }

        public bool IsSalesmanMandatory { get; set; }

        public bool LoyaltyNotApplicable { get; set; } = true;

        public bool IsDeliveryChargeApplicable { get; set; }

        public int NumberOfCopies { get; set; }
    }
}
