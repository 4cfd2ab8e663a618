/*
 * Drives login and register setup for a point-of-sale client that authenticates through the
 * third-party integration held in AppSettings.WebReporter.CurrentIntegrationBase. The Login
 * command sets the device id and calls GetAuthToken. GetAuthToken fetches a token from the
 * integration, reuses cached user data, or checks the stored auth headers, then hands off to
 * LoginSuccess or Success. Those save login details, fill the WebReporter settings and start
 * web-reporter or product setup. LicenceValidation and LicenseValidationSuccess form a separate
 * check-then-react pair: they classify the live register record and lead to warnings, reactivation
 * through ReActiveRegister, or the offline process. Long steps run in the background through
 * ExecuteAsync and resume in named completion callbacks, and state is shared through
 * AppSettings.WebReporter, ConfigFileResolver.ConfigInfo and the owning model's RegistrationData.
 */
namespace Evvevo.POS.Platform.Registration.ViewModel
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Net.Http.Headers;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.Platform.Registration.Models.HelperModels;
    using Evvevo.POS.Platform.SyncEngine.Client;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;

    /// <summary>
    /// Third Party Registration View Model.
    /// </summary>
    internal class ThirdPartyRegistrationLibViewModel : ViewModelBase<RegisterLibViewModel>
    {
        /// <summary>
        /// Created on the first read of LoginClickCommand and reused on every later read.
        /// </summary>
        private ICommand loginClickCommand;

        private string userName;

        private string password;

        private bool isLoginDisabled;

        /// <summary>
        /// Backing field for CancelCommand, created on the first read and reused afterwards.
        /// </summary>
        private ICommand cancelAsyncCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThirdPartyRegistrationLibViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public ThirdPartyRegistrationLibViewModel(RegisterLibViewModel model) : base(model)
        {
            // Login starts out flagged as disabled; this class sets the flag nowhere else, so any
            // later change comes through the public setter.
            this.IsLoginDisabled = true;
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public Models.HelperModels.Registration Registration { get; set; }

        /// <summary>
        /// Gets or sets the login details.
        /// </summary>
        /// <value>
        /// The login details.
        /// </value>
        public LoginDetails LoginDetails { get; set; }

        /// <summary>
        /// User data from the last successful token fetch, cached by the Success callback; on the
        /// unregistered path GetAuthToken reuses it instead of fetching again while the token is
        /// not marked expired.
        /// </summary>
        public ThirdPartyUserData thirdPartyUserData { get; set; }

        /// <summary>
        /// Status of the locally held register, captured just before LicenceValidation replaces
        /// that register with the live record; LicenseValidationSuccess uses it to decide whether
        /// to ask before reactivating.
        /// </summary>
        public string RegisterStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is login disabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is login disabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoginDisabled
        {
            get
            {
                return this.isLoginDisabled;
            }

            set
            {
                this.isLoginDisabled = value;
                this.OnPropertyChanged("IsLoginDisabled");
            }
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        /// <value>
        /// The user name.
        /// </value>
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

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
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
        /// Gets the login click command.
        /// </summary>
        /// <value>
        /// The login click command.
        /// </value>
        public ICommand LoginClickCommand
        {
            get
            {
                // Each click runs Login; the command parameter is ignored there.
                return this.loginClickCommand ?? (this.loginClickCommand = new RelayCommand<object>(this.Login));
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand
        {
            get
            {
                return this.cancelAsyncCommand ?? (this.cancelAsyncCommand = new RelayCommand(this.NewCancel));
            }
        }


        /// <summary>
        /// Gets Auth Token
        /// </summary>
        public async Task GetAuthToken()
        {
            // Any exception from the loop, including one from its awaits, is logged with the
            // third-party unknown code and shown through the model rather than thrown.
            try
            {
                // The loop runs once unless the user chooses Yes on the unable-to-login alert;
                // every other path reaches the break below, so a retry re-creates the location
                // view model and re-reads the configuration.
                while (true)
                {
                    // Attached before any branch runs, so later callbacks such as LoginSuccess and
                    // Success can reach LocationViewModel.LogoutConfirmation.
                    this.Model.Model.LoginViewModel.LocationViewModel = new LocationLibViewModel(this.Model.Model.LoginViewModel);
                    // The branch depends on the configured registration flag and on whether an
                    // integration is loaded. Registered clients go through LoginSuccess or the
                    // stored auth headers, unregistered clients through Success or the cached user
                    // data, and a missing integration is reported as a loading failure.
                    if (ConfigFileResolver.ConfigInfo.Registration && AppSettings.WebReporter.CurrentIntegrationBase != null)
                    {
                        if(ConfigFileResolver.ConfigInfo.IsAuthTokenExpired)
                        {
                            this.IsBusy = false;
                            // The fetch runs on a background task and is not awaited, so
                            // GetAuthToken returns at once; LoginSuccess receives the fetched user
                            // data when the task ends, and ShowError is handed over for faults.
                            this.ExecuteAsync(async token => await Task.Run(() => this.InternalFatchTokenFromThirdParty( ActivateApp)), null, ShowWindowHelper.ShowError, null, this.LoginSuccess, true, true, Resources.WPF_Shared_Task_InProgress);
                        }
                        else
                        {
                            // With a token not marked expired, only the stored auth headers are
                            // checked; a null result or one with an error counts as a failed
                            // login.
                            var authDic = await AuthHeaders.GetAuthHeaders(false);
                            if (authDic != null && !authDic.HasError)
                            {
                                // Clearing the sale-post error code first matters because
                                // LicenceValidation, ReActiveRegister and ReactiveSuccess all
                                // branch on whether it is set.
                                AppSettings.WebReporter.SalePostErrorCode = null;
                                this.InitializeWebReporter();
                            }
                            else
                            {
                                DialogResult dialogResult = AlertHelper.UnableToLoginMessage();
                                if (dialogResult == DialogResult.Yes)
                                {
                                    continue;
                                }
                            }
                        }
                    }
                    else if (!ConfigFileResolver.ConfigInfo.Registration && AppSettings.WebReporter.CurrentIntegrationBase != null)
                    {
                        // An expired token or an empty cache forces a full fetch; for example, the
                        // first call on a new instance has no cached user data, so it always
                        // fetches.
                        if (ConfigFileResolver.ConfigInfo.IsAuthTokenExpired || thirdPartyUserData == null)
                        {
                            // The flush is awaited, so it completes before the token fetch is
                            // queued.
                            await this.Model.Model.SyncEngine.FlushAllTablesFromDB(CancellationToken.None, false);
                            this.IsBusy = false;
                            // Unlike the registered path, completion goes to the Success overload
                            // taking OperationResult<ThirdPartyUserData>, which caches the data
                            // and continues to register lookup.
                            this.ExecuteAsync(async token => await Task.Run(() => this.InternalFatchTokenFromThirdParty(ActivateApp)), null, ShowWindowHelper.ShowError, null, this.Success, true, true, Resources.WPF_Shared_Task_InProgress);
                        }
                        else
                        {
                            // Cached user data skips the fetch and goes straight to the background
                            // register lookup.
                            this.GetAuthTokenSuccess(thirdPartyUserData);
                        }
                    }
                    else if (AppSettings.WebReporter.CurrentIntegrationBase == null)
                    {
                        // With no integration loaded, the failure is built as a business-logic
                        // exception with the auth-framework loading code, logged, and shown
                        // through the model.
                        var exception = ExceptionHelper.CustomException(Resources.Auth_Framework_Loading_Issue);
                        var exc = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.AuthFrameworkLoadingIssue, ExceptionType.ERROR, true, false, false, false, false);
                        Log.Error(exc, MethodBase.GetCurrentMethod());
                        this.Model.Model.ClientException(exc);
                    }
                    else
                    {
                        AlertHelper.UnableToGetTokenMessage();
                    }

                    break;
                }

            }
            catch (Exception exception)
            {
                var exc = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.ThirdPartyUnknown, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(exc, MethodBase.GetCurrentMethod());
                this.Model.Model.ClientException(exc);
            }
        }

        /// <summary>
        /// Licenses Validation.
        /// </summary>
        /// <param name="token">cancellationToken.</param>
        /// <returns>The operation result.</returns>
        public async Task<OperationResult<ValueResult>> LicenceValidation(CancellationToken token)
        {
            // The returned result carries either a ValueResult whose Status and Value describe the
            // register, or an InternalException; LicenseValidationSuccess branches on which of the
            // two is present.
            OperationResult<ValueResult> operationResult = new OperationResult<ValueResult>();
            ValueResult valueResult = new ValueResult();
            try
            {
                // A device id must exist before it is compared with the register key below.
                if (AppSettings.WebReporter.DeviceId == null)
                {
                    this.Model.Model.SetDeviceId();
                }
                // Without a stored register id the live lookup is skipped and this empty result
                // falls to the later branches; for example, an empty RegisterId with no sale-post
                // error code ends as RegisterDeleted, provided the empty result reports no error.
                OperationResult<Register> registerResult = new OperationResult<Register>();
                if(!string.IsNullOrEmpty(AppSettings.WebReporter.RegisterId))
                { 
                    registerResult = await this.Model.RegisterBusinessAccess.RegistrationActivator.GetRegisterDetailsLiveAsync(token);
                }

                if (registerResult.Result != null && !registerResult.HasError)
                {
                    // The old status is read before the live record replaces it, so RegisterStatus
                    // reflects the register as it was stored locally.
                    this.RegisterStatus = this.Model.Model.RegistrationData.Register.Status;
                    this.Model.Model.RegistrationData.Register = registerResult.Result;
                    // Checks run in order and the first match decides; a register whose key
                    // differs from this device's id is reported as DeviceMappingRemoved even when
                    // it is also inactive or unnamed.
                    if (AppSettings.WebReporter.DeviceId != registerResult?.Result.RegisterKey)
                    {
                        valueResult.Value = "DeviceMappingRemoved";
                        valueResult.Status = false;
                    }
                    else if ("Inactive".Equals(registerResult.Result.Status, StringComparison.OrdinalIgnoreCase))
                    {
                        // Inactive leaves Value unset, so LicenseValidationSuccess skips its
                        // warning branch and offers reactivation; a status of "INACTIVE" also
                        // matches because the comparison ignores case.
                        valueResult.Status = false;
                    }
                    else if (string.IsNullOrEmpty(registerResult.Result.Name))
                    {
                        // A live record with no name is treated as a deleted register.
                        valueResult.Status = false;
                        valueResult.Value = "RegisterDeleted";
                    }
                    else if (registerResult.Result.RegisterKey != AppSettings.WebReporter.DeviceId)
                    {
                        valueResult.Status = false;
                        valueResult.Value = "RegisterUnavailable";
                    }
                    else
                    {
                        valueResult.Status = true;
                    }
                       
                    operationResult.Result = valueResult;
                }
                else if(!string.IsNullOrEmpty(AppSettings.WebReporter.SalePostErrorCode))
                {
                    // When the lookup gave nothing usable, a pending sale-post error code is
                    // passed on as the Value so that the warning can show that code.
                    valueResult.Status = false;
                    valueResult.Value = AppSettings.WebReporter.SalePostErrorCode;
                    operationResult.Result = valueResult;
                }
                else if (registerResult.HasError && registerResult.InternalException != null)
                {
                    // A lookup failure is passed on as the exception, with Result left unset.
                    operationResult.InternalException = registerResult.InternalException;
                }
                else
                {
                    valueResult.Status = false;
                    // Any remaining case, such as a null result that carries no exception, is
                    // reported as a deleted register.
                    valueResult.Value = "RegisterDeleted";
                    operationResult.Result = valueResult;
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and returned rather than thrown, so the caller's
                // completion handler sees them through InternalException.
                var exc = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.AuthFrameworkLoadingIssue, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(exc, MethodBase.GetCurrentMethod());
                operationResult.InternalException = exc;
            }

            return operationResult;
        }


        /// <summary>
        /// Licence the validation success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        public async void LicenseValidationSuccess(OperationResult<ValueResult> operationResult)
        {
            // Cases are checked in order: an error first, then a Value naming a register problem,
            // then a false Status, and otherwise the offline process runs.
            if (operationResult.HasError && operationResult.InternalException != null)
            {
                // An exception with a message is shown as an unauthorised-access notice; one
                // without a message goes to the model's general handler.
                if (!string.IsNullOrEmpty(operationResult.InternalException.Message))
                {
                    ShowWindowHelper.ShowCustomExcptionMessage(Resources.Unauthorised_Access, operationResult.InternalException.Message, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxButton.OK);
                }
                else
                {
                    this.Model.Model.ClientException(operationResult.InternalException);
                }
            }
            else if (operationResult.Result != null && operationResult.Result.Value != null)
            {
                // Each known Value maps to a warning code passed as text. A Value not listed shows
                // the sale-post error code if one is set and otherwise nothing; the method returns
                // in every case.
                if (operationResult.Result.Value == "RegisterDeleted")
                {
                    this.Model.Model.LoginViewModel.RegisterSelectionExceptionWarningForThirdParty("0");
                }
                else if (operationResult.Result.Value == "RegisterUnavailable")
                {
                    this.Model.Model.LoginViewModel.RegisterSelectionExceptionWarningForThirdParty("1");
                }
                else if (operationResult.Result.Value == "DeviceMappingRemoved")
                {
                    this.Model.Model.LoginViewModel.RegisterSelectionExceptionWarningForThirdParty("6");
                }
                else if (!string.IsNullOrEmpty(AppSettings.WebReporter.SalePostErrorCode))
                {
                    this.Model.Model.LoginViewModel.RegisterSelectionExceptionWarningForThirdParty(AppSettings.WebReporter.SalePostErrorCode);
                }
                return;
            }
            else if (!operationResult.Result.Status)
            {
                // The question is asked only when registration data exists and the stored status
                // was active; otherwise dialogResult stays Yes and reactivation starts without
                // asking.
                while (true)
                {
                    DialogResult dialogResult = DialogResult.Yes;
                    if (this.Model.Model.RegistrationData != null && this.RegisterStatus.Equals("active", StringComparison.OrdinalIgnoreCase))
                    {
                        dialogResult = AlertHelper.ThirdPartyLicenseValidationFailure();
                    }
                    if (dialogResult == DialogResult.Yes)
                    {
                        this.IsBusy = false;
                        // Choosing Yes starts reactivation once and leaves the loop. Only a
                        // cancelled logout confirmation loops back to ask again.
                        this.ExecuteAsync(async token => await Task.Run(() => this.ReActiveRegister(token)), null, ShowWindowHelper.ShowError, null, this.ReactiveSuccess, true, true, Resources.WPF_Shared_Task_InProgress);
                    }
                    else if (dialogResult == DialogResult.No)
                    {
                        DialogResult logoutDialogResult = AlertHelper.LogoutConfirmation();
                        if (logoutDialogResult == DialogResult.Yes)
                        {
                            this.Model.Model.LoginViewModel.LocationViewModel.LogoutConfirmation(true);
                            break;
                        }

                        continue;
                    }

                    // Any answer other than Yes or No leaves the loop without acting.
                    break;
                }
            }
            else
            {
                // A register that passed every check continues to the offline process.
                await this.OfflineProcessExecution();
            }
        }

        /// <summary>
        /// Asks the loaded integration to check and log out and returns its answer; when it reports
        /// an error with an exception, that exception goes to the model's handler and the method
        /// returns false.
        /// </summary>
        public async Task<bool> LogoutWithoutReset()
        {
            var result = await AppSettings.WebReporter.CurrentIntegrationBase.CheckAndLogoutAsync();
            if (result != null && result.HasError && result.InternalException != null)
            {
                this.Model.Model.ClientException(result.InternalException);
            }
            else
            {
                return result.Result;
            }
            return false;
        }

        /// <summary>
        /// Initialize the web reporter.
        /// </summary>
        private void InitializeWebReporter()
        {
            try
            {
                // IsBusy is cleared before each ExecuteAsync call in this class; here the model's
                // web-reporter setup runs in the background and completes in the login view
                // model's InitializeWebSuccess.
                this.IsBusy = false;
                this.ExecuteAsync(async token => await Task.Run(() => this.Model.Model.InitializeWebReporter(token, false)), null, ShowWindowHelper.ShowError, null, this.Model.Model.LoginViewModel.InitializeWebSuccess, true, true, "Initialize Internet Connection");
            }
            catch (Exception exception)
            {
                // Exceptions raised while starting the work are logged with the web-reporter error
                // code and shown through the model.
                var exc = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.ThirdPartyWebReporter, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(exc, MethodBase.GetCurrentMethod());
                this.Model.Model.ClientException(exc);
            }
        }

        /// <summary>
        /// Offlines the process execution.
        /// </summary>
        /// <returns>
        /// A task whether to proceed to next or not.
        /// </returns>
        private async Task OfflineProcessExecution()
        {
            this.IsBusy = false;
            // ExecuteAsync is not awaited, so the returned task completes as soon as the work is
            // started; OfflineSuccess receives the outcome.
            this.ExecuteAsync(async token => await Task.Run(() => this.Model.Model.LoginViewModel.OfflineProcess(token)), null, ShowWindowHelper.ShowError, null, this.Model.Model.LoginViewModel.OfflineSuccess, true, true, Resources.WPF_Shared_Task_InProgress);
        }

        private async Task<OperationResult<ValueResult>> ReActiveRegister(CancellationToken token)
        {
            OperationResult<ValueResult> operationResult = new OperationResult<ValueResult>();
            ValueResult valueResult = new ValueResult();
            // Posts the stored register id, name and device id with status Active; Convert.ToInt64
            // turns the stored id text into a number, for example "15" into 15.
            OperationResult<string> result = await this.Model.RegisterBusinessAccess.RegistrationActivator.PostCounterDetailsAsync(Convert.ToInt64(AppSettings.WebReporter.RegisterId), AppSettings.WebReporter.RegisterName, "Active", token, AppSettings.WebReporter.DeviceId);
            if (AppSettings.WebReporter.SalePostErrorCode == null)
            {
                // The live register is refreshed only while no sale-post error code is set,
                // whether or not the post succeeded.
                await this.Model.SyncEngine.SyncEngineLibraryInstance.SyncEngineDataRepo.FetchRegisterLiveAsync(CancellationToken.None);
            }
            if (!result.HasError)
            {
                // The error code is checked again after the post and refresh; when it is set,
                // Status is false with no exception, and ReactiveSuccess then shows that code.
                if (AppSettings.WebReporter.SalePostErrorCode != null)
                {
                    valueResult.Status = false;
                    operationResult.Result = valueResult;
                }
                else
                {
                    // The post's result text is parsed as a JSON array, and the first element's id
                    // becomes the new RegisterId; for example, [{"id":15}] stores "15".
                    var jResult = Newtonsoft.Json.Linq.JArray.Parse(result.Result);
                    AppSettings.WebReporter.RegisterId = jResult.First["id"].ToString();
                    // The session id is copied from the registration data before that data is
                    // committed.
                    AppSettings.WebReporter.SessionIdFromRegister = this.Model.Model.RegistrationData.SessionIdFromRegister;
                    OperationResult<bool> registartionResult = await this.Model.Model.RegisterViewModel.RegisterDataAccess.RegistrationDataRepositry.CommitRegistrationData(this.Model.SyncEngine, this.Model.Model.RegistrationData, token);
                    // The local register is marked Active and written out only after a successful
                    // commit, so a failed commit leaves its status unchanged.
                    if (registartionResult.Result)
                    {

                        valueResult.Status = true;
                        operationResult.Result = valueResult;
                        this.Model.Model.RegistrationData.Register.Status = "Active";
                        await this.Model.RegisterBusinessAccess.RegistrationActivator.WriteRegisterDetails(this.Model.Model.RegistrationData.Register, this.Model.SyncEngine, token);

                    }
                    else
                    {
                        // A failed save reports the save's exception.
                        operationResult.InternalException = registartionResult.InternalException;
                    }
                }
            }
            else
            {
                // A failed post returns its exception, which ReactiveSuccess passes to the model's
                // handler.
                operationResult.InternalException = result.InternalException;
            }


            return operationResult;
        }

        /// <summary>
        /// Reactive's success.
        /// </summary>
        /// <param name="result">The result.</param>
        private async void ReactiveSuccess(OperationResult<ValueResult> result)
        {
            // Errors go to the model's handler; on success a set sale-post error code is shown as
            // a warning, and otherwise the login view model's offline process runs.
            if (result.HasError)
            {
                this.Model.Model.ClientException(result.InternalException);
            }
            else
            {
                if (AppSettings.WebReporter.SalePostErrorCode != null)
                {
                    this.Model.Model.LoginViewModel.RegisterSelectionExceptionWarningForThirdParty(AppSettings.WebReporter.SalePostErrorCode);
                }
                else
                {
                    await this.Model.Model.LoginViewModel.OfflineProcessExecution();
                }
            }
        }

        /// <summary>
        /// Caute the cancel.
        /// </summary>
        private void NewCancel()
        {
            // The integration's pending fetch is cancelled before this view model's own running
            // work.
            AppSettings.WebReporter.CurrentIntegrationBase.FatchCancel();
            this.Cancel();
        }

        /// <summary>
        /// Logins the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private async void Login(object parameter)
        {
            try
            {
                // GetAuthToken runs only when SetDeviceId returns true; a false return ends the
                // click without a message.
                if (this.Model.Model.SetDeviceId())
                {
                    await this.GetAuthToken();
                }
            }
            catch (Exception exception)
            {
                // Errors are logged with the auth-framework loading code and shown through the
                // model.
                var exc = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.AuthFrameworkLoadingIssue, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(exc, MethodBase.GetCurrentMethod());
                this.Model.Model.ClientException(exc);
            }
        }

        private async Task<OperationResult<ThirdPartyUserData>> InternalFatchTokenFromThirdParty( Action callBack)
        {
            OperationResult<ThirdPartyUserData> result = new OperationResult<ThirdPartyUserData>();
            // The integration is given ActivateApp as its callback.
            result = await AppSettings.WebReporter.CurrentIntegrationBase?.FatchTokenFromThirdParty(ActivateApp);
            return result;
        }

        private void ActivateApp()
        {
            try
            {
                // Dispatcher.Invoke runs the activation on the UI thread, since this callback can
                // arrive from the background task that runs the fetch.
                Application.Current.Dispatcher.Invoke(new System.Threading.ThreadStart(() =>
                {
                    this.Model.Model.RegisterToClientBridge.ActivateAppFromBrowser();
                }));
            }
            catch (Exception){ }
        }
        /// <summary>
        /// Gets Auth token success
        /// </summary>
        /// <param name="value">The value.</param>
        private void Success(OperationResult<ThirdPartyUserData> value)
        {
            // The main window is brought forward first, whatever the outcome.
            this.Model.Model.RegisterToClientBridge.ActivateOnlyMainWindow();
            if (value.HasError)
            {
                // A failed fetch shows the unable-to-login message with the app name and then
                // confirms logout.
                AlertHelper.UnableToLoginMessage(ConfigFileResolver.ConfigInfo.AppName);
                this.Model.Model.LoginViewModel.LocationViewModel.LogoutConfirmation(true);
            }
            else if (value != null && !value.HasError && value.Result != null)
            {
                // On success the auth token becomes the authentication key, and the user data is
                // cached for later GetAuthToken calls.
                AppSettings.WebReporter.AthuenticationKey = value.Result.AuthToken;
                this.thirdPartyUserData = value.Result;
                // The expired flag is cleared and the configuration file rewritten only when the
                // flag was set, so a normal login leaves the file alone.
                if (ConfigFileResolver.ConfigInfo.IsAuthTokenExpired)
                {
                    ConfigFileResolver.ConfigInfo.IsAuthTokenExpired = false;
                    ConfigFileResolver.WriteConfigurationFile();
                }              
                // Register lookup then runs in the background and ends in the bool Success
                // overload.
                this.GetAuthTokenSuccess(value.Result);
            }
            else
            {
                AlertHelper.UnableToLoginMessage(ConfigFileResolver.ConfigInfo.AppName);
                this.Model.Model.LoginViewModel.LocationViewModel.LogoutConfirmation(true);
            }
            
        }


        private async void LoginSuccess(OperationResult<ThirdPartyUserData> value)
        {
            this.Model.Model.RegisterToClientBridge.ActivateOnlyMainWindow();
            if ((value != null && !value.HasError && value.Result != null))
            {
                AppSettings.WebReporter.AthuenticationKey = value.Result.AuthToken;
                // With an app type set, the adapter service URL goes through its transform;
                // otherwise it is used as is. The web-reporter link is that base followed by the
                // extension, so base "A/" and extension "r" give "A/r".
                var portalLink = AppSettings.WebReporter.AppType != null ? await AppSettings.WebReporter.AppType.GetThirdPartyTransformLink(ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL) : ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL;
                string webReporterExtension = this.Model.Model.RegistrationData.WebReporterExtension;
                // Stored login details are read once here, and their result decides which branch
                // the loop takes.
                var loginDetailsResult = await this.Model.RegisterDataAccess.LoginRepositry.ReadLoginDetails(this.Model.Model.SyncEngine, CancellationToken.None);
                AppSettings.WebReporter.WebReporterLink = string.Format(CultureInfo.InvariantCulture, "{0}{1}", portalLink, webReporterExtension);
                // Repeats only when the user chooses Yes on the permission-restriction alert, which
                // fetches the login info again. Stored login details are read once, before the
                // loop.
                while (true)
                {
                    // A loading window covers each login-info request and is closed before the
                    // result is examined.
                    var specificViewToShow = ShowWindowHelper.ShowLoadingWindow("Fetching Login Info", this, false);
                    // CustomerId is set from the registration data before every login-info
                    // request.
                    AppSettings.WebReporter.CustomerId = this.Model.Model.RegistrationData.CustomerId;
                    var loginInfoResult = await this.Model.RegisterBusinessAccess.LoginActivator.GetLoginInfo(CancellationToken.None);
                    ShowWindowHelper.ShowLoadingClose(specificViewToShow);
                    // A failure reading stored details takes priority over a login-info failure; a
                    // login-info failure with a message offers a retry instead of the generic
                    // error handler.
                    if (loginDetailsResult.HasError && loginDetailsResult.InternalException != null)
                    {
                        this.Model.Model.ClientException(loginDetailsResult.InternalException);
                    }
                    else if (loginInfoResult.HasError && loginInfoResult.InternalException != null)
                    {
                        if (!string.IsNullOrEmpty(loginInfoResult.InternalException.Message))
                        {
                            DialogResult dialogResult = AlertHelper.AppPermissionRestrictionAlert();
                            if (dialogResult == DialogResult.Yes)
                            {
                                continue;
                            }
                            else if (dialogResult == DialogResult.No)
                            {
                                this.Model.Model.LoginViewModel.LocationViewModel.LogoutConfirmation(true);
                            }
                        }
                        else
                        {
                            this.Model.Model.ClientException(loginInfoResult.InternalException);
                        }
                    }
                    else if (loginDetailsResult.Result != null)
                    {
                        // Login is accepted only when the organization's customer id equals the
                        // register's company id as text; for example, company id 42 needs customer
                        // id "42". A null login-info result counts as a mismatch.
                        if (loginInfoResult?.Result != null && loginInfoResult.Result.Organization.CustomerId == this.Model.Model.RegistrationData?.Register?.CompanyId.ToString())
                        {
                            // LoginDetails is rebuilt from the fetched user data with an empty
                            // password and the current authentication key.
                            this.LoginDetails = new LoginDetails() { AuthToken = AppSettings.WebReporter.AthuenticationKey, UserName = value.Result.DisplayName, Password = string.Empty, MailId = value.Result.Email, UserImage = BitmapImageHelper.ConvertToByteArray(value.Result.UserImage),ThirdPartyUserId = value.Result.UserId};
                            if (this.Model.Model.LoginViewModel != null)
                            {
                                this.Model.Model.LoginViewModel.LoginDetails = this.LoginDetails;
                            }
                            // The login-details table is cleared before the commit, so the
                            // committed details replace the stored ones rather than sitting beside
                            // them.
                            await this.Model.Model.SyncEngine.DeleteLoginDetailsTable(this.Model.SyncEngine, CancellationToken.None);
                            await this.Model.RegisterDataAccess.LoginRepositry.CommitLoginDetails(this.LoginDetails, this.Model.Model.SyncEngine, CancellationToken.None);
                            if (ConfigFileResolver.ConfigInfo.IsAuthTokenExpired)
                            {
                                ConfigFileResolver.ConfigInfo.IsAuthTokenExpired = false;
                                ConfigFileResolver.WriteConfigurationFile();
                            }
                            // The sale-post error code is cleared before web-reporter setup, as on
                            // the stored-header path in GetAuthToken.
                            AppSettings.WebReporter.SalePostErrorCode = null;
                            this.InitializeWebReporter();
                        }
                        else 
                        {                       
                            Window specificViewToShowForAlertMessage = null;
                            try
                            {
                                // A mismatch shows the unauthorised-access message and restarts
                                // the app; an exception during this is logged with the
                                // unauthorised-access code and not shown.
                                AlertHelper.UnauthorisedAccessMessage();
                                this.RestartApplication();

                            }
                            catch (Exception ex)
                            {
                                if (specificViewToShowForAlertMessage != null)
                                {
                                    ShowWindowHelper.ShowLoadingClose(specificViewToShowForAlertMessage);
                                }
                                var exc = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.ThirdPartyUnauthorisedAccess, ExceptionType.ERROR, true, false, false, false, false);
                                Log.Error(exc, MethodBase.GetCurrentMethod());
                            }

                        }
                    }
                    else
                    {
                      // With no stored login details, the expired flag and the error code are
                      // cleared and the whole GetAuthToken flow runs again.
                      if (ConfigFileResolver.ConfigInfo.IsAuthTokenExpired)
                        {
                            ConfigFileResolver.ConfigInfo.IsAuthTokenExpired = false;
                            ConfigFileResolver.WriteConfigurationFile();
                        }
                        AppSettings.WebReporter.SalePostErrorCode = null;
                        await GetAuthToken();
                    }

                    break;
                }
            }
            else
            {
                // A failed fetch offers a restart; any other answer leaves the app running as it
                // is.
                DialogResult dialogResult = AlertHelper.UnableToLoginMessage();
                if (dialogResult == DialogResult.Yes)
                {
                    this.RestartApplication();
                }
            }
        }

        /// <summary>
        /// Restart application
        /// </summary>
        private void RestartApplication()
        {
            // A new instance is started from the current executable path before this one shuts
            // down.
            System.Diagnostics.Process.Start(System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName);
            Application.Current.Shutdown();
        }
        private void GetAuthTokenSuccess(ThirdPartyUserData value)
        {
            this.IsBusy = false;
            // The lookup runs in the background and completes in the bool Success overload; the
            // empty type text is passed through.
            string type = string.Empty;
            this.ExecuteAsync(async token => await Task.Run(() => this.GetAuthToken(type, value, token)), null, ShowWindowHelper.ShowError, null, this.Success, true, true, Resources.WPF_Shared_Task_InProgress);
        }

        /// <summary>
        /// Gets the authToken.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="token">The cancellationToken</param>
        /// <returns>The operation result.</returns>
        private async Task<OperationResult<bool>> GetAuthToken(string type, ThirdPartyUserData value, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            bool result = false;
            try
            {
                // LoginDetails is built from the third-party user data first, because both the
                // register lookup and the commit below use it.
                this.LoginDetails = new LoginDetails() { AuthToken = AppSettings.WebReporter.AthuenticationKey, UserName = value.DisplayName, Password = string.Empty, MailId = value.Email, UserImage = BitmapImageHelper.ConvertToByteArray(value.UserImage),ThirdPartyUserId = value.UserId};

                // CustomerId is cleared before the register lookup.
                AppSettings.WebReporter.CustomerId = null;
                var regResult = await this.Model.RegisterBusinessAccess.ThirdPartyRegistration.GetNewAppRegisterDetails(this.LoginDetails,token);
                // The property pattern matches only a non-null result with HasError false and a
                // non-null Result; any other outcome returns false with no exception.
                if (regResult is { HasError:false, Result: { } })
                {
                    this.Registration = regResult.Result;
                    // The registration view model is given the same registration object.
                    this.Model.Model.RegisterViewModel.RegistrationViewModel.Registration = this.Registration;
                    var loginDetailsResult = await this.Model.RegisterDataAccess.LoginRepositry.CommitLoginDetails(this.LoginDetails, this.Model.Model.SyncEngine, CancellationToken.None);
                    if(!loginDetailsResult.HasError && loginDetailsResult.Result)
                    {
                        // The WebReporter settings are filled only after the login details commit;
                        // a null register makes these id fields null through the null-conditional
                        // chain.
                        AppSettings.WebReporter.RegisterId = this.Model.Model.RegistrationData?.Register?.Id.ToString(CultureInfo.InvariantCulture);
                        AppSettings.WebReporter.RegisterName = this.Model.Model.RegistrationData?.Register?.Name.ToString(CultureInfo.InvariantCulture);
                        AppSettings.WebReporter.LocationId = this.Model.Model.RegistrationData?.Register?.LocationId.ToString(CultureInfo.InvariantCulture);
                        AppSettings.WebReporter.LocationName = this.Model.Model.RegistrationData?.Register?.LocationName?.ToString(CultureInfo.InvariantCulture);
                        AppSettings.WebReporter.WarehouseId = this.Model.Model.RegistrationData?.Register?.WarehouseId.ToString(CultureInfo.InvariantCulture);
                        AppSettings.WebReporter.UserName = this.LoginDetails.UserName;
                        AppSettings.WebReporter.EmailId = this.LoginDetails.MailId;
                        AppSettings.WebReporter.ThidPartyRegisterUserId = this.LoginDetails.ThirdPartyUserId;
                        if (this.Model.Model.LoginViewModel != null)
                        {
                            this.Model.Model.LoginViewModel.LoginDetails = this.LoginDetails;
                        }
                        // Parent location setup runs after the register and location ids are
                        // stored.
                        this.Model.Model.SetParentLocationId();
                        result = true;
                    }
                    else
                    {
                        result = false;
                        // A failed commit returns false with the commit's exception.
                        operationResult.InternalException = loginDetailsResult.InternalException;
                    }
                }
                else
                {
                    result = false;
                }

                operationResult.Result = result;

            }
            catch (Exception exception)
            {
                // Exceptions are logged and returned with Result false, so Success treats them as
                // a failed login.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.ThirdPartyAuthToken, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                operationResult.Result = result;
            }

            return operationResult;
        }

        /// <summary>
        /// Successes the specified value.
        /// </summary>
        /// <param name="operationResult">The value.</param>
        private async void Success(OperationResult<bool> operationResult)
        {
            // Failures are told apart by comparing the sale-post error code against fixed codes;
            // any other code goes to the model's general handler with the operation's exception.
            if (operationResult.HasError || !operationResult.Result)
            {
                if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-6001" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-6002")
                    {
                    AlertHelper.UserDeletedAlert();
                }
                else if(AppSettings.WebReporter.SalePostErrorCode == "ZAK-7001")
                {
                    // For this code, Yes reruns the whole GetAuthToken flow, and No asks for
                    // logout confirmation.
                    DialogResult dialogResult = AlertHelper.NativePOSAcessRestrictionAlert();
                    if (dialogResult == DialogResult.Yes)
                    {
                        await GetAuthToken();
                    }else if (dialogResult == DialogResult.No)
                    {
                        DialogResult logoutDialogResult = AlertHelper.LogoutConfirmation();
                        if (logoutDialogResult == DialogResult.Yes)
                        {
                            this.Model.Model.LoginViewModel.LocationViewModel.LogoutConfirmation(true);
                        }
                    }
                }else if(AppSettings.WebReporter.SalePostErrorCode == "ZAK-7002")
                {
                    // For this code, Yes resubmits the location selection with false and returns;
                    // any other answer does nothing further.
                    DialogResult dialogResult = AlertHelper.RegisterMappingRestrictionAlert();
                    if (dialogResult == DialogResult.Yes)
                    {
                        await this.Model.Model.LoginViewModel.LocationViewModel.SubmitCommand(false);
                        return;
                    }
                }
                else
                {
                    this.Model.Model.ClientException(operationResult.InternalException);
                }
            }
            else
            {
                // On success the validation and product view models are replaced before the
                // product list is bound, so BindProductList runs on the new validation view model.
                this.Model.RegisterValidationViewModel = new RegisterValidationLibViewModel(this.Model);
                this.Model.RegisterProductViewModel = new RegisterProductLibViewModel(this.Model);
                await this.Model.RegisterValidationViewModel.BindProductList();
            }
        }
    }
}
