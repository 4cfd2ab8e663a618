/*
 * Lets the user switch a serial weighing scale on or off and edit its port, framing and parsing
 * settings, which live in a local peripherals service. Enabling sets the config flag, then
 * AssignWeighingScaleSettingsView starts the service and fetches its ports and configuration in
 * the background. ProcessPeripheralsResult copies that data into the bound properties and shows
 * the menus. Edits through the bound setters raise EnableUpdateButton. UpdateConfigurationAsync
 * validates the edits and posts them back, merged into the service's full configuration.
 * ConfigFileResolver.ConfigInfo.WeighingScale is the shared state that every path sets and
 * persists.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using WinForm = System.Windows.Forms;

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    public class WeighingScaleViewModel : ViewModelBase<ConfigurationViewModel>
    {
        public WeighingScaleViewModel(ConfigurationViewModel model) : base(model)
        {
            // Initialize runs first so the option lists exist before anything selects from them;
            // the two flags after it then set the starting button states.
            Initialize();
            IsToggleButtonEnabled = true;
            EnableUpdateButton = false;
            // The keypad shows only when the scale is on and the in-built keyboard is required;
            // either flag being false leaves it collapsed.
            HasVirtualKeypad = (ConfigFileResolver.ConfigInfo.WeighingScale == true && ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired == true) ? System.Windows.Visibility.Visible: System.Windows.Visibility.Collapsed;
        }


        private System.Collections.ObjectModel.ObservableCollection<string> _parity;
        private List<WeighableStopBitValues> _weighableStopBit;
        private System.Collections.ObjectModel.ObservableCollection<string> _serialPorts;
        private System.Collections.ObjectModel.ObservableCollection<long> _weighableDataBit;
        private System.Collections.ObjectModel.ObservableCollection<long> _weighableBaud;
        private System.Collections.ObjectModel.ObservableCollection<string> _weighableMode;
        private string _prefix;
        private string _getNthValue;
        private string _suffix;
        private string _enterCount;
        private string _start;
        private string _length;
        private long _selectedDataBit;
        private long _selectedBaud;
        /// <summary>
        /// Menus start collapsed and become visible only after ProcessPeripheralsResult has loaded
        /// a configuration.
        /// </summary>
        private System.Windows.Visibility showWeighingScaleMenus = System.Windows.Visibility.Collapsed;
        private bool showWeighingScaleConfiguration;
        private bool _isChecked;
        private System.Windows.Visibility isCheckedVisibility;
        private System.Windows.Visibility isCheckedInvertVisibility;
        private bool isToggleButtonChecked;
        private System.Windows.Visibility showWeighingScaleAccess;
        private ICommand updateConfigurationCommand;
        private ICommand restartPeripheralsCommand;
        private ICommand enableWeighingScaleCommand;
        private ICommand disableWeighingScaleCommand;
        private string selectedParity;
        private WeighableStopBitValues selectedStopBit;
        private string selectedMode;
        private string selectedPort;
        private bool enableUpdateButton;
        private string decimalChar;
        private string _decimalPlace;
        System.Windows.Visibility hasVirtualKeypad = System.Windows.Visibility.Collapsed;
        private string tareChar;

        /// <summary>
        /// Each command is created on first read and then reused, so the view always binds to the
        /// same instance.
        /// </summary>
        public ICommand UpdateConfigurationCommand => updateConfigurationCommand ?? (updateConfigurationCommand = new RelayCommand(UpdateConfigurationAsync));
        public ICommand RestartPeripherals => restartPeripheralsCommand ?? (restartPeripheralsCommand = new RelayCommand(RestartPeripheralsAsync));
        public ICommand EnableWeighingScaleCommand => enableWeighingScaleCommand ?? (enableWeighingScaleCommand = new RelayCommand(EnableWeighingScale));
        public ICommand DisableWeighingScaleCommand => disableWeighingScaleCommand ?? (disableWeighingScaleCommand = new RelayCommand(DisableWeighingScale));
        public Evvevo.POS.DomainHelper.BusinessEngine.DataAccess.PeripheralsProcessorAccess PeripheralsProcessorAccess { get; set; }
        public ObservableCollection<string> TempPorts { get; set; }
        public bool EnableUpdateButton
        {
            get { return enableUpdateButton; }
            set { enableUpdateButton = value; OnPropertyChanged("EnableUpdateButton"); }
        }

        public bool ShowWeighingScaleConfiguration
        {
            get { return showWeighingScaleConfiguration; }
            set { showWeighingScaleConfiguration = value; OnPropertyChanged("ShowWeighingScaleConfiguration"); }
        }
        /// <summary>
        /// Setting this keeps IsCheckedVisibility and IsCheckedInvertVisibility as opposites: true
        /// shows the first and collapses the second, false does the reverse.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                if (value == true)
                {
                    IsCheckedVisibility = System.Windows.Visibility.Visible;
                    IsCheckedInvertVisibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    IsCheckedVisibility = System.Windows.Visibility.Collapsed;
                    IsCheckedInvertVisibility = System.Windows.Visibility.Visible;
                }
                OnPropertyChanged("IsChecked");
            }
        }

        public System.Windows.Visibility IsCheckedVisibility
        {
            get { return isCheckedVisibility; }
            set { isCheckedVisibility = value; OnPropertyChanged("IsCheckedVisibility"); }
        }
        public System.Windows.Visibility IsCheckedInvertVisibility
        {
            get { return isCheckedInvertVisibility; }
            set { isCheckedInvertVisibility = value; OnPropertyChanged("IsCheckedInvertVisibility"); }

        }
        public System.Windows.Visibility HasVirtualKeypad
        {
            get { return hasVirtualKeypad; }
            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged("HasVirtualKeypad");
            }
        }

        public ObservableCollection<string> Parity
        {
            get { return _parity; }
            set { _parity = value; OnPropertyChanged("Parity"); }
        }
        public List<WeighableStopBitValues> WeighableStopBit
        {
            get { return _weighableStopBit; }
            set { _weighableStopBit = value; OnPropertyChanged("WeighableStopBit"); }
        }
        public System.Collections.ObjectModel.ObservableCollection<string> SerialPorts
        {
            get { return _serialPorts; }
            set { _serialPorts = value; OnPropertyChanged("SerialPorts"); }
        }
        public System.Collections.ObjectModel.ObservableCollection<long> WeighableDataBit
        {
            get { return _weighableDataBit; }
            set { _weighableDataBit = value; OnPropertyChanged("WeighableDataBit"); }
        }
        public System.Collections.ObjectModel.ObservableCollection<long> WeighableBaud
        {
            get { return _weighableBaud; }
            set { _weighableBaud = value; OnPropertyChanged("WeighableBaud"); }
        }
        public System.Collections.ObjectModel.ObservableCollection<string> WeighableMode
        {
            get { return _weighableMode; }
            set { _weighableMode = value; OnPropertyChanged("WeighableMode"); }
        }

        /// <summary>
        /// Like the other Selected* setters, this raises EnableUpdateButton only on a real change,
        /// but it always raises PropertyChanged so the view re-reads the value.
        /// </summary>
        public string SelectedParity
        {
            get { return selectedParity; }
            set
            {
                if (selectedParity != value)
                {
                    selectedParity = value;
                    EnableUpdateButton = true;
                }
                OnPropertyChanged("SelectedParity");
            }
        }

        public WeighableStopBitValues SelectedStopBit
        {
            get { return selectedStopBit; }
            set
            {
                if (selectedStopBit != value)
                {
                    selectedStopBit = value;
                    EnableUpdateButton = true;
                }
                OnPropertyChanged("SelectedStopBit");
            }
        }
        public string SelectedMode
        {
            get { return selectedMode; }
            set
            {
                if (selectedMode != value)
                {
                    selectedMode = value;
                    EnableUpdateButton = true;
                }
                OnPropertyChanged("SelectedMode");
            }
        }
        public long SelectedDataBit
        {
            get { return _selectedDataBit; }
            set
            {
                if (_selectedDataBit != value)
                {
                    _selectedDataBit = value;
                    EnableUpdateButton = true;
                }
                OnPropertyChanged("SelectedDataBit");
            }
        }
        public long SelectedBaud
        {
            get { return _selectedBaud; }
            set
            {
                if (_selectedBaud != value)
                {
                    _selectedBaud = value;
                    EnableUpdateButton = true;
                }
                OnPropertyChanged("SelectedBaud");
            }
        }
        /// <summary>
        /// Unlike the Selected* setters, this and the other text settings raise EnableUpdateButton
        /// on every assignment, even when the value is unchanged. That is why
        /// ProcessPeripheralsResult clears the flag after loading values.
        /// </summary>
        public string Start
        {
            get { return _start; }
            set { _start = value; EnableUpdateButton = true; OnPropertyChanged("Start"); }
        }
        public string Length
        {
            get { return _length; }
            set { _length = value; EnableUpdateButton = true; OnPropertyChanged("Length"); }
        }
        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; EnableUpdateButton = true; OnPropertyChanged("Prefix"); }
        }
        public string Suffix
        {
            get { return _suffix; }
            set { _suffix = value; EnableUpdateButton = true; OnPropertyChanged("Suffix"); }
        }
        public string EnterCount
        {
            get { return _enterCount; }
            set { _enterCount = value; EnableUpdateButton = true; OnPropertyChanged("EnterCount"); }
        }
        public string GetNthValue
        {
            get { return _getNthValue; }
            set { _getNthValue = value; EnableUpdateButton = true; OnPropertyChanged("GetNthValue"); }
        }
        /// <summary>
        /// SelectedPort can hold the "No Ports Found" placeholder that ProcessPeripheralsResult
        /// puts in the list; WeighingScaleValidations rejects that value.
        /// </summary>
        public string SelectedPort
        {
            get { return selectedPort; }
            set
            {
                selectedPort = value;
                EnableUpdateButton = true;
                OnPropertyChanged("SelectedPort");
            }
        }

        public bool IsToggleButtonEnabled
        {
            get { return isToggleButtonEnabled; }
            set
            {
                isToggleButtonEnabled = value;
                OnPropertyChanged("IsToggleButtonEnabled");
            }
        }

        public System.Windows.Visibility ShowWeighingScaleMenus
        {
            get { return showWeighingScaleMenus; }
            set { showWeighingScaleMenus = value; OnPropertyChanged("ShowWeighingScaleMenus"); }
        }

        public System.Windows.Visibility ShowWeighingScaleAccess
        {
            get { return showWeighingScaleAccess; }
            set { showWeighingScaleAccess = value; OnPropertyChanged("ShowWeighingScaleAccess"); }
        }

        public bool IsToggleButtonChecked
        {
            get { return isToggleButtonChecked; }
            set { isToggleButtonChecked = value; OnPropertyChanged("IsToggleButtonChecked"); }
        }
        /// <summary>
        /// A value longer than one character is dropped and the old character stays.
        /// PropertyChanged is still raised, so the bound text reverts to the stored value.
        /// EnableUpdateButton is set even when the input is rejected.
        /// </summary>
        public string TareChar
        {
            get { return tareChar; }
            set
            {
                if (value.Length <= 1)
                {
                    tareChar = value;
                }
                EnableUpdateButton = true;
                OnPropertyChanged("TareChar");
            }
        }
        /// <summary>
        /// Same one-character rule as TareChar: a two-character entry such as ".." leaves the
        /// previous separator in place.
        /// </summary>
        public string DecimalChar
        {
            get { return decimalChar; }
            set
            {
                if (value.Length <= 1)
                {
                    decimalChar = value;
                }
                EnableUpdateButton = true;
                OnPropertyChanged("DecimalChar");
            }
        }
        public string DecimalPlace
        {
            get { return _decimalPlace; }
            set
            {
                _decimalPlace = value;
                EnableUpdateButton = true;
                OnPropertyChanged("DecimalPlace");
            }
        }
        private bool isToggleButtonEnabled;

        /// <summary>
        /// Turns the scale on and loads its settings, then makes sure the peripherals web socket
        /// exists and is ready. Exceptions raised here are wrapped, logged and posted to the client
        /// bridge.
        /// </summary>
        public async void EnableWeighingScale()
        {
            try
            {
                // The flag must be set before AssignWeighingScaleSettingsView, because that method
                // does nothing unless the flag is true. It is persisted later, by
                // ProcessPeripheralsResult or by the failure branch.
                ConfigFileResolver.ConfigInfo.WeighingScale = true;
                HasVirtualKeypad = (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired == true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; 
                AssignWeighingScaleSettingsView();

                // A new socket is created when there is no processor, or when the existing one
                // reports it is not ready.
                if (PeripheralsAccessHelper.PeripheralsWebSocketProcessor == null || (PeripheralsAccessHelper.PeripheralsWebSocketProcessor != null && !(PeripheralsAccessHelper.PeripheralsWebSocketProcessor.IsReady)))
                {
                    await Evvevo.POS.DataAccess.BusinessAccess.PeripheralsHelper.CreateWebSocket(CancellationToken.None).ConfigureAwait(true); ;
                }

            }
            catch (Exception ex)
            {
                var exception = ExceptionHandler.Exception(ex, String.Empty);
                Log.Error(exception, System.Reflection.MethodBase.GetCurrentMethod());
                base.Model.Model.MenusToClientBridge.PostClientException(exception);
            }
        }

        /// <summary>
        /// Turns the scale off: it hides the menus, shows the access panel, clears the flag and
        /// persists it right away.
        /// </summary>
        public async void DisableWeighingScale()
        {
            try
            {
                ShowWeighingScaleMenus = System.Windows.Visibility.Collapsed;
                ShowWeighingScaleAccess = System.Windows.Visibility.Visible;
                ConfigFileResolver.ConfigInfo.WeighingScale = false;
                HasVirtualKeypad = System.Windows.Visibility.Collapsed;
                ConfigFileResolver.WriteConfigurationFile();

                // The peripherals service is stopped only when the pole display option is off as
                // well, so a service still used for the pole display keeps running.
                if (!ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption && !ConfigFileResolver.ConfigInfo.WeighingScale)
                {
                    ExecuteAsync(async (token) => await Task.Run(() => PeripheralsHelper.StopPeripheralsService(base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"))), message: "PeriPheral Process gets Stopping...");
                }
            }
            catch (Exception ex)
            {
                var exception = ExceptionHandler.Exception(ex, String.Empty);
                Log.Error(exception, System.Reflection.MethodBase.GetCurrentMethod());
                base.Model.Model.MenusToClientBridge.PostClientException(exception);
            }
        }

        /// <summary>
        /// Completion callback for RestartPeripheralsAsync, which receives whether the service
        /// started.
        /// </summary>
        public void RestartPeripheralComplete(OperationResult<Boolean> result)
        {
            // On failure the UI goes back to the disabled state, the flag is persisted as false
            // and the user is told where the peripherals application is expected.
            if (!result.Result)
            {
                ShowWeighingScaleMenus = System.Windows.Visibility.Collapsed;
                ShowWeighingScaleAccess = System.Windows.Visibility.Visible;
                IsToggleButtonChecked = false;
                ConfigFileResolver.ConfigInfo.WeighingScale = false;
                ConfigFileResolver.WriteConfigurationFile();
                AlertHelper.PheripheralErrorNotification(base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), WinForm.Application.StartupPath, base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath"));
            }
            else
            {
                ConfigFileResolver.ConfigInfo.WeighingScale = true;
                // Passing true tells AssignWeighingScaleSettingsView that the service is already
                // running, so it skips starting it again and goes straight to fetching the
                // configuration.
                AssignWeighingScaleSettingsView(result.Result);
            }
        }

        /// <summary>
        /// Validates the edited settings and, when they pass, runs PerformUpdateTask in the
        /// background. PerformUpdateSuccess reports the outcome. Exceptions raised while starting
        /// the work are wrapped, logged and posted to the client bridge.
        /// </summary>
        public async void UpdateConfigurationAsync()
        {
            try
            {
                if (WeighingScaleValidations())
                {
                    IsBusy = false;
                    ExecuteAsync((token) => Task.Run(() => PerformUpdateTask(token)), null, null, null, PerformUpdateSuccess,
                        message: "Please wait while setup is getting downloading");
                }
            }
            catch (Exception ex)
            {
                var exception = ExceptionHandler.Exception(ex, String.Empty);
                Log.Error(exception, System.Reflection.MethodBase.GetCurrentMethod());
                base.Model.Model.MenusToClientBridge.PostClientException(exception);
            }
        }

        /// <summary>
        /// Checks the fields in a fixed order and alerts only for the first one that fails. For
        /// example, with a port chosen, baud 9600, Start "0" and Length "0", the first three checks
        /// pass and the UnAssignedLength alert fires. The defaults from
        /// AssignPeripheralsConfiguration therefore do not pass until Length is changed.
        /// </summary>
        private bool WeighingScaleValidations()
        {
            bool isValid = true;

            // Rejects both an empty selection and the placeholder entry shown when the service
            // reported no ports.
            if (this.SelectedPort == "No Ports Found" || string.IsNullOrEmpty(this.selectedPort))
            {
                AlertHelper.UnAssignedPort();
                isValid = false;
            }
            else if (this.SelectedBaud == 0)
            {
                AlertHelper.UnAssignedBaud();
                isValid = false;
            }
            else if (string.IsNullOrEmpty(this.Start))
            {
                AlertHelper.UnAssignedStart();
                isValid = false;
            }
            else if (this.Length == "0"|| string.IsNullOrEmpty(this.Length))
            {
                AlertHelper.UnAssignedLength();
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Starts the peripherals service in the background with the branded application name and
        /// installation path. RestartPeripheralComplete handles the boolean outcome.
        /// </summary>
        public async void RestartPeripheralsAsync()
        {
            IsBusy = false;
            try
            {
                ExecuteAsync((token) => Task.Run(() => PeripheralsHelper.StartPeripheralsService(base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath"))), null, null, null, RestartPeripheralComplete, message: "Restarting the Pheripherals");
            }
            catch (Exception ex)
            {
                var exception = ExceptionHandler.Exception(ex, String.Empty);
                Log.Error(exception, System.Reflection.MethodBase.GetCurrentMethod());
                base.Model.Model.MenusToClientBridge.PostClientException(exception);
            }
        }

        /// <summary>
        /// Does nothing unless the scale flag is true. When hasCheckedExe is false, it first starts
        /// the peripherals service and waits synchronously for the result.
        /// </summary>
        public void AssignWeighingScaleSettingsView(bool hasCheckedExe = false)
        {
            if (ConfigFileResolver.ConfigInfo.WeighingScale)
            {
                if (!hasCheckedExe)
                {
                    hasCheckedExe = Evvevo.POS.DataAccess.BusinessAccess.PeripheralsHelper.StartPeripheralsService(base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath")).Result;
                }
                // When the service is running, PerformPeripheralsAsync fetches ports and
                // configuration in the background and ProcessPeripheralsResult applies them.
                // Errors from the fetch are shown in an error window.
                if (hasCheckedExe)
                {
                    IsBusy = false;

                    ExecuteAsync(async (token) => await Task.Run(() => PerformPeripheralsAsync(token)), ProcessPeripheralsResult, (x) => Evvevo.POS.WPF.Shared.Helpers.ShowWindowHelper.ShowError(x), message: "Fetching peripherals configurations",
                               disableParentWindow: true, model: base.Model);
                }
                else
                {
                    ShowWeighingScaleMenus = System.Windows.Visibility.Collapsed;
                    ShowWeighingScaleAccess = System.Windows.Visibility.Visible;
                    HasVirtualKeypad = System.Windows.Visibility.Collapsed;
                    IsToggleButtonChecked = false;
                    ConfigFileResolver.ConfigInfo.WeighingScale = false;
                    ConfigFileResolver.WriteConfigurationFile();
                    AlertHelper.PheripheralErrorNotification(base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsApplicationName"), WinForm.Application.StartupPath, base.Model.Model.MenusToClientBridge.GetBrandingConstants("PeripheralsInstallationPath"));
                }
            }
        }


        /// <summary>
        /// Runs in the background and queries the local peripherals service twice, once for serial
        /// ports and once for the whole configuration, with the same fixed scheme, host and port.
        /// </summary>
        public async Task<PeripheralsConfiguration> PerformPeripheralsAsync(CancellationToken token)
        {
            PeripheralsConfiguration peripheralsConfiguration = null;
            OperationResult<SerialPortDetails> serialPortResult = await PeripheralsProcessorAccess.GetSerialPorts(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", "http://", "localhost"), "54749", token);
            if (!serialPortResult.HasError && serialPortResult.Result.Ports != null)
            {
                // Ports go into TempPorts rather than the bound SerialPorts, which
                // ProcessPeripheralsResult assigns later. They are refreshed only while
                // SerialPorts is still empty; otherwise TempPorts keeps whatever it held before.
                if (this.SerialPorts == null || this.SerialPorts.Count == 0)
                {
                    TempPorts = new System.Collections.ObjectModel.ObservableCollection<string>();

                    foreach (var serialPort in serialPortResult.Result.Ports)
                    {
                        TempPorts.Add(serialPort);
                    }
                }
            }

            OperationResult<PeripheralsConfiguration> peripheralsConfigurationResult = await PeripheralsProcessorAccess.GetConfigurations(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", "http://", "localhost"), "54749", token);
            // A failed or empty configuration response leaves the return value null, and
            // ProcessPeripheralsResult then falls back to defaults.
            if (!peripheralsConfigurationResult.HasError && peripheralsConfigurationResult.Result != null)
            {
                peripheralsConfiguration = peripheralsConfigurationResult.Result;
            }
            return peripheralsConfiguration;
        }

        /// <summary>
        /// With no configuration and setDefaultValue true, every field gets a default. Otherwise
        /// each field is matched against the option lists. Because the setters run in sequence,
        /// EnableUpdateButton ends up true, and callers have to clear it afterwards.
        /// </summary>
        public void AssignPeripheralsConfiguration(PeripheralsConfiguration peripheralsConfiguration, bool setDefaultValue = false)
        {

            if (peripheralsConfiguration == null && setDefaultValue)
            {
                // Defaults take the first entry of each option list, for example baud 2400, data
                // bits 5 and stop bit "1".
                SelectedBaud = WeighableBaud.FirstOrDefault();
                SelectedDataBit = WeighableDataBit.FirstOrDefault();
                SelectedParity = Parity.FirstOrDefault();
                SelectedStopBit = WeighableStopBit.FirstOrDefault();
                SelectedMode = WeighableMode.FirstOrDefault();
                Start = "0";
                Length = "0";
                Prefix = string.Empty;
                Suffix = string.Empty;
                EnterCount = "0";
                GetNthValue = "0";
                SelectedPort = SerialPorts?.FirstOrDefault() ?? string.Empty;
                TareChar = string.Empty;
                DecimalPlace = "3";
                DecimalChar = ".";
            }
            else
            {
                // FirstOrDefault yields 0 when the stored rate is not offered. For example, a
                // stored 115200 becomes 0, and validation then asks for a baud.
                SelectedBaud = WeighableBaud.FirstOrDefault(i => i == peripheralsConfiguration.Configs.WeighingScale.Baud);
                SelectedDataBit = WeighableDataBit.FirstOrDefault(i => i == peripheralsConfiguration.Configs.WeighingScale.DataBits);
                // The match is on StopBitValue, the stored number, and not on the display name; no
                // match leaves the selection null.
                SelectedStopBit = WeighableStopBit.FirstOrDefault(i => i.StopBitValue == peripheralsConfiguration.Configs.WeighingScale.StopBits);
                // Parity and mode are stored as numbers and used as indexes into the description
                // lists. PerformUpdateTask turns the chosen text back into a number with
                // Enum.Parse, so the entry at index n must be the name of the enum member whose
                // value is n.
                SelectedParity = Parity.ElementAt((int)peripheralsConfiguration.Configs.WeighingScale.Parity);
                SelectedMode = WeighableMode.ElementAt((int)peripheralsConfiguration.Configs.WeighingScale.Mode);
                Start = peripheralsConfiguration.Configs.WeighingScale.Position.Start.ToString(CultureInfo.InvariantCulture);
                Length = peripheralsConfiguration.Configs.WeighingScale.Position.Length.ToString(CultureInfo.InvariantCulture);
                Prefix = peripheralsConfiguration.Configs.WeighingScale.Position.Prefix;
                Suffix = peripheralsConfiguration.Configs.WeighingScale.Position.Suffix;
                EnterCount = peripheralsConfiguration.Configs.WeighingScale.Position.EnterCount.ToString(CultureInfo.InvariantCulture);
                GetNthValue = peripheralsConfiguration.Configs.WeighingScale.Position.GetNthVal.ToString(CultureInfo.InvariantCulture);
                // A configured port that is not in the current list gives null, which validation
                // later reports as an unassigned port.
                SelectedPort = SerialPorts.FirstOrDefault(i => i == peripheralsConfiguration.Configs.WeighingScale.Port);
                TareChar = peripheralsConfiguration.Configs.WeighingScale.TareChar;
                DecimalPlace = peripheralsConfiguration.Configs.WeighingScale.Position.DecimalPlace.ToString(CultureInfo.InvariantCulture);
                DecimalChar = peripheralsConfiguration.Configs.WeighingScale.Position.DecimalChar;
            }
        }

        /// <summary>
        /// Builds the weighing scale section from the bound fields, with the numeric text converted
        /// by IntHelper.ConvertInt. Mode and parity are turned back into their enum values.
        /// </summary>
        private async Task<Evvevo.POS.Core.Common.OperationResult<Boolean>> PerformUpdateTask(CancellationToken token)
        {
            var position = new Position()
            {
                Start = Evvevo.POS.Core.Helpers.IntHelper.ConvertInt(this.Start),
                Length = Evvevo.POS.Core.Helpers.IntHelper.ConvertInt(this.Length),
                Prefix = this.Prefix,
                Suffix = this.Suffix,
                EnterCount = Evvevo.POS.Core.Helpers.IntHelper.ConvertInt(this.EnterCount),
                GetNthVal = Evvevo.POS.Core.Helpers.IntHelper.ConvertInt(this.GetNthValue),
                DecimalChar = this.DecimalChar,
                DecimalPlace = Evvevo.POS.Core.Helpers.IntHelper.ConvertInt(this.DecimalPlace)
            };
            var weighingScale = new WeighingScale
            {
                Baud = this.SelectedBaud,
                DataBits = this.SelectedDataBit,
                StopBits = this.SelectedStopBit.StopBitValue,
                Mode = (long)(Evvevo.POS.Core.Settings.Mode)Enum.Parse(typeof(Core.Settings.Mode), this.SelectedMode),
                Parity = (long)(Evvevo.POS.Core.Settings.Parity)Enum.Parse(typeof(Core.Settings.Parity), this.SelectedParity),
                Port = this.SelectedPort,
                TareChar = string.IsNullOrEmpty(TareChar)?string.Empty:TareChar,
                Position = position
            };

            // The current full configuration is read first and only its WeighingScale section is
            // replaced before posting, so the settings of other peripherals are sent back
            // unchanged. If the read fails, a new configuration object is used instead.
            var peripheralsConfigurations = new PeripheralsConfiguration();
            OperationResult<PeripheralsConfiguration> peripheralsConfigurationResult = await PeripheralsProcessorAccess.GetConfigurations(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", "http://", "localhost"), "54749", token);
            if (!peripheralsConfigurationResult.HasError && peripheralsConfigurationResult.Result != null)
            {
                peripheralsConfigurations = peripheralsConfigurationResult.Result;
            }

            peripheralsConfigurations.Configs.WeighingScale = weighingScale;
            return await PeripheralsProcessorAccess.PostConfigurations(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", "http://", "localhost"), "54749", peripheralsConfigurations, token);
        }

        /// <summary>
        /// Handles three outcomes. A true result with no error shows success and disables Update
        /// until the next edit. An error with an exception is posted to the client bridge. Anything
        /// else, such as a false result with no error, shows the generic failure alert.
        /// </summary>
        private void PerformUpdateSuccess(OperationResult<bool> operationResult)
        {
            if (!operationResult.HasError && operationResult.Result)
            {
                AlertHelper.PostConfigurationSuccess();
                EnableUpdateButton = false;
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

        private void ProcessPeripheralsResult(PeripheralsConfiguration operationResult)
        {
            // With a configuration in hand, SerialPorts is always set. An empty port fetch becomes
            // the single "No Ports Found" entry, so the list is never empty and validation can
            // spot the placeholder.
            if (operationResult != null)
            {
                if (ListHelper.IsNullOrEmpty(TempPorts))
                {
                    this.SerialPorts = new ObservableCollection<string> { "No Ports Found" };
                }
                else
                {
                    this.SerialPorts = TempPorts;
                }
                AssignPeripheralsConfiguration(operationResult);
            }
            else
            {
                // A null result means the service gave no configuration. In that case every field
                // falls back to a default. SerialPorts takes the fetched ports when there are any
                // and can still be null otherwise, which is why the null-conditional is used when
                // picking the port.
                if (!ListHelper.IsNullOrEmpty(TempPorts))
                {
                    this.SerialPorts = TempPorts;
                }
                AssignPeripheralsConfiguration(operationResult, true);
            }

            // Both branches end in the enabled state: access hidden, toggle on, menus shown.
            ShowWeighingScaleAccess = System.Windows.Visibility.Collapsed;
            IsToggleButtonChecked = true;
            IsChecked = false;
            ShowWeighingScaleMenus = System.Windows.Visibility.Visible;
            // This must come after AssignPeripheralsConfiguration, because its setters turn the
            // flag on while loading. Otherwise Update would look enabled with nothing edited.
            EnableUpdateButton = false;
            // Persists the WeighingScale flag that EnableWeighingScale or
            // RestartPeripheralComplete set to true before the fetch.
            ConfigFileResolver.WriteConfigurationFile();
        }
        /// <summary>
        /// Fills the option lists used by the combo boxes and by AssignPeripheralsConfiguration. It
        /// also creates the PeripheralsProcessorAccess used by both the fetch and the update.
        /// </summary>
        void Initialize()
        {
            Parity = WeighingParitySettings.Description;
            // The baud rates on offer. A stored rate outside this list cannot be selected and
            // shows up as 0.
            WeighableBaud = new System.Collections.ObjectModel.ObservableCollection<long>()
            {
                2400,4800,9600,19200,38400
            };
            WeighableDataBit = new System.Collections.ObjectModel.ObservableCollection<long>

            {
                5,6,7,8
            };
            // Stop bits are kept as objects, so the view can show a display name while the numeric
            // StopBitValue is what gets stored and sent.
            WeighableStopBit = GetStopBitValues();
            WeighableMode = WeighingModeSettings.Description;
            PeripheralsProcessorAccess = new Evvevo.POS.DomainHelper.BusinessEngine.DataAccess.PeripheralsProcessorAccess();
        }
        List<WeighableStopBitValues> GetStopBitValues()
        {
            return new List<WeighableStopBitValues>()
            {
                new WeighableStopBitValues()
                {
                    // Each entry pairs the stored number with its display text: 0 shows as "1", 1
                    // as "1.5" and 2 as "2".
                    StopBitValue = 0,
                    StopBitDisplayName = "1"
                },
                new WeighableStopBitValues()
                {
                    StopBitValue = 1,
                    StopBitDisplayName = "1.5"
                },
                new WeighableStopBitValues()
                {
                    StopBitValue = 2,
                    StopBitDisplayName = "2"
                }

            };
        }
    }
}
