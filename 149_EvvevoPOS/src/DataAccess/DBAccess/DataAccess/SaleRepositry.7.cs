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
using Evvevo.POS.DataAccess.BusinessAccess.DTO.Sales.CsvTransactionType;
using _SyncEngineConstants = Evvevo.POS.Platform.SyncEngine.Helpers.Constants;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using System.Threading;
using System.Threading.Tasks;

using static Evvevo.POS.CoreHelper.Constants.Common;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DataAccess.BusinessAccess.Print;
using Evvevo.POS.DataAccess.DBAccess.Helpers;
using Newtonsoft.Json;
using Evvevo.POS.CoreHelper.DataBase.ViewModels;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public partial class SaleRepositry : ISaleRepository
    {
        /// <summary>
        /// Closes a cash session: records it, links open sales, day-book entries and unassigned
        /// cash movements to it, then stamps the end. Returns OperationStatus true only if every
        /// step succeeded; any failure is caught and returned in InternalException instead of
        /// thrown.
        /// </summary>
        public async Task<OperationResult<bool>> AddSession(SyncEngine syncEngine, CancellationToken token, bool isAutosync)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                #region General Init

                OperationResult<Session> sessionResult = await syncEngine.Add(new Session
                {
                    StartedByUserId = Stores.User == null ? 0 : Stores.User.Id,
                    SessionStarted = DateTime.UtcNow,
                    StartBillNo = Stores.StoreSetting == null ? 0 : Stores.StoreSetting.BillNo,
                    IsBulkSync = Stores.IsBulkSyncEnabled
                }, token, isAutosync, CommandExecutor.Add);

                // Stops here if the insert failed, so nothing is linked to a session without an
                // Id.
                sessionResult.CheckResult();

                #endregion
                // Loads every sale with children, not only unlinked ones, so each existing sale is
                // reassigned to this session.
                List<Sale> saleList = syncEngine.SQLiteConnection.GetAllWithChildren<Sale>(null, true, false).ToList();
                saleList.ForEach(j => j.SessionId = sessionResult.Result.Id);

                OperationResult<bool> upsertSalesResult = await syncEngine.Update(saleList, token, isAutosync, CommandExecutor.Update);
                upsertSalesResult.CheckResult();

                // Only day-book entries with neither log code set are linked to the session.
                List<DayBook> dayBookList = (syncEngine.SQLiteConnection.Table<DayBook>().Where(i=>i.CashierClosedLogCode == null && i.CashierOpenedLogCode == null).ToList());
                dayBookList.ForEach(j => j.SessionId = sessionResult.Result.Id);
                OperationResult<bool> upsertDayBookResult = await syncEngine.Update(dayBookList, token, isAutosync, CommandExecutor.Update);
                upsertDayBookResult.CheckResult();

                // Picks cash movements with SessionId 0, meaning not yet linked, whose type code
                // is at or above OPENING_BALANCE.
                List<SessionCashTransactions> sessionTxList = syncEngine.SQLiteConnection.Table<SessionCashTransactions>().Where(i => i.SessionId == 0 && i.TypeCode >= (int)CashTransactionType.OPENING_BALANCE) .ToList();
                sessionTxList.ForEach(j => j.SessionId = sessionResult.Result.Id);
                OperationResult<bool> updateSessionCashTxResult = await syncEngine.Update(sessionTxList, token, isAutosync, CommandExecutor.Update);
                updateSessionCashTxResult.CheckResult();
                
                // The close is sent as a new Session object carrying the same Id; only the end
                // fields are filled in.
                OperationResult<Session> sessionCloseResult = await syncEngine.Update(new Session
                {
                    Id = sessionResult.Result.Id,
                    EndedByUserId = Stores.User == null ? 0 : Stores.User.Id,
                    SessionEnded = DateTime.UtcNow,
                    EndBillNo = Stores.StoreSetting == null ? 0 : Stores.StoreSetting.BillNo,
                }, token, isAutosync, CommandExecutor.Update);

                // Logs the collected lists and results at error level before the close result is
                // checked.
                Log.Error(new List<object>() { saleList, sessionResult, sessionCloseResult, dayBookList, sessionTxList, updateSessionCashTxResult }, MethodBase.GetCurrentMethod());

                // A failed close is raised only after logging, so the logged state includes it.
                sessionCloseResult.CheckResult();

                operationResult.OperationStatus = true;
            }
            catch(Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Returns the sale behind the first "DUE BILL" payment; Result stays unset if the lookup
        /// throws.
        /// </summary>
        public async Task<OperationResult<Sale>> GetDueCollectionBill(SyncEngine syncEngine,CancellationToken token)
        {
            var operationResult = new OperationResult<Sale>();
            try
            {
                SalePayment salePayment= syncEngine.SQLiteConnection.Table<SalePayment>()?.
                    Where(i => i.Type == "DUE BILL")?.ToList().FirstOrDefault();

                // When no due-bill payment exists, the key passed is null.
                Sale sale = syncEngine.SQLiteConnection.GetWithChildren<Sale>(salePayment?.ClientUID, false);

                operationResult.Result = sale;
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "",
                    InternalExceptionType.Delivery, ErrorCode.SaleFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }
    }
}
