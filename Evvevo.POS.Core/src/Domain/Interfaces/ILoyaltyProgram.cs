/*
 * Declares a loyalty program whose four generic lists hold its slabs, calculation slabs, item-wise
 * rules and category-wise rules.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Each type parameter is bound to its own slab or master interface, so implementations choose
    /// the concrete classes without losing those members.
    /// </summary>
    public interface ILoyaltyProgram<T1, T2, T3, T4>
        where T1 : ILoyaltySlabDetail
        where T2 : ILoyaltyCalculationSlabDetail
        where T3 : IItemLoyaltyMaster
        where T4 : ICategoryLoyaltyMaster
    {
        long Id { get; set; }
        string LoyaltyName { get; set; }
        /// <summary>
        /// StartDate and ToDate are plain strings, so any parsing or comparison of them happens
        /// outside this interface.
        /// </summary>
        string StartDate { get; set; }
        string ToDate { get; set; }
        string Type { get; set; }
        bool IsActive { get; set; }
        bool IsAmountBased { get; set; }
        long SyncTS { get; set; }
        double MinimumRedeemPoint { get; set; }       

        List<T1> SlabDetails { get; set; }
        List<T2> CalculateSlabDetails { get; set; }
        List<T3> ItemWiseLoyalty { get; set; }
        List<T4> CategoryWiseLoyalty { get; set; }
    }
}
