/*
 * Runs the point-of-sale client's gatekeeping checks before sales, payments and startup; each
 * check reports through a dialog and hands back a bool. ValidateYearEndProcessCheck chains several
 * checks in order: a sales-permission check, a financial-year-end check through
 * OrganizationProcessorAccess, server-date and login-date checks, a blocking service message from
 * the message database and, for third-party login, CheckErrorCode. CheckErrorCode maps the pending
 * sale-post error code in AppSettings.WebReporter to a dialog and a recovery step, such as
 * reloading register details, logging out, a full sync with restart, or wiping the register table
 * and restarting. It clears the code where the case is resolved. All of this state is shared
 * through AppSettings.WebReporter, ConfigFileResolver.ConfigInfo and ClientHelper, and
 * RestartApplication and PerformFullSync replace the running process.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Menus;
using Evvevo.POS.Platform.Sales;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Evvevo.POS.Platform.CommonClient.Helpers
{
    public static class ValidationHelper
    {
        #region Global

        /// <summary>
        /// Process-wide flag: the class is static, so every reader and writer of this field shares
        /// one value.
        /// </summary>
        public static bool IsConsumerCustomer;

        #endregion

        #region validations methods
        /// <summary>
        /// Returns true only when the year-end check returns true and no later check vetoes it.
        /// Each later check can only lower the result to false, never raise it. Three checks end
        /// the method early with false: the sales-permission check, the login-date check and the
        /// outer catch. The server-date and service-message checks only set false and let the chain
        /// continue, so several alerts can appear in one call. isPayment is used only by
        /// CheckErrorCode.
        /// </summary>
        public static async Task<bool> ValidateYearEndProcessCheck(bool isSalePage = false, bool isPayment = false)
        {
            try
            {
                bool result = false;
                // The sales-permission gate applies only on the sale page and only without
                // third-party login. Because of the null-conditional, a missing
                // ConfigurationFactory yields null, and null == false is false, so it does not
                // block here.
                if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && isSalePage)
                {
                    if (AppSettings.WebReporter.ConfigurationFactory?.AllowSalesOption == false)
                    {
                        AlertHelper.ShowUserMenuMessage(Core.Helpers.EnumHelper.GetResourceDescription(AppSettings.MenuList.Sales));
                        return false;
                    }
                }

                DateTime financialYearEnd;
                DateTime currentDay;

                // The year-end date is parsed with the invariant culture. If ConfigurationFactory,
                // Organization or FinancialYearEnd is null, DateTime.Parse receives null and
                // throws. The outer catch then shows the L020 error and returns false.
                financialYearEnd = DateTime.Parse((AppSettings.WebReporter.ConfigurationFactory?.Organization?.FinancialYearEnd),
                    CultureInfo.InvariantCulture);
                currentDay = DateTime.Today;

                // The processor's bool becomes the starting result. The method cancels only
                // through CancellationToken.None, so this call cannot be cancelled from here.
                OperationResult<bool> operationResult = await new OrganizationProcessorAccess().CheckYearEndDate(financialYearEnd, currentDay, CancellationToken.None);

                if (!operationResult.HasError)
                {
                    result = operationResult.Result;

                    // The year-begin warning appears only outside third-party login. A third-party
                    // caller gets the same false result without this dialog.
                    if (!(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) && !result)
                    {
                        AlertHelper.YearBeginWarring();
                    }
                }
                else
                {
                    // Here HasError is already true, so the processor's error is shown and result
                    // stays at its initial false. The later checks still run.
                    if (operationResult != null && operationResult.HasError)
                    {
                        ClientException.ShowError(operationResult.InternalException);
                    }
                }

                // Validate server date
                if (AppSettings.WebReporter.AppType.IsServerDateApplicable
                    && AppSettings.WebReporter.ConfigurationFactory.IsServerDateValidationRequired
                    && AppSettings.WebReporter.ServerDate.Date != DateTime.UtcNow.Date)
                {
                    // The server date is compared with the UTC date, while the login-date check
                    // uses the local date. For example, at 02:00 local time in UTC+5:30 the UTC
                    // date is still the previous day. This check only lowers the result and does
                    // not return.
                    AlertHelper.ServerDateValidation(AppSettings.WebReporter.ServerDate.Date);
                    result = false;
                }

                //Validate login date
                if (AppSettings.WebReporter.LoginDateTime != null
                    && AppSettings.WebReporter.ConfigurationFactory.RestrictBillingWithOfflineStockMoreThanNDays > 0
                    && AppSettings.WebReporter.LoginDateTime?.Date != DateTime.Now.Date)
                {
                    // Applies only when a login time exists and the offline-stock restriction is
                    // positive. If someone logged in on 14-03-2024 is still billing after
                    // midnight, the alert shows "14-03-2024" and today's date. It then returns
                    // false at once, so the service-message and error-code checks are skipped.
                    AlertHelper.LoginDateValidation(
                        AppSettings.WebReporter.LoginDateTime?.Date.ToString("dd-MM-yyyy"),
                        DateTime.Now.Date.ToString("dd-MM-yyyy")
                        );
                    return false;
                }

                try
                {
                    // The message database connection is created lazily on first use. If creation
                    // still leaves it null, the service-message check is skipped.
                    if (ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection == null)
                    {
                        await ClientHelper.SyncHelper.SyncEngine.CreateMessageDBInstanceAsync();
                    }

                    if (ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection != null)
                    {
                        // Only the first ServiceMessage row is read. Its Status must equal "block"
                        // exactly, with case counted, to stop billing, and an empty table gives
                        // null, which does not block.
                        var msg = ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection.Table<ServiceMessage>().FirstOrDefault();
                        if (msg?.Status == "block")
                        {
                            AlertHelper.StopBillingMessage(msg.Message);
                            result = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures while opening or reading the message database are logged and shown
                    // as an O_115 warning. They leave result as it was, so validation continues.
                    InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.O_115, ExceptionType.WARNING, true);
                    Log.Error(internalException, MethodBase.GetCurrentMethod());
                    ClientException.ShowError(internalException);
                }

                // Error-code handling applies only to third-party login with a pending code.
                // CheckErrorCode needs a non-null code because it calls Contains on it straight
                // away.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && (!(AppSettings.WebReporter.SalePostErrorCode == null)))
                {
                    result = await CheckErrorCode(result, isPayment);
                }
                return result;

            }
            catch (Exception ex)
            {
                // Any unexpected failure in the chain is logged and shown as L020 and counts as a
                // failed validation.
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, string.Empty,
                    string.Empty, string.Empty, InternalExceptionType.AuthenticationTokenProcess, ErrorCode.L020);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ClientException.ShowError(exception);
                return false;
            }
        }


        /// <summary>
        /// Returns true, after showing the alert, when the settlement is already closed today.
        /// Status must equal "Close" exactly, and the date's day must equal the local date. For
        /// example, a settlement at 09:30 today with status "Close" gives true, while status
        /// "close" or yesterday's date gives false. The method has no await, so it finishes
        /// synchronously.
        /// </summary>
        public static async Task<bool> SameDaySettlement(DateTime settlementDate, string settlementStatus)
        {
            if (settlementStatus == "Close" && settlementDate.Date == DateTime.Now.Date)
            {
                AlertHelper.SameDaySettlement(settlementDate);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes every Register row from the sync engine's SQLite database. Result is true on
        /// success. On failure Result stays false and InternalException carries D_104; nothing is
        /// shown to the user. CheckErrorCode awaits this method and restarts the application
        /// whatever the outcome.
        /// </summary>
        public static async Task<OperationResult<bool>> DeleteRegisterTable(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // Locking on the connection object serializes this delete with other code that
                // locks the same connection.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.DeleteAll<Register>();
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty,
                string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic,
                ErrorCode.D_104);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

        }

        /// <summary>
        /// Returns false when the sales order is already held, and true otherwise or when reading
        /// the holds fails (the G024 error is then shown). Third-party login matches on the
        /// prefixed number and needs it non-empty, and other logins match on the numeric number.
        /// With third-party login and an empty prefixed number, neither branch matches, so the
        /// result stays true.
        /// </summary>
        public static async Task<bool> ValidateSalesOrderLoad(long salesOrderNo, string salesOrderNoWithPrefix, SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            bool result = true;
            try
            {
                // GetAllWithChildren loads every Hold with its related rows, so the whole hold
                // table is read on each call.
                var holds = syncEngine.SQLiteConnection.GetAllWithChildren<Hold>()?.ToList();

                if (holds != null && holds.ToList().Count() > 0 && !string.IsNullOrEmpty(salesOrderNoWithPrefix) && holds.ToList().Any(i => i.SalesOrderNumberWithPrefix == salesOrderNoWithPrefix) && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    result = false;
                }
                else if (holds != null && holds.ToList().Count() > 0 && holds.ToList().Any(i => i.SalesOrderNumber == salesOrderNo) && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty,
                    string.Empty, string.Empty, string.Empty,
                    InternalExceptionType.DataAccessProcess, ErrorCode.G024);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
            return result;
        }

        /// <summary>
        /// Returns false when a third-party login's auth token has expired, whatever the user
        /// answers. Only OK restarts the application. RestartApplication is async void and returns
        /// at its first await, so this method returns false before the process shuts down.
        /// </summary>
        public static bool ValidateAuthTokenStatus()
        {
            bool result = true;
            try
            {
                if ((AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) && ConfigFileResolver.ConfigInfo.IsAuthTokenExpired)
                {
                    DialogResult value = AlertHelper.AuthTokenExpiredMessage();
                    if (value == DialogResult.OK)
                    {
                        RestartApplication();
                    }
                    result = false;
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, string.Empty,
                    string.Empty, string.Empty, InternalExceptionType.Application,
                    ErrorCode.G033);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ClientException.ShowError(exception);
            }

            return result;
        }

        /// <summary>
        /// The full-sync flag is written to the configuration file before the restart, so the new
        /// process reads FullSync as true at startup.
        /// </summary>
        public static void PerformFullSync()
        {
            ConfigFileResolver.ConfigInfo.FullSync = true;
            ConfigFileResolver.WriteConfigurationFile();
            RestartApplication();
        }

        /// <summary>
        /// Starts a fresh instance of the current executable through the shell, then shuts down
        /// this WPF application. Being async void, it cannot be awaited, and callers carry on until
        /// the 100 ms delay ends. The continuation resumes on the caller's synchronization context,
        /// so when called from the UI thread, Shutdown runs there.
        /// </summary>
        public static async void RestartApplication()
        {
            string applicationPath = Process.GetCurrentProcess().MainModule?.FileName;
            await Task.Delay(100);
            Process.Start(new ProcessStartInfo { FileName = applicationPath, UseShellExecute = true });
            Application.Current.Shutdown();
        }

        #endregion //validations methods


        /// <summary>
        /// Registration requires the local database at AppDataPath/Database/POSDatabase.db. Without
        /// the Registration flag the file is not checked and the method returns true.
        /// </summary>
        public static bool PreAppStartValidations()
        {
            bool value = true;

            string dbPath = Path.Combine(ConfigCreater.AppDataPath, "Database", "POSDatabase.db");

            if (ConfigFileResolver.ConfigInfo.Registration && !File.Exists(dbPath))
            {
                AlertHelper.DatabaseNotFoundMessage();
                value = false;
            }

            return value;
        }
        /// <summary>
        /// Maps AppSettings.WebReporter.SalePostErrorCode to a dialog and a recovery step. It
        /// returns the incoming result unchanged in three cases: the price-list pass-through, the
        /// inactive make-and-model warning, and codes matching no branch. Every other branch
        /// returns false. Branches that finish their recovery set the code to null, and the others
        /// leave it pending, so the same dialog returns on the next validation.
        /// </summary>
        public static async Task<bool> CheckErrorCode(bool result, bool isPayment = false)
        {
            // Any code containing "ZAK" in any letter case, except ZAK-7003, queues a refresh of
            // the session-creation screen onto the UI thread without waiting for it. Only this
            // test ignores case; every branch below compares the code exactly.
            if (AppSettings.WebReporter.SalePostErrorCode.Contains("ZAK", StringComparison.OrdinalIgnoreCase)
                && AppSettings.WebReporter.SalePostErrorCode != "ZAK-7003")
            {
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        bool refreshResult = await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.MenusLibraryInstance?.MenusLibraryAccess?.RefreshSessionCreationScreen();
                    });
                });
            }

        // A failed reload or sync jumps back here and re-reads the code, which the reload may have
        // changed. The dialog is shown again, but the screen refresh above is not repeated.
        start:
            //BRANCH_INACTIVATED - HEADQUARTER
            if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3008" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2008")
            {
                // Yes reloads the register details and repeats the prompt on failure. No logs out.
                // Any other answer only returns false.
                DialogResult resultBranchInactivated = AlertHelper.BranchInactivatedAlert();
                if (resultBranchInactivated == DialogResult.Yes)
                {
                    // The reload runs on a pool thread, and task.Result then blocks the calling
                    // thread until GetRegisterDetailsLiveAsync finishes. A false result returns to
                    // start.
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);

                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(false, false);
                    });
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    if (!task.Result)
                    {
                        goto start;
                    }
                }
                else if (resultBranchInactivated == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //WAREHOUSE_INACTIVATED - HEADQUARTER
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3013" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2010")
            {
                // Same flow as the branch-inactivated case: Yes reloads register details and
                // prompts again on failure, No logs out, and any other answer only returns false.
                DialogResult resultWarehouseInactivated = AlertHelper.WarehouseInactivatedAlert();
                if (resultWarehouseInactivated == DialogResult.Yes)
                {
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);

                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(false, false);
                    });
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    if (!task.Result)
                    {
                        goto start;
                    }
                }
                else if (resultWarehouseInactivated == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //BRANCH_DELETED - HEADQUARTER
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3007" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2006")
            {
                // This dialog has only an OK path, which logs out. No reload is offered, and the
                // code stays pending.
                DialogResult resultBranchDeleted = AlertHelper.BranchDeletedAlert();
                if (resultBranchDeleted == DialogResult.OK)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }
            //BRANCH_MAPPING - HEADQUARTER
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3009" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2007")
            {
                // Needs both OK and ExitValidations. ExitValidations is evaluated only after OK,
                // because && short-circuits. Location and warehouse are cleared first so the
                // reload with (true, true) fetches fresh ones. Success triggers a full sync and
                // restart, and failure prompts again.
                DialogResult resultBranchMapping = AlertHelper.BranchMappingChangedAlert();
                if (resultBranchMapping == DialogResult.OK && ClientHelper.RegisterViewModel.ExitValidations())
                {
                    // HEADQUARTER - Remove Warehouse
                    AppSettings.WebReporter.LocationId = null;
                    AppSettings.WebReporter.WarehouseId = null;
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);
                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(true, true);
                    });
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    if (task.Result)
                    {
                        PerformFullSync();
                    }
                    else
                    {
                        goto start;
                    }
                }

                result = false;
            }
            //MULTI_BRANCH_ENABLED - HEADQUARTER
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3011")
            {
                // Same flow as the branch-mapping case: clear location and warehouse, reload, then
                // a full sync on success or a repeat prompt on failure.
                DialogResult resultMultiBranchEnabled = AlertHelper.MultiBranchEnabledAlert();
                if (resultMultiBranchEnabled == DialogResult.OK && ClientHelper.RegisterViewModel.ExitValidations())
                {
                    // HEADQUARTER - Remove Warehouse
                    AppSettings.WebReporter.LocationId = null;
                    AppSettings.WebReporter.WarehouseId = null;
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);
                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(true, true);
                    });
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    if (task.Result)
                    {
                        PerformFullSync();
                    }
                    else
                    {
                        goto start;
                    }
                }
                result = false;
            }

            //PRIMARY_STOCK_LOCATION_CHANGED - HEADQUARTER
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3010" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2009")
            {
                // Only the warehouse is cleared here, and LocationId is kept. Logging out on No
                // also requires ExitValidations to pass.
                DialogResult resultPrimaryStockLocationChanged = AlertHelper.PrimaryStockLocationChangedAlert();
                if (resultPrimaryStockLocationChanged == DialogResult.Yes && ClientHelper.RegisterViewModel.ExitValidations())
                {
                    // HEADQUARTER - Remove Warehouse
                    AppSettings.WebReporter.WarehouseId = null;
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);
                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(true, true);
                    });
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    if (task.Result)
                    {
                        PerformFullSync();
                    }
                    else
                    {
                        goto start;
                    }
                }
                else if (resultPrimaryStockLocationChanged == DialogResult.No && ClientHelper.RegisterViewModel.ExitValidations())
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }
            //INACTIVE_MAKE_AND_MODEL
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3000-2007")
            {
                // Only warns and clears the code. The incoming result is returned unchanged, so
                // this case alone does not fail validation.
                AlertHelper.InactiveItemWarning();
                AppSettings.WebReporter.SalePostErrorCode = null;
            }
            //MULT_WAREHOUSE_ENABLED - HEADQUARTER
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3012")
            {
                // Like the multi-branch case, but only WarehouseId is cleared before the reload.
                DialogResult resultMultiWarehouseEnabled = AlertHelper.MultiWarehouseEnabledAlert();
                if (resultMultiWarehouseEnabled == DialogResult.OK && ClientHelper.RegisterViewModel.ExitValidations())
                {
                    // HEADQUARTER - Remove Warehouse
                    AppSettings.WebReporter.WarehouseId = null;
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);
                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(true, true);
                    });
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    if (task.Result)
                    {
                        PerformFullSync();
                    }
                    else
                    {
                        goto start;
                    }
                }
                result = false;
            }
            //REGISTER_CLOSED
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-4003" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-4001" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-4006" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3001")
            {
                // Yes with internet pushes the register sync and waits for it. Success starts an
                // incremental sync and clears the code, and failure prompts again. Without
                // internet only a network error appears and the code stays pending, so there is no
                // retry loop offline.
                DialogResult resultregisterclosed = AlertHelper.RegisterClosedAlert();
                if (resultregisterclosed == DialogResult.Yes)
                {
                    if (AppSettings.WebReporter.IsInternetAvailable())
                    {
                        Task<bool> task = Task.Run(async () =>
                        {
                            return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.PerformPutRegisterSyncProcess(CancellationToken.None, false);
                        });
                        if (task.Result)
                        {
                            ClientHelper.SyncHelper.SyncEngine.SyncEngineLibraryInstance.SyncEngineLibraryAccess.IncrementalSyncCall(ClientHelper.RegisterViewModel.Model.BaseMainViewModel, true);
                            AppSettings.WebReporter.SalePostErrorCode = null;
                        }
                        else
                        {
                            goto start;
                        }
                    }
                    else
                    {
                        AlertHelper.NetworkError();
                    }
                }
                else if (resultregisterclosed == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //SESSION_CLOSED
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3004" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-5001")
            {
                // Yes reloads register details and waits. The follow-up work is queued to the UI
                // thread and not awaited, so it runs after this method has already returned false:
                // the internet check, syncing unsynced sales, the sales refresh, turning on
                // session tracking, creating the session and clearing the code.
                DialogResult resultsessionClosed = AlertHelper.SessionClosedAlert();
                if (resultsessionClosed == DialogResult.Yes)
                {
                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(false, true);
                    });
                    if (task.Result)
                    {
                        Task.Run(() =>
                        {
                            Application.Current.Dispatcher.Invoke(async () =>
                            {
                                if (AppSettings.WebReporter.IsInternetAvailable())
                                {
                                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);
                                    await new SaleRepositryAccess().SyncUnsyncedSales(ClientHelper.SyncHelper.SyncEngine, CancellationToken.None, false);
                                    ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.MenusLibraryInstance?.MenusToClientBridge?.RefreshSales();
                                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                                    // Session tracking is switched on before CreateSession is
                                    // awaited.
                                    AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled = true;
                                    await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.MenusLibraryInstance?.MenusLibraryAccess?.CreateSession();
                                    AppSettings.WebReporter.SalePostErrorCode = null;
                                }
                                else
                                {
                                    AlertHelper.NetworkError();
                                }
                            });
                        });
                    }
                    else
                    {
                        goto start;
                    }
                }
                else if (resultsessionClosed == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //REGISTER_INACTIVATED OR REGISTER_UNLINK - HEADQUARTER
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-4007" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3002" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2005")
            {
                // Yes wipes the local Register table and restarts, and No logs out. The store-side
                // codes below use a different alert with the same two actions.
                DialogResult resultregisterInactivated = AlertHelper.RegisterInactivatedAlert();
                if (resultregisterInactivated == DialogResult.Yes)
                {
                    await DeleteRegisterTable(ClientHelper.SyncHelper.SyncEngine, CancellationToken.None);
                    RestartApplication();
                }
                else if (resultregisterInactivated == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //REGISTER_INACTIVATED OR REGISTER_UNLINK - STORE
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3003" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-4002" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2002" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2001")
            {
                // Store-side counterpart of the headquarters register-inactivated case, using the
                // third-party alert.
                DialogResult resultregisterInactivated = AlertHelper.RegisterUnavailableWarningForThirdParty();
                if (resultregisterInactivated == DialogResult.Yes)
                {
                    await DeleteRegisterTable(ClientHelper.SyncHelper.SyncEngine, CancellationToken.None);
                    RestartApplication();
                }
                else if (resultregisterInactivated == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //REGISTER_CLOSING
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-2004")
            {
                // Yes starts a reload in the background and does not wait for it. The code is not
                // cleared here, so it stays pending until something else resets it.
                DialogResult resultregisterclosing = AlertHelper.CloseActiveRegisterWarningForThirdParty();
                if (resultregisterclosing == DialogResult.Yes)
                {
                    Task.Run(async () =>
                   {
                       return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(false, true);
                   });
                }
                else if (resultregisterclosing == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //SESSION_CLOSING
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-4004")
            {
                // Same handling as register closing: a background reload on Yes, logout on No,
                // with the code left pending.
                DialogResult resultsessionsclosing = AlertHelper.CloseActiveSessionWarningForThirdParty();
                if (resultsessionsclosing == DialogResult.Yes)
                {
                    Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(false, true);
                    });
                }
                else if (resultsessionsclosing == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //OFFLINE_BILL_AVAILABLE
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-4010")
            {
                // OK closes the session on a pool thread without waiting. The code is not cleared
                // here.
                DialogResult resultsaveBills = AlertHelper.SavingOfflineBillsAlert();
                if (resultsaveBills == DialogResult.OK)
                {
                    Task.Run(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.MenusLibraryInstance?.MenusLibraryAccess?.CloseSession();
                    });
                }
                result = false;
            }

            //BRANCH_UNAVAILABLE
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3014" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2011")
            {
                // Same flow as branch inactivated: Yes reloads and prompts again on failure, No
                // logs out.
                DialogResult resultBranchUnavailable = AlertHelper.BranchUnavailableAlert();
                if (resultBranchUnavailable == DialogResult.Yes)
                {
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);

                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(false, false);
                    });
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    if (!task.Result)
                    {
                        goto start;
                    }
                }
                else if (resultBranchUnavailable == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //SESSION_STATUS_CHANGED
            else if (AppSettings.WebReporter.SalePostErrorCode == "1" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3006" || AppSettings.WebReporter.SalePostErrorCode == "0" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-4008" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3006")
            {


                // Codes "1" and "ZAK-3006" ask for session tracking on, and "0" asks for it off.
                // When the flag already matches, the code is simply cleared. For example, tracking
                // on with code "1" is cleared here, while tracking off with code "1" goes to the
                // else branch.
                if (AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled && (AppSettings.WebReporter.SalePostErrorCode == "1" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3006") || (!AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled && AppSettings.WebReporter.SalePostErrorCode == "0"))
                {
                    AppSettings.WebReporter.SalePostErrorCode = null;
                    result = false;
                }
                else
                {
                    // The flag is set from the code, so "ZAK-4008" turns tracking off without
                    // sending a configuration update. With no open session it then reaches
                    // SessionDisabledAlert.
                    AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled = (AppSettings.WebReporter.SalePostErrorCode == "1" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3006");
                    if ((AppSettings.WebReporter.SalePostErrorCode == "1" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3006") || AppSettings.WebReporter.SalePostErrorCode == "0")
                    {
                        // The code is copied into a local first because it is set to null further
                        // down, likely before the background update reads it.
                        string sessionStatusCode = AppSettings.WebReporter.SalePostErrorCode;
                        Task.Run(async () =>
                        {
                            return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.UpdateRegisterConfigurationData(sessionStatusCode);
                        });
                    }
                    // Reopens the sales screen with the current cart type. If any link in the
                    // chain is null, Invoice is used.
                    ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Model?.Model?.SalesViewModel.Sales(ClientHelper.RegisterViewModel?.Model.SalesViewModel?.CartSegment?.CartType ?? Core.Domain.Models.CartType.Invoice);
                    // The enable and disable alerts appear only when no open session exists
                    // locally. With an open session, the code is cleared silently.
                    OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Session> result1 = await new SessionRepositry().GetFirstOpenSession(ClientHelper.SyncHelper.SyncEngine, CancellationToken.None);

                    if (result1?.Result == null)
                    {
                        if (AppSettings.WebReporter.SalePostErrorCode == "1" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3006")
                        {
                            //We have show session start message
                            DialogResult resultsessionEnabled = AlertHelper.SessionEnabledAlert();
                            if (resultsessionEnabled == DialogResult.OK)
                            {
                                AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled = true; //Show session created message only one time.
                                Task.Run(() =>
                                {
                                    Application.Current.Dispatcher.Invoke(async () =>
                                    {
                                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.MenusLibraryInstance?.MenusLibraryAccess?.CreateSession();
                                    });
                                });
                            }
                        }
                        else
                        {
                            AlertHelper.SessionDisabledAlert();
                        }
                    }
                    AppSettings.WebReporter.SalePostErrorCode = null;
                    result = false;
                }
            }

            //USER_INACTIVATED
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-6001" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3005")
            {
                // Same flow as branch inactivated: Yes reloads register details and prompts again
                // on failure, No logs out.
                DialogResult resultuserInactivated = AlertHelper.UserInactivatedAlert();
                if (resultuserInactivated == DialogResult.Yes)
                {
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);

                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(false, false);
                    });
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    if (!task.Result)
                    {
                        goto start;
                    }
                }
                else if (resultuserInactivated == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //USER_DELETED
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-6002")
            {
                // OK calls Logout(true), unlike the other branches, which call Logout without
                // arguments.
                DialogResult resultuserDeleted = AlertHelper.UserDeletedAlert();
                if (resultuserDeleted == DialogResult.OK)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout(true);
                    });
                }
                result = false;
            }

            //PERMISSION_RESTRICTED_FOR_APP
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7001")
            {
                // Yes reloads and prompts again on failure. On No, ExitValidations must pass, and
                // the logout then runs on a pool thread rather than through the dispatcher.
                DialogResult resultpermissionRestricion = AlertHelper.AppPermissionRestrictionAlert();
                if (resultpermissionRestricion == DialogResult.Yes)
                {
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation inprogress", ClientHelper.RegisterViewModel.Model);

                    Task<bool> task = Task.Run(async () =>
                    {
                        return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(false, false);
                    });
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    if (!task.Result)
                    {
                        goto start;
                    }
                }
                else if (resultpermissionRestricion == DialogResult.No && ClientHelper.RegisterViewModel.ExitValidations())
                {
                    Task.Run(() => ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout());
                }
                result = false;
            }

            //ACTIVATION_RESTRICTED
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7002")
            {
                // Same as register closed, except that a successful register sync only clears the
                // code and starts no incremental sync.
                DialogResult resultlicenserestricted = AlertHelper.RegisterMappingRestrictionAlert();
                if (resultlicenserestricted == DialogResult.Yes)
                {
                    if (AppSettings.WebReporter.IsInternetAvailable())
                    {
                        Task<bool> task = Task.Run(async () =>
                        {
                            return await ClientHelper.RegisterViewModel.RegisterLibraryAccess.PerformPutRegisterSyncProcess(CancellationToken.None, false);
                        });
                        if (task.Result)
                        {
                            AppSettings.WebReporter.SalePostErrorCode = null;
                        }
                        else
                        {
                            goto start;
                        }
                    }
                    else
                    {
                        AlertHelper.NetworkError();
                    }
                }
                else if (resultlicenserestricted == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //REGISTER_MAPPING_REMOVED
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-1")
            {
                // Yes wipes the local Register table and restarts, and No logs out.
                DialogResult resultlicenseRemoved = AlertHelper.RegisterMappingRemovedForThirdParty();
                if (resultlicenseRemoved == DialogResult.Yes)
                {
                    await DeleteRegisterTable(ClientHelper.SyncHelper.SyncEngine, CancellationToken.None);
                    RestartApplication();
                }
                else if (resultlicenseRemoved == DialogResult.No)
                {
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await ClientHelper.RegisterViewModel.Model?.SettingsBasicViewModel?.MenuViewModel?.Logout();
                    });
                }
                result = false;
            }

            //PRICE_LIST_INACTIVE
            else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-P01")
            {
                string isinactivePriceList = string.Empty;

                // Outside payment, a selected item with no price list or an active one ("A")
                // passes straight through with the incoming result. The code is then left pending for the next
                // call.
                if ((!isPayment && (ClientHelper.RegisterViewModel.Model?.SalesViewModel.BillGridCustomizationViewModel.SelectedBillItem?.ProductProperty.PriceList == null || (ClientHelper.RegisterViewModel.Model?.SalesViewModel.BillGridCustomizationViewModel.SelectedBillItem?.ProductProperty.PriceList.Status == "A"))))
                {
                    return result;
                }
                else
                {
                    if (isPayment)
                    {
                        // At payment, collects the names of inactive ("I") price lists on bill
                        // items with a price level set. Duplicates are removed, so names Retail,
                        // Retail, Staff give the suffix " (Retail, Staff)". With no matches the
                        // suffix is " ()".
                        List<string> inactivePriceListHolder = ClientHelper.RegisterViewModel.Model?.SalesViewModel.BillGridViewModel.BillItem.Where(i => i.PriceLevelId > 0 && i.ProductProperty.PriceList?.Status == "I").Select(i => i.ProductProperty.PriceList?.Name).ToList();
                        inactivePriceListHolder = inactivePriceListHolder.Distinct().ToList();
                        isinactivePriceList = " (" + string.Join(", ", inactivePriceListHolder) + ")";
                        inactivePriceListHolder = null;
                    }

                    // Payment shows the remove-all warning listing the inactive price lists.
                    // Outside payment, a single-item warning is shown.
                    DialogResult resultPriceListInActive = isPayment ? AlertHelper.PriceListInActiveRemoveAllWarning(isinactivePriceList) : AlertHelper.PriceListInActiveWarning();

                    // Yes removes the inactive price levels on the UI thread and clears the code.
                    // Any other answer keeps the code, so the warning comes back next time.
                    if (resultPriceListInActive == DialogResult.Yes)
                    {
                        Application.Current.Dispatcher.Invoke(async () =>
                        {
                            await ClientHelper.RegisterViewModel.Model?.SalesViewModel?.RemoveInactivePriceLevel(true, isPayment);
                        });
                        AppSettings.WebReporter.SalePostErrorCode = null;
                    }
                }
                result = false;
            }

            else if (AppSettings.WebReporter.SalePostErrorCode.Contains("ZAK-3000"))
            {
                AlertHelper.OrderSaveFailed(AppSettings.WebReporter.SaleOrderPostErrorMsg);
                AppSettings.WebReporter.SalePostErrorCode = null;
                result = false;
            }
            // Codes matching no branch return the incoming result and stay pending for the next
            // call.
            return result;
        }
    }
}
