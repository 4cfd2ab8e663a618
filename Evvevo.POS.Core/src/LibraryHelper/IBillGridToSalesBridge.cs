/*
 * Bill-grid sales contract in which batch selection returns Task<bool> and must be awaited, while
 * serial selection returns its bool directly; both take an untyped item and a skuId.
 */
using System.Threading.Tasks;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface IBillGridToSalesBridge
    {
        void SetTaxCalculationForAllItems();
        Task<bool> BatchSelectionProcess(object item, int skuId);
        bool SerialSelectionProcess(object item, int skuId);
        bool IsAutoLoadDiscrepencyClosed { get; set; }
        double SelectedBatchQuantity { get; set; }
        void SetAndTriggerAutoProductFlow(object item);
    }
}
