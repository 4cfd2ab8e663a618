/*
 * Loads the sale tied to a payment whose type is "DUE BILL" and returns it inside an
 * OperationResult; if any step throws, InternalException is set instead.
 */
using SQLite;
using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using SQLiteNetExtensions.Extensions;

using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using System.Threading;
using System.Threading.Tasks;

using Evvevo.POS.DataAccess.Helpers;
using Newtonsoft.Json;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public partial class SaleRepositry : ISaleRepository
    {
        public virtual async Task<OperationResult<Sale>> GetLastDueInvoiceSaleAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<Sale>();
            try
            {
                // ToList reads every matching payment row before FirstOrDefault picks the first
                // one, which is null when nothing matches.
                SalePayment salePayment= syncEngine.SQLiteConnection.Table<SalePayment>()?.
                    Where(i => i.Type == "DUE BILL")?.ToList().FirstOrDefault();

                // The payment's ClientUID serves as the Sale key, and the false argument loads
                // direct children without recursing into their own relations.
                Sale sale = syncEngine.SQLiteConnection.GetWithChildren<Sale>(salePayment?.ClientUID, false);

                operationResult.Result = sale;
            }
            catch (Exception e)
            {
                // The error is wrapped as a business-logic SaleFailed exception, and Result stays
                // unset, so callers must check InternalException.
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "",
                    InternalExceptionType.BusinessLogic, ErrorCode.SaleFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }
    }
}
