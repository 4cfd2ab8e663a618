/*
 * Declares a settable slab with an unconstrained list of details; its SyncTS is a string, unlike
 * the long SyncTS on the other interfaces.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ITaxSlab<T> 
    {
        int TaxSlabId { get; set; }
        string Name { get; set; }
        List<T> TaxSlabDetails { get; set; }
        string SyncTS { get; set; }
    }
}
