/*
 * Runs full and incremental syncs for the client through one shared view model that is created
 * lazily on first use. Each entry point runs the engine work on the thread pool through the
 * inherited ExecuteAsync and passes private callbacks. Those callbacks update AppSettings, show
 * AlertHelper dialogs and call back into the client bridge. All dependencies are read through
 * SyncEngineLibraryInstance, which must be assigned, bridge included, before a sync starts.
 * IsNotManualSync and DialogResult carry state from a sync run into its callbacks, and failures
 * are wrapped as InternalException, logged and posted to the client.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Evvevo.POS.Platform.SyncEngine.ViewModel
{
    public class SyncProcessLibViewModel : ViewModelBase
    {
        private static readonly Lazy<SyncProcessLibViewModel> InstanceValue = new Lazy<SyncProcessLibViewModel>(() => new SyncProcessLibViewModel());

        /// <summary>
        /// Set by IncrementalSyncProcess and read by the later callbacks to decide the
        /// automatic-only steps: re-initialization, the expiry alert and the notification fetch.
        /// </summary>
        public bool IsNotManualSync { get; set; } = false;

        public static SyncProcessLibViewModel Instance => InstanceValue.Value;

        public SyncEngineLibraryInstance SyncEngineLibraryInstance { get; set; }

        /// <summary>
        /// Only the retry dialog in IncrementalSyncSuccess assigns this, so it keeps the last
        /// answer across runs until that dialog is shown again.
        /// </summary>
        public DialogResult DialogResult { get; set; }

        internal ISyncEngineToClientBridge SyncEngineToClientBridge => SyncEngineLibraryInstance.SyncEngineToClientBridge;
        /// <summary>
        /// Null when the bridge is null or returns an engine that is not a Helpers.SyncEngine, so
        /// callers use the null-conditional operator.
        /// </summary>
        internal Helpers.SyncEngine SyncEngine => SyncEngineToClientBridge?.GetSyncEngine() as Helpers.SyncEngine;
        internal void ClientException(InternalException internalException, string title)
        {
            SyncEngineToClientBridge.PostClientException(internalException, title);
        }

        /// <summary>
        /// Clears the busy flags on this view model and on the caller's, then runs SyncEngineAync
        /// with the meta JSON and the full-sync flag set to true, passing FullSyncSuccess as a
        /// callback.
        /// </summary>
        internal void FullSyncAlone(ViewModelBase parenModel)
        {
            IsBusy = false;
            parenModel.IsBusy = false;
            try
            {
                Func<CancellationToken, Task<OperationResult<bool>>> AsyncAction = async token => await Task.Run(() => SyncEngine?.SyncEngineAync(SyncEngineLibraryInstance.MetaJSON, true, token));

                ExecuteAsync(AsyncAction, null, ShowWindowHelper.ShowError, null, FullSyncSuccess, true, true, Core.Properties.Resources.SyncInfo, false, parenModel);
            }
            catch (Exception ex)
            {
                // Exceptions raised while the work is being started are logged and sent to the
                // client, not rethrown.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.NoError, ExceptionType.INFO, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException(internalException, string.Empty);
            }
        }

        internal void IncrementalSyncProcess(ViewModelBase parenModel, bool isNotManual = false)
        {
            try
            {
                // The incremental sync runs only when the bridge's exit validation passes.
                if (SyncEngineToClientBridge.SyncExitValidation(isSync: true))
                {
                    IsNotManualSync = isNotManual;
                    IsBusy = false;
                    parenModel.IsBusy = false;
                    // isNotManual is captured here and passed on, so the engine call sees the same
                    // mode that IsNotManualSync records.
                    Func<CancellationToken, Task<OperationResult<bool>>> AsyncAction = async token => await Task.Run(() => IncrementalInternalSyncProcess(token: token, isNotManual: isNotManual));

                    ExecuteAsync(AsyncAction, IncrementalSyncSuccess, ShowWindowHelper.ShowError, null, IncrementalSyncFinal, true, true, Core.Properties.Resources.SyncInfo, false, parenModel);
                }
                else if (isNotManual)
                {
                    // When validation fails on an automatic sync, the failure callback is called
                    // directly with Result false, so re-initialization and the alerts still run; a
                    // manual request that fails validation does nothing.
                    IsNotManualSync = isNotManual;
                    IncrementalSyncSuccess(new OperationResult<bool>() { Result = false });
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.NoError, ExceptionType.INFO, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException(internalException, string.Empty);
            }
        }

        /// <summary>
        /// On failure, shows the full-sync error and closes the main window. On success, refreshes
        /// shortcuts, notifies the client and posts unsynced sales, then updates the offline bill
        /// count and fetches live register data.
        /// </summary>
        private async void FullSyncSuccess(OperationResult<bool> result)
        {
            try
            {
                AppSettings.WebReporter.IsLoginSync = false;
                if (!result.Result)
                {
                    AlertHelper.FullSyncException();
                    SyncEngineToClientBridge.InvokeMainWindowClose();
                }
                else
                {
                    await SyncEngineToClientBridge.PerformShortcutAsync();
                    SyncEngineToClientBridge.FullSyncSuccessResponse();
                    OperationResult<bool> saleSyncResult = await SyncEngineLibraryInstance.SyncEngineDataRepo.SyncUnsyncedSales(CancellationToken.None, false);
                    // The offline bill count is refreshed only after the sales sync above
                    // completes.
                    await SyncEngineToClientBridge.SetOfflineBillsCount();
                    await SyncEngineLibraryInstance.SyncEngineDataRepo.FetchRegisterLiveAsync(CancellationToken.None, true);
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.NoError, ExceptionType.INFO, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException(internalException, string.Empty);
            }
        }

        /// <summary>
        /// Returns a result instead of throwing, so any exception becomes Result false with the
        /// wrapped InternalException and the callbacks see an ordinary failure.
        /// </summary>
        private async Task<OperationResult<bool>> IncrementalInternalSyncProcess(bool isInitailFullSync = false, bool isNotManual = true, CancellationToken token = default(CancellationToken))
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                SyncEngineToClientBridge.InvokePeripherals();
                // The message service is started only for automatic syncs.
                if (isNotManual)
                {
                    SyncEngineToClientBridge.StartMessageService();
                }

                // Without a connection, the client is prepared from local data: shortcut entries,
                // the configuration factory and the post-sync step. The run then reports failure
                // with ErrorCode UnableToConnectSERVERViaLAN, which IncrementalSyncSuccess uses to
                // pick the server alert.
                if (!await SyncEngineToClientBridge.CheckConnection())
                {
                    AppSettings.WebReporter.ShortcutEntries = SyncEngine?.LoadShortcutEntryData();
                    SyncEngineLibraryInstance.SyncEngineToClientBridge.SetConfigurationFactory();
                    await SyncEngineLibraryInstance.SyncEngineToClientBridge.PostSyncProcess();
                    InternalException exceptionWarning = ExceptionHandler.Exception(ExceptionHelper.CustomException(Resources.UnableToConnectSERVERViaLAN), Resources.UnableToConnectSERVERViaLAN, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.UnableToConnectSERVERViaLAN, ExceptionType.INFO, false);
                    operationResult.InternalException = exceptionWarning;
                    operationResult.Result = false;
                    return operationResult;
                }

                OperationResult<bool> result = await SyncEngine?.SyncEngineAync(SyncEngineLibraryInstance.MetaJSON, false, token, isNotManual: isNotManual);
                {
                    operationResult.Result = result.Result;
                    operationResult.InternalException = result.InternalException;
                    return operationResult;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.NoError, ExceptionType.INFO, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.Result = false;
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        private async void IncrementalSyncSuccess(OperationResult<bool> result)
        {
            try
            {
                AppSettings.WebReporter.IsLoginSync = false;
                // Unless PreCheckValidation passes, nothing below runs, not even the year-end
                // check.
                if (await SyncEngineToClientBridge.PreCheckValidation())
                {
                    if (result.Result)
                    {
                        AlertHelper.IncrementalSyncSuccess();
                    }
                    else
                    {
                        // The engine is re-initialized after a failed automatic sync, or at any
                        // time it has no SyncMeta.
                        if (IsNotManualSync || SyncEngine?.SyncMeta == null)
                        {
                            SyncEngine?.InitializeSyncEngineAync(SyncEngineLibraryInstance.MetaJSON, CancellationToken.None, true);
                        }

                        // Alerts are chosen in order: first the no-internet alert, then the server
                        // alert for the LAN error code, then the retry dialog. No dialog appears
                        // when third-party login access is on and a sale post error code is set.
                        if (!AppSettings.WebReporter.IsInternetAvailable())
                        {
                            AlertHelper.InternetError();
                        }
                        else if (result.InternalException != null && result.InternalException.ExceptionErrorCode == Core.Exceptions.ErrorCode.UnableToConnectSERVERViaLAN)
                        {
                            AlertHelper.UnableToConnectServer(Resources.IncrementalSyncFailure);
                        }
                        else if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.SalePostErrorCode == null)
                        {
                            // The custom message is used only when all three conditions hold. For
                            // example, OfflineBillCount 2 with invoices restricted and an
                            // exception present shows the inner exception's message, while
                            // OfflineBillCount 0 gives the stock failure text.
                            string message = (AppSettings.WebReporter.OfflineBillCount > 0 && AppSettings.WebReporter.IsInvoiceRestricted && result.InternalException != null) ? result.InternalException.InnerException.Message : string.Empty;
                            DialogResult = !string.IsNullOrEmpty(message) ? AlertHelper.IncrementalSyncFailureCustomMessage(message) : AlertHelper.IncrementalSyncFailure();
                        }
                    }

                    Window window = null;
                    // A Yes (Retry) answer shows a loading window while AssigneVerticalArguments
                    // runs and closes it afterwards.
                    if (DialogResult == DialogResult.Yes)
                    {
                        window = ShowWindowHelper.ShowLoadingWindow(Resources.SyncInfo, this);
                    }

                    await SyncEngineToClientBridge.AssigneVerticalArguments();
                    if (window != null)
                    {
                        ShowWindowHelper.ShowLoadingClose(window);
                    }

                    SyncEngineToClientBridge.ValidateYearEndProcessCheck();

                    // The expiry alert appears only on automatic syncs, with expiry alerts enabled
                    // and non-empty content.
                    if (IsNotManualSync && AppSettings.WebReporter.IsExpiryAlert && !string.IsNullOrEmpty(AppSettings.WebReporter.ExpiryAlertContent))
                    {
                        AlertHelper.ExpiryAlert(AppSettings.WebReporter.ExpiryAlertContent);
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.NoError, ExceptionType.INFO, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException(internalException, string.Empty);
            }
        }

        /// <summary>
        /// Tells the client the incremental sync has finished, and starts the notification fetch
        /// only for automatic syncs when the configuration has online orders.
        /// </summary>
        private async void IncrementalSyncFinal(OperationResult<bool> result)
        {
            await SyncEngineToClientBridge.IncrementalSyncSuccessResponse();
            if (IsNotManualSync && AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
            {
                SyncEngineToClientBridge.StartNotificationFetch();
            }
        }
    }
}
