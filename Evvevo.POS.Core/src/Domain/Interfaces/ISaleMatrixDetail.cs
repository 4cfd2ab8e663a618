/*
 * Declares a settable row keyed by ClientUID, RowNo and Id. It carries ten separate int Category
 * slots, so an eleventh slot means a new member here and in every implementer.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISaleMatrixDetail
    {
        string ClientUID { get; set; }
        int RowNo { get; set; }
        int Category1 { get; set; }
        int Category2 { get; set; }
        int Category3 { get; set; }
        int Category4 { get; set; }
        int Category5 { get; set; }
        int Category6 { get; set; }
        int Category7 { get; set; }
        int Category8 { get; set; }
        int Category9 { get; set; }
        int Category10 { get; set; }
        int Id { get; set; }
    }
}
