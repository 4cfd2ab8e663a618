/*
 * Declares the hooks the sales library reaches through ISalesVerticalMediater: view-model
 * initialisation, extra product models per SKU position, post-SKU processing and completion
 * callbacks. Items and view models pass as dynamic, and the two async hooks report success as a
 * bool.
 */
using System.Threading.Tasks;

namespace Evvevo.POS.Core.LibraryHelper.VerticalSales
{
    public interface ISalesVerticalMediater
    {
        /// <summary>
        /// Method to trigger after core model comes available
        /// </summary>
        void SalesViewModelIntialization(dynamic viewModel);
        void VerticalViewModelsIntialization();
        void BindSaleItemInternalInitailCall();
        Task<bool> AddAdditionalProductModels(dynamic item, int skuPosition, bool isEanCode, dynamic filterTempskuDetails);
        Task<bool> PostSkuProcess(dynamic item, int skuPosition);
        void OnCompleteAddAdditionalProductCall(dynamic productItem);
        void OnCompleteBindItemRunning();
        void SalesOrderCommonProductAssigning(dynamic newProduct, dynamic oldProduct);
        bool SerialNumber(dynamic item, int skuPosition);
    }
}
