/*
 * Runs the POS login screen, from the typed credentials to the register selection screen or the
 * sales view. Login checks its inputs and starts InitializeWebReporter in the background.
 * InitializeWebSuccess then takes one of three paths: an online token request handled by Success,
 * a third-party licence check, or an offline check of stored login details through OfflineProcess
 * and OfflineSuccess. Success and BindCounterData read and write the shared
 * AppSettings.WebReporter and ConfigFileResolver.ConfigInfo state, and fill the register list of a
 * LocationLibViewModel that Success creates. The register and warning methods use that
 * LocationViewModel, so Success must run before them. Failed logins are counted through
 * CheckTimerRefresh, and after too many failures TimerSetting and Timer_Tick lock the login button
 * for a countdown.
 */
namespace Evvevo.POS.Platform.Registration.ViewModel
{
    using DataAccess;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Interfaces;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using Evvevo.POS.DataAccess.BusinessAccess;
    using Evvevo.POS.BusinessEngine.DataAccess;
    using Evvevo.POS.DomainHelper.BusinessEngine;
    using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.Registration.DataAccess;
    using Evvevo.POS.Platform.Registration.Models.HelperModels;
    using Evvevo.POS.Platform.Registration.View;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;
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
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    /// <summary>
    /// View model for the login view. Model is the owning MainRegisterLibViewModel, which holds
    /// registration data, the sync engine, the data and business access objects, and the navigation
    /// helpers that every method here goes through.
    /// </summary>
    internal class LoginLibViewModel : ViewModelBase<MainRegisterLibViewModel>
    {
        /// <summary>
        /// Backing fields for the three commands. Each is created on first access of its property
        /// and then reused, so the view always binds to the same command instance.
        /// </summary>
        private ICommand loginClickCommand;
        private string userName;
        private string password;
        /// <summary>
        /// Each call to TimerSetting replaces this with a new DispatcherTimer. Its Tick runs on the
        /// UI thread, so Timer_Tick can set bound properties directly.
        /// </summary>
        private DispatcherTimer Timer;
        private bool hasVirtualKeypad;
        private Visibility hasVirtualKeypadVisibility = Visibility.Collapsed;
        private Visibility showToastMsg;
        private ICommand keyPadDisableCommand;
        private ICommand textBoxFocus;
        /// <summary>
        /// time is the number of seconds left in a lockout countdown, and tries is the number of
        /// failed attempts still allowed before a lockout. loginRestrictionTime is the countdown
        /// modulus and reset value, and loginRestrictionTries is the value tries is reset to
        /// whenever a lockout starts. Worked example from the starting value of 5: failures take
        /// tries 5→4→3→2→1→0, and the sixth failure finds 0, starts the timer, resets to 6 and then
        /// decrements to 5.
        /// </summary>
        private long time = 119, tries = 5, loginRestrictionTime = 120, loginRestrictionTries = 6;
        private string greetingText;
        private string imagePath;
        private string timeCounter;
        private bool enableLogin;
        /// <summary>
        /// Shown while a lockout countdown runs, and collapsed again when it ends.
        /// </summary>
        private Visibility loginAttemptsExceed ;
        /// <summary>
        /// Sets up keypad visibility, the greeting and the login flags. If the configuration holds
        /// a lockout left over from before, it resumes that lockout.
        /// </summary>
        public LoginLibViewModel(MainRegisterLibViewModel model)
            : base(model)
        {
            this.HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired;
            this.HasVirtualKeypadVisibility = this.HasVirtualKeypad.ToVisibility();
            // The backing field is set directly, so no PropertyChanged is raised for Greetingtext
            // here, unlike ImagePath on the next line.
            this.greetingText = DateHelper.GetGreetingText(DateTime.Now);
            this.ImagePath = DateHelper.GetGreetingImage(DateTime.Now);
            this.ShowToastMsg = Visibility.Collapsed;
            this.EnableLogin = true;
            this.LoginAttemptsExceed = Visibility.Collapsed;
            // A positive RemainingSecondsToLogin means a lockout was still running. Success resets
            // it to 0 after a successful token request.
            if (ConfigFileResolver.ConfigInfo.RemainingSecondsToLogin > 0)
            {
                // TimerSetting runs before Time is restored, so the first tick counts down from
                // the stored seconds rather than the default 119. TimerSetting also sets Tries to
                // 6, so after a restored lockout seven failures are needed before the next one.
                this.TimerSetting();
                this.Time = ConfigFileResolver.ConfigInfo.RemainingSecondsToLogin;
            }
        }
        public string Greetingtext
        {
            get
            {
                return this.greetingText;
            }

            set
            {
                this.greetingText = value;
                this.OnPropertyChanged("Greetingtext");
            }
        }
        public string ImagePath
        {
            get
            {
                return this.imagePath;
            }

            set
            {
                this.imagePath = value;
                this.OnPropertyChanged("ImagePath");
            }
        }
        public string UserName
        {
            get
            {
                return this.userName;
            }

            set
            {
                this.userName = value;
                this.OnPropertyChanged("UserName");
            }
        }
        public string Password
        {
            get
            {
                return this.password;
            }

            set
            {
                this.password = value;
                this.OnPropertyChanged("Password");
            }
        }
        /// <summary>
        /// Empty when there is no registration data or no register yet. The three visibility
        /// properties below depend on this.
        /// </summary>
        public string RegisterName
        {
            get { return this.Model.RegistrationData?.Register?.Name ?? string.Empty; }
        }
        public string AppVersion
        {
            get { return string.Format(CultureInfo.InvariantCulture, "V {0}", AppSettings.WebReporter.AppVersion); }
        }

