/*
 * Subclasses MatrixRepositry to expose matrix lookups by item, detail id, sale detail and EAN
 * code, plus matrix views as a DataTable and SKU details. Each override awaits the base method
 * with the same arguments and returns its result. ComputeRealCombinations is the one override that
 * returns no value. Every method except ComputeRealCombinations defaults the token. Because C#
 * takes default values from the static type at the call site, these defaults apply when the
 * receiver is typed as this class.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Data;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class MatrixRepositryAccess: Evvevo.POS.DataAccess.DBAccess.DataAccess.MatrixRepositry
    {
        public override async Task<OperationResult<MatrixCategory>> GetMatrixCategoryAsync(long itemId, SyncEngine syncEngine, CancellationToken token = default)
        {
            return await base.GetMatrixCategoryAsync(itemId, syncEngine, token);
        }
        public  override async Task<OperationResult<IEnumerable<MatrixDetail>>> GetMatrixDeatilAsync(long itemId, SyncEngine syncEngine, CancellationToken token = default)
        {
            return await base.GetMatrixDeatilAsync(itemId, syncEngine, token);
        }
        public override async Task<OperationResult<MatrixDetail>> GetMatrixDeatilByIdAsync(string id, SyncEngine syncEngine, CancellationToken token = default)
        {
            return await base.GetMatrixDeatilByIdAsync(id, syncEngine, token);
        }
        public override async Task<OperationResult<MatrixDetail>> GetMatrixDeatilBySaleIdAsync(SaleMatrixDetail saleMatrixDetail, SyncEngine syncEngine, CancellationToken token = default)
        {
            return await base.GetMatrixDeatilBySaleIdAsync(saleMatrixDetail, syncEngine, token);
        }
        public override async Task<OperationResult<MatrixEanCode>> GetMatrixEanCodeAsync(string code, SyncEngine syncEngine, CancellationToken token = default)
        {
            return await base.GetMatrixEanCodeAsync(code, syncEngine, token);
        }
        /// <summary>
        /// The ids array and the detail sequence are passed through as given. Any enumeration of
        /// matrixDetails happens in the base, not here.
        /// </summary>
        public override async Task<OperationResult<DataTable>> GetMatrixViewAsync(Product product, string[] ids, IEnumerable<MatrixDetail> matrixDetails, SyncEngine syncEngine, CancellationToken token = default)
        {
            return await base.GetMatrixViewAsync(product, ids, matrixDetails, syncEngine, token);
        }
        /// <summary>
        /// Overloaded with the MatrixDetail version below. The compile-time type of the second
        /// argument decides which base overload runs.
        /// </summary>
        public override async Task<OperationResult<IEnumerable<SkuDetail>>> GetMatrixSkuDeatilAsync(Product product, string matrixId, SyncEngine syncEngine, CancellationToken token = default)
        {
            return await base.GetMatrixSkuDeatilAsync(product, matrixId, syncEngine, token);
        }
        public override async Task<OperationResult<string>> GetMatrixValueString(MatrixDetail matrixDetail, SyncEngine syncEngine, CancellationToken token = default)
        {
            return await base.GetMatrixValueString(matrixDetail, syncEngine, token);
        }
        /// <summary>
        /// Unlike the lookups, this takes the token without a default, so callers must supply one.
        /// The flag and the id list go to the base unchanged, and completion of the task is the
        /// only result.
        /// </summary>
        public override async Task ComputeRealCombinations(bool shouldFullSyncResources, SyncEngine syncEngine, List<long> ids, CancellationToken token)
        {
            await base.ComputeRealCombinations(shouldFullSyncResources, syncEngine, ids, token);
        }
        public override async Task<OperationResult<IEnumerable<SkuDetail>>> GetMatrixSkuDeatilAsync(Product product, MatrixDetail matrixDetail, SyncEngine syncEngine, CancellationToken token = default)
        {
            return await base.GetMatrixSkuDeatilAsync(product, matrixDetail, syncEngine, token);
        }
    }
}
