/*
 * Overrides StockTransferBuilder's builder, awaiting the base with the sales order, products,
 * cart, registration data, session, outlet and token and returning its OperationResult of string
 * unchanged.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class StockTransferBuilderAccess : StockTransferBuilder
    {
        //Override if required
        public override async Task<OperationResult<string>> GetStockTransferBuilderAsync(SalesOrder salesOrder, IEnumerable<Product> products,
            CartSegment cart, RegistrationData registrationData, Session session, Outlet outlet, CancellationToken token)
        {
            // The call spans two lines but forwards every parameter in declaration order, with the
            // token last.
            return await base.GetStockTransferBuilderAsync(salesOrder, products, cart, registrationData, session, outlet,
                token);
        }
    }
}
