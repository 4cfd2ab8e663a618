/*
 * Declares one calculation slab of a loyalty program, keyed by LoyaltyId and SlabNo and covering
 * StartAmount to EndAmount.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILoyaltyCalculationSlabDetail
    {
        long LoyaltyId { get; set; }
        long SlabNo { get; set; }
        bool IsActive { get; set; }
        bool IsAmountBased { get; set; }
        double StartAmount { get; set; }
        double EndAmount { get; set; }
        double PrevLevelPoint { get; set; }
        /// <summary>
        /// CompleteDecimalPoints is an int count, while the point and level values beside it are
        /// doubles.
        /// </summary>
        int CompleteDecimalPoints { get; set; }
        double LevelValue { get; set; }
        double EquivPoint { get; set; }
        /// <summary>
        /// PrimaryKey is a separate key from the LoyaltyId and SlabNo pair.
        /// </summary>
        long PrimaryKey { get; set; }
    }
}
