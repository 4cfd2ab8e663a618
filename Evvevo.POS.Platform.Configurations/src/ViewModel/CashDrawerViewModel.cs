/*
 * Drives the cash drawer settings screen. It switches cash-drawer availability in the shared
 * configuration file, which is written to disk each time it changes. It loads the stored drawer
 * sequence and saves it through ConfigurationRepositryAccess, and it can test or restart the
 * peripherals service. The ShowMenus, ShowCashDrawerAccess and HasVirtualKeypad visibilities are
 * switched together, so the settings menus show when the drawer is enabled and the access panel
 * shows when it is disabled or the service cannot start. AssignCashDrawerSettings is the shared
 * load path: enabling and a successful restart both go through it. Any assignment to
 * CashDrawerSequence turns the update button on, and a fresh load turns it off.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.Platform.Configurations.View;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    public class CashDrawerViewModel : ViewModelBase<ConfigurationViewModel>
    {
        private bool isToggleButtonChecked;
        private ICommand updateConfigurationCommand;
        private ICommand changeSequenceCommand;
        private ICommand restartPeripheralsCommand;
        private ICommand enableCashDrawerCommand;
        private ICommand disableCashDrawerCommand;
        private ICommand testCashDrawer;
        private string cashDrawerSequence;
        private List<CashDrawerSequence> sequence;
        private Visibility showMenus = Visibility.Collapsed;
        private Visibility showCashDrawerAccess = Visibility.Collapsed;
        private bool enableUpdateButton;
        private Visibility hasVirtualKeypad = Visibility.Collapsed;

        /// <summary>
        /// When the configuration already marks the drawer as available, the menus show and the
        /// toggle starts checked. Otherwise both panels keep their Collapsed field defaults until
        /// AssignCashDrawerSettings picks a branch. The keypad shows only when the drawer is
        /// available and the built-in keyboard is required.
        /// </summary>
        public CashDrawerViewModel(ConfigurationViewModel model) : base(model)
        {
            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                this.ShowCashDrawerAccess = Visibility.Collapsed;
                this.ShowMenus = Visibility.Visible;
                this.IsToggleButtonChecked = true;
            }

            this.EnableUpdateButton = false;

            this.HasVirtualKeypad = ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable && ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Computed from the parent model on every read: true only when the in-built keyboard is
        /// required and the selected view is Touch. No change notification is raised for it in this
        /// class.
        /// </summary>
        public bool IsVirtualKeyBoardRequired => base.Model.InBuiltKeyBoardRequired && base.Model.SelectedView.Name == Evvevo.POS.Core.Settings.View.Touch;

        public Visibility VirtualKeyBoardVisibility => BoolHelper.ToVisibility(base.Model.InBuiltKeyBoardRequired && base.Model.SelectedView.Name == Evvevo.POS.Core.Settings.View.Touch);

        public CashDrawerSequenceViewModel CashDrawerSequenceViewModel { get; set; }

        /// <summary>
        /// Each command is created on first read and cached in its field, so repeated bindings get
        /// the same RelayCommand instance.
        /// </summary>
        public ICommand UpdateConfigurationCommand
        {
            get { return this.updateConfigurationCommand ?? (this.updateConfigurationCommand = new RelayCommand(this.UpdateConfigurationAsync)); }
        }

        public ICommand ChangeSequenceCommand
        {
            get { return this.changeSequenceCommand ?? (this.changeSequenceCommand = new RelayCommand(this.ChangeSequenceAsync)); }
        }

        public ICommand RestartPeripherals
        {
            get { return this.restartPeripheralsCommand ?? (this.restartPeripheralsCommand = new RelayCommand(this.RestartPeripheralsAsync)); }
        }

        public ICommand EnableCashDrawerCommand
        {
            get { return this.enableCashDrawerCommand ?? (this.enableCashDrawerCommand = new RelayCommand(this.EnableCashDrawer)); }
        }

        public ICommand DisableCashDrawerCommand
        {
            get { return this.disableCashDrawerCommand ?? (this.disableCashDrawerCommand = new RelayCommand(this.DisableCashDrawer)); }
        }

        public ICommand TestCashDrawer
        {
            get { return this.testCashDrawer ?? (this.testCashDrawer = new RelayCommand(this.TriggerCashDrawerTest)); }
        }

        public bool EnableUpdateButton
        {
            get
            {
                return this.enableUpdateButton;
            }

            set
            {
                this.enableUpdateButton = value;
                this.OnPropertyChanged("EnableUpdateButton");
            }
        }

        public Visibility ShowMenus
        {
            get
            {
                return this.showMenus;
            }

            set
            {
                this.showMenus = value;
                this.OnPropertyChanged("ShowMenus");
            }
        }

        public Visibility ShowCashDrawerAccess
        {
            get
            {
                return this.showCashDrawerAccess;
            }

            set
            {
                this.showCashDrawerAccess = value;
                this.OnPropertyChanged("ShowCashDrawerAccess");
            }
        }

        public Visibility HasVirtualKeypad
        {
            get
            {
                return this.hasVirtualKeypad;
            }

            set
            {
                this.hasVirtualKeypad = value;
                this.OnPropertyChanged("HasVirtualKeypad");
            }
        }

        public bool IsToggleButtonChecked
        {
            get
            {
                return this.isToggleButtonChecked;
            }

            set
            {
                this.isToggleButtonChecked = value;
                this.OnPropertyChanged("IsToggleButtonChecked");
            }
        }

        public string CashDrawerSequence
        {
            get
            {
                return this.cashDrawerSequence;
            }

            // Every assignment enables the update button, even one that sets the same value. This
            // includes the assignment in ProcessPeripheralsResult, which is why that method clears
            // the flag afterwards.
            set
            {
                this.cashDrawerSequence = value;
                this.EnableUpdateButton = true;
                this.OnPropertyChanged("CashDrawerSequence");
            }
        }
        /// <summary>
        /// Does nothing to the service when the configuration says the drawer is unavailable; it
        /// only shows the access panel. hasCheckedExe set to true skips starting the service, which
        /// RestartPeripheralComplete relies on after a successful restart.
        /// </summary>
        public async void AssignCashDrawerSettings(bool hasCheckedExe = false)
        {
            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                if (!hasCheckedExe)
                {
                    // Reading .Result blocks the calling thread until the start attempt finishes,
                    // and its outcome decides which branch runs below.
                    hasCheckedExe = PeripheralsHelper.StartPeripheralsService(base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath")).Result;
                }

                if (hasCheckedExe)
                {
                    base.IsBusy = false;
                    // Task.Run moves the repository fetch off the calling thread. ExecuteAsync
                    // then hands the settings to ProcessPeripheralsResult, or any exception to
                    // ShowWindowHelper.ShowError.
                    Func<CancellationToken, Task<CashDrawerSettings>> @do = async (token) => await Task.Run(() => this.PerformPeripheralsAsync(token));
                    Action<Exception> onError = ShowWindowHelper.ShowError;
                    Action<CashDrawerSettings> onSuccess = this.ProcessPeripheralsResult;

                    ExecuteAsync<CashDrawerSettings>(@do, onSuccess, onError: onError, message: Evvevo.POS.Core.Properties.Resources.Fetching_Peripherals, model: base.Model);
                }
                else
                {
                    // The service could not start. The menus are hidden and the toggle is
                    // unchecked, but only AvailablePoleDisplyOption is switched off and persisted;
                    // IsCashDrawerAvailable stays as it was.
                    this.ShowMenus = Visibility.Collapsed;
                    this.ShowCashDrawerAccess = Visibility.Visible;
                    this.HasVirtualKeypad = Visibility.Collapsed;

                    this.IsToggleButtonChecked = false;
                    ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption = false;
                    ConfigFileResolver.WriteConfigurationFile();

                    AlertHelper.PheripheralErrorNotification(base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), System.Windows.Forms.Application.StartupPath, base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath"));
                }
            }
            else
            {
                this.ShowMenus = Visibility.Collapsed;
                this.ShowCashDrawerAccess = Visibility.Visible;
                this.HasVirtualKeypad = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns null when the repository reports an error or returns no settings, so callers
        /// must handle null. ProcessPeripheralsResult maps it to an empty sequence.
        /// </summary>
        public async Task<CashDrawerSettings> PerformPeripheralsAsync(CancellationToken token)
        {
            CashDrawerSettings cashDrawerSettings = null;

            OperationResult<CashDrawerSettings> cashDrawerResult = await new ConfigurationRepositryAccess().GetCashDrawerSetting(base.Model.SyncEngine, token);

            if (!cashDrawerResult.HasError && cashDrawerResult.Result != null)
            {
                cashDrawerSettings = cashDrawerResult.Result;
            }

            return cashDrawerSettings;
        }

        /// <summary>
        /// Example: null settings give CashDrawerSequence = "" and then EnableUpdateButton = false.
        /// The order matters, because the property setter would otherwise leave the button enabled
        /// after a plain load.
        /// </summary>
        public void ProcessPeripheralsResult(CashDrawerSettings cashDrawerSettings)
        {
            this.CashDrawerSequence = cashDrawerSettings?.Sequence ?? string.Empty;
            this.EnableUpdateButton = false;
        }

        public async void EnableCashDrawer()
        {
            try
            {
                // The flag is set and written before AssignCashDrawerSettings is called, because
                // that method reads IsCashDrawerAvailable and would otherwise take its unavailable
                // branch.
                ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable = true;

                this.HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;

                ConfigFileResolver.WriteConfigurationFile();

                ShowCashDrawerAccess = Visibility.Collapsed;
                ShowMenus = Visibility.Visible;
                AssignCashDrawerSettings();

                // A web socket is created only when no processor exists yet or the existing one
                // reports it is not ready, so an already-ready connection is reused.
                if (PeripheralsAccessHelper.PeripheralsWebSocketProcessor == null || (PeripheralsAccessHelper.PeripheralsWebSocketProcessor != null && !PeripheralsAccessHelper.PeripheralsWebSocketProcessor.IsReady))
                {
                    await PeripheralsHelper.CreateWebSocket(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and posted to the client as a warning with
                // CL_CashDrawerProcess instead of being rethrown to the command.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CL_CashDrawerProcess, ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                base.Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// Touches only UI visibility and the configuration flag; it makes no call to the
        /// peripherals service and leaves the toggle and any web socket as they are.
        /// </summary>
        public async void DisableCashDrawer()
        {
            try
            {
                ShowMenus = Visibility.Collapsed;
                ShowCashDrawerAccess = Visibility.Visible;
                ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable = false;
                this.HasVirtualKeypad = Visibility.Collapsed;
                ConfigFileResolver.WriteConfigurationFile();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CL_CashDrawerProcess, ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                base.Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// Callback for RestartPeripheralsAsync. On success it marks the drawer available, persists
        /// that, and passes true so AssignCashDrawerSettings does not try to start the service
        /// again before loading the sequence.
        /// </summary>
        public void RestartPeripheralComplete(OperationResult<bool> result)
        {
            if (result.Result)
            {
                ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable = true;
                ConfigFileResolver.WriteConfigurationFile();
                AssignCashDrawerSettings(result.Result);
            }
            else
            {
                // Mirrors the failure branch of AssignCashDrawerSettings, except HasVirtualKeypad
                // is left unchanged here.
                this.ShowMenus = Visibility.Collapsed;
                this.ShowCashDrawerAccess = Visibility.Visible;

                IsToggleButtonChecked = false;
                ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption = false;
                ConfigFileResolver.WriteConfigurationFile();

                AlertHelper.PheripheralErrorNotification(base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), System.Windows.Forms.Application.StartupPath, base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath"));
            }
        }

        public async void UpdateConfigurationAsync()
        {
            try
            {
                // Validation runs before anything is written. An empty or placeholder sequence, or
                // a missing printer, stops the update after a message.
                if (!CashDrawerValidations(this.CashDrawerSequence))
                {
                    return;
                }

                base.IsBusy = false;

                // PerformUpdateTask runs on the thread pool, and its OperationResult is passed to
                // PerformUpdateSuccess, which picks the alert to show.
                base.ExecuteAsync<OperationResult<bool>>(async (token) => await Task.Run(() => this.PerformUpdateTask(token)), onResult: on =>
                {
                    PerformUpdateSuccess(on);
                }, message: Evvevo.POS.Core.Properties.Resources.Setup_Initializing);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.PeripheralsConfigurationFailed, ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                base.Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        public async void ChangeSequenceAsync()
        {
            // ignoreSequenceCheck is true, so only the printer check applies here. That lets the
            // picker open while the sequence is still empty.
            if (!this.CashDrawerValidations(this.CashDrawerSequence, true))
            {
                return;
            }

            this.CashDrawerSequenceViewModel = new CashDrawerSequenceViewModel(this);
            CashDrawerSequenceView view = new CashDrawerSequenceView(this.CashDrawerSequenceViewModel);

            // The virtual keypad is hidden while the modal dialog is open and restored afterwards,
            // whatever the dialog returns.
            this.HasVirtualKeypad = Visibility.Collapsed;

            if (ShowWindowHelper.ShowDialog(Evvevo.POS.Core.Properties.Resources.CashDrawer_Sequence, view, 550, 490, 550, 490) == DialogResult.OK)
            {
                // The sequence changes only when the dialog returns OK. Setting it enables the
                // update button but does not save it.
                this.CashDrawerSequence = this.CashDrawerSequenceViewModel.SelectedSequence.Sequence;
            }

            // The restore depends only on InBuiltKeyboardRequired, unlike the constructor, which
            // also requires IsCashDrawerAvailable.
            this.HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;
        }

        public async void RestartPeripheralsAsync()
        {
            base.IsBusy = false;

            try
            {
                // The restart runs on the thread pool with the branding application name and
                // installation path. Its OperationResult goes to RestartPeripheralComplete, which
                // either reloads the settings or shows the peripherals error notification.
                base.ExecuteAsync<OperationResult<bool>>(async (token) => await Task.Run(() => PeripheralsHelper.RestartPeripheralsService(base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath"), token)), onResult: RestartPeripheralComplete, message: Evvevo.POS.Core.Properties.Resources.Peripherals_Restart);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CL_CashDrawerProcess, ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                base.Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// The sequence check comes first, so at most one message is shown. Example: a sequence of
        /// "" gives the information message and false. A valid sequence with Printer "None" gives
        /// the printer warning and false. The placeholder text matching Enter_CashDrawer_Sequence
        /// in any letter case counts as empty.
        /// </summary>
        private bool CashDrawerValidations(string sequence, bool ignoreSequenceCheck = false)
        {
            if (!ignoreSequenceCheck && (string.IsNullOrEmpty(sequence) || sequence.Equals(Evvevo.POS.Core.Properties.Resources.Enter_CashDrawer_Sequence, StringComparison.OrdinalIgnoreCase)))
            {
                ShowWindowHelper.ShowMessage(Evvevo.POS.Core.Properties.Resources.Information, Evvevo.POS.Core.Properties.Resources.Cash_Drawer_Seq_Msg, System.Windows.MessageBoxImage.Information);
                return false;
            }
            else if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.Printer) || ConfigFileResolver.ConfigInfo.Printer == "None")
            {
                AlertHelper.PrinterConfigEnableWarning(false);
                return false;
            }
            else
            {
                return true;
            }
        }

        private async Task<OperationResult<bool>> PerformUpdateTask(CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                // The sequence is read from the bound property at run time, so it is whatever the
                // dialog or a load last set, saved or not.
                CashDrawerSettings cashDrawerSettings = new CashDrawerSettings
                {
                    Sequence = this.CashDrawerSequence
                };

                operationResult = await new ConfigurationRepositryAccess().WriteCashDrawerSetting(cashDrawerSettings, base.Model.SyncEngine, token);

                // PeripheralsHelper.CashDrawerSequence is updated only after the repository
                // reports success, so later drawer openings that read it keep the old value if the
                // write fails.
                if (operationResult.Result)
                {
                    PeripheralsHelper.CashDrawerSequence = this.CashDrawerSequence;
                }
            }
            catch (Exception ex)
            {
                // The exception is stored on the result instead of being thrown, so
                // PerformUpdateSuccess can post it. If the write itself threw, operationResult is
                // still the fresh instance created above.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CL_CashDrawerProcess, ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Three outcomes: success shows the configuration alert; an error carrying an
        /// InternalException posts that exception; any other case, such as Result false with no
        /// error, or an error with no exception attached, shows the generic failure alert.
        /// </summary>
        private void PerformUpdateSuccess(OperationResult<bool> operationResult)
        {
            if (!operationResult.HasError && operationResult.Result)
            {
                AlertHelper.CashDrawerConfigurationSuccess();
            }
            else if (operationResult.HasError && operationResult.InternalException != null)
            {
                base.Model.Model.MenusToClientBridge.PostClientException(operationResult.InternalException);
            }
            else
            {
                AlertHelper.PostConfigurationFailed();
            }
        }

        /// <summary>
        /// Opens the drawer with the current, possibly unsaved, sequence, so a value picked in the
        /// dialog can be tried before it is stored. A message appears only when the call reports no
        /// error; nothing is shown here on failure.
        /// </summary>
        private async void TriggerCashDrawerTest()
        {
            if (!this.CashDrawerValidations(this.CashDrawerSequence))
            {
                return;
            }

            var result = await PeripheralsHelper.OpenCashDrawer(CancellationToken.None, this.CashDrawerSequence);

            if (!result.HasError)
            {
                ShowWindowHelper.ShowMessage(Evvevo.POS.Core.Properties.Resources.Information, Evvevo.POS.Core.Properties.Resources.Cash_Drawer_Driver_Msg, System.Windows.MessageBoxImage.Information);
            }
        }
    }
}
