/*
 * Declares a settable layout with float width and height ratios and an unconstrained list of
 * layout field elements.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IUiLayout<T>
    {
        int Id { get; set; }
        string Name { get; set; }
        float WidthRatio { get; set; }
        float HeightRatio { get; set; }
        List<T> LayoutFields { get; set; }
        long SyncTS { get; set; }
    }
}
