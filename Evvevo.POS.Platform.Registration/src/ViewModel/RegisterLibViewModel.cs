/*
 * Drives the registration screens of the point-of-sale client: it picks the starting view, fetches
 * location data, and walks demo and live installs through setup. Register, DemoProcess and
 * DirectLocationCall start background work through ExecuteAsync and hand the outcome to handlers
 * such as LocationSuccess, DemoWebReporterSuccess and DirectionCallSuccess, which chain further
 * steps until registration data is committed and personalization starts. CheckLocalRegistration
 * reads launch arguments or a saved JSON file and fills Model.RegistrationData and the shared
 * ConfigFileResolver.ConfigInfo; LocalResult then chooses the next view from its result.
 * RegistrationViewModel is created by Register, and MoveToLive, MoveToDemo,
 * GetCustomerDetailsAsync and LocationSuccess read it, so Register has to run before them.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.Registration.View;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Registration.ViewModel
{
    /// <summary>
    /// View model behind the registration view; it wraps MainRegisterLibViewModel as Model and
    /// holds the child view models, the local registration and the location data gathered along the
    /// way.
    /// </summary>
    public class RegisterLibViewModel : ViewModelBase<MainRegisterLibViewModel>
    {
        #region Private Fields

        /// <summary>
        /// Created on first read of RegisterClickCommand, so later reads return the same
        /// RelayCommand instance.
        /// </summary>
        private ICommand registerClickCommand;
        /// <summary>
        /// Backing field for RegistrationViewModel, whose setter raises a change notification.
        /// </summary>
        private RegistrationLibViewModel registrationViewModel;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Takes the sync engine from the main model and creates its own business and data access
        /// objects; the product description text is looked up from branding constants by key.
        /// </summary>
        public RegisterLibViewModel(MainRegisterLibViewModel model) : base(model)
        {
            ProductDescription = Model.GetBrandingConstants("RegistrationProductDescription");
            this.SyncEngine = model.SyncEngine;
            this.RegisterBusinessAccess = new RegisterBusinessAccess();
            this.RegisterDataAccess = new RegisterDataAccess();
        }

        #endregion

        #region Public Properties

        public RegisterBusinessAccess RegisterBusinessAccess { get; set; }

        public RegisterDataAccess RegisterDataAccess { get; set; }

        internal RegisterValidationLibViewModel RegisterValidationViewModel { get; set; }

        internal RegisterProductLibViewModel RegisterProductViewModel { get; set; }

        /// <summary>
        /// Set by LocalResult when third-party login access is on, then handed to its view.
        /// </summary>
        internal ThirdPartyRegistrationLibViewModel ThirdPartyRegistrationViewModel { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Filled by CheckLocalRegistration from launch arguments or the saved installation file;
        /// LocalResult reads its Product afterwards.
        /// </summary>
        public LocalRegistration LocalRegistration { get; set; }

        /// <summary>
        /// Last location lookup result stored by LocationSuccess when it is not null.
        /// </summary>
        public LocationData LocationData { get; set; }

        public ICommand RegisterClickCommand => registerClickCommand ??
                                                (registerClickCommand = new RelayCommand(Register));

        /// <summary>
        /// The same engine instance as the main model's; it is passed to the data repository when
        /// registration data is committed and read back.
        /// </summary>
        public SyncEngine.Helpers.SyncEngine SyncEngine { get; set; }

        /// <summary>
        /// The setter raises a change notification by name so bound views pick up a newly created
        /// registration view model.
        /// </summary>
        internal RegistrationLibViewModel RegistrationViewModel
        {
            get
            {
                return registrationViewModel;
            }
            set
            {
                registrationViewModel = value;
                OnPropertyChanged("RegistrationViewModel");
            }
        }

        public string ProductDescription { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Bound to RegisterClickCommand. Stops early when the device id can't be set, creates a
        /// fresh RegistrationLibViewModel, flushes local tables through the sync engine, then
        /// requests live location details in the background with LocationSuccess as the handler.
        /// Exceptions caught here are logged and passed to Model.ClientException.
        /// </summary>
        public async void Register()
        {
            try
            {
                if (!Model.SetDeviceId()) { return; };
                RegistrationViewModel = new RegistrationLibViewModel(this);
                // Awaited so the flush completes before the location request is started.
                await Model.SyncEngine.FlushAllTablesFromDB(CancellationToken.None, false);
                IsBusy = false;
                // Task.Run starts the location request off the calling thread; ExecuteAsync
                // supplies the cancellation token.
                Func<CancellationToken, Task<OperationResult<LocationData>>> saveAuthentication = async (token) => await Task.Run(() => RegisterBusinessAccess.RegistrationActivator.GetLiveLocationDetailsAsync(token));
                Action<Exception> showErrorCallback = ShowWindowHelper.ShowError;
                ExecuteAsync(saveAuthentication, LocationSuccess, showErrorCallback, null, null, true, true, Resources.WPF_Shared_Task_InProgress);
            }
            catch (Exception ex)
            {
                // CheckLocalRegistration and SubmitCommand log the same error code, so CTR_REG_69
                // alone does not tell which method failed.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CTR_REG_69, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Records the chosen live store URL, its customer id and user type in
        /// Model.RegistrationData and marks the install as a client. With third-party login access
        /// it goes straight to the background location lookup; otherwise it shows the login view.
        /// It reads RegistrationViewModel.Registration, so Register must have run first.
        /// </summary>
        public async Task MoveToLive(StoreUrl storeUrl)
        {
            Model.RegisterToClientBridge.SetToggleButtonSwitch(true);
            Model.RegistrationData.StoreUrl = storeUrl;
            Model.RegistrationData.CustomerId = storeUrl.CustomerId;
            Model.RegistrationData.InstallationType = storeUrl.UserType;
            Model.RegistrationData.IsEvaluationUser = RegistrationViewModel.Registration.IsEvaluationUser;
            Model.RegistrationData.InstalledAs = InstalledAsType.CLIENT;
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                DirectLocationCall();
            else
                Model.Content = new LoginLibView(Model);
            return;
        }

        /// <summary>
        /// Copies customer id, email and mobile number from the registration form into
        /// Model.RegistrationData and sets InstallationType to the literal demo, which is the value
        /// DemoProcess checks, then awaits DemoProcess.
        /// </summary>
        public async Task MoveToDemo(DemoUrl demo)
        {
            Model.RegistrationData.CustomerId = RegistrationViewModel.Registration.CustomerId;
            Model.RegistrationData.DemoUrl = demo;
            Model.RegistrationData.EmailId = RegistrationViewModel.EmailId;
            Model.RegistrationData.MobileNumber = RegistrationViewModel.MobileNumber;
            Model.RegistrationData.InstallationType = "demo";
            Model.RegistrationData.IsEvaluationUser = RegistrationViewModel.Registration.IsEvaluationUser;
            Model.RegistrationData.InstalledAs = InstalledAsType.CLIENT;
            await DemoProcess(CancellationToken.None);
        }

        public async Task DemoProcess(CancellationToken token)
        {
            // Lowercasing before the ordinal compare lets Demo or DEMO pass as well; any other
            // type shows the demo redirect error instead.
            if (StringHelper.ConvertLower(Model.RegistrationData.InstallationType).Equals("demo", StringComparison.Ordinal))
            {
                if (!Model.SetDeviceId()) { return; };
                // MoveToLive sets this switch to true; the demo path sets it to false.
                Model.RegisterToClientBridge.SetToggleButtonSwitch(false);
                IsBusy = false;
                // Initializes the web reporter in the background; DemoWebReporterSuccess is given
                // its boolean outcome and continues with the auth token request.
                ExecuteAsync(async (token) => await Task.Run(() => Model.InitializeWebReporter(token, false)), null, ShowWindowHelper.ShowError, null, DemoWebReporterSuccess, true, true, Resources.WPF_Shared_Task_InProgress);
            }
            else
            {
                AlertHelper.DemoModeRedirectError();
            }
        }

        /// <summary>
        /// Decides whether this machine is already registered. Result stays false when there are no
        /// launch arguments and no saved file, when the file deserializes to null, or when the
        /// product alias is the excluded one; on an exception it is false and InternalException is
        /// set. A server install returns the customer lookup's value. Otherwise it sets currency
        /// and country, writes the config, fills Model.RegistrationData with a live StoreUrl, loads
        /// the product specification and returns true.
        /// </summary>
        public async Task<OperationResult<bool>> CheckLocalRegistration(CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>() { Result = false };
            try
            {
                // Resolves to the Settings folder under the app data root, organization and
                // product name folders, e.g.
                // root/Organization/ProductName/Settings/installationConfiguration.json.
                string localConfigPath = Path.Combine(new string[] { ConfigCreater.GetAppDataRootPath(), ConfigFileResolver.ConfigInfo.Organization, ConfigFileResolver.ConfigInfo.ProductName, "Settings", "installationConfiguration.json" });
                // Launch arguments take precedence; when they are present the saved file is not
                // read.
                if (Model.Arguments != null)
                {
                    // Environment becomes cp_qa only for a QA argument, compared
                    // case-insensitively, so qa also maps to cp_qa while any other value, e.g.
                    // Prod, becomes cp_live. Arguments always describe a client install with an
                    // empty email.
                    LocalRegistration = new LocalRegistration()
                    {
                        CustomerId = Model.Arguments.CustomerId,
                        EmailId = string.Empty,
                        Environment = Model.Arguments.Environment.Equals("QA", StringComparison.OrdinalIgnoreCase) ? "cp_qa" : "cp_live",
                        InstallationType = InstalledAsType.CLIENT,
                        MobileNumber = Model.Arguments.MobileNumber,
                        Product = Model.Arguments.ProductAliasCode,
                        SystemIp = Model.Arguments.Domain
                    };
                }
                else
                {
                    // A missing file returns false with no InternalException, so LocalResult shows
                    // the registration view rather than an error.
                    if (!File.Exists(localConfigPath))
                        return result;
                    LocalRegistration = JsonConvert.DeserializeObject<LocalRegistration>(File.ReadAllText(localConfigPath));
                }
                if (LocalRegistration == null)
                    return result;
                // One fixed product alias is reported as not registered; LocalResult checks the
                // same alias again and shuts the application down.
                if (LocalRegistration.Product == "TruePOSSaaS7")
                {
                    result.Result = false;
                    return result;
                }
                // Only the exact lowercase cp_qa selects the QA service URLs here; any other text,
                // e.g. CP_QA read from the file, gets the live URLs.
                ConfigFileResolver.ConfigInfo.SamUrl = LocalRegistration.Environment.Equals("cp_qa", StringComparison.Ordinal) ? Model.GetBrandingConstants("QA_SAMURL") : Model.GetBrandingConstants("SAMURL");
                ConfigFileResolver.ConfigInfo.AlertUrl = LocalRegistration.Environment.Equals("cp_qa", StringComparison.Ordinal) ? Model.GetBrandingConstants("QA_ALERTURL") : Model.GetBrandingConstants("ALERTURL");
                // A server install takes the customer lookup path and skips the location, config
                // and store URL steps below.
                if (LocalRegistration.InstallationType == InstalledAsType.SERVER)
                {
                    result.Result = await GetCustomerDetailsAsync(LocalRegistration.CustomerId, token);
                    return result;
                }
                OperationResult<LocationData> locationData = await RegisterBusinessAccess.RegistrationActivator.GetLiveLocationDetailsAsync(token);
                // Falls back to the fixed IN region when the lookup fails, returns nothing, or
                // gives a null or dash country code; e.g. a result with CountryCode - still yields
                // the IN currency symbol.
                if (locationData.HasError || locationData.Result == null || locationData.Result.CountryCode == null || locationData.Result.CountryCode == "-")
                {
                    ConfigFileResolver.ConfigInfo.Currency = new RegionInfo("IN").CurrencySymbol;
                    ConfigFileResolver.ConfigInfo.CountryCode = "IN";
                }
                else
                {
                    // RegionInfo maps the returned code to its currency symbol, e.g. US gives $.
                    ConfigFileResolver.ConfigInfo.Currency = new RegionInfo(locationData.Result.CountryCode).CurrencySymbol;
                    ConfigFileResolver.ConfigInfo.CountryCode = locationData.Result.CountryCode;
                }
                // Persists the currency and country together with the SAM and alert URLs set
                // above.
                ConfigFileResolver.WriteConfigurationFile();
                Model.RegistrationData.CustomerId = LocalRegistration.CustomerId;
                Model.RegistrationData.MobileNumber = LocalRegistration.MobileNumber;
                Model.RegistrationData.EmailId = LocalRegistration.EmailId;
                Model.RegistrationData.InstallationType = "live";
                Model.RegistrationData.WebReporterExtension = LocalRegistration.Extension;
                Model.RegistrationData.InstalledAs = LocalRegistration.InstallationType;
                Model.RegistrationData.BaseProductName = LocalRegistration.Product;
                string systemUrl = string.IsNullOrEmpty(LocalRegistration.SystemIp) ? "localhost" : LocalRegistration.SystemIp;
                string intranetUrl = systemUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || systemUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? systemUrl : "http://" + systemUrl + ":" + LocalRegistration.PortNumber;
                Model.RegistrationData.StoreUrl = new StoreUrl
                {
                    AppLicenseType = "live",
                    CustomerId = Model.RegistrationData.CustomerId,
                    IntranetUrl = intranetUrl,
                    SystemIp = LocalRegistration.SystemIp,
                    IsLive = true,
                    UserType = "live",
                    WelcomeMessage = "Now your store is ready for billing. Start Exploring!!!."
                };
                // Builds the product specification for the stored product alias and makes it the
                // current base product; ToPerfomPersonalize later reads its
                // RestrictPersonalization flag.
                OperationResult<IProductSpecifications> operationResult = await ((ProductSpecificationCreator)new ProductSpecificationCreatorAccess()).CreateProductSpecification(LocalRegistration.Product, token);
                AppSettings.WebReporter.CurrentBaseProduct = operationResult.Result;
                result.Result = true;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CTR_REG_69, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
            return result;
        }

        /// <summary>
        /// Copies mobile number and email from the customer lookup into RegistrationViewModel when
        /// the call reports no error. It returns false whether or not the lookup succeeds, and
        /// CheckLocalRegistration passes that value on as its result.
        /// </summary>
        public async Task<bool> GetCustomerDetailsAsync(string customerId, CancellationToken token)
        {
            OperationResult<CustomerDetails> customerInfoResult = await RegisterBusinessAccess.RegistrationActivator.GetCustomerDetailsByCustomerIdAsync(customerId, token);
            if (!customerInfoResult.HasError)
            {
                RegistrationViewModel.MobileNumber = customerInfoResult.Result.MobileNumber;
                RegistrationViewModel.EmailId = customerInfoResult.Result.EmailId;
            }
            return false;
        }

        /// <summary>
        /// Handles the outcome of CheckLocalRegistration. An error shows a message and the
        /// registration view; third-party login access shows its own registration view; otherwise a
        /// true result shows the login view and false shows the registration view.
        /// </summary>
        public void LocalResult(OperationResult<bool> result)
        {
            Model.RegisterToClientBridge.AssignRegisterViewContent();
            if (result.HasError)
            {
                AlertHelper.LocalRegisterationError(result?.InternalException?.Message);
                Model.Content = new RegisterLibView(this);
                return;
            }
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                ThirdPartyRegistrationViewModel = new ThirdPartyRegistrationLibViewModel(this);
                Model.Content = new ThirdPartyRegistrationLibView(ThirdPartyRegistrationViewModel);
                return;
            }
            // Prefills the login user name from launch arguments only when registration succeeded,
            // a login view model exists and the argument is not empty.
            if (result.Result && Model.LoginViewModel != null && Model.Arguments != null && !string.IsNullOrEmpty(Model.Arguments.UserName))
            {
                Model.LoginViewModel.UserName = Model.Arguments.UserName;
            }
            Model.Content = result.Result ? new LoginLibView(Model) : new RegisterLibView(this);
            // Checked after Model.Content is assigned, so the chosen view is already set when the
            // shutdown message appears.
            if (LocalRegistration != null && LocalRegistration.Product == "TruePOSSaaS7")
            {
                AlertHelper.RegistrationAutoShutDownMessage(ConfigFileResolver.ConfigInfo.ProductName);
                Application.Current.Shutdown();
            }
            // For SSO login on a registered machine, the login view model gets empty login details
            // and starts web reporter initialization right away, unless setting the device id
            // fails.
            if (AppSettings.WebReporter.IsSSOLogin && result.Result)
            {
                Model.LoginViewModel.LoginDetails = new LoginDetails();
                if (!Model.SetDeviceId()) { return; };
                Model.LoginViewModel.InitializeWebReporter();
            }
        }

        /// <summary>
        /// Returns true on both paths. When the current base product restricts personalization
        /// every step is skipped; otherwise the language selection view becomes the content and
        /// personalization continues from there. AppSettings.WebReporter.CurrentBaseProduct must
        /// already be set.
        /// </summary>
        public async Task<bool> ToPerfomPersonalize()
        {
            PersonalizeViewModel personalize = new PersonalizeViewModel(Model);
            if (AppSettings.WebReporter.CurrentBaseProduct.RestrictPersonalization)
            {
                personalize.SkipAll();
            }
            else
            {
                LanguageSelection languageSelection = new LanguageSelection(personalize);
                Model.Content = languageSelection;
            }
            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handler for the demo web reporter initialization: true continues with the auth token
        /// request, false shows the token fetching error.
        /// </summary>
        private async void DemoWebReporterSuccess(bool result)
        {
            if (result)
            {
                await GetDemoAuthToken();
            }
            else
            {
                AlertHelper.AuthTokenFetchingError();
            }
        }

        /// <summary>
        /// InstallationType is copied into a local before the background call, so the request uses
        /// the value at the time it starts; Success receives the returned token.
        /// </summary>
        private async Task GetDemoAuthToken()
        {
            try
            {
                IsBusy = false;
                string type = Model.RegistrationData.InstallationType;
                Func<CancellationToken, Task<OperationResult<string>>> saveAuthentication = async (token) => await Task.Run(() => RegisterBusinessAccess.LoginActivator.GetAuthToken(type, token));
                Action<Exception> showErrorCallback = ShowWindowHelper.ShowError;
                ExecuteAsync(saveAuthentication, null, showErrorCallback, null, Success, true, true, Resources.WPF_Shared_Task_InProgress);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CTR_REG_87, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Fills state and country on the registration form only when the status is exactly success
        /// and the state name is present and not a dash; only then are currency and country also
        /// written to the config. An error, a null result or any other status shows the country
        /// selector instead. The registration view is shown at the end, and also after an
        /// exception.
        /// </summary>
        private async void LocationSuccess(OperationResult<LocationData> operationResult)
        {
            try
            {
                if (operationResult.HasError)
                {
                    RegistrationViewModel.CountryVisibility = true;
                }
                else if (operationResult.Result != null)
                {
                    LocationData = operationResult.Result;
                    LocationData data = operationResult.Result;
                    // E.g. status success with StateName - fails this test and shows the country
                    // selector; status Success fails too, since the compare is ordinal.
                    if (data.Status.Equals("success", StringComparison.Ordinal) && !string.IsNullOrEmpty(data.StateName) && data.StateName != "-")
                    {
                        RegistrationViewModel.LoginRegistration.StateName = data.StateName;
                        RegistrationViewModel.LoginRegistration.Country = data.Country;
                        ConfigFileResolver.ConfigInfo.Currency = new RegionInfo(data.CountryCode)?.CurrencySymbol;
                        ConfigFileResolver.ConfigInfo.CountryCode = data.CountryCode;
                        ConfigFileResolver.WriteConfigurationFile();
                    }
                    else
                    {
                        RegistrationViewModel.CountryVisibility = true;
                    }
                }
                else
                {
                    RegistrationViewModel.CountryVisibility = true;
                }
                Model.Content = new RegistrationLibView(RegistrationViewModel);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CTR_REG_20, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.ClientException(internalException);
                Model.Content = new RegistrationLibView(RegistrationViewModel);
            }
        }

        /// <summary>
        /// Handler for the demo auth token. An error is reported and stops the flow; a non-empty
        /// token becomes the authentication key and SubmitCommand follows; a null or empty token
        /// ends the flow with no message.
        /// </summary>
        private async void Success(OperationResult<string> operationResult)
        {
            if (operationResult.HasError)
            {
                Model.ClientException(operationResult.InternalException);
                return;
            }
            else if (!string.IsNullOrEmpty(operationResult.Result))
            {
                AppSettings.WebReporter.AthuenticationKey = operationResult.Result;
                await SubmitCommand();
            }
        }

        /// <summary>
        /// When the config shows no completed registration, posts counter details for the device id
        /// in the background and continues in DemoPostCounterSuccess; otherwise it posts analytics
        /// and loads the sales view directly.
        /// </summary>
        private async Task SubmitCommand()
        {
            try
            {
                if (!ConfigFileResolver.ConfigInfo.Registration)
                {
                    IsBusy = false;
                    string type = Model.RegistrationData.InstallationType;
                    Func<CancellationToken, Task<bool>> saveAuthentication = async (token) => await Task.Run(() => PostCounterDetails(AppSettings.WebReporter.DeviceId));
                    Action<Exception> showErrorCallback = ShowWindowHelper.ShowError;
                    Action<bool> saveRequestSuccess = DemoPostCounterSuccess;
                    ExecuteAsync(saveAuthentication, null, showErrorCallback, null, saveRequestSuccess, true, true, Resources.WPF_Shared_Task_InProgress);
                }
                else
                {
                    Model.PostAnalyticsToSam();
                    await Model.RegisterToClientBridge.LoadSalesView();
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CTR_REG_69, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Continues only when the counter post returned true. Copies the register's ids and names
        /// into AppSettings.WebReporter, commits the registration data and reads it back so the
        /// model holds the stored copy, then posts analytics and starts personalization even when
        /// the commit failed.
        /// </summary>
        private async void DemoPostCounterSuccess(bool result)
        {
            if (result)
            {
                // GetRegisterDetails returns null when an exception is thrown or the service
                // reports an error. Otherwise it returns the service result, possibly null. A null
                // register ends the flow here.
                Register register = await GetRegisterDetails(AppSettings.WebReporter.DeviceId);
                if (register != null)
                {
                    AppSettings.WebReporter.RegisterId = register?.Id.ToString(CultureInfo.InvariantCulture);
                    AppSettings.WebReporter.RegisterName = register?.Name?.ToString(CultureInfo.InvariantCulture);
                    AppSettings.WebReporter.LocationId = register?.LocationId.ToString(CultureInfo.InvariantCulture);
                    AppSettings.WebReporter.LocationName = register?.LocationName;
                    AppSettings.WebReporter.WarehouseId = register?.WarehouseId.ToString(CultureInfo.InvariantCulture);
                    // CompanyId and DivisionId fall back to 0 when they are null.
                    AppSettings.WebReporter.CompanyId = register?.CompanyId ?? 0;
                    AppSettings.WebReporter.DivisionId = register?.DivisionId ?? 0;
                    // Runs after LocationId is set above and before the registration data is
                    // committed.
                    Model.SetParentLocationId();
                    Model.RegistrationData.Register = register;
                    OperationResult<bool> operationResult = await RegisterDataAccess.RegistrationDataRepositry.CommitRegistrationData(SyncEngine, Model.RegistrationData, CancellationToken.None);
                    if (operationResult.Result)
                    {
                        OperationResult<RegistrationData> registrationData = await RegisterDataAccess.RegistrationDataRepositry.ReadRegistrationData(SyncEngine, CancellationToken.None);
                        Model.RegistrationData = registrationData.Result;
                    }
                    else
                    {
                        Model.ClientException(operationResult.InternalException);
                    }
                    Model.PostAnalyticsToSam();
                    await ToPerfomPersonalize();
                }
            }
        }

        /// <summary>
        /// Returns true when the post reports no error, and also when it reports an error but
        /// Result is still true, in which case nothing is shown. Any other error or an exception is
        /// passed to Model.ClientException and the method returns false.
        /// </summary>
        private async Task<bool> PostCounterDetails(string registerKey)
        {
            try
            {
                OperationResult<bool> operationResult = new OperationResult<bool>();
                operationResult = await RegisterBusinessAccess.RegistrationActivator.PostCounterDetailsAsync(1, registerKey, CancellationToken.None);
                if (operationResult.HasError)
                {
                    if (operationResult.Result)
                        return true;
                    else
                        Model.ClientException(operationResult.InternalException);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CTR_REG_18, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.ClientException(internalException);
            }
            return false;
        }

        /// <summary>
        /// Service errors and exceptions are both passed to Model.ClientException before null comes
        /// back to the caller.
        /// </summary>
        private async Task<Register> GetRegisterDetails(string registerKey)
        {
            // Null is the starting value. It is replaced with the service result only
            // when there is no error.
            Register register = null;
            try
            {
                OperationResult<Register> operationResult = new OperationResult<Register>();
                operationResult = await RegisterBusinessAccess.RegistrationActivator.GetRegisterDetailsAsync(registerKey, CancellationToken.None);
                if (operationResult.HasError)
                {
                    Model.ClientException(operationResult.InternalException);
                }
                else
                {
                    register = operationResult.Result;
                }
                return register;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CTR_REG_19, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.ClientException(internalException);
            }
            return null;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the web reporter and fetches login info in the background under the Location
        /// Fetching message; DirectionCallSuccess builds the location selection from the result.
        /// </summary>
        public void DirectLocationCall()
        {
            try
            {
                IsBusy = false;
                ExecuteAsync(async (token) => await Task.Run(() => DirectionCallAccess(token)), null, ShowWindowHelper.ShowError, null, DirectionCallSuccess, true, true, "Location Fetching");
            }
            catch (Exception e)
            {
                InternalException exception = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CTR_REG_107, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                Model.ClientException(exception);
            }
        }

        /// <summary>
        /// Does not let exceptions escape: an error from the login info call or any exception ends
        /// up in InternalException of the returned result, and Result is set only when the call
        /// succeeds.
        /// </summary>
        private async Task<OperationResult<LoginInfo>> DirectionCallAccess(CancellationToken token)
        {
            OperationResult<LoginInfo> operationResult = new OperationResult<LoginInfo>();
            try
            {
                // The web reporter is initialized before the login info request, and that request
                // runs only after initialization completes.
                await Model.InitializeWebReporter(token, false);
                var locationResult = await RegisterBusinessAccess.LoginActivator.GetLoginInfo(token);
                if (locationResult.HasError)
                {
                    operationResult.InternalException = locationResult.InternalException;
                    return operationResult;
                }
                operationResult.Result = locationResult.Result;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.CTR_REG_88, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Requires Model.LoginViewModel to exist. Creates a new location view model on every call,
        /// seeds it with the login location, which may be null, and awaits the location list.
        /// </summary>
        private async void DirectionCallSuccess(OperationResult<LoginInfo> operationResult)
        {
            if (operationResult.HasError)
            {
                Model.ClientException(operationResult.InternalException);
                return;
            }

            Model.LoginViewModel.LocationViewModel = new LocationLibViewModel(Model.LoginViewModel);
            Model.LoginViewModel.LocationViewModel.UserLocation = operationResult?.Result?.LoginLocation;
            await Model.LoginViewModel.LocationViewModel.GetLocations(false);
        }

        #endregion

    }
}
