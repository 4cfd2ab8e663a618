/*
 * Declares a price level with detail rules and price slabs. T and U have no constraints.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPriceLevel<T, U>
    {
        long Id { get; set; }
        string Name { get; set; }
        string Type { get; set; }
        string Description { get; set; }
        string Status { get; set; }
        string ItemListType { get; set; }
        List<T> PriceLevelDetail { get; set; }
        List<U> PriceSlabs { get; set; }
        long SyncTS { get; set; }
    }
}
