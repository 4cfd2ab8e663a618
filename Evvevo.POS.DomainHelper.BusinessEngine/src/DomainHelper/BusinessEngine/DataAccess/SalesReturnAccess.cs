/*
 * Subclasses SalesReturns with seven overrides that await the base to search sales and sale
 * returns, fetch single records by id or from the server, and post a SaleReturn. Every result is
 * returned unchanged. The class has no fields, so its methods can be called in any order the base
 * allows.
 */
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class SalesReturnAccess : SalesReturns
    {
        /// <summary>
        /// isItemSearch defaults to false here, but callers holding a SalesReturns reference get
        /// the base declaration's default instead.
        /// </summary>
        public override async Task<OperationResult<IEnumerable<Sale>>> GetSaleReturnInfoAccess(string attributes, CancellationToken token, bool isItemSearch = false)
        {
            return await base.GetSaleReturnInfoAccess(attributes, token, isItemSearch);
        }

        /// <summary>
        /// Looks up a Sale by a string bill id. GetSaleReturnInfoValuesFromId below instead looks
        /// up a SaleReturn by an int bill id and also needs a SyncEngine.
        /// </summary>
        public override async Task<OperationResult<Sale>> GetSaleFromID(string billId, CancellationToken token)
        {
            return await base.GetSaleFromID(billId, token);
        }

        public override async Task<OperationResult<string>> POSTSaleReturnAsync(SaleReturn sale, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.POSTSaleReturnAsync(sale, syncEngine, token);
        }

        public override async Task<OperationResult<IEnumerable<SaleReturn>>> GetSalesReturnAccess(string name, SyncEngine engine, CancellationToken token)
        {
            return await base.GetSalesReturnAccess(name, engine, token);
        }

        public override async Task<OperationResult<SaleReturn>> GetSingleSalesReturnFromServer(CancellationToken cancellationToken)
        {
            return await base.GetSingleSalesReturnFromServer(cancellationToken);
        }

        public override async Task<OperationResult<IEnumerable<SaleReturn>>> GetSaleReturnInfoFilterAccess(string attributes, CancellationToken token)
        {
            return await base.GetSaleReturnInfoFilterAccess(attributes, token);
        }

        public override async Task<OperationResult<SaleReturn>> GetSaleReturnInfoValuesFromId(int billId, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.GetSaleReturnInfoValuesFromId(billId, syncEngine, token);
        }
    }
}
