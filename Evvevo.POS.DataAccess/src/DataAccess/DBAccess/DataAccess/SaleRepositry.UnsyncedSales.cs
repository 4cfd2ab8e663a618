/*
 * Sends locally stored sales from the sync engine's SQLite database through SaveBulkSalesAsync:
 * rows with status "InActive", plus "Pending" rows when the call is not an auto sync. One sale is
 * sent on its own first, unless AppSettings.WebReporter.SalePostErrorCode holds "ZAK-3004". If
 * matching sales remain, the first open session is checked against its live status, an auto
 * session may be created, and the rest go out in batches of 50. Inactive cash-outs are then either
 * posted to the open session or cause an auto session, and any auto session made here is closed
 * before returning.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using SQLiteNetExtensions.Extensions;
using static System.Reflection.MethodBase;
using Exception = System.Exception;
using Evvevo.POS.Core.Settings;
using System.Threading;
using Evvevo.POS.DataAccess.BusinessAccess;
using System.Linq;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public partial class SaleRepositry : ISaleRepository
    {
        public virtual async Task<OperationResult<bool>> SyncUnsyncedSales(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token, bool isAutosync = false)
        {
            // Result starts true and only a failed batch sets it to false; a caught exception
            // attaches InternalException but leaves Result as it was.
            var bulkSalesSendResult = new OperationResult<bool>
            {
                Result = true
            };
            try
            {
                var autoSession = new OperationResult<Session>();
                var sessionStatus = new OperationResult<Session>();
                OperationResult<bool> saleUpdateResult = null;
                // The same status filter is used for every query below, so with isAutosync true
                // only "InActive" rows count; this first count also fixes how many batch passes
                // run later.
                var pendingSales = syncEngine.SQLiteConnection.Table<Sale>().Where(s => s.Status == "InActive" || (!isAutosync && s.Status == "Pending"))?.Count() ?? 0;
                var cashOutResult = await new SessionRepositry().GetInactiveCashOutAsync(syncEngine, token).ConfigureAwait(false);
                var inactiveCashOut = cashOutResult?.Result?.Count() ?? 0;
                // The open session found here can be replaced by an auto session further down, and
                // the cash-out step then uses whichever session is current.
                var sessionResult = await new SessionRepositry().GetFirstOpenSession(syncEngine, token).ConfigureAwait(false);
                if (pendingSales > 0)
                {
                    // With the flagged code set, the single send is skipped and saleUpdateResult
                    // stays null, so only the session-tracking half of the condition further down
                    // can trigger an auto session.
                    if (AppSettings.WebReporter.SalePostErrorCode != "ZAK-3004")
                    {
                        // Only the first matching sale is taken and marked "Active" before it is
                        // saved.
                        var sale = syncEngine.SQLiteConnection.GetAllWithChildren<Sale>(s => s.Status == "InActive" || (!isAutosync && s.Status == "Pending"), false)?.FirstOrDefault();
                        sale.Status = "Active";
                        saleUpdateResult = await SaveBulkSalesAsync(new List<Sale> { sale }, syncEngine, token).ConfigureAwait(false);
                    };
                    // Recounting after the single send means the session checks and batches run
                    // only while matching rows still exist.
                    var remainingSales = syncEngine.SQLiteConnection.Table<Sale>().Where(s => s.Status == "InActive" || (!isAutosync && s.Status == "Pending"))?.Count() ?? 0;
                    if (remainingSales > 0)
                    {
                        // The live session is looked up only when a local open session was found
                        // without error.
                        if (sessionResult.HasError == false && sessionResult.Result != null)
                        {
                            sessionStatus = await new SessionRepositry().GetLiveSession(sessionResult.Result.Id, token).ConfigureAwait(false);
                        }
                        // The session counts as closed when no open session exists locally or the
                        // live one reports "Closed"; a local session with no live result counts as
                        // open.
                        bool isSessionClosed = sessionResult.Result == null || (sessionStatus.Result != null && sessionStatus.Result.Status == "Closed");
                        // Never taken on an auto sync; otherwise taken when the session is closed
                        // and either session tracking is on under third-party login with the
                        // flagged code, or the single send failed with a description containing
                        // "The session is already closed".
                        if (!isAutosync && ((AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled && AppSettings.WebReporter.SalePostErrorCode != null && AppSettings.WebReporter.SalePostErrorCode == "ZAK-3004") && isSessionClosed || (saleUpdateResult != null && (saleUpdateResult.HasError || !saleUpdateResult.Result)
                            && saleUpdateResult.InternalException?.Description != null
                            && saleUpdateResult.InternalException.Description.Contains("The session is already closed") && isSessionClosed)))
                        {
                            // Clearing the code means the batch check below then depends on
                            // autoSession.Result being set.
                            AppSettings.WebReporter.SalePostErrorCode = null;
                            // CancellationToken.None is passed, so cancelling the caller's token
                            // does not stop the session from being created or registered.
                            var newSessionResult = await new SessionBuilder().CreateAutoSessionAsync(0, CancellationToken.None).ConfigureAwait(false);
                            if (newSessionResult.Result != null)
                            {
                                autoSession = await new SessionRepositry().CreateSessionAutoAsync(AppSettings.WebReporter.InstallationType, newSessionResult.Result, syncEngine, CancellationToken.None).ConfigureAwait(false);
                                sessionResult = autoSession;
                                // Setting sessionStatus as well gives the cash-out step a non-null
                                // status, so it does not look the session up again.
                                sessionStatus = sessionResult;
                            }
                        }
                        // Batches run while the flagged error code is still set, or when the
                        // branch above has made an auto session on this call.
                        if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3004" || autoSession.Result != null))
                        {
                            var amount = 50;
                            // The pass count comes from the first count: 120 sales gives 120 / 50
                            // = 2, so passes 0 to 2 run, three batches of up to 50. Each pass
                            // queries the first 50 matching rows again, so a batch must stop
                            // matching once it is saved.
                            for (var i = 0; i <= pendingSales / amount; i++)
                            {
                                var sales = syncEngine.SQLiteConnection.GetAllWithChildren<Sale>(s => s.Status == "InActive" || (!isAutosync && s.Status == "Pending")).Take(amount).ToList();
                                sales.ForEach(j => j.Status = "Active");
                                // Sales are moved to the new session and marked IsAutoMode only
                                // when an auto session was created during this call.
                                if (autoSession.HasError == false && autoSession?.Result != null)
                                {
                                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                                        sales.ForEach(j => j.IsAutoMode = true);
                                    sales.ForEach(k =>
                                    {
                                        k.SessionId = sessionResult.Result.Id;
                                    });
                                }
                                // A first customer with no GST type gets the default registration
                                // type of the app type, in its string form.
                                if (sales.Any(k => k.Customers.Count > 0 && string.IsNullOrEmpty(k.Customers?.FirstOrDefault()?.CustomerGstType)))
                                {
                                    foreach (var customer in sales)
                                    {
                                        if (customer.Customers != null && customer.Customers.Count > 0 && string.IsNullOrEmpty(customer.Customers?.FirstOrDefault()?.CustomerGstType))
                                        {
                                            customer.Customers.FirstOrDefault().CustomerGstType = AppSettings.WebReporter.AppType.DefaultCustomerRegType.ToString();
                                        }
                                    }
                                }
                                // Empty or null remarks are replaced by a single space before the
                                // save.
                                if (sales.Any(k => string.IsNullOrEmpty(k.Remark) || (!string.IsNullOrEmpty(k.Remark) && k.Remark.Length == 0)))
                                {
                                    foreach (var salesToUpdate in sales.Where(k => string.IsNullOrEmpty(k.Remark) || (!string.IsNullOrEmpty(k.Remark) && k.Remark.Length == 0)))
                                        salesToUpdate.Remark = " ";
                                }
                                var updateResult = await SaveBulkSalesAsync(sales, syncEngine, token).ConfigureAwait(false);
                                // The first failed batch stops the loop, and its exception is
                                // returned with Result false.
                                if (updateResult == null || updateResult.HasError || (!updateResult.Result))
                                {
                                    bulkSalesSendResult.Result = false;
                                    bulkSalesSendResult.InternalException = updateResult.InternalException;
                                    break;
                                }
                            };
                        }
                    }
                };
                // Runs only under third-party login when the cash-out count taken at the start is
                // above zero.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && inactiveCashOut > 0)
                {
                    // Skipped when a live status is already known, either from the earlier check
                    // or from an auto session.
                    if (!sessionResult.HasError && sessionResult?.Result != null && sessionStatus.Result == null)
                    {
                        sessionStatus = await new SessionRepositry().GetLiveSession(sessionResult.Result.Id, token).ConfigureAwait(false);
                    }
                    var isSessionInvalid = sessionResult.Result == null || (sessionStatus.Result != null && sessionStatus.Result.Status == "Closed");
                    // An invalid session leads to a new auto session only on a manual sync with
                    // session tracking on and the stored code equal to "ZAK-3004" or "ZAK-5001";
                    // otherwise cash-outs are posted only when the session is valid.
                    if (isSessionInvalid && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || (!isAutosync && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled && AppSettings.WebReporter.SalePostErrorCode != null
                        && (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3004" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-5001"))))
                    {
                        var newSessionResult = await new SessionBuilder().CreateAutoSessionAsync(0, CancellationToken.None).ConfigureAwait(false);
                        if (newSessionResult.Result != null)
                        {
                            autoSession = await new SessionRepositry().CreateSessionAutoAsync(AppSettings.WebReporter.InstallationType, newSessionResult.Result, syncEngine, CancellationToken.None).ConfigureAwait(false);
                            sessionResult = autoSession;
                        }
                    }
                    else if (!sessionResult.HasError && sessionResult?.Result != null )
                    {
                        await new SessionRepositry().PostCashOutTransactions(sessionResult.Result.Id, syncEngine, token).ConfigureAwait(false);
                    }
                }
                // An auto session created in either step is closed here, again with
                // CancellationToken.None.
                if (autoSession.Result != null)
                {
                    var closeResult = await new SessionRepositry().CloseSessionAutoAsync(autoSession.Result, 0, null, syncEngine, CancellationToken.None).ConfigureAwait(false); ;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a POS_098 data error, which is logged and attached to the
                // result that is returned.
                var internalEx = Core.Exceptions.ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.POS_098, ExceptionType.ERROR, true);
                Log.Error(internalEx, GetCurrentMethod());
                bulkSalesSendResult.InternalException = internalEx;
            }
            return bulkSalesSendResult;
        }
    }
}