        public Visibility CounterVisibility
        {
            // Shown only when a register name exists.
            get { return (!string.IsNullOrEmpty(this.RegisterName)).ToVisibility(); }
        }
        public Visibility AppVersionVisibility
        {
            get { return (!string.IsNullOrEmpty(AppSettings.WebReporter.AppVersion)).ToVisibility(); }
        }
        public Visibility CounterSeparationVisibility
        {
            // The separator between register name and version appears only when both are
            // non-empty. With a version but no register, for example, only the version is shown.
            get { return (!string.IsNullOrEmpty(AppSettings.WebReporter.AppVersion) && !string.IsNullOrEmpty(this.RegisterName)).ToVisibility(); }
        }
        public bool HasVirtualKeypad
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
        public Visibility HasVirtualKeypadVisibility
        {
            get
            {
                return this.hasVirtualKeypadVisibility;
            }

            set
            {
                this.hasVirtualKeypadVisibility = value;
                this.OnPropertyChanged("HasVirtualKeypadVisibility");
            }
        }
        public Visibility ShowToastMsg
        {
            get
            {
                return this.showToastMsg;
            }

            set
            {
                this.showToastMsg = value;
                this.OnPropertyChanged("ShowToastMsg");
            }
        }
        /// <summary>
        /// Read by InitializeWebSuccess. When true and the first web reporter initialisation fails
        /// on a non-third-party app, the registration data is refreshed and initialisation is
        /// retried once.
        /// </summary>
        public bool RefreshRegistrationData
        {
            get;
            set;
        }
        public BaseProductDetailRepositoryAccess BaseProductDetailRepositoryAccess
        {
            get;
            set;
        }
        /// <summary>
        /// Created in Login from the typed user name and password, replaced in OfflineProcess by
        /// the stored details, and updated and committed in Success. Success writes AuthToken into
        /// it, so Login must have run first.
        /// </summary>
        public LoginDetails LoginDetails
        {
            get;
            set;
        }
        /// <summary>
        /// Stays null until Success creates it. BindCounterData, ShowRegisterFetchError and the
        /// warning methods dereference it without checking.
        /// </summary>
        public LocationLibViewModel LocationViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// Gets login button click
        /// </summary>
        public ICommand LoginClickCommand
        {
            get
            {
                // The command parameter is the view's PasswordBox. Login reads the password from
                // it because the password is not taken from a binding.
                return this.loginClickCommand ?? (this.loginClickCommand = new RelayCommand<object>(this.Login));
            }
        }
        public ICommand KeyPadDisableCommand
        {
            get
            {
                // Bound to the keypad's own button. DisableVirtualKeyBoard toggles the keypad, so
                // the same command also shows it again.
                return this.keyPadDisableCommand ?? (this.keyPadDisableCommand = new RelayCommand(this.DisableVirtualKeyBoard));
            }
        }
        public ICommand TextBoxFocus
        {
            get
            {
                // Runs when an input box gains focus.
                return this.textBoxFocus ?? (this.textBoxFocus = new RelayCommand(this.TextBoxFocusAction));
            }
        }
        public CounterDetails CounterDetails { get; set; }
        public BaseProductDetails BaseProductDetails
        {
            get;
            set;
        }
        /// <summary>
        /// Seconds remaining in the lockout countdown. Timer_Tick decrements it and resets it to
        /// 119 when the countdown ends.
        /// </summary>
        public long Time
        {
            get
            {
                return this.time;
            }

            set
            {
                this.time = value;
                this.OnPropertyChanged("Time");
            }
        }
        /// <summary>
        /// Remaining failures before lockout, decremented by CheckTimerRefresh. It can be shown to
        /// the user through binding.
        /// </summary>
        public long Tries
        {
            get
            {
                return this.tries;
            }

            set
            {
                this.tries = value;
                this.OnPropertyChanged("Tries");
            }
        }
        /// <summary>
        /// Copy of Time after each tick. Nothing in this class reads it.
        /// </summary>
        public long PresentTime
        {
            get;
            set;
        }
        /// <summary>
        /// Flips the keypad state and keeps the bound visibility in step with it.
        /// </summary>
        private void DisableVirtualKeyBoard()
        {
            this.HasVirtualKeypad = !this.HasVirtualKeypad;
            this.HasVirtualKeypadVisibility = this.HasVirtualKeypad.ToVisibility();
        }
        /// <summary>
        /// Only opens the keypad, never closes it. If the configuration does not require the
        /// built-in keyboard, focusing a box changes nothing.
        /// </summary>
        public void TextBoxFocusAction()
        {
            if (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
            {
                this.HasVirtualKeypad = true;
                this.HasVirtualKeypadVisibility = this.HasVirtualKeypad.ToVisibility();
            }
        }
        /// <summary>
        /// Requests an authentication token on a thread-pool thread through ExecuteAsync. Success
        /// receives the resulting OperationResult&lt;string&gt;, which matches the generic type
        /// given here. The catch covers only exceptions thrown while the request is being set up.
        /// </summary>
        public async Task GetAuthToken()
        {
            try
            {
                this.IsBusy = false;
                // StoreUrl may be null, in which case the user type passed to GetAuthToken is
                // null.
                string type = this.Model.RegistrationData.StoreUrl?.UserType;
                this.ExecuteAsync<OperationResult<string>>(
                async (token) => await Task.Run(() => this.Model.RegisterViewModel.RegisterBusinessAccess.LoginActivator.GetAuthToken(type, token)),
                null,
                ShowWindowHelper.ShowError,
                null,
                this.Success,
                true,
                true,
                Resources.WPF_Shared_Task_InProgress);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.CL_AuthTokenError);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.ClientException(internalException);
            }
        }
        /// <summary>
        /// Fills LocationViewModel's register list from the fetched counter details and chooses the
        /// next screen. Depending on the data it auto-selects or creates a register, warns, or
        /// shows the location screen. Because it is async void, every failure is caught here and
        /// passed to Model.ClientException with CL_BindCounterError.
        /// </summary>
        public async void BindCounterData(OperationResult<CounterDetails> result)
        {
            try
            {
                // On a fetch error the register list is cleared, the error message is shown, and
                // the location screen is displayed so the user can still act.
                if (result.HasError)
                {
                    this.ShowRegisterFetchError();
                    this.Model.Content = new LocationLibView(this.LocationViewModel);
                    return;
                }

                //// To handle Transaction create/view sale post failed error redirect to register screen instead of sales screen.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.SalePostErrorCode != null)
                {
                    // The continue button is disabled before the warning, so the location screen
                    // cannot go on with a register after a sale post failure.
                    this.LocationViewModel.EnableContinueCTA = false;
                    this.ShowRegisterFetchError();
                    // isRegistrationError is true, so a "ZAK-2007" code refetches the registers
                    // instead of showing a dialog, and "ZAK-2008" shows nothing.
                    this.RegisterSelectionExceptionWarningForThirdParty(AppSettings.WebReporter.SalePostErrorCode, true);
                    return;
                }

                this.CounterDetails = result.Result;
                var type = this.Model.RegistrationData.InstalledAs;

                // MultiSignage and CLIENT installs do not offer a choice. They either reuse the
                // register whose name matches the local counter name, compared without case, or
                // create one.
                if (type == InstalledAsType.MultiSignage || type == InstalledAsType.CLIENT)
                {
                    this.LocationViewModel.CounterList = this.CounterDetails?.Registers;
                    // This is a nullable bool that is null when CounterList is null. Because of
                    // the == true test, a null list goes to the create branch in the same way as
                    // no match.
                    var registerAlready = this.LocationViewModel.CounterList?.Any(i => i.Name.Equals(this.Model.RegisterViewModel.LocalRegistration.CounterName, StringComparison.OrdinalIgnoreCase));
                    if (registerAlready == true)
                    {
                        this.LocationViewModel.SelectedCounter = this.LocationViewModel.CounterList?.FirstOrDefault(i => ((Register)i).Name.Equals(this.Model.RegisterViewModel.LocalRegistration.CounterName, StringComparison.OrdinalIgnoreCase));
                    }
                    else
                    {
                        // The new register is created as "Active" with the CLIENT type, also on
                        // MultiSignage installs. A failure stops here and goes to ClientException.
                        var registerResult = await this.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.CreateRegisterLiveAsync(this.Model.RegisterViewModel.LocalRegistration.CounterName, "Active", (int)InstalledAsType.CLIENT, CancellationToken.None);
                        if (registerResult.HasError)
                        {
                            this.Model.ClientException(registerResult.InternalException);
                            return;
                        }
                        else
                        {
                            // The returned id is stored before SubmitCommand runs, so the submit
                            // works on the newly created register.
                            AppSettings.WebReporter.RegisterId = registerResult.Result;
                            var registerPostInProgressResult = await this.LocationViewModel.SubmitCommand(false);
                        }
                    }
                }
                else
                {
                    // Set only when filtering by the user's locations removes every register. It
                    // chooses the "location not mapped" alert further down.
                    bool isStoreViceRegisterUnAvailable = false;
                    if (this.CounterDetails != null && this.CounterDetails.Registers?.Count > 0)
                    {
                        this.LocationViewModel.EnableContinueCTA = true;
                        var registers = this.CounterDetails?.Registers;
                        var modifiedRegisters = new List<Register>();

                        // Filtering is skipped for third-party logins and when there are no outlet
                        // location details, so in those cases every fetched register is kept.
                        if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && (registers != null) && (this.LocationViewModel != null) && (this.LocationViewModel.OutletLocationDetails != null) && (this.LocationViewModel.OutletLocationDetails.Count > 0))
                        {
                            foreach (Register item in registers)
                            {
                                // LocationCodes is a comma-separated list of location ids. A
                                // register is kept if any of its codes equals the
                                // invariant-culture string of one of the user's location ids.
                                // Example: codes "3,7" with user locations {7} keep the register.
                                var locCodes = item.LocationCodes.Split(',');
                                foreach (var locationCode in locCodes)
                                {
                                    var isStoreViceRegisterAvailable = this.LocationViewModel.UserLocation?.Any(i => i.Id.ToString(CultureInfo.InvariantCulture) == locationCode);
                                    if (isStoreViceRegisterAvailable != null && (bool)isStoreViceRegisterAvailable)
                                    {
                                        // The Id check adds each register at most once, even when
                                        // several of its codes match the user's locations.
                                        if (modifiedRegisters.Count == 0 || (!modifiedRegisters.Any(j => j.Id == item.Id)))
                                        {
                                            modifiedRegisters.Add(item);
                                        }
                                    }
                                }
                            }

                            // The filtered list replaces the fetched one. From here on, every
                            // check sees only the registers at the user's locations.
                            this.CounterDetails.Registers = modifiedRegisters;
                            if (this.CounterDetails.Registers.Count == 0)
                            {
                                this.LocationViewModel.EnableContinueCTA = false;
                                isStoreViceRegisterUnAvailable = true;
                            }
                        }
                    }

                    // Taken when there is no Inactive register to offer: the list is null or
                    // empty, or every status is "Active". Example: statuses Active, Active enter
                    // this branch, while Active, Inactive go to the else branch.
                    if (this.CounterDetails?.Registers == null || ((this.CounterDetails != null && this.CounterDetails.Registers?.Count == 0) || this.CounterDetails.Registers.All(i => i.Status == "Active")))
                    {
                        this.LocationViewModel.EnableContinueCTA = false;
                        // Products that require register creation go straight to the creation
                        // flow, even when the cause was the location filter.
                        if (AppSettings.WebReporter.CurrentBaseProduct.IsRegisterCreationRequired)
                        {
                            this.LocationViewModel.CounterCreationSubmitCommand();
                            return;
                        }
                        else if (isStoreViceRegisterUnAvailable)
                        {
                            AlertHelper.RegisterLocationNotMapped();
                        }
                        else
                        {
                            // Every register is already active. The first one is recorded as the
                            // current register and the user is asked whether to continue with it
                            // or log out.
                            if (this.CounterDetails != null && !ListHelper.IsNullOrEmpty(this.CounterDetails.Registers))
                            {
                                var activeRegister = this.CounterDetails.Registers.FirstOrDefault();
                                AppSettings.WebReporter.RegisterId = activeRegister.Id.ToString();
                                AppSettings.WebReporter.RegisterName = activeRegister.Name;
                                this.RegisterAlreadyActiveWarningForThirdParty(activeRegister.Name);
                            }
                            else
                            {
                                this.ShowRegisterFetchError();
                                this.Model.Content = new LocationLibView(this.LocationViewModel);
                            }
                        }
                    }
                    else
                    {
                        // On this branch Registers is non-null and non-empty and has at least one
                        // status other than "Active".
                        if (this.CounterDetails?.Registers?.Count > 0)
                        {
                            this.LocationViewModel.EnableContinueCTA = true;
                            this.LocationViewModel.ShowRegisterMsg = Visibility.Visible;
                            this.LocationViewModel.ShowRegisterErrorMsg = Visibility.Collapsed;
                            // Only Inactive registers can be chosen, and the first one is
                            // preselected. A register whose status is neither "Active" nor
                            // "Inactive" keeps the list from taking the branch above, but it is
                            // not listed here.
                            this.LocationViewModel.CounterList = this.CounterDetails.Registers.FindAll(i => i.Status == "Inactive");
                            this.LocationViewModel.SelectedCounter = this.LocationViewModel.CounterList?.FirstOrDefault();
                            // Simplifies to: register creation is not required, or skipping the
                            // creation screen is allowed when one register is available.
                            bool validation = !AppSettings.WebReporter.CurrentBaseProduct.IsRegisterCreationRequired || (AppSettings.WebReporter.CurrentBaseProduct.IsRegisterCreationRequired && AppSettings.WebReporter.CurrentBaseProduct.SkipRegisterCreationScreenIfOneRegisterIsAvailable);
                            // Registration skips the location screen only for third-party logins
                            // with exactly one Inactive register. That register must also have a
                            // RegisterKey, or the user must have at most one outlet location. A
                            // null OutletLocationDetails makes the count comparison false.
                            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                && this.LocationViewModel?.CounterList?.Count == 1 && (!string.IsNullOrEmpty(this.LocationViewModel?.CounterList?.FirstOrDefault()?.RegisterKey) || this.LocationViewModel?.OutletLocationDetails?.Count <= 1) && validation)
                            {
                                this.LocationViewModel.SetRegistrationValues();
                                // Location, name and warehouse are taken from the single register,
                                // so the following submit registers against that register's own
                                // location.
                                AppSettings.WebReporter.LocationId = this.LocationViewModel.CounterList.FirstOrDefault().LocationId.ToString();
                                AppSettings.WebReporter.LocationName = this.LocationViewModel.CounterList.FirstOrDefault().LocationName;
                                AppSettings.WebReporter.WarehouseId = this.LocationViewModel.CounterList.FirstOrDefault().WarehouseId.ToString();
                                // Location details are reloaded only when the register's location
                                // differs from the currently selected outlet, with a loading
                                // window shown during the reload.
                                if (AppSettings.WebReporter.LocationId != this.LocationViewModel.SelectedOutletLocation?.Id.ToString())
                                {
                                    var loadingWindow = ShowWindowHelper.ShowLoadingWindow("Operation in progress", this);
                                    await this.Model.RegisterLibraryInstance.RegisterLibraryAccess.PerformLocationDetailsAsync(AppSettings.WebReporter.LocationId);
                                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                                }

                                await this.LocationViewModel.SubmitCommand(false);
                            }
                            else
                            {
                                // Every other case shows the location screen with the Inactive
                                // list already bound.
                                this.Model.Content = new LocationLibView(this.LocationViewModel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.CL_BindCounterError);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Clears any selection and list and swaps the success message for the error message.
        /// LocationViewModel must not be null here.
        /// </summary>
        public void ShowRegisterFetchError()
        {
            LocationViewModel.SelectedCounter = null;
            LocationViewModel.CounterList = null;
            LocationViewModel.ShowRegisterMsg = System.Windows.Visibility.Collapsed;
            LocationViewModel.ShowRegisterErrorMsg = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Yes goes back to location selection. No logs out, passing the register name and false.
        /// Any other dialog result does nothing.
        /// </summary>
        public async void RegisterAlreadyActiveWarningForThirdParty(string registerName)
        {
            DialogResult result = AlertHelper.RegisterAlreadyActiveWarningForThirdParty(registerName);
            if (result == DialogResult.No)
            {
                this.LocationViewModel.LogoutfromAlertSumbitCommand(registerName, false);
            }
            else if (result == DialogResult.Yes)
            {
                this.Model.RegisterViewModel.DirectLocationCall();
            }

            return;
        }

        /// <summary>
        /// Same choice as RegisterAlreadyActiveWarningForThirdParty, but the logout receives an
        /// empty register name and true.
        /// </summary>
        public async void ActiveReigsterNotAvailWarningForThirdParty()
        {
            DialogResult result = AlertHelper.ActiveReigsterNotAvailWarningForThirdParty();
            if (result == DialogResult.No)
            {
                this.LocationViewModel.LogoutfromAlertSumbitCommand(string.Empty, true);
            }
            else if (result == DialogResult.Yes)
            {
                this.Model.RegisterViewModel.DirectLocationCall();
            }

            return;
        }

        /// <summary>
        /// Maps a server exception code to an alert. Some branches handle Yes themselves and
        /// return. Otherwise the shared tail at the end logs out on No and goes to location
        /// selection on Yes. result starts as OK, so an unknown code shows no dialog and matches
        /// neither No nor Yes, which means nothing happens.
        /// </summary>
        public async void RegisterSelectionExceptionWarningForThirdParty(string exceptionCode, bool isRegistrationError = false)
        {
            DialogResult? result = DialogResult.OK;

            // Code "0" shows no dialog and is treated as Yes, so it goes directly to location
            // selection.
            if (exceptionCode == "0")
            {
                result = DialogResult.Yes;
            }
            else if (exceptionCode == "1" || exceptionCode == "2" || exceptionCode == "ZAK-2001" || exceptionCode == "ZAK-2002")
            {
                result = AlertHelper.RegisterUnavailableWarningForThirdParty();
            }
            else if (exceptionCode == "4" || exceptionCode == "ZAK-2004")
            {
                result = AlertHelper.CloseActiveRegisterWarningForThirdParty();
            }
            else if (exceptionCode == "ZAK-2005")
            {
                result = AlertHelper.RegisterInactivatedAlert();
            }
            else if (exceptionCode == "5")
            {
                result = AlertHelper.TrialExpiredWarningForThirdParty();
            }
            else if (exceptionCode == "6")
            {
                // On Yes the stored location, warehouse and register are cleared before returning
                // to location selection, so all three are chosen again. On No the code falls
                // through to the logout.
                result = AlertHelper.RegisterMappingRemovedForThirdParty();
                if (result == DialogResult.Yes)
                {
                    AppSettings.WebReporter.LocationId = null;
                    AppSettings.WebReporter.WarehouseId = null;
                    this.Model.RegistrationData.Register = null;
                    this.Model.RegisterViewModel.DirectLocationCall();
                    return;
                }
            }
            else if (exceptionCode == "ZAK-2006")
            {
                result = AlertHelper.BranchDeletedAlert();
                if (result == DialogResult.Yes)
                {
                    AppSettings.WebReporter.LocationId = null;
                    AppSettings.WebReporter.WarehouseId = null;
                    this.Model.RegistrationData.Register = null;
                    this.Model.RegisterViewModel.DirectLocationCall();
                    return;
                }
            }
            else if (exceptionCode == "ZAK-2007")
            {
                // When called from BindCounterData, the registers are refetched without an alert
                // and the shared tail does not run.
                if (isRegistrationError)
                {
                    await LocationViewModel.FetchRegisters(isRegistrationError);
                    return;
                }

                result = AlertHelper.BranchMappingChangedAlert();
                if (result == DialogResult.Yes)
                {
                    AppSettings.WebReporter.LocationId = null;
                    AppSettings.WebReporter.WarehouseId = null;
                    // Location and warehouse are cleared. PerformRegisterAction(true) then
                    // reprocesses the counter and reloads location details.
                    PerformRegisterAction(true);
                    return;
                }
            }
            else if (exceptionCode == "ZAK-2008")
            {
                // When called from BindCounterData, result stays OK, so this code shows nothing
                // and takes no action.
                if (!isRegistrationError)
                {
                    result = AlertHelper.BranchInactivatedAlert();
                    if (result == DialogResult.Yes)
                    {
                        PerformRegisterAction();
                        return;
                    }
                }
            }
            else if (exceptionCode == "ZAK-2009")
            {
                result = AlertHelper.PrimaryStockLocationChangedAlert();
                if (result == DialogResult.Yes)
                {
                    // Only the warehouse is cleared before the register action and location
                    // reload.
                    AppSettings.WebReporter.WarehouseId = null;
                    PerformRegisterAction(true);
                    return;
                }
            }
            else if (exceptionCode == "ZAK-2010")
            {
                result = AlertHelper.WarehouseInactivatedAlert();
                if (result == DialogResult.Yes)
                {
                    PerformRegisterAction();
                    return;
                }
            }
            else if (exceptionCode == "ZAK-2011")
            {
                result = AlertHelper.BranchUnavailableAlert();
                if (result == DialogResult.Yes)
                {
                    PerformRegisterAction();
                    return;
                }
            }
            else if (exceptionCode == "ZAK-6001" || exceptionCode == "ZAK-3005")
            {
                result = AlertHelper.UserInactivatedAlert();
                if (result == DialogResult.Yes)
                {
                    PerformRegisterAction();
                    return;
                }
            }
            else if (exceptionCode == "ZAK-6002")
            {
                result = AlertHelper.UserDeletedAlert();
                // This alert is compared with OK rather than Yes. The logout also passes the code
                // and an extra true flag.
                if (result == DialogResult.OK)
                {
                    this.LocationViewModel.LogoutfromAlertSumbitCommand(string.Empty, false, exceptionCode, true);
                    return;
                }
            }
            else if (exceptionCode == "ZAK-7001")
            {
                result = AlertHelper.NativePOSAcessRestrictionAlert();
                if (result == DialogResult.Yes)
                {
                    // With no register chosen yet, the registers are fetched again. Otherwise the
                    // current register is reprocessed.
                    if (string.IsNullOrEmpty(AppSettings.WebReporter.RegisterId))
                    {
                        await LocationViewModel.FetchRegisters(isRegistrationError);
                    }
                    else
                    {
                        PerformRegisterAction();
                    }

                    return;
                }
            }
            else if (exceptionCode == "ZAK-7002")
            {
                result = AlertHelper.RegisterMappingRestrictionAlert();
                if (result == DialogResult.Yes)
                {
                    // The submit runs on the LocationViewModel reached through
                    // Model.LoginViewModel, with a loading window shown while it runs.
                    var window = ShowWindowHelper.ShowLoadingWindow("Operation is in progress", this);
                    await Model.LoginViewModel.LocationViewModel.SubmitCommand(false);
                    ShowWindowHelper.ShowLoadingClose(window);
                    return;
                }
            }

            // Shared tail for codes whose branch did not return. No logs out, passing the
            // exception code. Yes returns to location selection.
            if (result == DialogResult.No)
            {
                this.LocationViewModel.LogoutfromAlertSumbitCommand(string.Empty, false, exceptionCode);
            }
            else if (result == DialogResult.Yes)
            {
                this.Model.RegisterViewModel.DirectLocationCall();
            }

            return;
        }

        /// <summary>
        /// Runs Model.InitializeWebReporter on a thread-pool thread, and InitializeWebSuccess
        /// receives its bool result. Login calls this once both fields are filled.
        /// </summary>
        public void InitializeWebReporter()
        {
            try
            {
                this.IsBusy = false;
                this.ExecuteAsync(
                    async token => await Task.Run(() => this.Model.InitializeWebReporter(token)),
                    null,
                    ShowWindowHelper.ShowError,
                    null,
                    this.InitializeWebSuccess,
                    true,
                    true,
                    "Initialize Internet Connection");
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.CL_LoginInfoError);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Runs OfflineProcess on a thread-pool thread and passes its bool to OfflineSuccess.
        /// </summary>
        public async Task OfflineProcessExecution()
        {
            this.IsBusy = false;
            this.ExecuteAsync<bool>(
                 async (token) => await Task.Run(() => this.OfflineProcess(token)),
                 null,
                 ShowWindowHelper.ShowError,
                 null,
                 this.OfflineSuccess,
                 true,
                 true,
                 Resources.WPF_Shared_Task_InProgress);
        }

        /// <summary>
        /// Chooses the login path after the web reporter initialisation. A successful
        /// non-third-party result requests a token. An unregistered install reports failure.
        /// Third-party logins check the connection and validate the licence. Everything else falls
        /// back to offline login, unless a LAN-only or server-date rule forbids it.
        /// </summary>
        public async void InitializeWebSuccess(bool result)
        {
            Window window = null;

            try
            {
                // A single retry: if refreshing the registration data succeeds, result becomes the
                // outcome of a second, forced initialisation. Otherwise result stays false.
                if (!result && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && RefreshRegistrationData)
                {
                    window = ShowWindowHelper.ShowLoadingWindow(
                    "Refreshing registration data");

                    var refreshResult = await this.Model.RefreshRegistrationData(CancellationToken.None);
                    if (refreshResult != null && refreshResult.Result)
                    {
                        result = await this.Model.InitializeWebReporter(CancellationToken.None, true);
                    }

                    ShowWindowHelper.ShowLoadingClose(window);
                }

                // An online, non-third-party login continues with the token request. Success
                // handles its result.
                if (result && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    await this.GetAuthToken();
                }
                else if (!ConfigFileResolver.ConfigInfo.Registration)
                {
                    this.OfflineSuccess(false);
                }
                else
                {
                    // Stays false for non-third-party logins, so those always reach the offline
                    // branch below.
                    bool checkConnectionStatus = false;
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        var checkConnectionWindow = ShowWindowHelper.ShowLoadingWindow(
                        "Checking connection...",
                        this);
                        checkConnectionStatus = await CheckConnectionHelper.CheckConnection(string.Empty, 2);
                        ShowWindowHelper.ShowLoadingClose(checkConnectionWindow);
                    }

                    if (this.Model.RegistrationData == null)
                    {
                        AlertHelper.UnableToFindRegistartion();
                    }
                    else if (result && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && checkConnectionStatus)
                    {
                        this.IsBusy = false;
                        this.Model.RegisterViewModel.ThirdPartyRegistrationViewModel.IsBusy = false;
                        this.ExecuteAsync<OperationResult<ValueResult>>(
                        async (token) => await Task.Run(() => this.Model.RegisterViewModel.ThirdPartyRegistrationViewModel.LicenceValidation(token)),
                        null,
                        ShowWindowHelper.ShowError,
                        null,
                        this.Model.RegisterViewModel.ThirdPartyRegistrationViewModel.LicenseValidationSuccess,
                        true,
                        true,
                        Resources.WPF_Shared_Task_InProgress,
                        model: this.Model.RegisterViewModel.ThirdPartyRegistrationViewModel);
                    }
                    else
                    {
                        // A RegisterConfiguration value of 1 blocks offline login after a failed
                        // initialisation and shows the LAN connection alert instead.
                        if (!result && this.Model.RegisterConfiguration != null && int.Parse(this.Model.RegisterConfiguration?.ConfigValue, CultureInfo.InvariantCulture) == 1)
                        {
                            AlertHelper.UnableToConnectServerViaLAN();
                            return;
                        }

                        var configurationRepositryAccess = new ConfigurationRepositryAccess();
                        bool serverDateValidation = false;
                        // A VALSEDT configuration value that converts to a non-zero integer blocks
                        // offline login. Example: "1" gives true and stops here, "0" gives false
                        // and continues.
                        OperationResult<Configuration> operation = await configurationRepositryAccess.GetSpecificConfigurationAsync("VALSEDT", this.Model.SyncEngine, CancellationToken.None);
                        if (!operation.HasError && operation.Result != null)
                        {
                            serverDateValidation = Convert.ToBoolean(Convert.ToInt32(operation.Result.ConfigValue, CultureInfo.InvariantCulture));
                            if (serverDateValidation)
                            {
                                AlertHelper.ServerDateValidation_UnableToConnect();
                                return;
                            }
                        }

                        await this.OfflineProcessExecution();
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch closes the refresh window if it is still open. It only logs the error
                // and does not call ClientException.
                if (window != null && window.IsVisible)
                {
                    ShowWindowHelper.ShowLoadingClose(window);
                }

                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.CL_InitializeWebReporterError);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Offline login. Succeeds only when stored login details exist and match the user. For
        /// non-third-party apps, the first open local session must also belong to the same user. On
        /// a match it copies the stored registration and user details into AppSettings.WebReporter
        /// before returning.
        /// </summary>
        public async Task<bool> OfflineProcess(CancellationToken token)
        {

            OperationResult<LoginDetails> login = await this.Model.RegisterViewModel.RegisterDataAccess.LoginRepositry.ReadLoginDetails(
                this.Model.SyncEngine,
                token);

            if (login.HasError == false && login.Result != null)
            {
                this.LoginDetails = login.Result.ToModel();
                // Third-party logins take the user name and ids from the stored details and clear
                // the password, on both this view model and the third-party registration view
                // model.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    this.UserName = this.LoginDetails.UserName;
                    AppSettings.WebReporter.UserName = this.UserName;
                    AppSettings.WebReporter.EmailId = this.LoginDetails.MailId;
                    AppSettings.WebReporter.ThidPartyRegisterUserId = this.LoginDetails.ThirdPartyUserId;
                    this.Password = string.Empty;
                    this.Model.RegisterViewModel.ThirdPartyRegistrationViewModel.UserName = this.UserName;
                    this.Model.RegisterViewModel.ThirdPartyRegistrationViewModel.Password = this.Password;
                }

                // VerifyUser compares the typed credentials with the stored ones. It always passes
                // for third-party logins.
                if (this.VerifyUser(this.LoginDetails))
                {
                    AppSettings.WebReporter.RegisterId = this.Model.RegistrationData?.Register?.Id.ToString(CultureInfo.InvariantCulture);
                    // A register name already set in AppSettings is kept. Only an empty one is
                    // taken from the registration data.
                    AppSettings.WebReporter.RegisterName = string.IsNullOrEmpty(AppSettings.WebReporter.RegisterName) ? this.Model.RegistrationData?.Register?.Name.ToString(CultureInfo.InvariantCulture) : AppSettings.WebReporter.RegisterName;
                    AppSettings.WebReporter.LocationId = this.Model.RegistrationData?.Register?.LocationId.ToString(CultureInfo.InvariantCulture);
                    AppSettings.WebReporter.LocationName = this.Model.RegistrationData?.Register?.LocationName;
                    AppSettings.WebReporter.WarehouseId = this.Model.RegistrationData?.Register?.WarehouseId.ToString(CultureInfo.InvariantCulture);

                    // Runs after LocationId is set, because it works from the current location.
                    this.Model.SetParentLocationId();

                    AppSettings.WebReporter.AthuenticationKey = this.LoginDetails.AuthToken;
                    AppSettings.WebReporter.UserId = this.LoginDetails.UserId;
                    AppSettings.WebReporter.UserName = this.LoginDetails.UserName;
                    AppSettings.WebReporter.UserRegistrationNumber = this.LoginDetails?.UserRegistrationNumber ?? string.Empty;

                    // Missing registration data gives a company and division of 0.
                    AppSettings.WebReporter.CompanyId = this.Model.RegistrationData?.Register?.CompanyId ?? 0;
                    AppSettings.WebReporter.DivisionId = this.Model.RegistrationData?.Register?.DivisionId ?? 0;

                    // Third-party logins succeed here without any session check.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        return true;
                    }

                    // Only the first open session is checked. Without an open session, or when the
                    // read fails, offline login fails.
                    OperationResult<Session> session = await new SessionRepositryAccess().GetFirstOpenSession(this.Model.SyncEngine, token);
                    if (!session.HasError && session.Result != null)
                    {
                        return this.VerifySession(session.Result);
                    }

                    return false;
                }

                return false;
            }

            return false;
        }////OfflineProcess End

        /// <summary>
        /// True opens the sales view. False shows the connection warning and counts a failed
        /// attempt toward lockout.
        /// </summary>
        public async void OfflineSuccess(bool result)
        {
            if (result)
            {
                await this.Model.RegisterToClientBridge.LoadSalesView();
            }
            else
            {
                AlertHelper.UnableToConnectServerWarning();
                this.CheckTimerRefresh();
            }
        }

        /// <summary>
        /// Forces a full sync in the saved configuration, then reprocesses the counter. A
        /// successful counter process posts an "Inactive" register as "Active" again. Location
        /// details are reloaded whenever saveLocationDetailsData is true, whatever the counter
        /// result.
        /// </summary>
        private async void PerformRegisterAction(bool saveLocationDetailsData = false)
        {
            ConfigFileResolver.ConfigInfo.FullSync = true;
            ConfigFileResolver.WriteConfigurationFile();
            bool operationResult = await this.LocationViewModel.PerformCounterProcess();
            if (operationResult)
            {
                if (this.Model.RegisterViewModel.Model.RegistrationData.Register.Status == "Inactive")
                {
                    // RegisterId is stored as a string and converted back to a long for the post.
                    await this.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.PostCounterDetailsAsync(Convert.ToInt64(AppSettings.WebReporter.RegisterId), AppSettings.WebReporter.RegisterName, "Active", CancellationToken.None, AppSettings.WebReporter.DeviceId, 0, true, null, null);
                }

            }

            if (saveLocationDetailsData)
            {
                await this.Model.RegisterLibraryInstance.RegisterLibraryAccess.PerformLocationDetailsAsync(AppSettings.WebReporter.LocationId);
            }
        }

        /// <summary>
        /// Compares a dotted version with 5309 after removing the dots. Empty or "0" pass. Example:
        /// "5.3.10" becomes 5310 and passes, while "5.2.9" becomes 529 and fails. Text that does
        /// not parse is logged and fails.
        /// </summary>
        private bool CheckWebReporterVersion(string version)
        {
            try
            {
                if (!string.IsNullOrEmpty(version) && !"0".Equals(version, StringComparison.OrdinalIgnoreCase))
                {
                    if (int.Parse(version.Replace(".", string.Empty)) < 5309)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.CL_InitializeWebReporterError);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Completes an online login from the token result. It stores the token and product
        /// details, may restart for a data cleanup, and checks the product and web reporter
        /// versions, server date and pending offline transactions. It then commits the login and
        /// goes to location selection or the sales view depending on registration and sessions. The
        /// loading window opened first is closed on every exit path that returns.
        /// </summary>
        private async void Success(OperationResult<string> operationResult)
        {
            Window window = ShowWindowHelper.ShowLoadingWindow(
                   "Login Access");

            // A new LocationViewModel is created on every call, so the register flow that follows
            // always starts from empty state.
            this.LocationViewModel = new LocationLibViewModel(this);
            var loginValidInWithLan = true;
            // Error messages containing this request-limit text are shown to the user as
            // "Incorrect username/password".
            string Error = "Too many requests from the client, try after 120sec";
            try
            {
                if (operationResult.HasError)
                {
                    ShowWindowHelper.ShowLoadingClose(window);
                    // The license-count message gets a help link and a localised text before it is
                    // shown.
                    if (operationResult.InternalException.Message == "Purchased License count exceeded")
                    {
                        var helpInfo = AlertHelper.GetHelpInfo("LicenseCountExceeded");
                        operationResult.InternalException.HelpLink = helpInfo.HyperLink;
                        operationResult.InternalException.HelpLinkCaption = helpInfo.HelpLinkCaption;
                        operationResult.InternalException.Message = Resources.LicenseCountExceed;
                    }

                    operationResult.InternalException.Message = operationResult.InternalException.Message.Contains(Error) ? "Incorrect username/password" : operationResult.InternalException.Message;
                    this.Model.ClientException(operationResult.InternalException);
                    // Every token error counts as a failed attempt, and after enough failures the
                    // lockout starts.
                    CheckTimerRefresh();
                }
                else if (string.IsNullOrEmpty(operationResult.Result))
                {
                    ShowWindowHelper.ShowLoadingClose(window);
                }
                else
                {
                    AppSettings.WebReporter.LoginDateTime = DateTime.Now;
                    AppSettings.WebReporter.AthuenticationKey = operationResult.Result;
                    this.BaseProductDetailRepositoryAccess = new BaseProductDetailRepositoryAccess();

                    OperationResult<BaseProductDetails> webReporterVersionResult = await new LatestVersionDataAccess().GetWebReporterVersion(CancellationToken.None);
                    // A successful token clears any stored lockout seconds and saves the
                    // configuration, so the constructor will not resume a countdown.
                    ConfigFileResolver.ConfigInfo.RemainingSecondsToLogin = 0;
                    ConfigFileResolver.WriteConfigurationFile();
                    // A null version result means the server gave no product details. The stored
                    // details are used instead and loginValidInWithLan is cleared, which skips the
                    // cleanup check.
                    if (webReporterVersionResult.Result != null)
                    {
                        this.BaseProductDetails = webReporterVersionResult.Result;
                        var commitResult = await ((BaseProductDetailRepository)this.BaseProductDetailRepositoryAccess).CommitBaseProductDetailsData(this.Model.SyncEngine, webReporterVersionResult.Result, CancellationToken.None);
                    }
                    else
                    {
                        var readResult = await ((BaseProductDetailRepository)this.BaseProductDetailRepositoryAccess).ReadBaseProductDetailsData(this.Model.SyncEngine, CancellationToken.None);
                        this.BaseProductDetails = readResult.Result;////scenario: offline login
                        loginValidInWithLan = false;
                    }

                    if (loginValidInWithLan)
                    {
                        // If the server's cleanup timestamp is newer than the stored one, the app
                        // starts a new copy of its own executable and shuts this one down.
                        var dataCleanUpResult = await this.PerformPracticeDataCleanUpAction();
                        if (dataCleanUpResult.Result)
                        {
                            Process.Start(Process.GetCurrentProcess().MainModule?.FileName);
                            Application.Current.Shutdown();
                            return;
                        }
                    }

                    AppSettings.WebReporter.AppType.BaseProductCode = this.BaseProductDetails.BaseProductCode;
                    // The product name and CurrentBaseProduct are replaced only when the server
                    // reports a non-empty name that differs from the stored one, or when no name
                    // is stored yet.
                    if (!string.IsNullOrEmpty(this.BaseProductDetails.ProductName) && ((this.Model.RegistrationData.BaseProductName != this.BaseProductDetails.ProductName) || string.IsNullOrEmpty(this.Model.RegistrationData.BaseProductName)))
                    {
                        this.Model.RegistrationData.BaseProductName = this.BaseProductDetails.ProductName;
                        var registrationDataResult = await this.Model.RegisterViewModel.RegisterDataAccess.RegistrationDataRepositry.CommitRegistrationData(this.Model.SyncEngine, this.Model.RegistrationData, CancellationToken.None);
                        var productSpecificationResult = await new ProductSpecificationCreatorAccess().CreateProductSpecification(this.Model.RegistrationData.BaseProductName, CancellationToken.None);
                        AppSettings.WebReporter.CurrentBaseProduct = productSpecificationResult.Result;
                    }

                    // The web reporter version is checked only when it came from the server.
                    if (webReporterVersionResult?.Result != null && !this.CheckWebReporterVersion(webReporterVersionResult.Result.WebReproterVersion))
                    {
                        ShowWindowHelper.ShowLoadingClose(window);
                        AlertHelper.WebReporterCompatibiltyAlert(webReporterVersionResult.Result.WebReproterVersion);
                        Application.Current.Shutdown();
                    }

                    AppSettings.WebReporter.AthuenticationKey = operationResult.Result;
                    // LoginDetails was created in Login, so Success depends on Login having run in
                    // the same view model.
                    this.LoginDetails.AuthToken = AppSettings.WebReporter.AthuenticationKey;
                    var loginInfoResult = await this.Model.RegisterViewModel.RegisterBusinessAccess.LoginActivator.GetLoginInfo(CancellationToken.None);
                    OperationResult<LoginDetails> oldLoginDetails = await this.Model.RegisterViewModel.RegisterDataAccess.LoginRepositry.ReadLoginDetails(
                     this.Model.SyncEngine,
                     CancellationToken.None);
                    // If the previously stored login belongs to a different user id than the
                    // current AppSettings user, this is flagged for later screens.
                    if (!oldLoginDetails.HasError && oldLoginDetails.Result != null && oldLoginDetails.Result.UserId != AppSettings.WebReporter.UserId)
                    {
                        AppSettings.WebReporter.IsLoggedInWithAnotherUser = true;
                    }

                    this.LoginDetails.UserId = AppSettings.WebReporter.UserId;
                    this.LoginDetails.UserRegistrationNumber = loginInfoResult.Result?.UserRegistrationNumber ?? string.Empty;
                    // The login details are committed, and analytics are posted, before the
                    // loginInfoResult error is checked. A login-info failure therefore still
                    // leaves the new login stored.
                    var loginResult = await this.Model.RegisterViewModel.RegisterDataAccess.LoginRepositry.CommitLoginDetails(this.LoginDetails, this.Model.SyncEngine, CancellationToken.None);
                    if (loginResult.HasError)
                    {
                        ShowWindowHelper.ShowLoadingClose(window);
                        this.Model.ClientException(loginResult.InternalException);
                        return;
                    }

                    this.Model.PostAnalyticsToSam();
                    if (loginInfoResult.HasError)
                    {
                        ShowWindowHelper.ShowLoadingClose(window);
                        this.Model.ClientException(loginInfoResult.InternalException);
                        return;
                    }

                    // A server organisation version that the current product does not accept as
                    // its minimum ends the login with a message.
                    if (loginInfoResult.Result != null && !string.IsNullOrEmpty(loginInfoResult.Result.Organization?.Version) && AppSettings.WebReporter.CurrentBaseProduct != null && !AppSettings.WebReporter.CurrentBaseProduct.VerifyMinimumVersion(loginInfoResult.Result.Organization.Version))
                    {
                        ShowWindowHelper.ShowLoadingClose(window);
                        AlertHelper.MinimumVersionRequiredMessage();
                        return;
                    }

                    AppSettings.WebReporter.UserRegistrationNumber = loginInfoResult.Result?.UserRegistrationNumber ?? string.Empty;

                    var configurationRepositryAccess = new ConfigurationRepositryAccess();
                    bool serverDateValidation = false;
                    // The same VALSEDT setting as in InitializeWebSuccess. Here a non-zero value
                    // rejects the login when the server date differs from today's UTC date, and
                    // only for product types where server date applies.
                    OperationResult<Configuration> operation = await configurationRepositryAccess.GetSpecificConfigurationAsync("VALSEDT", this.Model.SyncEngine, CancellationToken.None);
                    if (!operation.HasError && operation.Result != null)
                    {
                        serverDateValidation = Convert.ToBoolean(Convert.ToInt32(operation.Result.ConfigValue, CultureInfo.InvariantCulture));
                    }

                    if (AppSettings.WebReporter.AppType.IsServerDateApplicable && serverDateValidation && AppSettings.WebReporter.ServerDate.Date != DateTime.UtcNow.Date)
                    {
                        ShowWindowHelper.ShowLoadingClose(window);
                        AlertHelper.ServerDateValidation(AppSettings.WebReporter.ServerDate.Date);
                        return;
                    }

                    long noOfDaysOffline = 0;
                    // NDAOFFST holds a day count. Any value above 0 turns on the
                    // pending-transaction check. Example: "3" gives 3 and the check runs, "0"
                    // skips it.
                    OperationResult<Configuration> offlineDaysConfiguration = await configurationRepositryAccess.GetSpecificConfigurationAsync("NDAOFFST", this.Model.SyncEngine, CancellationToken.None);
                    if (!offlineDaysConfiguration.HasError && offlineDaysConfiguration.Result != null)
                    {
                        noOfDaysOffline = Convert.ToInt32(offlineDaysConfiguration.Result.ConfigValue, CultureInfo.InvariantCulture);
                    }

                    bool restrictBillingWithOfflineStockMoreThanNDaysResult = noOfDaysOffline > 0;
                    if (restrictBillingWithOfflineStockMoreThanNDaysResult && !await this.ValidatePendingTransactions(noOfDaysOffline, CancellationToken.None))
                    {
                        ShowWindowHelper.ShowLoadingClose(window);
                        return;
                    }

                    // Without completed registration the user goes to location selection, using
                    // the locations returned for the login. If the server reports active sessions,
                    // a warning is shown instead.
                    if (!ConfigFileResolver.ConfigInfo.Registration)
                    {
                        ShowWindowHelper.ShowLoadingClose(window);
                        if (loginInfoResult.HasError)
                        {
                            this.Model.ClientException(loginInfoResult.InternalException);
                        }
                        else if (loginInfoResult.Result.ActiveSessionCount == 0)
                        {
                            this.LocationViewModel.UserLocation = loginInfoResult.Result.LoginLocation;
                            this.Model.RegisterViewModel.DirectLocationCall();
                        }
                        else
                        {
                            // ActiveSessionCount is passed on as the id of the session to look up.
                            await this.UserActiveInAnotherSession(loginInfoResult.Result.ActiveSessionCount);
                        }
                    }
                    else
                    {
                        // A registered install copies the stored register into AppSettings.
                        // CompanyId comes from the register, or from the registration data when
                        // register creation is required.
                        AppSettings.WebReporter.RegisterId = this.Model.RegistrationData?.Register?.Id.ToString(CultureInfo.InvariantCulture);
                        AppSettings.WebReporter.RegisterName = this.Model.RegistrationData?.Register?.Name.ToString(CultureInfo.InvariantCulture);
                        AppSettings.WebReporter.LocationId = this.Model.RegistrationData?.Register?.LocationId.ToString(CultureInfo.InvariantCulture);
                        AppSettings.WebReporter.LocationName = this.Model.RegistrationData?.Register?.LocationName;
                        AppSettings.WebReporter.WarehouseId = this.Model.RegistrationData?.Register?.WarehouseId.ToString(CultureInfo.InvariantCulture);
                        AppSettings.WebReporter.CompanyId = !AppSettings.WebReporter.CurrentBaseProduct.IsRegisterCreationRequired ? this.Model.RegistrationData?.Register?.CompanyId ?? 0 : this.Model.RegistrationData?.CompanyId ?? 0;
                        AppSettings.WebReporter.CompanyName = this.Model.RegistrationData?.CompanyName ?? string.Empty;
                        AppSettings.WebReporter.DivisionId = this.Model.RegistrationData?.Register?.DivisionId ?? 0;
                        var session = await new SessionRepositryAccess().GetAllSessions(this.Model.SyncEngine, CancellationToken.None);

                        ShowWindowHelper.ShowLoadingClose(window);
                        if (loginInfoResult.HasError)
                        {
                            this.Model.ClientException(loginInfoResult.InternalException);
                        }
                        else
                        {
                            if (session.Result != null)
                            {
                                var sessions = session.Result.ToList();
                                // If a local session is open and its id equals the server's
                                // ActiveSessionCount, the sales view opens directly. Otherwise
                                // UserClosesSessionValidation checks that session first.
                                if (sessions.Any(i => i.Status == "Open"))
                                {
                                    long sessionId = sessions.First(i => i.Status == "Open").Id;
                                    if (sessionId == loginInfoResult.Result.ActiveSessionCount)
                                    {
                                        await this.Model.RegisterToClientBridge.LoadSalesView();
                                    }
                                    else
                                    {
                                        await this.UserClosesSessionValidation(sessionId);
                                    }
                                }
                                else
                                {
                                    // With no open local session, a positive server count shows
                                    // the other-session warning. Zero opens the sales view.
                                    if (loginInfoResult.HasError == false && loginInfoResult.Result.ActiveSessionCount > 0)
                                    {
                                        await UserActiveInAnotherSession(loginInfoResult.Result.ActiveSessionCount);
                                    }
                                    else
                                    {
                                        await this.Model.RegisterToClientBridge.LoadSalesView();
                                    }
                                }
                            }
                            else
                            {
                                // If reading the local sessions gives no result, the sales view
                                // opens without any session check.
                                await this.Model.RegisterToClientBridge.LoadSalesView();
                            }
                        }
                    }////End Register
                }
            }
            catch (Exception ex)
            {
                ShowWindowHelper.ShowLoadingClose(window);
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.CL_LoginProcessError);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Returns false on a reported error or on a false result, showing the matching error or
        /// the pending-transactions alert with the day count. A null operationResult counts as
        /// passing.
        /// </summary>
        private async Task<bool> ValidatePendingTransactions(long restrictBillingWithOfflineStockMoreThanNDays, CancellationToken cancellationToken)
        {
            bool result = true;
            try
            {
                OperationResult<bool> operationResult = await new StockTransferAccess().VerifyPendingTransactionsAsync(cancellationToken);
                if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
                {
                    ShowWindowHelper.ShowError(operationResult.InternalException.InnerException);
                    return false;
                }
                else if (operationResult != null && operationResult.Result == false)
                {
                    AlertHelper.PendingOfflinePurchaseTransactions(restrictBillingWithOfflineStockMoreThanNDays);
                    return false;
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.VL_PendingTransactionsError);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                result = false;
                ShowWindowHelper.ShowError(exception.InnerException);
            }

            return result;
        }

        /// <summary>
        /// Result is true only when the server's master cleanup timestamp is newer than the stored
        /// one. In that case a full sync is forced, Registration is reset, and the caller restarts
        /// the app.
        /// </summary>
        private async Task<OperationResult<bool>> PerformPracticeDataCleanUpAction()
        {
            OperationResult<bool> result = new OperationResult<bool>
            {
                Result = false
            };

            try
            {
                var dataCleanUpResult = await new DataCleanUpSettingsRepositry().GetDataCleanUpSettings(this.Model.SyncEngine, CancellationToken.None);
                // The server timestamp is saved under the fixed Id 1 after the comparison, so the
                // next login compares against this one.
                DataCleanUpSettings dataCleanUpSettings = new DataCleanUpSettings
                {
                    Id = 1,
                    MasterSyncTimeStamp = this.BaseProductDetails.MasterCleanUpTimeStamp
                };

                // If the stored settings cannot be read or do not exist, no cleanup is triggered,
                // but the timestamp is still written.
                if (!dataCleanUpResult.HasError && dataCleanUpResult.Result != null && this.BaseProductDetails.MasterCleanUpTimeStamp > dataCleanUpResult.Result.MasterSyncTimeStamp)
                {
                    AlertHelper.PracticeDataCleanUpMessage();
                    ConfigFileResolver.ConfigInfo.FullSync = true;
                    ConfigFileResolver.ConfigInfo.Registration = false;
                    ConfigFileResolver.WriteConfigurationFile();
                    result.Result = true;
                }

                var writeResult = await new DataCleanUpSettingsRepositry().CommitDataCleanUpSettings(dataCleanUpSettings, this.Model.SyncEngine, CancellationToken.None);
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.CL_PracticeDataCleanUpError);
                Log.Error(exception, MethodBase.GetCurrentMethod());
            }

            return result;
        }

        /// <summary>
        /// Loads the session by id and shows which user and register hold it. A read error is
        /// reported through ClientException before the alert.
        /// </summary>
        private async Task UserActiveInAnotherSession(int sessionid)
        {
            OperationResult<Session> sessionResult = await new SessionRepositryAccess().GetSessionAsync(sessionid, this.Model.SyncEngine, CancellationToken.None);
            if (sessionResult.HasError && sessionResult.InternalException != null)
            {
                this.Model.ClientException(sessionResult.InternalException);
            }

            Session userCurrentSessionInfor = sessionResult.Result as Session;
            AlertHelper.UserActiveInAnotherSession(userCurrentSessionInfor.UserName, userCurrentSessionInfor.RegisterName);
        }

        /// <summary>
        /// Decides whether the user may continue past an open local session. A missing session or
        /// Id 0 shows an alert. A server session that is "Closed" is saved locally and opens the
        /// sales view. Any other status shows the other-session warning.
        /// </summary>
        private async Task UserClosesSessionValidation(long sessionid)
        {
            OperationResult<Session> sessionResult = await new SessionRepositryAccess().GetSessionAsync(sessionid, this.Model.SyncEngine, CancellationToken.None);
            if (sessionResult.HasError && sessionResult.InternalException != null)
            {
                this.Model.ClientException(sessionResult.InternalException);
            }

            Session userCurrentSessionInfor = sessionResult.Result as Session;
            if (userCurrentSessionInfor == null || userCurrentSessionInfor.Id == 0)
            {
                AlertHelper.SessionDetailsNotAvailable();
                return;
            }

            if (userCurrentSessionInfor?.Status == "Closed")
            {
                await new SessionRepositryAccess().SaveSessionAsync(userCurrentSessionInfor, this.Model.SyncEngine, CancellationToken.None);
                await this.Model.RegisterToClientBridge.LoadSalesView();
            }
            else
            {
                AlertHelper.UserActiveInAnotherSession(userCurrentSessionInfor.UserName, userCurrentSessionInfor.RegisterName);
            }
        }

        /// <summary>
        /// Login click
        /// </summary>
        /// <param name="parameter">PasswordBox parameter</param>
        private async void Login(object parameter)
        {
            try
            {
                if (!this.CustomValidations())
                {
                    AlertHelper.FirstLoginBeforeServerError();
                }
                else
                {
                    var passwordBox = parameter as PasswordBox;
                    this.Password = passwordBox?.Password;
                    this.LoginDetails = new LoginDetails
                    {
                        UserName = this.UserName,
                        Password = this.Password
                    };

                    // If setting the device id fails, the login stops without a message from this
                    // method.
                    if (!this.Model.SetDeviceId())
                    {
                        return;
                    }

                    if (!string.IsNullOrEmpty(this.UserName) && !string.IsNullOrEmpty(this.Password))
                    {
                        this.InitializeWebReporter();
                    }
                    else if (string.IsNullOrEmpty(this.UserName))
                    {
                        AlertHelper.UserNameEmptyMessage();
                    }
                    else if (string.IsNullOrEmpty(this.Password))
                    {
                        AlertHelper.PasswordEmptyMessage();
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.CL_LoginProcessError);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Only MultiSignage installs are checked. They need FirstLicSync in the LOCAL section of
        /// localdata.ini to be exactly "1". The file sits in the parent of the folder holding the
        /// entry executable, so an executable in folder X\Bin is checked against X\localdata.ini.
        /// </summary>
        private bool CustomValidations()
        {
            if (this.Model.RegistrationData.InstalledAs == InstalledAsType.MultiSignage)
            {
                //// Get Parent path
                string filePath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)).FullName, "localdata.ini");
                return string.Equals(IniFileResolver.ReadIniValue(filePath, "LOCAL", "FirstLicSync"), "1", StringComparison.Ordinal);
            }

            return true;
        }

        /// <summary>
        /// Verify the given login details with local db to check whether the login credentials belongs to same user or other user
        ///  </summary>
        /// <param name="details">login details</param>
        /// <returns>true if the login relates to same user else false</returns>
        private bool VerifyUser(LoginDetails details)
        {
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                return true;
            // Both user name and password are compared ordinally, so case matters. UserName and
            // Password must not be null here.
            if (this.UserName.Equals(details.UserName, StringComparison.Ordinal) && this.Password.Equals(details.Password, StringComparison.Ordinal))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Verifies the Session with local db
        /// </summary>
        /// <param name="session">session instance</param>
        /// <returns>true if states are valid else false</returns>
        private bool VerifySession(Session session)
        {
            // Unlike VerifyUser, the user name is compared without case, while the status must be
            // exactly "Open".
            if (session != null && this.UserName.Equals(session.UserName, StringComparison.OrdinalIgnoreCase) && session?.Status == "Open")
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Counts one second per tick. While Time is above 0 it shows the remaining seconds modulo
        /// 120 and keeps the lockout message visible. At 0 it stops the timer, resets Time to 119
        /// and enables the login again. Example: from 119 the text shows 119 down to 1, and the
        /// next tick unlocks. A restored 300 first shows 60.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (this.Time > 0)
            {
                this.TimeCounter = string.Format(CultureInfo.InvariantCulture, Resources.PleasetryLoginLater, this.Time % this.loginRestrictionTime);
                this.Time--;
                this.PresentTime = this.Time;
                this.LoginAttemptsExceed = Visibility.Visible;
            }
            else
            {
                this.Timer.Stop();
                this.Time = this.loginRestrictionTime - 1;
                this.EnableLogin = true;
                this.LoginAttemptsExceed = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Countdown text formatted from the PleasetryLoginLater resource.
        /// </summary>
        public string TimeCounter
        {
            get
            {
                return this.timeCounter;
            }

            set
            {
                this.timeCounter = value;
                this.OnPropertyChanged("TimeCounter");
            }
        }
        /// <summary>
        /// False while a lockout runs. TimerSetting clears it and Timer_Tick sets it again at the
        /// end.
        /// </summary>
        public bool EnableLogin
        {
            get
            {
                return this.enableLogin;
            }

            set
            {
                this.enableLogin = value;
                this.OnPropertyChanged("EnableLogin");
            }
        }
        public Visibility LoginAttemptsExceed
        {
            get
            {
                return this.loginAttemptsExceed;
            }

            set
            {
                this.loginAttemptsExceed = value;
                this.OnPropertyChanged("LoginAttemptsExceed");
            }
        }
        /// <summary>
        /// Called after each failed attempt. Above 0 it only decrements. At 0 it starts a lockout,
        /// which resets Tries to 6, and the decrement that follows leaves 5.
        /// </summary>
        private void CheckTimerRefresh()
        {
            if (this.Tries > 0)
            {
                //// Just to show wrong credentials.
            }
            else
            {
                this.TimerSetting();
            }

            this.Tries--;
        }
        /// <summary>
        /// Starts a lockout countdown. The setters raise PropertyChanged on every assignment, so
        /// the view receives Collapsed and then Visible for the toast. The previous timer was
        /// stopped in Timer_Tick before a new one is created and subscribed here.
        /// </summary>
        private void TimerSetting()
        {
            this.Tries = loginRestrictionTries;
            this.Timer = new DispatcherTimer();
            this.Timer.Interval = new TimeSpan(0, 0, 1);
            this.Timer.Tick += this.Timer_Tick;
            this.ShowToastMsg = Visibility.Collapsed;
            this.ShowToastMsg = Visibility.Visible;
            this.Timer.Start();
            this.EnableLogin = false;

        }
    }
}
