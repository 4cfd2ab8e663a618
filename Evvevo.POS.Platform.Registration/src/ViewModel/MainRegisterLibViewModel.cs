/*
 * Runs the register application's start-up registration and sign-in flow through one shared view
 * model. RegistrationProcess first parses the launch arguments. It then either runs a local
 * registration check or reads the stored registration data and sets Content to a demo, third-party
 * live or login screen. InitializeWebReporter copies the registration details into the global
 * AppSettings.WebReporter settings and resolves the server link, trying the intranet URL before
 * the internet URL. The work goes through RegisterLibraryInstance, its RegisterToClientBridge, and
 * the RegisterViewModel and LoginViewModel properties, so these must be assigned before these
 * methods are called.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.Registration.View;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Blowfish;

namespace Evvevo.POS.Platform.Registration.ViewModel
{
    public class MainRegisterLibViewModel : ViewModelBase
    {
        /// <summary>
        /// Lazily created singleton. The constructor is private, so Instance is the only way to get
        /// an object of this class.
        /// </summary>
        private static readonly Lazy<MainRegisterLibViewModel> InstanceValue =
          new Lazy<MainRegisterLibViewModel>(() => new MainRegisterLibViewModel());
        private object content;
        private ICommand closeCommand;
        private RegistrationData registrationData;
        private LoginLibViewModel loginViewModel;
        private RegisterLibViewModel registerViewModel;
        private ArgumentData arguments;
        private Visibility gobillRegistrationImageVisibility;

        public static MainRegisterLibViewModel Instance => InstanceValue.Value;

        private MainRegisterLibViewModel()
        {
        }

        /// <summary>
        /// Assigned from outside. RegisterConfiguration and RegisterToClientBridge both read
        /// through it, so those properties throw while it is null.
        /// </summary>
        public RegisterLibraryInstance RegisterLibraryInstance
        {
            get; set;
        }

        public ICommand CloseCommand
        {
            // The command is created on first read and cached, so every binding shares one
            // RelayCommand that runs Exit.
            get { return closeCommand ?? (closeCommand = new RelayCommand(Exit)); }
        }

        public RegistrationData RegistrationData
        {
            get
            {
                return registrationData;
            }

            set
            {
                registrationData = value;
            }
        }

        /// <summary>
        /// The screen currently hosted by the main window. RegistrationProcess swaps views by
        /// assigning a new view object here.
        /// </summary>
        public object Content
        {
            get
            {
                return content;
            }

            set
            {
                // This is a reference comparison. Assigning the same view object again raises no
                // change, while any new object raises PropertyChanged for Content.
                if (content == value)
                {
                    return;
                }

                content = value;
                OnPropertyChanged("Content");
            }
        }

        public ArgumentData Arguments
        {
            get
            {
                return arguments;
            }
            set
            {
                arguments = value;
            }
        }

        /// <summary>
        /// Unlike Content, this setter raises no change notification.
        /// </summary>
        public Visibility GobillRegistrationImageVisibility
        {
            get
            {
                return gobillRegistrationImageVisibility;
            }
            set
            {
                gobillRegistrationImageVisibility = value;
            }
        }

        public System.Windows.Media.ImageSource BgImage { get; set; }
        public System.Windows.Media.ImageSource RegistrationBgImage { get; set; }
        public System.Windows.Media.ImageSource RegistrationIllustraionImage { get; set; }
        public System.Windows.Media.ImageSource GobillLogoImage { get; set; }

        internal IRegisterConfiguration RegisterConfiguration
        {
            get
            {
                // Because the cast uses "as", a RegisterLibraryAccess of another type gives null,
                // and reading RegisterConfiguration from it then throws NullReferenceException.
                return (this.RegisterLibraryInstance.RegisterLibraryAccess as RegisterLibraryAccess).RegisterConfiguration;
            }
        }

        internal IRegisterToClientBridge RegisterToClientBridge
        {
            get
            {
                return this.RegisterLibraryInstance.RegisterToClientBridge;
            }
        }

        internal LoginLibViewModel LoginViewModel
        {
            get
            {
                return loginViewModel;
            }

            set
            {
                loginViewModel = value;
            }
        }

        internal RegisterLibViewModel RegisterViewModel
        {
            get
            {
                return registerViewModel;
            }

            set
            {
                registerViewModel = value;
            }
        }

        internal SyncEngine.Helpers.SyncEngine SyncEngine
        {
            get
            {
                // Gives null when the bridge is null or its engine is not this SyncEngine type.
                // Callers pass the value to the repositories unchecked.
                return RegisterToClientBridge?.GetSyncEngine() as SyncEngine.Helpers.SyncEngine;
            }
        }

        /// <summary>
        /// Replaced with a new instance on every PostAnalyticsToSam call.
        /// </summary>
        internal FeedbackProcessorAccess FeedbackProcessorAccess { get; set; }

        /// <summary>
        /// Picks the first screen once. It uses a local check when registration is off, the demo
        /// process for demo installs, the third-party view for live installs with third-party
        /// login, and the login view otherwise.
        /// </summary>
        internal async Task RegistrationProcess()
        {
            // Must run first, because Arguments and AppSettings.WebReporter.IsSSOLogin set there
            // are read in the login branch below.
            ProcessCommandLineArguments();

            if (!ConfigFileResolver.ConfigInfo.Registration)
            {
                // Runs the local registration check off the UI thread and returns without reading
                // any stored registration data.
                ExecuteAsync(async token => await Task.Run(() => this.RegisterViewModel.CheckLocalRegistration(token)), null,
                    ShowWindowHelper.ShowError, null, this.RegisterViewModel.LocalResult, true, false, Resources.WPF_Shared_Task_InProgress, false);

                return;
            }

            RegisterToClientBridge.AssignRegisterViewContent();
            // On a read error RegistrationData keeps its previous value, which may be null. A null
            // value fails both InstallationType tests below and falls through to the login view.
            var operationResult = await RegisterViewModel.RegisterDataAccess.RegistrationDataRepositry.ReadRegistrationData(this.SyncEngine, CancellationToken.None);
            if (!operationResult.HasError)
            {
                RegistrationData = operationResult.Result;
            }

            await RegisterToClientBridge.AssignPeripheralsValues(this.SyncEngine, CancellationToken.None);
            // The type is lowercased before an ordinal compare, so for example "Demo" and "DEMO"
            // both match "demo".
            if ((RegistrationData?.InstallationType != null && StringHelper.ConvertLower(RegistrationData.InstallationType).Equals("demo", StringComparison.Ordinal)))
            {
                this.RegisterToClientBridge.ShowOnlyMainWindow();
                await RegisterViewModel.DemoProcess(CancellationToken.None);
            }
            else if ((RegistrationData?.InstallationType != null && StringHelper.ConvertLower(RegistrationData.InstallationType).Equals("live", StringComparison.OrdinalIgnoreCase) && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess))
            {
                // A new third-party view model is built on each call. Login stays enabled while
                // the auth token is being requested and is disabled afterwards.
                RegisterViewModel.ThirdPartyRegistrationViewModel = new ThirdPartyRegistrationLibViewModel(RegisterViewModel);
                RegisterViewModel.ThirdPartyRegistrationViewModel.IsLoginDisabled = false;
                this.RegisterToClientBridge.ShowOnlyMainWindow();
                this.Content = new ThirdPartyRegistrationLibView(RegisterViewModel.ThirdPartyRegistrationViewModel);
                // The token is requested only while the configuration reports that it has not
                // expired.
                if (!ConfigFileResolver.ConfigInfo.IsAuthTokenExpired)
                {
                    await RegisterViewModel.ThirdPartyRegistrationViewModel.GetAuthToken();
                }

                RegisterViewModel.ThirdPartyRegistrationViewModel.IsLoginDisabled = true;
            }
            else
            {
                // Every other case, including a missing InstallationType, shows the login view.
                this.Content = new LoginLibView(this);
                if (AppSettings.WebReporter.IsSSOLogin)
                {
                    // Arguments is filled by ProcessCommandLineArguments, the same parse that
                    // turns IsSSOLogin on when a token was passed.
                    LoginViewModel.UserName = Arguments.UserName;
                    this.RegisterToClientBridge.ShowOnlyMainWindow();

                    LoginViewModel.LoginDetails = new LoginDetails();

                    // SetDeviceId has already reported its own failure, so the flow just stops
                    // before the web reporter is initialised.
                    if (!SetDeviceId())
                    {
                        return;
                    }

                    LoginViewModel.InitializeWebReporter();
                }
            }
        }

        /// <summary>
        /// Copies the registration data into AppSettings.WebReporter and picks the server link. It
        /// returns false only when an exception is caught or when the store's intranet and internet
        /// URLs both fail; the demo and third-party branches otherwise return true. The
        /// isSecondCall flag is passed to InternetFailureProcessing.
        /// </summary>
        internal async Task<bool> InitializeWebReporter(CancellationToken token, bool isSecondCall = false)
        {
            var isConnected = true;
            try
            {
                var productSpecificationCreator = new ProductSpecificationCreatorAccess();
                var baseProductName = this.RegistrationData.BaseProductName;
                // The product specification's Result is stored here, and its
                // IsRegisterCreationRequired flag decides below which CompanyId is used.
                var baseProductResult = await productSpecificationCreator.CreateProductSpecification(baseProductName, token);
                AppSettings.WebReporter.CurrentBaseProduct = baseProductResult.Result;

                AppSettings.WebReporter.CustomerId = this.RegistrationData.CustomerId;
                // For third-party login the existing user name is kept. Demo installs use the
                // customer id as the user name, and all other installs use the name typed into the
                // login view.
                AppSettings.WebReporter.UserName = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                                   ? AppSettings.WebReporter.UserName
                                                   : StringHelper.ConvertLower(this.RegistrationData.InstallationType)
                                                     .Equals("demo", StringComparison.Ordinal)
                                                       ? this.RegistrationData.CustomerId
                                                       : this.LoginViewModel.UserName;
                AppSettings.WebReporter.EmailId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                                  ? AppSettings.WebReporter.EmailId
                                                  : this.RegistrationData.EmailId;
                // Third-party login keeps no password, so the setting is cleared to an empty
                // string.
                AppSettings.WebReporter.Password = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                                   ? string.Empty
                                                   : this.LoginViewModel.Password;
                AppSettings.WebReporter.InstallationType = this.RegistrationData.InstallationType;
                // When Register is missing, Convert.ToString receives null and gives an empty
                // string, so SetParentLocationId then skips the lookup.
                AppSettings.WebReporter.RegisterId = Convert.ToString(this.RegistrationData?.Register?.Id, CultureInfo.InvariantCulture);
                AppSettings.WebReporter.RegisterName = this.RegistrationData?.Register?.Name;
                AppSettings.WebReporter.LocationId = Convert.ToString(this.RegistrationData?.Register?.LocationId, CultureInfo.InvariantCulture);
                AppSettings.WebReporter.LocationName = this.RegistrationData?.Register?.LocationName;
                AppSettings.WebReporter.WarehouseId = Convert.ToString(this.RegistrationData?.Register?.WarehouseId, CultureInfo.InvariantCulture);
                // Must come after LocationId is assigned above, because SetParentLocationId reads
                // it from the settings.
                SetParentLocationId();
                // When register creation is not required, the company comes from the register;
                // otherwise it comes from the registration record. Either one falls back to 0 when
                // missing.
                AppSettings.WebReporter.CompanyId = !AppSettings.WebReporter.CurrentBaseProduct.IsRegisterCreationRequired
                    ? this.RegistrationData?.Register?.CompanyId ?? 0
                    : (this.RegistrationData?.CompanyId ?? 0);
                AppSettings.WebReporter.DivisionId = this.RegistrationData?.Register?.DivisionId ?? 0;
                AppSettings.WebReporter.CompanyName = this.RegistrationData?.CompanyName ?? string.Empty;
                AppSettings.WebReporter.SessionIdFromRegister = this.RegistrationData?.SessionIdFromRegister ?? 0;

                // Demo installs take the demo URL plus the extension. For example, a base "X" and
                // an extension "/Y" give the link "X/Y", while the bare "X" is kept as the URL
                // without extension.
                if (StringHelper.ConvertLower(this.RegistrationData.InstallationType).Equals("demo", StringComparison.Ordinal))
                {
                    AppSettings.WebReporter.WebReporterLink = string.Format(CultureInfo.InvariantCulture, "{0}{1}", this.RegistrationData.DemoUrl.InternetUrl, this.RegistrationData.WebReporterExtension);
                    AppSettings.WebReporter.WebReporterURlWithoutExtension = this.RegistrationData.DemoUrl.InternetUrl;
                    AppSettings.WebReporter.IsIntranet = false;
                    this.RegisterToClientBridge.SetMainToggleButtonStatus(false);
                }
                else if (StringHelper.ConvertLower(this.RegistrationData.InstallationType).Equals("live", StringComparison.OrdinalIgnoreCase) &&
                    AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    Log.Info("AppType Value " + AppSettings.WebReporter.AppType != null ? "AppType is Not NULL" : "AppType is NULL", MethodBase.GetCurrentMethod());
                    Log.Info("Before Url Fetch: " + AppSettings.WebReporter.WebReporterLink, MethodBase.GetCurrentMethod());
                    // Third-party live installs use the link transformed by AppType, or the
                    // configured adapter service URL as is when AppType is null.
                    var urlAdapter = AppSettings.WebReporter.AppType != null
                        ? await AppSettings.WebReporter.AppType.GetThirdPartyTransformLink(ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL)
                        : ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL;

                    AppSettings.WebReporter.WebReporterLink = string.Format(CultureInfo.InvariantCulture, "{0}{1}", urlAdapter, this.RegistrationData.WebReporterExtension);
                    AppSettings.WebReporter.WebReporterURlWithoutExtension = urlAdapter;
                    AppSettings.WebReporter.IsIntranet = false;
                    this.RegisterToClientBridge.SetMainToggleButtonStatus(false);

                    Log.Info("After Url Fetch: " + AppSettings.WebReporter.WebReporterLink, MethodBase.GetCurrentMethod());
                }
                else
                {
                    // The intranet URL is tried first, then the internet URL. Each attempt writes
                    // the link settings before probing, so when both fail the settings hold the
                    // last URL that was tried.
                    var result = await SwitchIntranetUrl();
                    if (result)
                    {
                        Log.Info("Connected via intranet url", MethodBase.GetCurrentMethod());
                    }
                    else if (await SwitchInternetUrl())
                    {
                        AppSettings.WebReporter.IsIntranet = false;
                        Log.Info("Connected via internet url", MethodBase.GetCurrentMethod());
                    }
                    else
                    {
                        // Always gives false. It also flags whether the login view should refresh
                        // its registration data.
                        isConnected = InternetFailureProcessing(this.RegistrationData.StoreUrl.InternetUrl, isSecondCall);
                    }
                }

                // Runs for every branch and acts on whichever link was set last.
                ConnectionHelper.AppendApiUrl();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as a false result rather than rethrown.
                var internalException = ExceptionHandler.Exception(
                    ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.SETTING_EXCEPTION);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                isConnected = false;
            }

            return isConnected;
        }

        /// <summary>
        /// Passes the exception to the client application through the bridge.
        /// </summary>
        internal void ClientException(InternalException internalException)
        {
            this.RegisterToClientBridge.PostClientException(internalException);
        }

        internal string GetBrandingConstants(string value)
        {
            return RegisterToClientBridge.GetBrandingConstants(value);
        }

        /// <summary>
        /// Looks up the parent of the current location and stores it. A LocationId that does not
        /// parse is passed as 0, and a zero or failed result leaves the previous ParentLocationId
        /// unchanged.
        /// </summary>
        internal void SetParentLocationId()
        {
            if (!string.IsNullOrEmpty(AppSettings.WebReporter.LocationId))
            {
                long locateId = 0;
                long.TryParse(AppSettings.WebReporter.LocationId, out locateId);
                // The async repository call is waited on synchronously through Result.
                var result = this.RegisterViewModel.RegisterDataAccess.LocationRepository.GetParentLocationIdAsync(locateId, this.SyncEngine, CancellationToken.None)?.Result;

                if (result != null && result.Result != 0 && !result.HasError)
                {
                    AppSettings.WebReporter.ParentLocationId = result.Result;
                }
            }
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it or observe its failures.
        /// Registered installs send their sales count, and other installs send 0. When the count
        /// query fails, nothing is posted.
        /// </summary>
        internal async void PostAnalyticsToSam()
        {
            this.FeedbackProcessorAccess = new FeedbackProcessorAccess();

            if (ConfigFileResolver.ConfigInfo.Registration)
            {
                var analyticsProcessor = new AnalyticsProcessorAccess();
                var result = await analyticsProcessor.GetCountOfSales(this.SyncEngine, CancellationToken.None);
                if (!result.HasError)
                {
                    await this.FeedbackProcessorAccess.PostAnalyticsToSam(result.Result, this.RegistrationData.BaseProductName, CancellationToken.None);
                }
            }
            else
            {
                await this.FeedbackProcessorAccess.PostAnalyticsToSam(0, this.RegistrationData.BaseProductName, CancellationToken.None);
            }
        }

        /// <summary>
        /// Fetches the store details for the saved email and customer id and saves any new URLs.
        /// Result stays false unless the commit runs, in which case the commit's own result is
        /// returned.
        /// </summary>
        internal async Task<OperationResult<bool>> RefreshRegistrationData(CancellationToken token)
        {
            var operationResult = new OperationResult<bool> { Result = false };
            try
            {
                var emailId = this.RegistrationData.EmailId;
                var customerId = this.RegistrationData.CustomerId;
                var registrationResult = await RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.FetchStoreDetails(emailId, customerId, token);
                if (!registrationResult.HasError && registrationResult.Result != null)
                {
                    // The two product names are only logged and do not affect what is saved.
                    var productname = this.RegistrationData.BaseProductName?.Replace(" ", string.Empty) ?? string.Empty;
                    Log.Info("Database product name " + productname, MethodBase.GetCurrentMethod());
                    var baseProductName = AppSettings.WebReporter.CurrentBaseProduct?.SamBaseProductName ?? string.Empty;

                    Log.Info("Checking Base product with name " + baseProductName, MethodBase.GetCurrentMethod());

                    Log.Info("Updating URL :: ", MethodBase.GetCurrentMethod());

                    // URLs are updated only when the fetched internet URL is non-empty. The
                    // intranet URL is replaced only when the fetched one is also non-empty;
                    // otherwise the stored one is kept.
                    if (!string.IsNullOrEmpty(registrationResult.Result.InternetUrl))
                    {
                        this.RegistrationData.StoreUrl.InternetUrl = !string.IsNullOrEmpty(registrationResult.Result.InternetUrl) ? registrationResult.Result.InternetUrl : this.RegistrationData.StoreUrl.InternetUrl;
                        Log.Info("Internet URL :: " + this.RegistrationData.StoreUrl.InternetUrl, MethodBase.GetCurrentMethod());
                        this.RegistrationData.StoreUrl.IntranetUrl = !string.IsNullOrEmpty(registrationResult.Result.IntranetUrl) ? registrationResult.Result.IntranetUrl : this.RegistrationData.StoreUrl.IntranetUrl;
                        Log.Info("Intranet URL :: " + this.RegistrationData.StoreUrl.IntranetUrl, MethodBase.GetCurrentMethod());

                        operationResult = await RegisterViewModel.RegisterDataAccess.RegistrationDataRepositry.CommitRegistrationData(this.SyncEngine, this.RegistrationData, token);
                    }
                }
                else
                {
                    // Logged when the fetch failed or returned no details, in which case nothing
                    // is saved.
                    Log.Info("Not updating url details. Base product :: " + this.RegistrationData.BaseProductName, MethodBase.GetCurrentMethod());
                }
            }
            catch (Exception ex)
            {
                // The exception is kept in the returned result, so callers see Result false
                // together with the error.
                var internalException = ExceptionHandler.Exception(
                  ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.AS_FeedbackProcessError);

                operationResult.InternalException = internalException;
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }

            return operationResult;
        }

        /// <summary>
        /// Stores the machine id as the web reporter device id and returns false when it cannot be
        /// found. With ConsiderSystemNameAsDeviceUuid on, an id "AB-CD" on a machine named "POS 1"
        /// becomes "ABCD" + "POS 1", then "ABCDPOS1", and the result is cut to at most 40
        /// characters.
        /// </summary>
        internal bool SetDeviceId()
        {
            var deviceId = ProcessorHelper.GetMachineId();
            // An error that carries an exception is posted to the client. An empty id instead
            // shows the device-id alert.
            if (deviceId.HasError && deviceId.InternalException != null)
            {
                this.ClientException(deviceId.InternalException);
                return false;
            }

            if (string.IsNullOrEmpty(deviceId.Result))
            {
                AlertHelper.ErrorWhileGettingDeviceId();
                return false;
            }

            var environmentUuidValue = deviceId.Result;
            if (ConfigFileResolver.ConfigInfo.ConsiderSystemNameAsDeviceUuid)
            {
                environmentUuidValue = environmentUuidValue.Replace("-", string.Empty);
                environmentUuidValue = environmentUuidValue + Environment.MachineName;
                environmentUuidValue = environmentUuidValue.Replace(" ", string.Empty);
                environmentUuidValue = environmentUuidValue.Trim();
                if (environmentUuidValue.Length > 40)
                {
                    environmentUuidValue = environmentUuidValue.Substring(0, 40);
                }
            }

            AppSettings.WebReporter.DeviceId = environmentUuidValue;
            return true;
        }

        /// <summary>
        /// Saves the login countdown to the configuration file before exiting, but only when a
        /// login view model exists.
        /// </summary>
        private void Exit()
        {
            if (LoginViewModel != null)
            {
                ConfigFileResolver.ConfigInfo.RemainingSecondsToLogin = LoginViewModel.PresentTime;
                ConfigFileResolver.WriteConfigurationFile();
            }

            RegisterToClientBridge.Exit();
        }

        /// <summary>
        /// Points the link settings at the intranet URL and probes its product-version list.
        /// IsIntranet is set to true before the probe and stays true even when the probe fails,
        /// until SwitchInternetUrl resets it.
        /// </summary>
        private async Task<bool> SwitchIntranetUrl()
        {
            var returnValue = false;
            if (!string.IsNullOrEmpty(RegistrationData?.StoreUrl?.IntranetUrl))
            {
                AppSettings.WebReporter.WebReporterLink = string.Format(CultureInfo.InvariantCulture, "{0}{1}", RegistrationData.StoreUrl.IntranetUrl, RegistrationData.WebReporterExtension);
                AppSettings.WebReporter.WebReporterURlWithoutExtension = RegistrationData.StoreUrl.IntranetUrl;
                AppSettings.WebReporter.IsIntranet = true;

                // The probe URL is the full link with "/webreporter/ProductVersionList" appended.
                string productVersionListUrl = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterLink, "/webreporter/ProductVersionList");

                // The live-stock status is read again on every URL attempt.
                AppSettings.WebReporter.IsLiveStockEnabled = RegisterToClientBridge.GetLiveStockStatus();

                if (await CheckConnectionHelper.CheckConnection(productVersionListUrl, 2))
                {
                    returnValue = true;
                    IntranetToggleButtonStatus(true);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Internet counterpart of SwitchIntranetUrl. It sets the link settings from the internet
        /// URL and returns true only when the probe succeeds.
        /// </summary>
        private async Task<bool> SwitchInternetUrl()
        {
            var returnValue = false;
            if (!string.IsNullOrEmpty(RegistrationData?.StoreUrl?.InternetUrl))
            {
                AppSettings.WebReporter.WebReporterLink = string.Format(CultureInfo.InvariantCulture, "{0}{1}", RegistrationData.StoreUrl.InternetUrl, RegistrationData.WebReporterExtension);
                AppSettings.WebReporter.WebReporterURlWithoutExtension = RegistrationData.StoreUrl.InternetUrl;
                AppSettings.WebReporter.IsIntranet = false;

                string productVersionListUrl = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterLink, "/webreporter/ProductVersionList");

                AppSettings.WebReporter.IsLiveStockEnabled = RegisterToClientBridge.GetLiveStockStatus();

                if (await CheckConnectionHelper.CheckConnection(productVersionListUrl, 2))
                {
                    returnValue = true;
                    AppSettings.WebReporter.IsIntranet = false;
                    IntranetToggleButtonStatus(false);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Enables the main toggle and sets its position: true for intranet, false for internet.
        /// </summary>
        private void IntranetToggleButtonStatus(bool value)
        {
            this.RegisterToClientBridge.SetMainToggleButtonStatus(true);
            this.RegisterToClientBridge.SetToggleButtonSwitch(value);
        }

        /// <summary>
        /// Logs the failed URL and always returns false. The login view is asked to refresh
        /// registration data on the first call but not when isSecondCall is true.
        /// </summary>
        private bool InternetFailureProcessing(string url, bool isSecondCall)
        {
            Log.Info("Unable to connect to server URL: " + url, MethodBase.GetCurrentMethod());
            LoginViewModel.RefreshRegistrationData = !isSecondCall;

            return false;
        }

        /// <summary>
        /// Reads launch arguments that start with "gobill-launch:". Each one is split into an
        /// encrypted part, a user name and an optional token; if several arguments match, the last
        /// valid one wins. The array includes the executable path, which never matches the prefix.
        /// </summary>
        private void ProcessCommandLineArguments()
        {
            try
            {
                Log.Info("inside ProcessCommandLineArguments");
                var args = Environment.GetCommandLineArgs();
                Log.Info($@"[{args.Length} arguments]");
                if (args != null && args.Length > 0)
                {
                    foreach (var commandPrompt in args)
                    {
                        if (!string.IsNullOrEmpty(commandPrompt) && commandPrompt.StartsWith("gobill-launch:", StringComparison.OrdinalIgnoreCase))
                        {
                            var launchArguments = commandPrompt.Replace("gobill-launch:", string.Empty);
                            // Only two or three parts are accepted: the encrypted string, the user
                            // name and, when there are three, the token. Any other count is
                            // ignored.
                            var launchParts = launchArguments.Split(new[] { "%3A%3A" }, StringSplitOptions.None);
                            if (launchParts != null && launchParts.Length > 0 && (launchParts.Length == 2 || launchParts.Length == 3))
                            {
                                var argumentString = launchParts[0];
                                var userName = launchParts[1];
                                var token = launchParts.Length == 3 ? launchParts[2] : string.Empty;
                                // The first part is decrypted with Blowfish in ECB mode, using the
                                // key held in the web reporter settings.
                                var blowFish = new BlowFish(AppSettings.WebReporter.BlowFishKey);
                                var decryptedArgumentString = blowFish.Decrypt_ECB_64(argumentString);

                                // The decrypted text must split into exactly five fields:
                                // environment, domain, customer id, product alias code and mobile
                                // number. Any other count leaves Arguments unchanged.
                                var argumentArray = decryptedArgumentString.Split(new[] { "!@#$%" }, StringSplitOptions.None);
                                Log.Info("CommandlineArgs" + argumentArray);
                                if (argumentArray != null && argumentArray.Length > 0 && argumentArray.Length == 5)
                                {
                                    Arguments = new ArgumentData
                                    {
                                        Environment = argumentArray[0],
                                        Domain = argumentArray[1],
                                        CustomerId = argumentArray[2],
                                        ProductAliasCode = argumentArray[3],
                                        MobileNumber = argumentArray[4],
                                        UserName = userName
                                    };

                                    AppSettings.WebReporter.TempLoginAuthToken = token;
                                    // SSO is enabled only when a non-empty token part was passed.
                                    // For example, a two-part argument sets an empty token and
                                    // turns IsSSOLogin off.
                                    AppSettings.WebReporter.IsSSOLogin = !string.IsNullOrEmpty(token);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures such as an undecryptable argument are logged only, so start-up goes on
                // with the previous Arguments value.
                var internalException = ExceptionHandler.Exception(
                        ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.MAIN_WINDOW_PROCESS_COMMAND_LINE_EXCEPTION);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
    }
}
