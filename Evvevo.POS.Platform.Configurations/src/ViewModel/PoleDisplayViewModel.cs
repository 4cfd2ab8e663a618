/*
 * Drives the pole display page of the configuration screen. The user can switch the pole display
 * on or off, load serial port settings from a peripherals service on the local machine, and save
 * edited settings back to it. Enabling sets the shared config flag and starts the peripherals
 * service. A background task then fetches ports, the stored configuration and the currency option,
 * and ProcessPeripheralsResult uses them to fill the selections and show the menus. Saving checks
 * port and baud, merges the edited pole display section into the fetched configuration and posts
 * it. The on/off state lives in ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption and the
 * configuration file, while EnableUpdateButton tracks unsaved edits.
 */
#region Using Directives

using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Configurations.Helpers;
using Evvevo.POS.Platform.Configurations.View;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using static Evvevo.POS.WPF.Shared.Helpers.ShowWindowHelper;

#endregion Using Directives

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    /// <summary>
    /// View model for the pole display settings. ExecuteAsync, IsBusy and Model are not declared
    /// here and come from the base class, which is typed on the parent ConfigurationViewModel.
    /// Through Model it reaches MenusToClientBridge (for branding names, paths and error reporting)
    /// and SyncEngine (for repository calls).
    /// </summary>
    public class PoleDisplayViewModel : ViewModelBase<ConfigurationViewModel>
    {
        #region Private Member Variables

        /// <summary>
        /// Parity names offered in the parity picker. PerformUpdateTask and
        /// AssignPeripheralsConfiguration convert between these strings and numeric parity values.
        /// </summary>
        private ObservableCollection<string> parity;
        private List<PoleDisplayStopBitValues> weighableStopBit;
        private ObservableCollection<string> serialPorts;
        private ObservableCollection<long> weighableDataBit;
        private ObservableCollection<long> weighableBaud;
        private string selectedParity;
        private PoleDisplayStopBitValues selectedStopBit;
        private long selectedDataBit;
        private long selectedBaud;
        private bool showWeighingScaleConfiguration;
        private bool isToggleButtonChecked;
        private bool isToggleButtonEnabled;
        /// <summary>
        /// Starts Collapsed so the settings menus stay hidden until ProcessPeripheralsResult has
        /// filled the selections.
        /// </summary>
        private Visibility showPoleDisplayMenus = Visibility.Collapsed;
        /// <summary>
        /// Not initialised, so it holds default(Visibility), which is Visible. The enable access is
        /// therefore shown first, until a successful load collapses it.
        /// </summary>
        private Visibility showPoleDisplayAccess;
        private ICommand updateConfigurationCommand;
        private ICommand restartPeripheralsCommand;
        private ICommand enablePoleDisplayCommand;
        private ICommand disablePoleDisplayCommand;
        private string selectedPort;
        private bool displayCurrencyInDevice;
        private bool enableUpdateButton;

        #endregion Private Member Variables

        #region Public Constructor

        /// <summary>
        /// Initialize sets DisplayCurrencyInDevice, and that setter turns EnableUpdateButton on.
        /// Resetting EnableUpdateButton to false after Initialize is what makes a freshly built
        /// page start with nothing to save.
        /// </summary>
        public PoleDisplayViewModel(ConfigurationViewModel model) : base(model)
        {
            Initialize();
            IsToggleButtonEnabled = true;
            EnableUpdateButton = false;
        }

        #endregion Public Constructor

        #region Commands

        public ICommand UpdateConfigurationCommand
        {
            // Each command is created on first read and cached in its field, so bindings always
            // receive the same instance.
            get { return updateConfigurationCommand ?? (updateConfigurationCommand = new RelayCommand(UpdateConfigurationAsync)); }
        }

        public ICommand RestartPeripherals
        {
            get { return restartPeripheralsCommand ?? (restartPeripheralsCommand = new RelayCommand(RestartPeripheralsAsync)); }
        }

        public ICommand EnablePoleDisplayCommand
        {
            get { return enablePoleDisplayCommand ?? (enablePoleDisplayCommand = new RelayCommand(EnablePoleDisplay)); }
        }

        public ICommand DisablePoleDisplayCommand
        {
            get { return disablePoleDisplayCommand ?? (disablePoleDisplayCommand = new RelayCommand(DisablePoleDisplay)); }
        }

        #endregion Commands

        #region Public Properties

        /// <summary>
        /// Client for the peripherals service. Initialize creates it, and it is used for reading
        /// serial ports and for reading and posting the configuration.
        /// </summary>
        public PeripheralsProcessorAccess PeripheralsProcessorAccess { get; set; }

        public WeighingScaleSettingsView WeighingScaleSettingsView { get; set; }

        /// <summary>
        /// Holds the port list gathered by PerformPeripheralsAsync on the background task.
        /// ProcessPeripheralsResult copies it into SerialPorts afterwards.
        /// </summary>
        public ObservableCollection<string> TempPorts { get; set; }

        /// <summary>
        /// Reads the pole display settings (the currency symbol option) during loading.
        /// PerformUpdateTask writes them through a new instance of its own.
        /// </summary>
        public ConfigurationRepositryAccess ConfigurationRepositryAccess { get; set; }

        public bool ShowWeighingScaleConfiguration
        {
            get { return showWeighingScaleConfiguration; }
            set
            {
                showWeighingScaleConfiguration = value;
                OnPropertyChanged(nameof(ShowWeighingScaleConfiguration));
            }
        }

        public ObservableCollection<string> Parity
        {
            get { return parity; }
            set
            {
                parity = value;
                OnPropertyChanged(nameof(Parity));
            }
        }

        public List<PoleDisplayStopBitValues> WeighableStopBit
        {
            get { return weighableStopBit; }
            set
            {
                weighableStopBit = value;
                OnPropertyChanged(nameof(WeighableStopBit));
            }
        }

        public ObservableCollection<string> SerialPorts
        {
            get { return serialPorts; }
            set
            {
                serialPorts = value;
                OnPropertyChanged(nameof(SerialPorts));
            }
        }

        public ObservableCollection<long> WeighableDataBit
        {
            get { return weighableDataBit; }
            set
            {
                weighableDataBit = value;
                OnPropertyChanged(nameof(WeighableDataBit));
            }
        }

        public ObservableCollection<long> WeighableBaud
        {
            get { return weighableBaud; }
            set
            {
                weighableBaud = value;
                OnPropertyChanged(nameof(WeighableBaud));
            }
        }

        public string SelectedParity
        {
            get { return selectedParity; }
            set
            {
                // EnableUpdateButton is turned on only for a real change. PropertyChanged is
                // raised either way, so re-selecting the same parity leaves the save state alone.
                if (selectedParity != value)
                {
                    selectedParity = value;
                    EnableUpdateButton = true;
                }
                OnPropertyChanged(nameof(SelectedParity));
            }
        }

        public PoleDisplayStopBitValues SelectedStopBit
        {
            get { return selectedStopBit; }
            set
            {
                // This is a reference comparison. Choosing a different entry from WeighableStopBit
                // counts as a change, but assigning the same list entry again does not.
                if (selectedStopBit != value)
                {
                    selectedStopBit = value;
                    EnableUpdateButton = true;
                }
                OnPropertyChanged(nameof(SelectedStopBit));
            }
        }

        public long SelectedDataBit
        {
            get { return selectedDataBit; }
            set
            {
                if (selectedDataBit != value)
                {
                    selectedDataBit = value;
                    EnableUpdateButton = true;
                }

                OnPropertyChanged(nameof(SelectedDataBit));
            }
        }

        public long SelectedBaud
        {
            get { return selectedBaud; }
            set
            {
                if (selectedBaud != value)
                {
                    selectedBaud = value;
                    EnableUpdateButton = true;
                }

                OnPropertyChanged(nameof(SelectedBaud));
            }
        }

        /// <summary>
        /// Unlike the other selections, any assignment marks the page as edited, even the same port
        /// or the null/empty values set while loading.
        /// </summary>
        public string SelectedPort
        {
            get { return selectedPort; }
            set
            {
                selectedPort = value;
                EnableUpdateButton = true;
                OnPropertyChanged(nameof(SelectedPort));
            }
        }

        public bool IsToggleButtonEnabled
        {
            get { return isToggleButtonEnabled; }
            set
            {
                isToggleButtonEnabled = value;
                OnPropertyChanged(nameof(IsToggleButtonEnabled));
            }
        }

        public Visibility ShowPoleDisplayMenus
        {
            get { return showPoleDisplayMenus; }
            set
            {
                showPoleDisplayMenus = value;
                OnPropertyChanged(nameof(ShowPoleDisplayMenus));
            }
        }

        public Visibility ShowPoleDisplayAccess
        {
            get { return showPoleDisplayAccess; }
            set
            {
                showPoleDisplayAccess = value;
                OnPropertyChanged(nameof(ShowPoleDisplayAccess));
            }
        }

        public bool IsToggleButtonChecked
        {
            get { return isToggleButtonChecked; }
            set
            {
                isToggleButtonChecked = value;
                OnPropertyChanged(nameof(IsToggleButtonChecked));
            }
        }

        /// <summary>
        /// Any assignment marks the page as edited. Loading code sets this property too, so the
        /// callers that load data reset EnableUpdateButton afterwards.
        /// </summary>
        public bool DisplayCurrencyInDevice
        {
            get { return displayCurrencyInDevice; }
            set
            {
                displayCurrencyInDevice = value;
                EnableUpdateButton = true;
                OnPropertyChanged(nameof(DisplayCurrencyInDevice));
            }
        }

        /// <summary>
        /// Bound to the save button. It is true after an edit and false after loading or after a
        /// successful save.
        /// </summary>
        public bool EnableUpdateButton
        {
            get { return enableUpdateButton; }
            set
            {
                enableUpdateButton = value;
                OnPropertyChanged(nameof(EnableUpdateButton));
            }
        }

        #endregion Public Properties

        #region External Methods

        /// <summary>
        /// Enable Pole Display Access
        /// </summary>
        public async void EnablePoleDisplay()
        {
            try
            {
                // The flag must be set before AssignPoleDisplaySettingsView, because that method
                // does nothing while the flag is false.
                ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption = true;
                // Passing false makes AssignPoleDisplaySettingsView start the peripherals service
                // first and wait for its result, which runs on the calling thread.
                AssignPoleDisplaySettingsView(false);

                // A websocket is created when no processor exists yet or when the existing one
                // reports it is not ready. A processor that is already ready is reused.
                if (PeripheralsAccessHelper.PeripheralsWebSocketProcessor == null || (PeripheralsAccessHelper.PeripheralsWebSocketProcessor != null && !PeripheralsAccessHelper.PeripheralsWebSocketProcessor.IsReady))
                {
                    await PeripheralsHelper.CreateWebSocket(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// Disable Pole Display
        /// </summary>
        public async void DisablePoleDisplay()
        {
            try
            {
                // Returns the page to its disabled layout straight away, before the configuration
                // file is written.
                ShowPoleDisplayMenus = Visibility.Collapsed;
                ShowPoleDisplayAccess = Visibility.Visible;

                ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption = false;

                // Persists the disabled state, so the pole display stays off the next time the
                // configuration file is read.
                ConfigFileResolver.WriteConfigurationFile();

                // The peripherals service is shared with the weighing scale. It is stopped only
                // when both the pole display and the weighing scale are switched off. For example,
                // with the weighing scale still on, the service keeps running.
                if (!ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption && !ConfigFileResolver.ConfigInfo.WeighingScale)
                {
                    ExecuteAsync((async (token) => await Task.Run(() => PeripheralsHelper.StopPeripheralsService(Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), false))),
                        null, null, null, null, true, true, "PeriPheral Process gets Stopping...");
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// Completion callback for RestartPeripheralsAsync. The result says whether the peripherals
        /// service could be started.
        /// </summary>
        public void RestartPeripheralComplete(OperationResult<bool> result)
        {
            // On failure, the same rollback as AssignPoleDisplaySettingsView's failure branch
            // runs: the toggle is unchecked, the flag is cleared and written to the file, and the
            // user gets a notification naming the application and both paths.
            if (!result.Result)
            {
                ShowPoleDisplayMenus = Visibility.Collapsed;
                ShowPoleDisplayAccess = Visibility.Visible;
                IsToggleButtonChecked = false;
                ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption = false;
                ConfigFileResolver.WriteConfigurationFile();
                AlertHelper.PheripheralErrorNotification(this.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"),
                    System.Windows.Forms.Application.StartupPath, this.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath"));
            }
            else
            {
                // On success, the flag is set and true is passed so that
                // AssignPoleDisplaySettingsView skips starting the service again and goes straight
                // to fetching the configuration.
                ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption = true;
                AssignPoleDisplaySettingsView(result.Result);
            }
        }

        public async void UpdateConfigurationAsync()
        {
            try
            {
                // When validation fails, PoleDisplayValidations has already shown the alert and
                // nothing is sent. When it passes, PerformUpdateTask runs in the background and
                // PerformUpdateSuccess receives its result.
                if (PoleDisplayValidations())
                {
                    IsBusy = false;
                    ExecuteAsync((async (token) => await Task.Run(() => PerformUpdateTask(token))), null, null, null,
                        PerformUpdateSuccess, true, true, "Please wait setup is initializing");
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        public async void RestartPeripheralsAsync()
        {
            IsBusy = false;
            try
            {
                // Starts the peripherals service on a worker thread, using the branded application
                // name and installation path, and hands the bool outcome to
                // RestartPeripheralComplete.
                ExecuteAsync((async (token) => await Task.Run(() => PeripheralsHelper.StartPeripheralsService(Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath")))),
                   null, null, null, RestartPeripheralComplete, true, true, "Restarting the Pheripherals");
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// Central loading step. It does nothing unless the pole display flag is set. hasCheckedExe
        /// tells it whether the service start has already been confirmed, so callers can skip the
        /// start.
        /// </summary>
        public void AssignPoleDisplaySettingsView(bool hasCheckedExe = false)
        {
            if (ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption)
            {
                if (!hasCheckedExe)
                {
                    // Blocks on the service start through Result and takes the returned bool as
                    // the decision for the branches below.
                    hasCheckedExe = PeripheralsHelper.StartPeripheralsService(this.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), this.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath")).Result;
                }

                if (hasCheckedExe)
                {
                    IsBusy = false;
                    // The fetch runs through ExecuteAsync, which passes the returned configuration
                    // (possibly null) to ProcessPeripheralsResult and any exception to ShowError.
                    var fetchConfiguration = new Func<CancellationToken, Task<PeripheralsConfiguration>>(async (token) => await Task.Run(() => PerformPeripheralsAsync(token)));
                    var showError = new Action<Exception>(ShowError);
                    this.ExecuteAsync(fetchConfiguration, ProcessPeripheralsResult, showError, null, null, true,
                        true, "Fetching peripherals configurations", false, this.Model);
                }
                else
                {
                    // The service could not be started, so the page reverts to its disabled state,
                    // the cleared flag is saved, and the error notification is shown.
                    ShowPoleDisplayMenus = Visibility.Collapsed;
                    ShowPoleDisplayAccess = Visibility.Visible;
                    IsToggleButtonChecked = false;
                    ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption = false;

                    ConfigFileResolver.WriteConfigurationFile();
                    AlertHelper.PheripheralErrorNotification(this.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"),
                        System.Windows.Forms.Application.StartupPath, this.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath"));
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. It gathers three things in order: the serial ports, the stored
        /// peripherals configuration, and the currency option. It returns the configuration, or
        /// null when that call reports an error or returns nothing.
        /// </summary>
        public async Task<PeripheralsConfiguration> PerformPeripheralsAsync(CancellationToken token)
        {
            PeripheralsConfiguration peripheralsConfiguration = null;
            OperationResult<SerialPortDetails> serialPortResult = await PeripheralsProcessorAccess.GetSerialPorts("http://localhost",
      "54749", token);

            if (!serialPortResult.HasError && serialPortResult.Result.Ports != null)
            {
                // Ports are collected only while SerialPorts is still empty. On later loads
                // TempPorts keeps its earlier value, and the port list already shown is reused.
                if (SerialPorts == null || SerialPorts.Count == 0)
                {
                    TempPorts = new ObservableCollection<string>();
                    foreach (var port in serialPortResult.Result.Ports)
                    {
                        TempPorts.Add(port);
                    }
                }
            }

            OperationResult<PeripheralsConfiguration> peripheralsConfigurationResult = await PeripheralsProcessorAccess.GetConfigurations("http://localhost",
                 "54749", token);

            if (!peripheralsConfigurationResult.HasError && peripheralsConfigurationResult.Result != null)
            {
                peripheralsConfiguration = peripheralsConfigurationResult.Result;
            }

            // The currency option set here is not the final value. AssignPeripheralsConfiguration
            // later overwrites DisplayCurrencyInDevice with
            // PeripheralsHelper.DisplayCurrencyInPoleDisplay.
            OperationResult<PoleDisplaySettings> poleDisplaySettingsResult = await ConfigurationRepositryAccess.GetPoleDisplaySettings(Model.SyncEngine, CancellationToken.None);

            if (!poleDisplaySettingsResult.HasError && poleDisplaySettingsResult.Result != null)
            {
                DisplayCurrencyInDevice = poleDisplaySettingsResult.Result.DisplayCurrencySymbol;
            }

            return peripheralsConfiguration;
        }

        /// <summary>
        /// Turns a stored configuration into selections. When the configuration is null and
        /// setDefaultValue is true, the first entry of each list is used instead. Every assignment
        /// goes through the setters, so this marks the page as edited.
        /// </summary>
        public void AssignPeripheralsConfiguration(PeripheralsConfiguration peripheralsConfiguration, bool setDefaultValue = false)
        {
            if (peripheralsConfiguration == null && setDefaultValue)
            {
                // With no stored configuration, each list's first entry is chosen, for example the
                // B2400 baud constant and the Db5 data-bit constant. An empty or null port list
                // gives an empty port string.
                SelectedBaud = WeighableBaud.FirstOrDefault();
                SelectedDataBit = WeighableDataBit.FirstOrDefault();
                SelectedParity = Parity.FirstOrDefault();
                SelectedStopBit = WeighableStopBit.FirstOrDefault();
                SelectedPort = SerialPorts?.FirstOrDefault() ?? string.Empty;
                DisplayCurrencyInDevice = PeripheralsHelper.DisplayCurrencyInPoleDisplay;
            }
            else
            {
                // FirstOrDefault returns 0 when the stored baud is not in WeighableBaud.
                // PoleDisplayValidations treats a baud of 0 as unassigned, so saving is refused
                // until the user picks a baud.
                SelectedBaud = WeighableBaud.FirstOrDefault(i => i == peripheralsConfiguration.Configs.PoleDisplay.Baud);
                SelectedDataBit = WeighableDataBit.FirstOrDefault(i => i == peripheralsConfiguration.Configs.PoleDisplay.DataBits);
                // Matches on the numeric StopBitValue. A stored value outside 0 to 2 leaves
                // SelectedStopBit null.
                SelectedStopBit = WeighableStopBit.FirstOrDefault(i => i.StopBitValue == peripheralsConfiguration.Configs.PoleDisplay.StopBits);
                // Uses the stored parity number as an index into Parity. For example, a stored
                // value of 2 selects the third name. This relies on Parity being in the same order
                // as the numeric values.
                SelectedParity = Parity.ElementAt((int)peripheralsConfiguration.Configs.PoleDisplay.Parity);
                // A port that is no longer present gives null, which PoleDisplayValidations
                // reports as an unassigned port.
                SelectedPort = SerialPorts.FirstOrDefault(i => i == peripheralsConfiguration.Configs.PoleDisplay.Port);
                DisplayCurrencyInDevice = PeripheralsHelper.DisplayCurrencyInPoleDisplay;
            }
        }

        #endregion External Methods

        #region Internal Methods

        /// <summary>
        /// Checks the port before the baud and stops at the first failure, so only one alert is
        /// shown. "No Ports Found" is the placeholder entry that ProcessPeripheralsResult adds, and
        /// it counts as no port.
        /// </summary>
        private bool PoleDisplayValidations()
        {
            bool isValid = true;
            if (SelectedPort == "No Ports Found" || string.IsNullOrEmpty(selectedPort))
            {
                AlertHelper.UnAssignedPort();
                isValid = false;
            }
            else if (SelectedBaud == 0)
            {
                AlertHelper.UnAssignedBaud();
                isValid = false;
            }

            return isValid;
        }

        private async Task<OperationResult<bool>> PerformUpdateTask(CancellationToken token)
        {
            // Builds the pole display section from the current selections. StopBits takes the
            // numeric value (0, 1 or 2), not the display text.
            PoleDisplay poleDisplay = new PoleDisplay
            {
                Baud = SelectedBaud,
                DataBits = SelectedDataBit,
                StopBits = SelectedStopBit.StopBitValue,
                Parity = (long)(int)Enum.Parse(typeof(Parity), SelectedParity),
                Port = SelectedPort
            };
            // The currency option is saved as a settings record with Id 1.
            PoleDisplaySettings poleSettings = new PoleDisplaySettings()
            {
                Id = 1,
                DisplayCurrencySymbol = DisplayCurrencyInDevice
            };
            // Starts from the configuration the service already holds and replaces only its
            // PoleDisplay section, so the other sections are posted back as they were read.
            PeripheralsConfiguration peripheralsConfiguration = new PeripheralsConfiguration();
            OperationResult<PeripheralsConfiguration> peripheralsConfigurationResult = await PeripheralsProcessorAccess.GetConfigurations("http://localhost",
                "54749", token);

            if (!peripheralsConfigurationResult.HasError && peripheralsConfigurationResult.Result != null)
            {
                peripheralsConfiguration = peripheralsConfigurationResult.Result;
            }

            peripheralsConfiguration.Configs.PoleDisplay = poleDisplay;
            // Updates the shared flag that AssignPeripheralsConfiguration reads on later loads.
            PeripheralsHelper.DisplayCurrencyInPoleDisplay = DisplayCurrencyInDevice;

            ConfigurationRepositryAccess configurationRepositryAccess = new ConfigurationRepositryAccess();
            OperationResult<bool> postConfigValues = await configurationRepositryAccess.WritePoleDisplaySettings(poleSettings, Model.SyncEngine, token);
            // The repository write runs first. Its result variable is then overwritten, so the
            // value returned to PerformUpdateSuccess is the result of posting the configuration to
            // the peripherals service.
            postConfigValues = await PeripheralsProcessorAccess.PostConfigurations("http://localhost",
                "54749", peripheralsConfiguration, token);
            return postConfigValues;
        }

        /// <summary>
        /// There are three outcomes. A true result without error confirms the save and clears the
        /// edited state. An error with an attached exception forwards that exception to the client.
        /// Anything else, including a false result, shows the generic failure alert.
        /// </summary>
        private void PerformUpdateSuccess(OperationResult<bool> operationResult)
        {
            if (!operationResult.HasError && operationResult.Result)
            {
                AlertHelper.PostPoleDisplayConfigurationSuccess();
                EnableUpdateButton = false;
            }
            else if (operationResult.HasError && operationResult.InternalException != null)
            {
                this.Model.Model.MenusToClientBridge.PostClientException(operationResult.InternalException);
            }
            else
            {
                AlertHelper.PostConfigurationFailed();
            }
        }

        /// <summary>
        /// Runs after PerformPeripheralsAsync and must fill SerialPorts before calling
        /// AssignPeripheralsConfiguration, because the port is matched against that list.
        /// </summary>
        private void ProcessPeripheralsResult(PeripheralsConfiguration operationResult)
        {
            if (operationResult != null)
            {
                if (ListHelper.IsNullOrEmpty(TempPorts))
                {
                    // When a configuration was loaded but no ports were found, the list gets a
                    // single placeholder entry that the port picker shows and validation rejects.
                    SerialPorts = new ObservableCollection<string>();
                    SerialPorts.Add("No Ports Found");
                }
                else
                {
                    SerialPorts = TempPorts;
                }

                AssignPeripheralsConfiguration(operationResult);
            }
            else
            {
                // Without a stored configuration, defaults are applied. SerialPorts is replaced
                // only if ports were found, so an empty result keeps whatever list was there
                // before.
                if (!ListHelper.IsNullOrEmpty(TempPorts))
                {
                    SerialPorts = TempPorts;
                }

                AssignPeripheralsConfiguration(operationResult, true);
            }
            // Switches the page to its enabled layout. EnableUpdateButton must be cleared last
            // because the assignments above set it through the selection setters. The
            // configuration file is then written to record the enabled state.
            ShowPoleDisplayAccess = Visibility.Collapsed;
            IsToggleButtonChecked = true;
            ShowPoleDisplayMenus = Visibility.Visible;
            EnableUpdateButton = false;
            ConfigFileResolver.WriteConfigurationFile();
        }

        /// <summary>
        /// Fills the fixed lists the pickers offer and creates the service and repository clients.
        /// It must run before any loading, because AssignPeripheralsConfiguration reads these
        /// lists.
        /// </summary>
        private void Initialize()
        {
            Parity = WeighingParitySettings.Description;

            // There are five baud rates in ascending order. The first one, B2400, is the default
            // when no configuration is stored.
            WeighableBaud = new ObservableCollection<long>()
            {
                Constants.PeripheralsCommandConstants.Baud.B2400,
                Constants.PeripheralsCommandConstants.Baud.B4800,
                Constants.PeripheralsCommandConstants.Baud.B9600,
                Constants.PeripheralsCommandConstants.Baud.B19200,
                Constants.PeripheralsCommandConstants.Baud.B38400
            };

            WeighableDataBit = new ObservableCollection<long>()
            {
                Constants.PeripheralsCommandConstants.Databits.Db5,
                Constants.PeripheralsCommandConstants.Databits.Db6,
                Constants.PeripheralsCommandConstants.Databits.Db7,
                Constants.PeripheralsCommandConstants.Databits.Db8
            };

            WeighableStopBit = GetStopBitValues();

            PeripheralsProcessorAccess = new PeripheralsProcessorAccess();

            ConfigurationRepositryAccess = new ConfigurationRepositryAccess();

            // The currency symbol is shown by default. The setter also marks the page as edited,
            // which the constructor undoes afterwards.
            DisplayCurrencyInDevice = true;
        }

        /// <summary>
        /// The stop-bit choices pair the numeric value sent to the service (0, 1, 2) with the text
        /// shown to the user ("1", "1.5", "2").
        /// </summary>
        private List<PoleDisplayStopBitValues> GetStopBitValues()
        {
            return new List<PoleDisplayStopBitValues>()
            {
                new PoleDisplayStopBitValues(){StopBitValue=0,StopBitDisplayName="1"},
                new PoleDisplayStopBitValues(){StopBitValue=1,StopBitDisplayName="1.5"},
                new PoleDisplayStopBitValues(){StopBitValue=2,StopBitDisplayName="2"}
            };
        }

        #endregion Internal Methods
    }

    /// <summary>
    /// One stop-bit option in the picker. StopBitValue is what gets compared with and written to
    /// the stored configuration, and StopBitDisplayName is only the text the user sees.
    /// </summary>
    public class PoleDisplayStopBitValues
    {
        public int StopBitValue { get; set; }

        public string StopBitDisplayName { get; set; }
    }
}
