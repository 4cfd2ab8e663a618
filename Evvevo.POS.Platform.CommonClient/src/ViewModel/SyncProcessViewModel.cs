/*
 * Drives the point-of-sale client through startup, synchronization and post-sync setup, and is the
 * object the sync engine library receives as its client bridge. Startup runs LoadSalesView, which
 * shows the sales screen, may check for and install a newer version, then starts a full or
 * incremental sync through SyncEngineLibraryInstance. The success callbacks rebuild the sales
 * cart, back up the configuration file, and start or stop a Quartz auto-sync schedule.
 * SetConfigurationFactory reads the local store through many repositories and publishes a single
 * ConfigurationFactory into AppSettings.WebReporter, which PostSyncProcess and
 * AssigneVerticalArguments read, so it has to run before them. IsNotManualSync, isForcePatch and
 * AutoSyncIntervalOldValue carry state from one callback to the next, and
 * PerformApiMigrationProcess upgrades the stored application properties once each time the
 * configured migration version rises.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using DataAccess.DBAccess.DataAccess.Settings;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using global::Evvevo.POS.BusinessEngine.DataAccess;
    using global::Evvevo.POS.Core.Common;
    using global::Evvevo.POS.Core.Domain.Interfaces;
    using global::Evvevo.POS.Core.Domain.Models;
    using global::Evvevo.POS.Core.Exceptions;
    using global::Evvevo.POS.Core.LibraryHelper;
    using global::Evvevo.POS.Core.Properties;
    using global::Evvevo.POS.Core.Settings;
    using global::Evvevo.POS.CoreHelper;
    using global::Evvevo.POS.CoreHelper.HelperModels;
    using global::Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using global::Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
    using global::Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using global::Evvevo.POS.Platform.CommonClient.Helpers;
    using global::Evvevo.POS.Platform.Payment.Helpers;
    using global::Evvevo.POS.Platform.SyncEngine;
    using global::Evvevo.POS.WPF.Shared.ViewModel;
    using Microsoft.Win32;
    using Evvevo.POS.Platform.CommonClient.SyncHelpers;
    using System.Xml.Serialization;
    using Quartz;
    using Quartz.Impl;
    using global::Evvevo.POS.WPF.Shared.Helpers;
    using Newtonsoft.Json;
    using global::Evvevo.POS.CoreHelper.DataBase.Models;
    using ThinkSharp.FeatureTouring.Navigation;

    /// <summary>
    /// SyncProcessViewModel
    /// </summary>
    /// <seealso cref="ViewModelBase{MainViewModel}" />
    public class SyncProcessViewModel : ViewModelBase<MainViewModel>, ISyncEngineToClientBridge
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is manual sync.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is manual sync; otherwise, <c>false</c>.
        /// </value>
        public bool IsNotManualSync { get; set; }

        /// <summary>
        /// Gets or sets the factory.
        /// </summary>
        /// <value>
        /// The factory.
        /// </value>
        public StdSchedulerFactory Factory { get; set; } = new StdSchedulerFactory();

        /// <summary>
        /// Set only when the server reports a mandatory (ForcePatch) update.
        /// DownloadLatestVersionComplete reads it to skip the "update before" notice for a forced
        /// update, and clears it on the paths that go back to syncing instead of installing.
        /// </summary>
        private bool isForcePatch = false;

        /// <summary>
        /// Holds the last AUTSYIN value SetConfigurationFactory read, and starts at 0. Each fresh
        /// reading is compared with it to raise ResetAutoSyncScheduler. So the first load with any
        /// non-zero interval counts as a change, and a reload with the same interval does not. For
        /// example, 0 then 15 resets the schedule, while 15 then 15 leaves it running.
        /// </summary>
        private int AutoSyncIntervalOldValue = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncProcessViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="json">The json.</param>
        public SyncProcessViewModel(MainViewModel model, string json)
            : base(model)
        {
            // Builds the sync engine library with a new SyncEngineDataRepo and the json passed in,
            // and sets its SyncEngineToClientBridge to this instance, which implements
            // ISyncEngineToClientBridge. Later sync calls in this class (FullSyncCall,
            // IncrementalSyncCall and the SyncProcessLibViewModel dialog result) go through this
            // one library instance.
            this.SyncEngineLibraryInstance = new SyncEngineLibraryInstance(new SyncEngineDataRepo(), json) { SyncEngineToClientBridge = this };
        }

        /// <summary>
        /// Gets or sets the synchronize engine library instance.
        /// </summary>
        /// <value>
        /// The synchronize engine library instance.
        /// </value>
        public SyncEngineLibraryInstance SyncEngineLibraryInstance { get; set; }

        /// <summary>
        /// Gets the cart segment.
        /// </summary>
        public CartSegment CartSegment => this.Model.SalesViewModel.CartSegment;

        /// <summary>
        /// Gets the synchronize engine.
        /// </summary>
        /// <returns></returns>
        public object GetSyncEngine()
        {
            // Returns the engine held by Model.SyncHelper, typed only as object, so a caller that
            // needs its members must cast it back.
            return this.Model.SyncHelper.SyncEngine;
        }

        /// <summary>
        /// Posts the client exception.
        /// </summary>
        /// <param name="internalException">The internal exception.</param>
        /// <param name="title">The title.</param>
        public void PostClientException(InternalException internalException, string title)
        {
            ClientException.ShowError(internalException, title);
        }

        /// <summary>
        /// Invokes the main window close.
        /// </summary>
        public void InvokeMainWindowClose()
        {
            this.Model.CommonClientBridge.InvokeMainWindowClose();
        }

        /// <summary>
        /// Invokes the peripherals.
        /// </summary>
        public void InvokePeripherals()
        {
            this.Model.CommonClientBridge.InvokePeripherals();
        }

        /// <summary>
        /// Prechecks the validation.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PreCheckValidation()
        {
            // A valid auth token returns true at once, with no logout and no restart.
            bool isValid = ValidationHelper.ValidateAuthTokenStatus();

            if (!isValid)
            {
                // On an invalid token the user is logged out without a reset, and the restart
                // happens only if that logout succeeded. The method returns false whether or not
                // the logout worked.
                bool logout = await this.Model.RegisterLibraryAccess.LogoutWithoutReset();
                if (logout) ValidationHelper.RestartApplication(); //Data integrity issue Hence we are restarting the application...
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the year end process check.
        /// </summary>
        /// <returns></returns>
        public async Task ValidateYearEndProcessCheck()
        {
            // Passes true as the first argument only when the current cart is an Invoice cart,
            // with false as the second. The method is async but awaits nothing, so it finishes
            // synchronously.
            ValidationHelper.ValidateYearEndProcessCheck(this.Model.SalesViewModel.CartSegment.CartType == CartType.Invoice, false);
        }

        /// <summary>
        /// Fulls the synchronize success response.
        /// </summary>
        public async void FullSyncSuccessResponse()
        {
            // The method is async void, so callers cannot await it or catch its exceptions. Every
            // step is inside this try, so a failure in any step is logged and shown through
            // ClientException, and the steps after the failing one are skipped.
            try
            {

                this.InvokePeripherals();

                // Backs up POSConfiguration.xml before the later steps run. CopyPOSConfiguration
                // catches its own failures, so a corrupt file does not stop this follow-up.
                this.CopyPOSConfiguration();

                // Assigning Vertical  required arguments
                await this.AssigneVerticalArguments(true);

                // AssigneVerticalArguments, awaited just above with true, rebuilds the cart even
                // for a manual sync. FullSyncInitializer then settles intranet versus internet
                // access in the background, and its success handler runs first-launch handling and
                // refocuses the current view.
                this.FullSyncInitializer();

                // Launches the external messaging executable, if it is installed, with
                // environment, user, register and organization details as arguments.
                this.StartMessageService();

                // Style loading comes last, after the cart rebuild, and refreshes the spotlight
                // search width and the transparent window style that ShowWindowHelper uses.
                this.LoadStyleFromResourceTemplate();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.SyncProcessError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Incrementals the synchronize success response.
        /// </summary>
        public async Task IncrementalSyncSuccessResponse()
        {
            // Picks the cart to rebuild. For a manual sync (IsNotManualSync false) the current
            // cart type is kept, with DefaultCartType used if the model, sales view model or cart
            // is null. For an automatic sync the landing screen decides: "Order" gives SalesOrder,
            // "Collection Entry" gives CollectionEntry, and anything else gives Invoice. For
            // example, an automatic sync with LandingScreenValue "Order" opens a SalesOrder cart
            // even if an invoice was on screen. Unlike AssigneVerticalArguments, this path does
            // not check AllowCollectionEntry.
            this.Model.SalesViewModel.Sales(!this.IsNotManualSync ? this.Model?.SalesViewModel?.CartSegment?.CartType ?? AppSettings.WebReporter.DefaultCartType : string.Equals(ConfigFileResolver.ConfigInfo.LandingScreenValue, "Order") ? CartType.SalesOrder : string.Equals(ConfigFileResolver.ConfigInfo.LandingScreenValue, "Collection Entry") ? CartType.CollectionEntry : CartType.Invoice);
            this.Model.CommonClientBridge.CurrentViewOnFocus(false); // Force updation of sales view in case if logout is there fromt he previous user.
            // The configuration backup is repeated after each incremental sync, as the full-sync
            // path does.
            this.CopyPOSConfiguration();
            // Recovers a crashed sale and passes along whether this sync was automatic.
            await this.Model?.SalesViewModel?.SalesCustomizationClientViewModel?.SalesCustomizationLibraryAccess?.PerformRecallCrashedSaleAsync(this.IsNotManualSync);
            this.LoadStyleFromResourceTemplate();
            // Builds with third-party login access skip the new-UI tour prompt.
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                await this.CheckReVampedUxProcess(this.IsNotManualSync);
            }

            // A Yes left on the library's sync dialog asks for one more incremental sync. The flag
            // is set back to No first, so the follow-up sync's own success response does not find
            // Yes again and repeat. The follow-up runs with the default isNotManual of false, so
            // it counts as a manual sync.
            if (this.SyncEngineLibraryInstance.SyncProcessLibViewModel.DialogResult == DialogResult.Yes)
            {
                this.SyncEngineLibraryInstance.SyncProcessLibViewModel.DialogResult = DialogResult.No;

                //Handle Watcher block For Second Attempt
                this.IncrementalSync();
            }
        }

        public void LoadStyleFromResourceTemplate()
        {
            // Recomputes the spotlight search width from the sales view model, then loads
            // WindowStyle.xaml from the shared WPF assembly through a relative pack URI and stores
            // its TransparentWindowStyle entry for ShowWindowHelper.
            AppSettings.WebReporter.SpotLightSearchWidth = this.Model.SalesViewModel.GetWidthBasedOnTemplate();
            ResourceDictionary templateDictionary = (ResourceDictionary)Application.LoadComponent(new Uri("/Evvevo.POS.WPF.Shared;component/Styles/Controls/WindowStyle.xaml", UriKind.Relative));
            ShowWindowHelper.TransparentStyle = (Style)templateDictionary["TransparentWindowStyle"];
        }

        public async Task CheckReVampedUxProcess(bool isNotManualSync)
        {
            // checking revamped process
            if (isNotManualSync)
            {
                // Only automatic syncs look for the tour. The stored ApplicationProperties row
                // decides whether it is due, and PerformApiMigrationProcess sets
                // ShowApplicationTour when it migrates with a configured version of 2 or less.
                OperationResult<ApplicationProperties> operationResult = await new SettingsProcessorAccess().ReadApplicationPropertiesAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None);
                if (operationResult?.Result != null && operationResult.Result.ShowApplicationTour)
                {
                    // The user is asked first. Only a Yes registers CustomTourViewModel as the
                    // tour factory and starts the custom tour with the element IDs from
                    // GetRevampTourElements.
                    if (AlertHelper.RevampedUxImprovementMessage() == DialogResult.Yes)
                    {
                        FeatureTour.SetViewModelFactoryMethod(tourRun => new CustomTourViewModel(tourRun, this.Model));
                        List<string> tourData = this.GetRevampTourElements();

                        TutorialHelper.LaunchCustomTour(tourData);
                    }

                    // Whatever the answer, ShowApplicationTour is cleared and written back, so the
                    // prompt appears once each time the flag is set, not on every automatic sync.
                    ApplicationProperties applicationProperties = operationResult.Result;
                    applicationProperties.ShowApplicationTour = false;
                    await new SettingsProcessorAccess().WriteApplicationPropertiesAsync(applicationProperties, this.Model.SyncHelper.SyncEngine, CancellationToken.None);
                }
            }
        }

        /// <summary>
        /// Syncs the exit validation.
        /// </summary>
        /// <param name="ignoreBillViewCase">if set to <c>true</c> [ignore bill view case].</param>
        /// <param name="ignoreHoldCase">if set to <c>true</c> [ignore hold case].</param>
        /// <param name="isSync">if set to <c>true</c> [is synchronize].</param>
        /// <returns></returns>
        public bool SyncExitValidation(bool ignoreBillViewCase = false, bool ignoreHoldCase = false, bool isSync = false)
        {
            return this.Model.ExitValidations(ignoreBillViewCase, ignoreHoldCase, isSync);
        }

        /// <summary>
        /// Check Async Connection
        /// </summary>
        /// <returns>Boolean,if Able to ping the Url</returns>
        public async Task<bool> CheckConnection()
        {
            return await Evvevo.POS.DataAccess.BusinessAccess.CheckConnectionHelper.CheckConnection(string.Empty, 2);
        }

        /// <summary>
        /// Sets the view.
        /// </summary>
        public async void SetView()
        {
            // Nothing is awaited, so this runs synchronously and replaces the main content with
            // the view GetView returns for a null argument.
            this.Model.AssignNewContent(this.Model.GetView(null));
        }

        /// <summary>
        /// Assignes the next invoice no.
        /// </summary>
        /// <param name="isFullSyncCall">Optional param.</param>
        /// <returns></returns>
        public async Task AssigneVerticalArguments(bool isFullSyncCall = false)
        {
            Log.Info("inside AssigneVerticalArguments started", null, string.Empty);
            // The cart is rebuilt when any of these holds: the sync was automatic, the caller is
            // the full-sync path, a refresh was requested, or the build is not third-party and
            // session tracking is on for a vertical that requires sessions. For example, a manual
            // incremental sync with no refresh request and session tracking off skips straight to
            // the scheduler step below. This reads ConfigurationFactory, so
            // SetConfigurationFactory must already have set it.
            if (this.IsNotManualSync || isFullSyncCall || AppSettings.WebReporter.ShouldRefreshDataBeforeSale || (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled && AppSettings.WebReporter.CurrentVertical?.HasSessionRequired == true))
            {
                CartType cartType;
                // Sales-return and quick-sale carts are not kept across a sync. They are switched
                // to DefaultCartType first, so the manual branch below, which reuses the current
                // cart type, rebuilds a default cart instead. For example, a manual sync from a
                // SalesReturn cart with DefaultCartType Invoice rebuilds an Invoice cart.
                if (this.Model?.SalesViewModel?.CartSegment?.CartType == CartType.SalesReturn || this.Model?.SalesViewModel?.CartSegment?.CartType == CartType.QuickSales)
                {
                    this.Model.SalesViewModel.CartSegment.CartType = AppSettings.WebReporter.DefaultCartType;
                }

                // A manual sync keeps the user's current cart type, and falls back to
                // DefaultCartType when the model, sales view model or cart is null.
                if (!this.IsNotManualSync)
                {
                    cartType = this.Model != null && this.Model.SalesViewModel != null && this.Model.SalesViewModel.CartSegment != null ? this.Model.SalesViewModel.CartSegment.CartType : AppSettings.WebReporter.DefaultCartType;

                }
                else
                {
                    // Automatic syncs follow the landing screen setting. "Order" opens a sales
                    // order, and "Collection Entry" opens collection entry only when
                    // AllowCollectionEntry is set. Any other value, including "Collection Entry"
                    // without that permission, opens an invoice. string.Equals here is an ordinal,
                    // case-sensitive comparison.
                    if (string.Equals(ConfigFileResolver.ConfigInfo.LandingScreenValue, "Order")) cartType = CartType.SalesOrder;
                    else if (string.Equals(ConfigFileResolver.ConfigInfo.LandingScreenValue, "Collection Entry") && AppSettings.WebReporter.ConfigurationFactory.AllowCollectionEntry) cartType = CartType.CollectionEntry;
                    else cartType = CartType.Invoice;
                }

                // Rebuilds the sales cart for the chosen type, then clears the one-shot refresh
                // request. After that, the next call rebuilds only if another condition above
                // holds.
                this.Model.SalesViewModel.Sales(cartType);
                AppSettings.WebReporter.ShouldRefreshDataBeforeSale = false;
            }

            // A positive interval starts scheduling on a thread-pool task that is not awaited.
            // Schedule is async void, so that task ends at its first await while the scheduling
            // goes on in the background. An interval of zero or less shuts down a running
            // scheduler instead.
            if (AppSettings.WebReporter.ConfigurationFactory.AutoSyncIntervel > 0)
            {
                // Quartz Scheduler call
                Task.Factory.StartNew(() => this.Schedule(), CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
            }
            else
            {
                this.StopScheduler();
            }
        }

        /// <summary>
        /// Posts the synchronize process.
        /// </summary>
        public async Task PostSyncProcess()
        {
            // The steps run in a fixed order. CreateVerticalObj runs before anything reads
            // Model.CurrentVertical below. GetDefaultCustomer and GetDefaultPriceLevel read
            // ConfigurationFactory, which SetConfigurationFactory must have filled beforehand.
            this.Model.CreateVerticalObj();
            Log.Info("after createVerticalObj", null, string.Empty);
            // Calling Vertical ClientHelper
            await this.AssignClientHelper(CancellationToken.None);
            Log.Info("after AssignClientHelper", null, string.Empty);
            // to load default customer
            this.GetDefaultCustomer();
            Log.Info("after GetDefaultCustomer", null, string.Empty);
            // to load default price level
            this.GetDefaultPriceLevel();
            Log.Info("after GetDefaultPriceLevel", null, string.Empty);
            // GetDefaultPriceLevel, called above, is async void and is not awaited, so
            // DefaultPriceLevelDetails may still be null while the register configuration and cart
            // type are read.
            this.AssignRegisterConfigurations();
            Log.Info("after AssignRegisterConfigurations", null, string.Empty);
            // The vertical's cart type becomes the app-wide DefaultCartType, which
            // AssigneVerticalArguments and IncrementalSyncSuccessResponse fall back to.
            OperationResult<CartType> cartTypeResult = this.Model.CurrentVertical.GetCartType(CancellationToken.None);
            AppSettings.WebReporter.DefaultCartType = cartTypeResult.Result;
            Log.Info("after cart addition", null, string.Empty);
            // Unlike AssigneVerticalArguments, this calls Schedule directly rather than through a
            // new task. Schedule is async void either way, so this call returns at its first
            // await.
            if (AppSettings.WebReporter.ConfigurationFactory.AutoSyncIntervel > 0)
            {
                this.Schedule();
            }
            else
            {
                this.StopScheduler();
            }
        }

        /// <summary>
        /// Sets the configuration factory.
        /// </summary>
        public void SetConfigurationFactory()
        {
            // Builds a new ConfigurationFactory on every call. Each repository read blocks on its
            // task's Result. A null task or a null OperationResult.Result leaves that section
            // unset on the new factory; the previous factory's data for it is not carried over.
            ConfigurationRepositryAccess configurationRepositryAccess = new ConfigurationRepositryAccess();
            ConfigurationFactory configurationFactory = new ConfigurationFactory();
            var getConfiguration = configurationRepositryAccess.GetConfigurationAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;
            if (getConfiguration?.Result != null)
            {
                // Configuration rows are converted with ToModel before they are stored as
                // interface lists. User menus, below, are stored as returned.
                configurationFactory.Configuration = new List<IConfiguration>();
                configurationFactory.Configuration.AddRange(getConfiguration.Result.Select(i => i.ToModel()));
            }

            var getRegisterConfig = configurationRepositryAccess.GetRegisterConfigurationAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;

            if (getRegisterConfig?.Result != null)
            {
                configurationFactory.RegisterConfiguration = new List<IRegisterConfiguration>();
                configurationFactory.RegisterConfiguration.AddRange(getRegisterConfig.Result.Select(i => i.ToModel()));
            }

            var getUserMenus = configurationRepositryAccess.GetUserMenusAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;
            if (getUserMenus?.Result != null)
            {
                configurationFactory.UserMenu = new List<IUserMenu>();
                configurationFactory.UserMenu.AddRange(getUserMenus.Result);
            }

            var getAccountUserMenus = configurationRepositryAccess.GetAccountUserMenusAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;

            if (getAccountUserMenus?.Result != null)
            {
                configurationFactory.AccountsUserMenu = new List<IUserMenu>();
                configurationFactory.AccountsUserMenu.AddRange(getAccountUserMenus.Result);
            }

            var getUserConfigRepo = new UserRepositryAccess().GetConfigurationAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;

            if (getUserConfigRepo?.Result != null)
            {
                configurationFactory.UserConfiguration = new List<IUserConfiguration>();
                configurationFactory.UserConfiguration.AddRange(getUserConfigRepo.Result.Select(i => i.ToModel()));
            }

            var getOrganization = new OrganizationAccess().GetOrganizationAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;
            if (getOrganization?.Result != null)
            {
                // The organization feeds TaxType, DateFormat, PlanName and IsInvoiceRestricted
                // further down, each with a fallback for a null organization.
                configurationFactory.Organization = getOrganization.Result?.ToModel();
            }

            var getLocation = this.Model.RegisterViewModel.RegisterLibraryAccess.GetLocationAsync(CancellationToken.None)?.Result;
            if (getLocation?.Result != null)
            {
                // The location result is cast with "as", so a result of another type becomes null
                // and leaves Location null. The location details below are handled the same way.
                var locationDescription = getLocation.Result as Location;
                configurationFactory.Location = locationDescription?.ToModel();
            }

            var getLocationDetail = this.Model.RegisterViewModel.RegisterLibraryAccess.GetLocationDetailsAsync(CancellationToken.None)?.Result;
            if (getLocationDetail?.Result != null)
            {
                var locationDetail = getLocationDetail.Result as OutletLocationDetails;
                configurationFactory.LocationDetails = locationDetail?.ToModel();
            }

            var getRegisterConfigs = this.Model.RegisterViewModel.RegisterLibraryAccess.GetRegisterConfigurations(CancellationToken.None)?.Result;
            if (getRegisterConfigs?.Result != null)
            {
                configurationFactory.RegisterConfigurations = getRegisterConfigs.Result;
            }

            // A null anywhere in the task, OperationResult or value chain gives false.
            this.Model.SalesViewModel.IsProductAvailableInServer = new ProductRepositryAccess().GetProuctAvailableAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result ?? false;

            // The whole OperationResult is stored, not just its value, which is why the next line
            // reads UserUIConfiguration.Result.
            this.Model.SalesViewModel.UserUIConfiguration = new SettingsProcessorAccess()?.ReadUserUIConfigurationAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;

            // An existing non-zero splitter width is kept. Only a width of 0 is replaced by the
            // saved user UI width, and it stays 0 when that is missing. For example, a current
            // width of 0 and a saved width of 420 give 420.
            AppSettings.WebReporter.GridSplitterWidth = AppSettings.WebReporter.GridSplitterWidth == 0 ? this.Model?.SalesViewModel?.UserUIConfiguration?.Result?.GridSplitterWidth ?? AppSettings.WebReporter.GridSplitterWidth : AppSettings.WebReporter.GridSplitterWidth;

            // A non-zero width becomes the column definition text as written. Otherwise the
            // right-hand option picks "3.5*", and its absence picks "6.5*". For example, a width
            // of 420 gives "420", and a width of 0 with the right-hand option off gives "6.5*".
            this.Model.SalesViewModel.RightHandUserFirstColumnDefinitionWidth = AppSettings.WebReporter.GridSplitterWidth != 0 ? AppSettings.WebReporter.GridSplitterWidth.ToString() :
                    ConfigFileResolver.ConfigInfo.EnableRightHandOption ? "3.5*" :
                    "6.5*";

            // The new factory replaces the app-wide one here, before the tag lookups below fill
            // its remaining properties. Lookups are independent of each other except where a later
            // line reads a property set earlier, as noted.
            AppSettings.WebReporter.ConfigurationFactory = configurationFactory;
            AppSettings.WebReporter.ConfigurationFactory.RoundOffValue = AppSettings.WebReporter.GetConfigIntValues(2, "APP_RNDOFF");
            int defaultQty = AppSettings.WebReporter.GetConfigIntValues(default, "FCSQTY");
            AppSettings.WebReporter.ConfigurationFactory.DefaultQty = defaultQty;
            AppSettings.WebReporter.ConfigurationFactory.IsWeighable = AppSettings.WebReporter.GetConfigBoolValues("ENBWGSCL");
            AppSettings.WebReporter.ConfigurationFactory.DecimalDigits = AppSettings.WebReporter.GetConfigIntValues(2, "DECDIGT");//2 - Should Display Max 2 Digit DecPlac in Summary                                                                                     
            AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscount = AppSettings.WebReporter.GetConfigDoubleValues(100, "MAXBD");
            AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscountAmount = AppSettings.WebReporter.GetConfigDoubleValues(default, "MX_BDISA"); //MX_BDISA
            AppSettings.WebReporter.ConfigurationFactory.EnablePriceLevels = AppSettings.WebReporter.GetConfigBoolValues("PRCELVL");
            AppSettings.WebReporter.ConfigurationFactory.DefaultBillDiscount = AppSettings.WebReporter.GetConfigDoubleValues(default, "DEFBD");
            AppSettings.WebReporter.ConfigurationFactory.IsUnicode = AppSettings.WebReporter.GetConfigBoolValues("MULNG");
            AppSettings.WebReporter.ConfigurationFactory.FindIMEI = AppSettings.WebReporter.GetConfigBoolValues("FND_IMEI");
            // A missing BILL_SEQ tag gives an empty string, which is not "0", so
            // CounterInvoiceSequence is turned off only by an explicit value of "0". For example,
            // absent gives true, "1" gives true, and "0" gives false.
            string billSequence = AppSettings.WebReporter.ConfigurationFactory.Configuration?.FirstOrDefault(i => i.TagId?.Trim() == "BILL_SEQ")?.ConfigValue ?? string.Empty;
            AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence = billSequence != "0";
            // Copies DefaultBillDiscount, which is set a few lines above, so this must stay after
            // that assignment.
            this.Model.SalesViewModel.BillDiscount = AppSettings.WebReporter.ConfigurationFactory.DefaultBillDiscount;
            // Convert.ToInt64 turns a missing DEFPL value (null) into 0, which
            // GetDefaultPriceLevel treats as "no default". A non-numeric value throws
            // FormatException and ends this method before the remaining settings are assigned.
            AppSettings.WebReporter.ConfigurationFactory.DefaultPriceLevelId = Convert.ToInt64(AppSettings.WebReporter.ConfigurationFactory.Configuration?.FirstOrDefault(i => i.TagId?.Trim() == "DEFPL")?.ConfigValue);
           
            // When configuration id 1502 exists, a value of 1 selects "VAT" and any other value
            // selects "GST". Otherwise the organization's TaxType is used, with "GST" when the
            // organization or its tax type is null.
            if (AppSettings.WebReporter.IsConfigExistsBasedOnId(1502))
            {
                int taxtype = AppSettings.WebReporter.GetConfigIntValuesFromId(2, 1502);
                AppSettings.WebReporter.ConfigurationFactory.TaxType = taxtype == 1 ? "VAT" : "GST";
            }
            else
            {
                AppSettings.WebReporter.ConfigurationFactory.TaxType = AppSettings.WebReporter.ConfigurationFactory.Organization?.TaxType ?? "GST";
            }

            // Reads TaxType from the line above. "VAT" and "GVAT" in any letter case set
            // IsVATTaxType, so "gst" or "GST" leaves it false.
            AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType = AppSettings.WebReporter.ConfigurationFactory.TaxType.Equals("VAT", StringComparison.OrdinalIgnoreCase) || AppSettings.WebReporter.ConfigurationFactory.TaxType.Equals("GVAT", StringComparison.OrdinalIgnoreCase);
            AppSettings.WebReporter.IsGlobalLiveStockEnabled = AppSettings.WebReporter.GetConfigBoolValues("LIVSTCK");
            AppSettings.WebReporter.ConfigurationFactory.DefaultConversion = AppSettings.WebReporter.GetConfigIntValues(default(int), "DEFCONV");
            int invoiceThroughSo = AppSettings.WebReporter.GetConfigIntValues(default, "INVTHRSO");
            // INVTHRSO values 1 and 2 both allow invoicing through a sales order. A value of 0 or
            // any other number does not.
            AppSettings.WebReporter.ConfigurationFactory.AllowInvoiceThroughSO = invoiceThroughSo == 1 || invoiceThroughSo == 2;
            AppSettings.WebReporter.ConfigurationFactory.AllowRemarksForOpenItem = AppSettings.WebReporter.GetConfigBoolValues("OPEN_ITEM_RMRK");
            AppSettings.WebReporter.ConfigurationFactory.AvgSalesQtyinDays = AppSettings.WebReporter.GetConfigIntValues(45, "RODSALAVG");
            AppSettings.WebReporter.ConfigurationFactory.CustomerMandatoryForRRN = AppSettings.WebReporter.GetConfigBoolValues("RRN_CUSMA");
            AppSettings.WebReporter.ConfigurationFactory.CustomerMandatory = AppSettings.WebReporter.GetConfigBoolValues("MOB_CUSMU");
            AppSettings.WebReporter.ConfigurationFactory.CreateCreditNoteFromExistingRrnCn = AppSettings.WebReporter.GetConfigBoolValues("ALW_CN");
            AppSettings.WebReporter.ConfigurationFactory.ShowCustomerBalanceInRRN = AppSettings.WebReporter.GetConfigBoolValues("RRN_SHBAL");
            // Set to false unconditionally; no configuration tag is consulted.
            AppSettings.WebReporter.ConfigurationFactory.IsSalesManPasswordRequired = false;
            AppSettings.WebReporter.ConfigurationFactory.ShouldPreLoadTenderAmount = AppSettings.WebReporter.GetConfigBoolValues(true, "LD_TNDR"); //LD_TNDR
            AppSettings.WebReporter.ConfigurationFactory.ShouldCallServiceSale = AppSettings.WebReporter.GetConfigBoolValues("INTG_SRV_POST");
            AppSettings.WebReporter.ConfigurationFactory.AllowMultipleConfigurationInWeighableBarcode = AppSettings.WebReporter.GetConfigBoolValues("WBMULT"); //WBMULT
            AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode = AppSettings.WebReporter.GetConfigIntValues(default, "BDMODE"); //BDMODE
            AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode = AppSettings.WebReporter.GetConfigIntValues(default, "IDMODE"); //IDMODE
            AppSettings.WebReporter.ConfigurationFactory.AllowedOrgLevelDiscountType = AppSettings.WebReporter.GetConfigIntValues(3, "ALWDISC"); //ALWDISC
            AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode = AppSettings.WebReporter.GetUserConfigIntValues(0, "UBDMODE"); //UBDMODE
            AppSettings.WebReporter.ConfigurationFactory.AllowedUserItemDiscountMode = AppSettings.WebReporter.GetUserConfigIntValues(0, "UIDMODE"); //UIDMODE
            AppSettings.WebReporter.ConfigurationFactory.AllowUserDeliveryOption = AppSettings.WebReporter.GetUserConfigBoolValues("SHWDO");
            AppSettings.WebReporter.ConfigurationFactory.AllowUserProductsOnlyByScan = AppSettings.WebReporter.GetUserConfigBoolValues("ALEDTSQ");  //ALEDTSQ
            AppSettings.WebReporter.ConfigurationFactory.UserWiseMaxBillDiscount = AppSettings.WebReporter.GetUserDoubleValues(100, "MXBDPER");
            AppSettings.WebReporter.ConfigurationFactory.AllowUserCreditSale = AppSettings.WebReporter.GetUserConfigBoolValues("ALCRD");
            AppSettings.WebReporter.ConfigurationFactory.CustomerPermission = AppSettings.WebReporter.GetUserConfigIntValues(1, "CUSTPER");
            AppSettings.WebReporter.ConfigurationFactory.UserMaxPrice = AppSettings.WebReporter.GetUserConfigIntValues(0, "MAXPRICE");
            AppSettings.WebReporter.ConfigurationFactory.UserMinPrice = AppSettings.WebReporter.GetUserConfigIntValues(0, "MINPRICE");
            AppSettings.WebReporter.ConfigurationFactory.AllowUserCashIn = AppSettings.WebReporter.GetUserConfigIntValues(0, "ALCIN");
            AppSettings.WebReporter.ConfigurationFactory.AllowUserCashOut = AppSettings.WebReporter.GetUserConfigIntValues(0, "ALCOUT");
            AppSettings.WebReporter.ConfigurationFactory.AllowItemDiscount = AppSettings.WebReporter.GetUserConfigBoolValues("AIDISC");
            AppSettings.WebReporter.ConfigurationFactory.DeliveryCharge = AppSettings.WebReporter.GetUserConfigBoolValues("DECHRG");
            AppSettings.WebReporter.ConfigurationFactory.PackingCharge = AppSettings.WebReporter.GetUserConfigBoolValues("PACCHRG");
            AppSettings.WebReporter.ConfigurationFactory.FreightCharge = AppSettings.WebReporter.GetUserConfigBoolValues("FRCHRG");
            AppSettings.WebReporter.ConfigurationFactory.MiscelleneousCharge = AppSettings.WebReporter.GetUserConfigBoolValues("MSCCHRG");
            AppSettings.WebReporter.ConfigurationFactory.AdditionalValidationForRRN = AppSettings.WebReporter.GetConfigBoolValues("RRN_ADDCON"); //RRN_ADDCON
            int barCodeScanning = AppSettings.WebReporter.GetConfigIntValues(default, "AFPBE"); //AFPBE                                                            
            // AFPBE values 1 and 2 set SerachByScanOnly. A value of 0 or any other number clears
            // it.
            AppSettings.WebReporter.ConfigurationFactory.SerachByScanOnly = barCodeScanning == 2 || barCodeScanning == 1; //1- Bar, 2-Key and Bar, 0 - Both
            AppSettings.WebReporter.ConfigurationFactory.AlertMinimumStock = AppSettings.WebReporter.GetConfigBoolValues("GBMINSTK"); //GBMINSTK
            AppSettings.WebReporter.ConfigurationFactory.ConfirmBeforePrint = AppSettings.WebReporter.GetConfigBoolValues("CNFPRT"); //CNFPRT
            AppSettings.WebReporter.ConfigurationFactory.ConfirmOffersOnlyBeforePayment = AppSettings.WebReporter.GetConfigBoolValues("INSTOFFER"); //INSTOFFER
            AppSettings.WebReporter.ConfigurationFactory.PerformCustomerAdditionFirstBeforeBilling = AppSettings.WebReporter.GetConfigBoolValues("CUS_ADDFI"); //CUS_ADDFI
            AppSettings.WebReporter.ConfigurationFactory.AcceptLastNDaysBillsForCancel = AppSettings.WebReporter.GetConfigIntValues(0, "CLNDYBIL"); //CLNDYBIL
            AppSettings.WebReporter.ConfigurationFactory.BillCancelOnlyAllowedDuebillPayment = AppSettings.WebReporter.GetConfigBoolValues("CLDUEBIL"); //CLDUEBIL
            AppSettings.WebReporter.ConfigurationFactory.BillCancelOnlyAllowedNonCashPayment = AppSettings.WebReporter.GetConfigBoolValues("CLOTHTEN"); //CLOTHTEN
            int cancelReasonType = AppSettings.WebReporter.GetConfigIntValues(0, "SBCAREAS");
            // Enum.ToObject does not check that the number is defined, so an unlisted SBCAREAS
            // value gives an unnamed BillCancelReasonType value rather than an error.
            AppSettings.WebReporter.ConfigurationFactory.BillCancelReasonType = (BillCancelReasonType)Enum.ToObject(typeof(BillCancelReasonType), cancelReasonType);
            AppSettings.WebReporter.ConfigurationFactory.AllowManualBillNumber = AppSettings.WebReporter.GetConfigBoolValues("MBEIWSR"); //MBEIWSR
            AppSettings.WebReporter.ConfigurationFactory.AllowReturnOnlyWithBillNumber = AppSettings.WebReporter.GetConfigBoolValues("ASRWB"); // ASRWB
            AppSettings.WebReporter.ConfigurationFactory.SalesOrderExpiryDate = AppSettings.WebReporter.GetConfigIntValues(default, "SO_EXP_DT"); // In Days
            AppSettings.WebReporter.ConfigurationFactory.PhysicalStockReconcillation = AppSettings.WebReporter.GetConfigBoolValues("PHYSTKATM");
            AppSettings.WebReporter.ConfigurationFactory.PaymentAccess = AppSettings.WebReporter.GetUserConfigStringValues("DBPAYACS");  //DBPAYACS
            AppSettings.WebReporter.ConfigurationFactory.AllowEmbeddedBarcode = AppSettings.WebReporter.GetConfigBoolValues("EM_BC"); //EM_BC
            // ITMGROUP overrides the local configuration file only when the tag exists; otherwise
            // the file's DisableItemGrouping applies.
            if (AppSettings.WebReporter.IsConfigExistsBasedOnTagId("ITMGROUP"))
            {
                AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping = AppSettings.WebReporter.GetConfigBoolValues("ITMGROUP");
            }
            else
            {
                AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping = ConfigFileResolver.ConfigInfo.DisableItemGrouping;
            }

            // Taken from the local configuration file with no server tag to override it.
            AppSettings.WebReporter.ConfigurationFactory.ItemAdditionOnSequenceOrder = ConfigFileResolver.ConfigInfo.ItemAdditionOnSequenceOrder;

            // Automatic batch selection is on when either the user-level or the organization-level
            // AUBAT flag is set.
            AppSettings.WebReporter.ConfigurationFactory.AutoBatchSelection = AppSettings.WebReporter.GetUserConfigBoolValues("AUBAT") || AppSettings.WebReporter.GetConfigBoolValues("AUBAT");
            AppSettings.WebReporter.ConfigurationFactory.DoNotConsiderRatesInBatches = AppSettings.WebReporter.GetUserConfigBoolValues("DNCRBAT");

            //Price Level Changes
            AppSettings.WebReporter.ConfigurationFactory.AllowItemWisePriceLevel = AppSettings.WebReporter.IsConfigExistsBasedOnTagId("PLITEM") ? AppSettings.WebReporter.GetConfigBoolValues("PLITEM") : true; //PLITEM
            AppSettings.WebReporter.ConfigurationFactory.CustomerAliasSearch = AppSettings.WebReporter.GetConfigBoolValues("ALIASSRCH");

            AppSettings.WebReporter.ConfigurationFactory.DisplayInactiveRep = AppSettings.WebReporter.GetConfigBoolValues("DISINACTREP");
            AppSettings.WebReporter.ConfigurationFactory.RestrictDiscountIfPriceLevelApplied = AppSettings.WebReporter.CurrentBaseProduct.RestrictDiscountIfPriceLevelApplied;
            AppSettings.WebReporter.ConfigurationFactory.RestrictOffersIfPriceLevelApplied = AppSettings.WebReporter.CurrentBaseProduct.RestrictOffersIfPriceLevelApplied;
            // The credit-days and credit-limit blocks each turn on when either the user-level or
            // the organization-level flag is set.
            AppSettings.WebReporter.ConfigurationFactory.CreditDaysValidationBlocking = AppSettings.WebReporter.GetUserConfigBoolValues("CRDAYVAL") || AppSettings.WebReporter.GetConfigBoolValues("CRDAYVAL"); //CRDAYVAL
            AppSettings.WebReporter.ConfigurationFactory.CreditLimitValidationBlocking = AppSettings.WebReporter.GetUserConfigBoolValues("CRLIMVAL") || AppSettings.WebReporter.GetConfigBoolValues("CRLIMVAL"); //CRLIMVAL                                                       
            //For Popup Block 
            AppSettings.WebReporter.ConfigurationFactory.RestrictSplitTender = AppSettings.WebReporter.GetConfigBoolValues("DNALSPPAY");
            AppSettings.WebReporter.ConfigurationFactory.ItemDeleteConfirmation = AppSettings.WebReporter.GetConfigBoolValues("ITRMVCONF");
            AppSettings.WebReporter.ConfigurationFactory.BatchLOVUsingCTRLENTERKey = AppSettings.WebReporter.GetConfigBoolValues("SELBATCTEN"); //SELBATCTEN
            AppSettings.WebReporter.ConfigurationFactory.SellingRateFromItemMaster = AppSettings.WebReporter.GetConfigBoolValues("RTFMA"); //RTFMA
            AppSettings.WebReporter.ConfigurationFactory.IsDynamicAssembly = AppSettings.WebReporter.GetConfigBoolValues("SQ_DYNRFA");
            // Like ITMGROUP, TRANFETOFF overrides the configuration file's
            // TransactionFetchFromOffline only when the tag exists.
            if (AppSettings.WebReporter.IsConfigExistsBasedOnTagId("TRANFETOFF"))
            {
                AppSettings.WebReporter.ConfigurationFactory.TransacionFetchFromOffline = AppSettings.WebReporter.GetConfigBoolValues("TRANFETOFF"); //TRANFETOFF
            }
            else
            {
                AppSettings.WebReporter.ConfigurationFactory.TransacionFetchFromOffline = ConfigFileResolver.ConfigInfo.TransactionFetchFromOffline;
            }

            AppSettings.WebReporter.ConfigurationFactory.AppendCounterCodeAsBillPrefix = AppSettings.WebReporter.GetConfigIntValues(0, "GST_BILLPK"); //GST_BILLPK
            AppSettings.WebReporter.ConfigurationFactory.ItemWiseDiscountAllowed = AppSettings.WebReporter.GetConfigBoolValues("ITEMWISDIS"); //ITEMWISDIS
            AppSettings.WebReporter.ConfigurationFactory.RestrictBillDiscIfItemDiscApplied = AppSettings.WebReporter.GetConfigBoolValues("SQ_DACDISC"); //SQ_DACDISC
            AppSettings.WebReporter.ConfigurationFactory.ScannedItemNotFoundPopupHideUsingCtrlEnter = AppSettings.WebReporter.GetConfigBoolValues("POPUPCLETR"); //POPUPCLETR
            AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime = AppSettings.WebReporter.GetConfigBoolValues("SH_PRNPRF"); //SH_PRNPRF
            AppSettings.WebReporter.ConfigurationFactory.SellingRateShouldNotBeLessThanLandingCost = AppSettings.WebReporter.GetConfigBoolValues("SELRATELAN"); //SELRATELAN
            AppSettings.WebReporter.ConfigurationFactory.SellingRateShouldNotBeLessThanPurchasePrice = AppSettings.WebReporter.GetConfigBoolValues("AL_R_LT_PR"); //AL_R_LT_PR
            AppSettings.WebReporter.ConfigurationFactory.RateEditAllowMrpValidation = AppSettings.WebReporter.GetConfigBoolValues("AL_GT_MRP"); //AL_GT_MRP   
            AppSettings.WebReporter.ConfigurationFactory.IsPricePolicyEnabled = AppSettings.WebReporter.GetConfigBoolValues("RATE_POLY"); //RATE_POLY;
            AppSettings.WebReporter.ConfigurationFactory.SalesPersonDisabled = AppSettings.WebReporter.GetConfigBoolValues("SPRSDS"); //SPRSDS;
            AppSettings.WebReporter.ConfigurationFactory.OrderSalesPersonMandatory = AppSettings.WebReporter.GetConfigBoolValues("ORDERSM"); //ORDERSM;
            // Multi-currency sales default to on when MULTCURSAL is absent.
            if (AppSettings.WebReporter.IsConfigExistsBasedOnTagId("MULTCURSAL"))
            {
                AppSettings.WebReporter.ConfigurationFactory.MultiCurrencyInSales = AppSettings.WebReporter.GetConfigBoolValues("MULTCURSAL"); //MULTCURSAL;
            }
            else
            {
                AppSettings.WebReporter.ConfigurationFactory.MultiCurrencyInSales = true;
            }

            AppSettings.WebReporter.ConfigurationFactory.AllowReturnInSales = AppSettings.WebReporter.GetConfigBoolValues("ALWRNSAL"); //ALWRNSAL;
            // Ignoring the credit limit needs both the organization flag and the user's flag. The
            // credit-days line below works the same way, so either flag alone leaves the check in
            // force.
            AppSettings.WebReporter.ConfigurationFactory.DontConsiderCreditLimit = AppSettings.WebReporter.GetConfigBoolValues("CRLIMSEC") && AppSettings.WebReporter.GetUserConfigBoolValues("DNCONCRLIM"); //CRLIMSEC
            AppSettings.WebReporter.ConfigurationFactory.DontConsiderCreditDays = AppSettings.WebReporter.GetConfigBoolValues("CUSCRSEC") && AppSettings.WebReporter.GetUserConfigBoolValues("DNTCUSCR"); //CUSCRSEC
                                                                                                                                                                                                                                                 //Privillage Usermenu              
            AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderOption = AppSettings.WebReporter.GetUserMenusBoolValues("SORDER");
            // SORDER is read twice: as a user-menu flag on the line above and as a user
            // configuration integer here.
            AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate = AppSettings.WebReporter.GetUserConfigIntValues(0, "SORDER");
            AppSettings.WebReporter.ConfigurationFactory.AllowSalesReturnOption = AppSettings.WebReporter.GetUserMenusBoolValues("SRETURN");
            // Receipts need all four: the app type and the base product must support them, and the
            // user must have both the COLLECTION accounts menu and the ACCOUNTS menu.
            AppSettings.WebReporter.ConfigurationFactory.AllowReceiptOption = AppSettings.WebReporter.AppType.IsReceiptsApplicable && AppSettings.WebReporter.CurrentBaseProduct.IsReceiptsApplicable && AppSettings.WebReporter.GetAccountsUserMenusBoolValues("COLLECTION") && AppSettings.WebReporter.GetUserMenusBoolValues("ACCOUNTS");
            AppSettings.WebReporter.ConfigurationFactory.AllowBulkOrderConversionOption = AppSettings.WebReporter.GetUserMenusBoolValues("BULKORDER");
            AppSettings.WebReporter.ConfigurationFactory.AllowCollectionEntry = AppSettings.WebReporter.GetUserMenusBoolValues("DB_COLLECT");
            AppSettings.WebReporter.ConfigurationFactory.IsServerDateValidationRequired = AppSettings.WebReporter.GetConfigBoolValues("VALSEDT");
            AppSettings.WebReporter.ConfigurationFactory.IsFullBillReturnEnabled = AppSettings.WebReporter.GetConfigBoolValues("FLBLRET"); //FLBLRET
            AppSettings.WebReporter.ConfigurationFactory.AllowBackDatedEntries = AppSettings.WebReporter.GetUserConfigBoolValues("BKDTSLR"); //BKDTSLR
            AppSettings.WebReporter.ConfigurationFactory.RestrictPaymentTypes = AppSettings.WebReporter.GetUserConfigBoolValues("RESTRICTPAYMENT"); //RESTRICTPAYMENT
            AppSettings.WebReporter.ConfigurationFactory.DefaultTender = AppSettings.WebReporter.GetUserConfigStringValues("DEFAULTTENDER"); //DEFAULTTENDER
            // Falls back to FreeSelectionMode.Any when FREESELECTION gives no other value.
            AppSettings.WebReporter.ConfigurationFactory.FreeSelectionMode = AppSettings.WebReporter.GetUserConfigEnumValue(FreeSelectionMode.Any, "FREESELECTION"); //FREESELECTION
            AppSettings.WebReporter.ConfigurationFactory.NoOfDaysAllowedForBackDateEntries = AppSettings.WebReporter.GetConfigIntValues(default, "BKDTDAY"); //BKDTDAY
            AppSettings.WebReporter.ConfigurationFactory.ConsiderStockUptoBackDatedEntry = AppSettings.WebReporter.GetConfigBoolValues("BKDTSTK"); //BKDTSTK
            AppSettings.WebReporter.ConfigurationFactory.AcceptLastNDaysBillsForEdit = AppSettings.WebReporter.GetConfigIntValues(0, "DYALEDT"); //DYALEDT
            AppSettings.WebReporter.ConfigurationFactory.AllowSOToSalesOption = AppSettings.WebReporter.GetUserMenusBoolValues("SO_TO_BILL"); //SO_TO_BILL
                                                                                                                                                               //Additional Modules
            AppSettings.WebReporter.ConfigurationFactory.MandateSessionCloseWhileExit = AppSettings.WebReporter.GetConfigBoolValues("MANSESS"); //MANSESS
            // Comes from the current base product rather than a configuration tag.
            AppSettings.WebReporter.ConfigurationFactory.ShowDeliveryOptions = AppSettings.WebReporter.CurrentBaseProduct.ShowDeliveryOption();
            AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity = AppSettings.WebReporter.GetConfigBoolValues("SHOFREE");  //SHOFREE
            AppSettings.WebReporter.ConfigurationFactory.ApplyOfferForSalesOrder = AppSettings.WebReporter.GetConfigBoolValues("APOFFERSO");
            AppSettings.WebReporter.ConfigurationFactory.AllowMultipleCustomersInCollectionEntry = AppSettings.WebReporter.GetConfigBoolValues("MCUSDBC");

            // Read from register-level configuration, unlike the organization and user lookups
            // around it.
            AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation = AppSettings.WebReporter.GetRegisterConfigValues("PHARM_CTR");
            AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart = AppSettings.WebReporter.GetConfigBoolValues("SIMGCRT");
            AppSettings.WebReporter.ConfigurationFactory.Settlement = AppSettings.WebReporter.GetConfigBoolValues("STTLMNT");
            AppSettings.WebReporter.ConfigurationFactory.SameDaySettlement = AppSettings.WebReporter.GetConfigBoolValues("SDSTMT");
            //For Online Orders
            AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled = AppSettings.WebReporter.GetConfigBoolValues("AUTOSO");
            //For Package Based Tracking
            AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking = AppSettings.WebReporter.GetConfigBoolValues("PKGTRK");

            //For Customer Invoice to Order cart
            AppSettings.WebReporter.ConfigurationFactory.CustomerInvoiceToOrder = AppSettings.WebReporter.GetConfigBoolValues("SOADDRTOINV");

            // DNGRBAT overrides the configuration file's DoNotGroupBatches only when the tag
            // exists.
            if (AppSettings.WebReporter.IsConfigExistsBasedOnTagId("DNGRBAT"))
            {
                AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches = AppSettings.WebReporter.GetConfigBoolValues("DNGRBAT");
            }
            else
            {
                AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches = ConfigFileResolver.ConfigInfo.DoNotGroupBatches;
            }

            // Presence is checked in the user configuration. When SHSESSUM is absent the property
            // is set to null, so an unset value can be told apart from true and false.
            if (AppSettings.WebReporter.IsUserConfigExistsBasedOnTagId("SHSESSUM"))
            {
                AppSettings.WebReporter.ConfigurationFactory.ShowSessionSummary = AppSettings.WebReporter.GetConfigBoolValues("SHSESSUM");
            }
            else
            {
                AppSettings.WebReporter.ConfigurationFactory.ShowSessionSummary = null;
            }

            AppSettings.WebReporter.ConfigurationFactory.AssignCustomerInfoToShippingAddress = AppSettings.WebReporter.GetConfigBoolValues("ACUSSHIP");
            AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockBatches = AppSettings.WebReporter.GetConfigBoolValues("DNTSWZERO");
            AppSettings.WebReporter.ConfigurationFactory.DisplayCartOrderAsDescending = AppSettings.WebReporter.GetConfigBoolValues("ITMADDORD");
            AppSettings.WebReporter.ConfigurationFactory.OfferStreamDiscountOption = AppSettings.WebReporter.GetConfigBoolValues("ATMNOFFER");

            AppSettings.WebReporter.ConfigurationFactory.NifMandatoryForBillMoreThan = AppSettings.WebReporter.GetConfigDoubleValues(default, "NIFCRCC");
            AppSettings.WebReporter.ConfigurationFactory.WalkInCustomerID = AppSettings.WebReporter.GetConfigLongValues(default, "WLKCUSTID");
            AppSettings.WebReporter.ConfigurationFactory.NifMandatoryForCustomers = AppSettings.WebReporter.GetConfigBoolValues("NIFCMAN");

            AppSettings.WebReporter.ConfigurationFactory.ShowlastNdaysbills = AppSettings.WebReporter.GetConfigIntValues(0, "SHLSTBIL");
            AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockItem = AppSettings.WebReporter.GetConfigBoolValues("DSZRITM");
            AppSettings.WebReporter.ConfigurationFactory.ApplyAllOffer = AppSettings.WebReporter.GetConfigBoolValues("SPSCFTOFF");

            AppSettings.WebReporter.ConfigurationFactory.RestrictBillingWithOfflineStockMoreThanNDays = AppSettings.WebReporter.GetConfigIntValues(0, "NDAOFFST");

            //Reset AutoSync Scheduler
            AppSettings.WebReporter.ResetAutoSyncScheduler = AppSettings.WebReporter.GetConfigIntValues(default(int), "AUTSYIN") != this.AutoSyncIntervalOldValue;
            // ResetAutoSyncScheduler was computed on the line above by comparing the new AUTSYIN
            // reading with AutoSyncIntervalOldValue, so that comparison must run before the old
            // value is overwritten here. Schedule reads the flag to decide whether to rebuild a
            // running scheduler.
            this.AutoSyncIntervalOldValue = AppSettings.WebReporter.GetConfigIntValues(default(int), "AUTSYIN");
            AppSettings.WebReporter.ConfigurationFactory.AutoSyncIntervel = AppSettings.WebReporter.GetConfigIntValues(0, "AUTSYIN");

            AppSettings.WebReporter.ConfigurationFactory.DontAllowBillingPriceMaster = AppSettings.WebReporter.GetConfigBoolValues("DNTPRMAS");
            // CRLIMERR defaults to true when absent, so credit sales past the limit stay
            // restricted unless explicitly allowed.
            AppSettings.WebReporter.ConfigurationFactory.RestrictCreditSaleAfterLimitReached = AppSettings.WebReporter.IsConfigExistsBasedOnTagId("CRLIMERR") ? AppSettings.WebReporter.GetConfigBoolValues("CRLIMERR") : true;
            // Starts as true and is replaced further down only when ITCNVRT exists.
            AppSettings.WebReporter.ConfigurationFactory.ApplySellingRateFromConversionMaster = true;
            AppSettings.WebReporter.ConfigurationFactory.ShowAddressInSearchLov = AppSettings.WebReporter.GetConfigBoolValues("SHADRLV");
            AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula = ConfigFileResolver.ConfigInfo.ExecuteJSTaxFormula;
            // Every "E" in the organization's date format becomes "d". A null organization or
            // format leaves DateFormat null.
            AppSettings.WebReporter.ConfigurationFactory.DateFormat = AppSettings.WebReporter.ConfigurationFactory?.Organization?.DateFormat?.Replace("E", "d");
            AppSettings.WebReporter.PlanName = AppSettings.WebReporter.ConfigurationFactory?.Organization?.PlanName ?? string.Empty;
            AppSettings.WebReporter.IsInvoiceRestricted = AppSettings.WebReporter.ConfigurationFactory?.Organization?.IsInvoiceRestricted ?? false;

            if (AppSettings.WebReporter.IsConfigExistsBasedOnTagId("ITCNVRT"))
            {
                AppSettings.WebReporter.ConfigurationFactory.ApplySellingRateFromConversionMaster = AppSettings.WebReporter.GetConfigBoolValues("ITCNVRT"); //ITCNVRT
            }

            AppSettings.WebReporter.ConfigurationFactory.ControlOnMinimumMargin = AppSettings.WebReporter.GetUserConfigBoolValues("CTRLMIN") || AppSettings.WebReporter.GetConfigBoolValues("CTRLMIN");
            AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig = AppSettings.WebReporter.GetConfigDoubleValues(default, "MINMARPR");
            AppSettings.WebReporter.ConfigurationFactory.WarningOnMinimumMarginControl = AppSettings.WebReporter.GetUserConfigBoolValues("WARMIN") || AppSettings.WebReporter.GetConfigBoolValues("WARMIN");
            AppSettings.WebReporter.ConfigurationFactory.ShowProfitInBilling = AppSettings.WebReporter.GetUserConfigBoolValues("SHPBILL") || AppSettings.WebReporter.GetConfigBoolValues("SHPBILL");
            AppSettings.WebReporter.ConfigurationFactory.ConfigurationsForProfit = AppSettings.WebReporter.GetConfigStringValues("PROFCONFIG");
            AppSettings.WebReporter.ConfigurationFactory.ScanOnlyByItemAliasName = AppSettings.WebReporter.GetConfigBoolValues("SCITALS");
            AppSettings.WebReporter.ConfigurationFactory.FreeQuantityAutoSelection = AppSettings.WebReporter.GetConfigBoolValues("FREEAUTO");
            AppSettings.WebReporter.ConfigurationFactory.FreeValidation = AppSettings.WebReporter.GetUserConfigBoolValues("FREEVALID");
            AppSettings.WebReporter.ConfigurationFactory.DoNotAllowIfExpiryIsWithinNDays = AppSettings.WebReporter.GetConfigIntValues(default, "DAEXP");
            AppSettings.WebReporter.ConfigurationFactory.WarnIfExpiryIsWithinNDays = AppSettings.WebReporter.GetConfigIntValues(default, "WAEXP");
            // STOCKFLOW falls back to -1.
            AppSettings.WebReporter.ConfigurationFactory.StockFlow = AppSettings.WebReporter.GetConfigIntValues(-1, "STOCKFLOW");
            AppSettings.WebReporter.ConfigurationFactory.ShowBatchNoInAdditionalInformation = AppSettings.WebReporter.GetConfigBoolValues("SHOWBATCH");
            AppSettings.WebReporter.ConfigurationFactory.ShowDealerAppAcknowledgement = AppSettings.WebReporter.GetConfigBoolValues("DRAPROV");
            AppSettings.WebReporter.ConfigurationFactory.DontSyncCustomerMaster = ConfigFileResolver.ConfigInfo.DontSyncCustomerMaster;
            AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders = AppSettings.WebReporter.GetConfigBoolValues("ONORDER");
            AppSettings.WebReporter.ConfigurationFactory.SalesOrderCancel = AppSettings.WebReporter.GetUserConfigBoolValues("ORDCNL");
            AppSettings.WebReporter.ConfigurationFactory.SalesOrderEdit = AppSettings.WebReporter.GetUserConfigBoolValues("ORDEDIT");

            AppSettings.WebReporter.ConfigurationFactory.ViewPreviousRates = AppSettings.WebReporter.GetConfigBoolValues("RATEHISTRY") || AppSettings.WebReporter.GetUserConfigBoolValues("RATEHISTRY");
            AppSettings.WebReporter.ConfigurationFactory.RestrictOrSplitInvoiceBasedOnLimit = AppSettings.WebReporter.GetConfigStringValues("BLKSALE", "0");

            AppSettings.WebReporter.ConfigurationFactory.PaymentAccess = AppSettings.WebReporter.GetUserConfigStringValues("DBPAYACS");

            AppSettings.WebReporter.ConfigurationFactory.AllowCollectionDue = AppSettings.WebReporter.GetUserConfigBoolValues("COLLECTIONDUE");
            AppSettings.WebReporter.ConfigurationFactory.SaveQuickAddCustomer = AppSettings.WebReporter.GetConfigBoolValues("SVCUSTCART");
            AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales = AppSettings.WebReporter.GetConfigBoolValues("JANTSAL");
            AppSettings.WebReporter.ConfigurationFactory.PromptAdvanceAmount = AppSettings.WebReporter.GetConfigBoolValues("ADVADM");
            AppSettings.WebReporter.ConfigurationFactory.AllowRateEditInSales = AppSettings.WebReporter.GetConfigBoolValues("REDIT");

            // Each scanning lookup is enabled only when its local table has at least one row, so
            // empty tables are not searched while scanning.
            AppSettings.WebReporter.ConfigurationFactory.ShouldCheckEasyBarcodeForScanning = this.Model.SyncHelper.SyncEngine.SQLiteConnection.Table<EasyBarcode>()?.Any() ?? false;
            AppSettings.WebReporter.ConfigurationFactory.ShouldCheckEancodeDetailForScanning = this.Model.SyncHelper.SyncEngine.SQLiteConnection.Table<EanCodeDetail>()?.Any() ?? false;
            AppSettings.WebReporter.ConfigurationFactory.ShouldCheckMatrixEancodeForScanning = this.Model.SyncHelper.SyncEngine.SQLiteConnection.Table<MatrixEanCode>()?.Any() ?? false;
            AppSettings.WebReporter.ConfigurationFactory.ShouldCheckSerialNoForScanning = this.Model.SyncHelper.SyncEngine.SQLiteConnection.Table<SerialNumberDetail>()?.Any() ?? false;
            AppSettings.WebReporter.ConfigurationFactory.AllowSalesOption = AppSettings.WebReporter.GetUserMenusBoolValues("SBILL");
            AppSettings.WebReporter.ConfigurationFactory.DontAllowItemIfEANCodeMapped = AppSettings.WebReporter.GetConfigBoolValues("DNALENCD");
            AppSettings.WebReporter.ConfigurationFactory.AllowTransactionOption = AppSettings.WebReporter.GetUserMenuBoolValues(1, "REPRINT");
            AppSettings.WebReporter.ConfigurationFactory.AllowSession = AppSettings.WebReporter.GetUserMenuBoolValues(1, "session");

            // Weighable barcode profile, tax list and tax slab list are replaced only when the
            // repository returns a value. Otherwise the values from an earlier load stay in
            // AppSettings.
            var getWeighableBarcode = new WeighableBarcodeRepositry().GetWeighableBarcodeAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result;
            if (getWeighableBarcode.Result != null)
            {
                AppSettings.WebReporter.WeighableBarcodeProfile = getWeighableBarcode.Result;
            }

            TaxesRepository taxesRepository = new TaxesRepository();
            var getTaxList = taxesRepository.GetTaxList(this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result;
            if (getTaxList.Result != null)
            {
                AppSettings.WebReporter.TaxList = getTaxList.Result;
            }

            var getTaxSlabList = taxesRepository.GetTaxSlabList(this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result;
            if (getTaxSlabList.Result != null)
            {
                AppSettings.WebReporter.TaxSlabList = getTaxSlabList.Result;
            }

            configurationRepositryAccess = null;

            // Session tracking defaults to on when the register configuration has no EN_SESS tag.
            // AssigneVerticalArguments uses this flag to decide whether to rebuild the cart.
            if (AppSettings.WebReporter.IsConfigExistsInRegisterConfigurationBasedOnTagId("EN_SESS"))
            {
                AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled = AppSettings.WebReporter.GetRegisterConfigBoolValues("EN_SESS");
            }
            else
            {
                AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled = true;
            }
            // Session denominations likewise default to on when SES_DEN is absent.
            if (AppSettings.WebReporter.IsConfigExistsInRegisterConfigurationBasedOnTagId("SES_DEN"))
            {
                AppSettings.WebReporter.ConfigurationFactory.HasSessionDenominationEnabled = AppSettings.WebReporter.GetRegisterConfigBoolValues("SES_DEN");
            }
            else
            {
                AppSettings.WebReporter.ConfigurationFactory.HasSessionDenominationEnabled = true;
            }

            // Read from register-level configuration.
            AppSettings.WebReporter.ConfigurationFactory.DefaultOpeningCashValue = AppSettings.WebReporter.GetRegisterConfigDoubleValues(0, "DEFOPCA");

            // Print settings are rebuilt last, after the configuration above is published.
            this.AssignPrintSettings();
        }

        public void AssignPrintSettings()
        {
            // A new PrintSettings object replaces the old one, so profiles from an earlier load do
            // not survive.
            AppSettings.WebReporter.PrintSettings = new PrintSettings();
            ExportRepositryAccess exportRepositryAccess = new ExportRepositryAccess();
            var getPrintSetting = new SettingsProcessorAccess();
            // The profile codes are read once, blocking on the task, and reused for all eight
            // document types below.
            var printProfileSettings = getPrintSetting.ReadPrintProfileSettingsAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;

            // Each document type gets a profile detail and a field detail list, looked up by the
            // same type key.
            AppSettings.WebReporter.PrintSettings.SalesPrintProfileDetail = this.GetPrintProfileDetails("SALES", exportRepositryAccess, printProfileSettings);
            AppSettings.WebReporter.PrintSettings.SalesPrintFieldDetails = this.GetPrintFieldDetails("SALES", exportRepositryAccess, printProfileSettings);

            AppSettings.WebReporter.PrintSettings.SalesReturnPrintProfileDetail = this.GetPrintProfileDetails("SALESRETURN", exportRepositryAccess, printProfileSettings);
            AppSettings.WebReporter.PrintSettings.SalesReturnPrintFieldDetails = this.GetPrintFieldDetails("SALESRETURN", exportRepositryAccess, printProfileSettings);

            AppSettings.WebReporter.PrintSettings.SalesOrderPrintProfileDetail = this.GetPrintProfileDetails("SALESORDER", exportRepositryAccess, printProfileSettings);
            AppSettings.WebReporter.PrintSettings.SalesOrderPrintFieldDetails = this.GetPrintFieldDetails("SALESORDER", exportRepositryAccess, printProfileSettings);

            AppSettings.WebReporter.PrintSettings.ReceiptsPrintProfileDetail = this.GetPrintProfileDetails("RECEIPTS", exportRepositryAccess, printProfileSettings);
            AppSettings.WebReporter.PrintSettings.ReceiptsPrintFieldDetails = this.GetPrintFieldDetails("RECEIPTS", exportRepositryAccess, printProfileSettings);

            AppSettings.WebReporter.PrintSettings.JobOrderPrintProfileDetail = this.GetPrintProfileDetails("JOBORDER", exportRepositryAccess, printProfileSettings);
            AppSettings.WebReporter.PrintSettings.JobOrderPrintFieldDetails = this.GetPrintFieldDetails("JOBORDER", exportRepositryAccess, printProfileSettings);

            AppSettings.WebReporter.PrintSettings.CollectionEntryPrintFieldDetails = this.GetPrintFieldDetails("COLLECTIONENTRY", exportRepositryAccess, printProfileSettings);
            AppSettings.WebReporter.PrintSettings.CollectionEntryPrintProfileDetail = this.GetPrintProfileDetails("COLLECTIONENTRY", exportRepositryAccess, printProfileSettings);

            AppSettings.WebReporter.PrintSettings.KitchenOrdersPrintFieldDetails = this.GetPrintFieldDetails("KOT", exportRepositryAccess, printProfileSettings);
            AppSettings.WebReporter.PrintSettings.KitchenOrdersPrintProfileDetail = this.GetPrintProfileDetails("KOT", exportRepositryAccess, printProfileSettings);

            AppSettings.WebReporter.PrintSettings.DueInvoicePrintFieldDetails = this.GetPrintFieldDetails("DUEINVOICE", exportRepositryAccess, printProfileSettings);
            AppSettings.WebReporter.PrintSettings.DueInvoicePrintProfileDetail = this.GetPrintProfileDetails("DUEINVOICE", exportRepositryAccess, printProfileSettings);

            // The printer list comes from WMI. On failure it is empty or partial, and no error is
            // shown.
            var printers = this.GetAllPrinterList();
            AppSettings.WebReporter.Printers = printers.ToList();
            printProfileSettings = null;
            getPrintSetting = null;
            exportRepositryAccess = null;
        }

        private List<string> GetAllPrinterList()
        {
            var installedPrinters = new List<string>();
            try
            {
                // Connects to the WMI namespace on the local machine.
                ManagementScope objMs = new ManagementScope(ManagementPath.DefaultPath); //For the local Host  

                objMs.Connect();

                var objMsQuery = new SelectQuery();
                // Queries all Win32_Printer instances. The Name property of each is added below.
                objMsQuery.QueryString = "Select * from win32_Printer";
                var objMOSearcher = new ManagementObjectSearcher(objMs, objMsQuery);
                var objMoc = objMOSearcher.Get();


                foreach (ManagementObject objMgmt in objMoc)
                {
                    installedPrinters.Add(objMgmt["Name"].ToString());
                }
                return installedPrinters;
            }
            catch (Exception ex)
            {
                // A failure is logged only, with no dialog. The names collected before the failure
                // are still returned, so the list may be empty or partial.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.UnableToFetchPrinters, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return installedPrinters;
            }
        }

        public object GetPrintProfileDetails(string profileType, ExportRepositryAccess exportRepositryAccess, PrintProfileSettings printProfileSettings)
        {
            // Maps the type key to the matching profile code from printProfileSettings, then
            // blocks on the repository task and unwraps its OperationResult. Only RECEIPTS passes
            // an extra true flag.
            switch (profileType)
            {
                case "SALES":
                    return exportRepositryAccess.GetPrintProfileDetailAsync(printProfileSettings.SalesPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "SALESRETURN":
                    return exportRepositryAccess.GetPrintProfileDetailAsync(printProfileSettings.SalesReturnPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "SALESORDER":
                    return exportRepositryAccess.GetPrintProfileDetailAsync(printProfileSettings.SalesOrderPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "RECEIPTS":
                    return exportRepositryAccess.GetPrintProfileDetailAsync(printProfileSettings.ReceiptsPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None, true).Result.Result;
                case "JOBORDER":
                    return exportRepositryAccess.GetPrintProfileDetailAsync(printProfileSettings.JobOrderPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "COLLECTIONENTRY":
                    return exportRepositryAccess.GetPrintProfileDetailAsync(printProfileSettings.CollectionEntryPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "KOT":
                    return exportRepositryAccess.GetPrintProfileDetailAsync(printProfileSettings.KitchenOrdersPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "DUEINVOICE":
                    return exportRepositryAccess.GetPrintProfileDetailAsync(printProfileSettings.DueInvoicePrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
            }
            // An unrecognized profile type returns null. GetPrintFieldDetails below follows the
            // same mapping and also returns null for unknown keys.
            return null;
        }

        public IEnumerable GetPrintFieldDetails(string profileType, ExportRepositryAccess exportRepositryAccess, PrintProfileSettings printProfileSettings)
        {
            switch (profileType)
            {
                case "SALES":
                    return exportRepositryAccess.GetPrintFieldDetailAsync(printProfileSettings.SalesPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "SALESRETURN":
                    return exportRepositryAccess.GetPrintFieldDetailAsync(printProfileSettings.SalesReturnPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "SALESORDER":
                    return exportRepositryAccess.GetPrintFieldDetailAsync(printProfileSettings.SalesOrderPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "RECEIPTS":
                    return exportRepositryAccess.GetPrintFieldDetailAsync(printProfileSettings.ReceiptsPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None, true).Result.Result;
                case "JOBORDER":
                    return exportRepositryAccess.GetPrintFieldDetailAsync(printProfileSettings.JobOrderPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "COLLECTIONENTRY":
                    return exportRepositryAccess.GetPrintFieldDetailAsync(printProfileSettings.CollectionEntryPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "KOT":
                    return exportRepositryAccess.GetPrintFieldDetailAsync(printProfileSettings.KitchenOrdersPrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                case "DUEINVOICE":
                    return exportRepositryAccess.GetPrintFieldDetailAsync(printProfileSettings.DueInvoicePrintProfileCode, this.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
            }
            return null;
        }

        public async Task PerformApiMigrationProcess(CancellationToken token, bool isFullSyncCall = false)
        {
            // Migration runs against the stored ApplicationProperties row, or against the default
            // that GetApplicationPropertiesAsync builds when none is stored.
            SettingsProcessorAccess settingsProcessorAccess = new SettingsProcessorAccess();
            ApplicationProperties applicationProperties = await this.GetApplicationPropertiesAsync(settingsProcessorAccess, token);

            // A null result means no migration runs at all (see GetApplicationPropertiesAsync).
            if (applicationProperties != null)
            {
                // The target version comes from the local configuration file. The current version
                // comes from the stored row, with 0 when it is unset.
                int latestVersion = (int)ConfigFileResolver.ConfigInfo.ApiMigrationVersion;

                int currentVersion = applicationProperties?.ApiMigrationVersion ?? 0;

                // Nothing runs unless the configured version is ahead of the stored one. For
                // example, configured 6 and stored 6 skips everything, while configured 6 and
                // stored 5 runs the steps and then writes 6.
                if (latestVersion > currentVersion)
                {
                    // Each migration step runs for its own version and for every earlier one.
                    if (latestVersion >= 1 && latestVersion <= 6)
                    {
                        // The steps compare latestVersion, not currentVersion, with each
                        // threshold. With latestVersion 6, only the final unconditional shortcut
                        // step runs. With latestVersion 1 and isFullSyncCall false, every step
                        // runs, so the shortcut commit happens three times. The first three steps
                        // are skipped on full-sync calls.
                        if (latestVersion <= 1 && !isFullSyncCall)
                        {
                            await this.Model.RegisterLibraryAccess.PerformPutRegisterSyncProcess(token, true);
                        }

                        // Makes the next automatic incremental sync offer the tour through
                        // CheckReVampedUxProcess. The flag is saved when the row is written below.
                        if (latestVersion <= 2 && !isFullSyncCall)
                        {
                            applicationProperties.ShowApplicationTour = true;
                        }

                        // Switches the tile size to Small and saves the local configuration file
                        // immediately, apart from the database write at the end.
                        if (latestVersion <= 3 && !isFullSyncCall)
                        {
                            ConfigFileResolver.ConfigInfo.ItemTileSizeType = AppSettings.ItemTileSizeType.Small;
                            ConfigFileResolver.WriteConfigurationFile();
                        }

                        // With latestVersion 4, this and the next check both pass, so shortcuts
                        // are committed three times in total; with latestVersion 5, twice.
                        if (latestVersion <= 4)
                        {
                            await this.PerformShortcutAsync();
                        }

                        if (latestVersion <= 5)
                        {
                            await this.PerformShortcutAsync();
                        }

                        await this.PerformShortcutAsync();
                    }

                    ////Change The Version To Latest Version and Write it in the DB
                    applicationProperties.ApiMigrationVersion = latestVersion;
                    // Writing latestVersion back means the next call finds the two versions equal
                    // and skips every step until the configured version rises again.
                    if (applicationProperties != null)
                    {
                        await settingsProcessorAccess.WriteApplicationPropertiesAsync(applicationProperties, this.Model.SyncHelper.SyncEngine, token);
                    }
                }
            }
        }

        public async Task PerformShortcutAsync()
        {
            //For Third party => PUT Sync will not be called and so the versions of ApiMigration will be stuck. In this case => Shortcut should not be considered.
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // Shortcuts come from the Shortcut.json asset. A missing or unreadable file gives
                // an empty list, which is still committed.
                List<Shortcut> shortcuts = this.LoadShortcutData();
                await new ShortcutRepositryAccess().CommitShortcutsDetailsAsync(this.Model.SyncHelper.SyncEngine, shortcuts, CancellationToken.None);
            }
        }

        public void TriggerIncremenatalSync()
        {
            // Calls IncrementalSync with its default isNotManual of false, so this sync is treated
            // as manual and is refused while an automatic sync is running.
            this.IncrementalSync();
        }

        private async Task<ApplicationProperties> GetApplicationPropertiesAsync(SettingsProcessorAccess settingsProcessorAccess, CancellationToken token)
        {
            // Three outcomes. A read without errors on a registered install returns the stored
            // row, or a new row one version behind the configured one, so a fresh install migrates
            // once. A null result otherwise gives a row at the configured version, so nothing
            // migrates. Any other case returns null.
            ApplicationProperties applicationProperties = null;

            OperationResult<ApplicationProperties> operationResult = await settingsProcessorAccess.ReadApplicationPropertiesAsync(this.Model.SyncHelper.SyncEngine, token);
            if (!operationResult.HasError && ConfigFileResolver.ConfigInfo.Registration)
            {
                // For example, with a configured ApiMigrationVersion of 6 and no stored row, the
                // new row carries 5, so PerformApiMigrationProcess sees 6 > 5 and runs.
                applicationProperties = operationResult.Result ?? new ApplicationProperties { Id = 1, ShowApplicationTour = false, ApiMigrationVersion = (int)ConfigFileResolver.ConfigInfo.ApiMigrationVersion-1 };
            }
            else if (operationResult.Result == null) applicationProperties = new ApplicationProperties { Id = 1, ShowApplicationTour = false, ApiMigrationVersion = (int)ConfigFileResolver.ConfigInfo.ApiMigrationVersion };

            // Null is returned for an unregistered install, or a read with errors, that still
            // produced a stored row; PerformApiMigrationProcess then does nothing.
            return applicationProperties;
        }

        /// <summary>
        /// Loads the sales view.
        /// </summary>
        internal async Task LoadSalesView()
        {
            // The version check and sync start only if the sales view loaded. LoadSalesViewAlone
            // has already shown its own error when it did not.
            if (await this.LoadSalesViewAlone())
            {
                try
                {
                    // Version checking runs for third-party login builds or when base product
                    // details exist. Otherwise the sync starts straight away, with no update
                    // check.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || this.Model.RegisterLibraryAccess?.BaseProductDetails != null)
                    {
                        await this.VersionCheking();
                    }
                    else
                    {
                        this.ToPerformSync();
                    }
                }
                catch (Exception ex)
                {
                    InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.LoadBillSeriesInNetworkOfflineFalied, ExceptionType.ERROR, true, false, false, false, false);
                    Log.Error(internalException, MethodBase.GetCurrentMethod());
                }
            }
        }

        /// <summary>
        /// Starts the notification fetch.
        /// </summary>
        public void StartNotificationFetch()
        {
            // Starts the periodic notification call with a two-second TimeSpan and does not await
            // it.
            this.Model.PeriodicNotificationCallAsync(new TimeSpan(0, 0, 2), CancellationToken.None);
        }

        /// <summary>
        /// Sets the offline bills count.
        /// </summary>
        public async Task SetOfflineBillsCount()
        {
            await this.Model.SalesViewModel.UpdateOfflineBillsCount();
        }

        public async void SetGridSplitterWidth()
        {
            SettingsProcessorAccess settingsProcessorAccess = new SettingsProcessorAccess();
            // Saves the user UI configuration through the settings processor. The method is async
            // void, so callers do not wait for the write.
            await settingsProcessorAccess.WriteUserUIConfigurationAsync(this.Model.SyncHelper.SyncEngine, CancellationToken.None);
        }

        /// <summary>
        /// Incrementals the synchronize.
        /// </summary>
        /// <param name="isNotManual">if set to <c>true</c> the sync was not started by the user.</param>
        internal void IncrementalSync(bool isNotManual = false)
        {
            try
            {
                // The search box gets focus before the sync starts.
                this.Model.SalesViewModel?.SearchViewModel?.Focus();
                // Only a user-started sync is refused while an automatic sync is running, with a
                // toast instead of an error. Automatic calls pass isNotManual true and skip this
                // check.
                if (!isNotManual && AppSettings.WebReporter.IsAutoSyncInProgress)
                {
                    this.Model?.SalesViewModel?.SetToastMessage("Automatic incremental sync inprogress");
                    return;
                }

                // The flag is stored before the library call, because the success callbacks
                // (IncrementalSyncSuccessResponse, AssigneVerticalArguments,
                // CheckReVampedUxProcess) read IsNotManualSync to choose between manual and
                // automatic behavior.
                this.IsNotManualSync = isNotManual;
                this.SyncEngineLibraryInstance.SyncEngineLibraryAccess.IncrementalSyncCall(this.Model.BaseMainViewModel, this.IsNotManualSync);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.SyncProcessError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Loads the sales view alone.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> LoadSalesViewAlone()
        {
            // The loading window is kept in a local variable so the catch can close it if loading
            // fails partway.
            Window window = null;
            try
            {
                window = ShowWindowHelper.ShowLoadingWindow(Resources.Load_Sales_View_Msg);
                // Loading the sales view marks the install as registered and saves the
                // configuration file once. GetApplicationPropertiesAsync later depends on that
                // Registration flag.
                if (!ConfigFileResolver.ConfigInfo.Registration)
                {
                    ConfigFileResolver.ConfigInfo.Registration = true;
                    ConfigFileResolver.WriteConfigurationFile();
                }

                CartType cartType;

                // The landing screen picks the first cart: "Order" gives SalesOrder, "Collection
                // Entry" gives CollectionEntry, and anything else gives Invoice. No permission is
                // checked here.
                if (string.Equals(ConfigFileResolver.ConfigInfo.LandingScreenValue, "Order")) { cartType = CartType.SalesOrder; }
                else if (string.Equals(ConfigFileResolver.ConfigInfo.LandingScreenValue, "Collection Entry")) { cartType = CartType.CollectionEntry; }
                else { cartType = CartType.Invoice; }

                this.Model.CreateNewSalesModel(true, cartType);
                this.Model.AssignNewContent(this.Model.GetView());

                // The window is set to null after closing, so it is not closed a second time by
                // the catch.
                ShowWindowHelper.ShowLoadingClose(window);
                window = null;
                return true;
            }
            catch (Exception ex)
            {
                if (window != null)
                {
                    ShowWindowHelper.ShowLoadingClose(window);
                }

                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.IssueInLoadingSalesView, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
                // A failure returns false after logging and showing the error, which stops
                // LoadSalesView from starting the version check or sync.
                return false;
            }
        }

        /// <summary>
        /// Versions the checking.
        /// </summary>
        private async Task VersionCheking()
        {
            this.IsBusy = false;
            try
            {
                // The server version lookup runs on a worker task through ExecuteAsync, and
                // VersionCheckingComplete receives its OperationResult to continue startup.
                this.ExecuteAsync(
                    async (token) => await Task.Run(() => new LatestVersionDataAccess().GetLatestVersionInfo(this.Model.RegisterLibraryAccess.BaseProductDetails, token)),
                    null,
                    null,
                    null,
                    this.VersionCheckingComplete,
                    true,
                    true,
                    Resources.Latest_Version_Msg);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.LoadBillSeriesInNetworkOfflineFalied, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Versions the checking complete.
        /// </summary>
        /// <param name="result">The result.</param>
        private async void VersionCheckingComplete(OperationResult<LatestVersionDetails> result)
        {
            // The update path is taken only when a result exists and its version is newer than the
            // running product. Every other outcome, including a null result or version, goes on to
            // the sync.
            if (result != null && this.CheckLatestVersion(result?.Result?.Version))
            {
                bool startDownload = false;
                // A ForcePatch update shows the mandatory notice and downloads without asking, and
                // sets isForcePatch for the completion handler.
                if (result.Result != null && result.Result.ForcePatch)
                {
                    this.isForcePatch = true;
                    AlertHelper.NewMandatoryVersionAvailable(result.Result.Version);
                    startDownload = true;
                }
                else
                {
                    // An optional update downloads only when the user answers Yes. Any other
                    // answer syncs instead.
                    DialogResult dialogResult = AlertHelper.NewVersionAvailable(result.Result.Version);
                    startDownload = dialogResult == DialogResult.Yes;
                }

                if (startDownload)
                {
                    this.DownloadLatestVersionUpdate(result.Result);
                }
                else
                {
                    this.ToPerformSync();
                }
            }
            else
            {
                this.ToPerformSync();
            }
        }

        /// <summary>
        /// To the perform synchronize.
        /// </summary>
        private void ToPerformSync()
        {
            // PostMenuAudit is started but not awaited, so the menu audit save runs alongside the
            // start of the sync.
            this.PostMenuAudit();
            // The local configuration's FullSync flag picks a full sync. Otherwise an automatic
            // incremental sync runs (isNotManual true), which skips the auto-sync-in-progress
            // check.
            if (ConfigFileResolver.ConfigInfo.FullSync)
            {
                this.FullSyncAlone();
            }
            else
            {
                this.IncrementalSync(true);
            }
        }

        private async Task PostMenuAudit()
        {
            // The audit is saved only when building it produced no error and a non-null result.
            OperationResult<MenuAudit> menuAudit = await new AuditBuilderAccess().GetMenuAuditBuilderAsync(CancellationToken.None);
            if (!menuAudit.HasError && menuAudit.Result != null)
            {
                await new AuditRepositryAccess().SaveMenuAuditAsync(false, this.Model?.SyncHelper?.SyncEngine, CancellationToken.None, menuAudit.Result);
            }
        }

        /// <summary>
        /// Determines whether [is latest version] [the specified version].
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        private bool CheckLatestVersion(string version)
        {
            try
            {
                if (this.Model.CommonClientBridge.GetProductVersion() != null && version != null && new Version(this.Model.CommonClientBridge.GetProductVersion()) < new Version(version))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.LoadBillSeriesInNetworkOfflineFalied, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Downloads the latest version update.
        /// </summary>
        /// <param name="latestVersionDetails">The latest version details.</param>
        private void DownloadLatestVersionUpdate(LatestVersionDetails latestVersionDetails)
        {
            this.IsBusy = false;
            try
            {
                // The download runs on a worker task, and DownloadLatestVersionComplete receives
                // the resulting OperationResult<string>.
                this.ExecuteAsync(
                    async (token) => await Task.Run(() => new LatestVersionDataAccess().DownloadLatestUpdate(latestVersionDetails, CancellationToken.None)),
                    null,
                    null,
                    null,
                    this.DownloadLatestVersionComplete,
                    false,
                    true,
                    Resources.Vesion_Update_Msg);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.VersionUpdateFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Downloads the latest version complete.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void DownloadLatestVersionComplete(OperationResult<string> operationResult)
        {
            try
            {
                // Three outcomes. A download error shows an offline notice and syncs. An empty
                // path syncs without installing. Any other path is treated as an installer to run.
                if (operationResult != null && operationResult.HasError)
                {
                    AlertHelper.DownloadLatestVersionInOfflineMode();
                    this.ToPerformSync();
                    this.isForcePatch = false;
                }
                else if (operationResult != null && string.IsNullOrEmpty(operationResult.Result))
                {
                    this.isForcePatch = false;
                    this.ToPerformSync();
                }
                else
                {
                    if (!this.isForcePatch)
                    {
                        AlertHelper.VersionUpdateBeforeNotification();
                    }

                    // Runs the downloaded installer with fixed switches, then exits the
                    // application, so no sync runs on this path. A non-forced update first shows a
                    // notice.
                    Process.Start(operationResult.Result, "/VERYSILENT /NORESTART /INSTALL=AUTO /PATCH /STARTGOBILL");
                    this.Model.Exit();
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.VersionCheckFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Fulls the synchronize alone.
        /// </summary>
        public void FullSyncAlone()
        {
            // The full sync is handed to the library with the base main view model. Completion
            // comes back through the bridge callbacks such as FullSyncSuccessResponse.
            this.SyncEngineLibraryInstance.SyncEngineLibraryAccess.FullSyncCall(this.Model.BaseMainViewModel);
        }

        /// <summary>
        /// Fulls the synchronize initializer.
        /// </summary>
        private void FullSyncInitializer()
        {
            try
            {
                this.IsBusy = false;
                this.Model.IsBusy = false;
                // The initializer runs on a worker task through ExecuteAsync.
                // ShowWindowHelper.ShowError handles errors, and OnInitializeSuccess receives its
                // boolean result.
                this.ExecuteAsync(
                    async (token) => await Task.Run(() => this.Initializer(token)),
                    null,
                    ShowWindowHelper.ShowError,
                    null,
                    this.OnInitializeSuccess,
                    true,
                    true,
                    Resources.WPF_Shared_Task_InProgress,
                    model: this.Model);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.SyncProcessError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Initializes the asynchronous.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        private async Task<bool> Initializer(CancellationToken token)
        {
            // Network mode is settled only when the register configuration loads; otherwise it is
            // just logged at debug level and the current mode stays.
            bool result = await this.Model.RegisterLibraryAccess.GetRegisterConfigurationData();
            if (result)
            {
                // A register ConfigValue of 1 selects the intranet path. The value must parse as
                // an integer in the current culture.
                if (int.Parse(this.Model.RegisterConfiguration?.ConfigValue, CultureInfo.CurrentCulture) == 1)
                {
                    var isInternetReachable = await this.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SwitchToIntranet();
                    // When SwitchToIntranet returns false, the web reporter link falls back to the
                    // internet store URL joined directly with the reporter extension, and the
                    // toggle is left enabled so the user can switch.
                    if (!isInternetReachable)
                    {
                        //Toggle only to Internal server not to display message
                        AppSettings.WebReporter.WebReporterLink = string.Format(CultureInfo.InvariantCulture, "{0}{1}", this.Model.RegistrationData.StoreUrl.InternetUrl, this.Model.RegistrationData.WebReporterExtension);
                        AppSettings.WebReporter.WebReporterURlWithoutExtension = this.Model.RegistrationData.StoreUrl.InternetUrl;
                        this.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.IsToggleButtonEnabled = true;
                        AppSettings.WebReporter.IsIntranet = false;
                    }
                    else
                    {
                        // When the intranet is reachable, the toggle is shown as checked and
                        // locked so the mode cannot be changed.
                        this.Model.ToggleButtonStatus = true;
                        this.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.IsToggleButtonChecked = true;
                        this.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.IsToggleButtonEnabled = false;
                        AppSettings.WebReporter.IsIntranet = true;
                    }
                }
                else
                {
                    // For other ConfigValue values the internet is tried. IsIntranet is cleared
                    // only on success and is left as it was otherwise.
                    var isInternetReachable = await this.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SwitchToInternet();
                    if (isInternetReachable)
                    {
                        AppSettings.WebReporter.IsIntranet = false;
                    }                    
                }
            }
            else
            {
                Log.Debug("Unable to fetch Register Configuration from Initializer", MethodBase.GetCurrentMethod(), string.Empty);
            }

            // Returns true on every path that does not throw, so OnInitializeSuccess always
            // receives true.
            return true;
        }

        /// <summary>
        /// Called when [initialize success].
        /// </summary>
        /// <param name="result">if set to <c>true</c> [result].</param>
        private void OnInitializeSuccess(bool result)
        {
            try
            {
                // The expiry alert shows only when the flag is set and there is text to show.
                if (AppSettings.WebReporter.IsExpiryAlert && !string.IsNullOrEmpty(AppSettings.WebReporter.ExpiryAlertContent))
                {
                    AlertHelper.ExpiryAlert(AppSettings.WebReporter.ExpiryAlertContent);
                }

                // The first-launch flag is saved before any dialog, so a restart triggered below
                // does not repeat this block.
                if (!ConfigFileResolver.ConfigInfo.HasFirstLaunch)
                {
                    ConfigFileResolver.ConfigInfo.HasFirstLaunch = true;
                    ConfigFileResolver.WriteConfigurationFile();
                    this.Model.SalesViewModel.AssignDefaultPrintSettings();
                    // Any language other than English offers an immediate restart. Answering
                    // anything but Yes continues without restarting.
                    if (ConfigFileResolver.ConfigInfo.Language != Language.English)
                    {
                        string message = string.Format(CultureInfo.InvariantCulture, "Seems like you have changed the default language for {0}. Language changes requires application restart. Do you want to restart now?", ConfigFileResolver.ConfigInfo.AppName);
                        if (ShowWindowHelper.ShowMessage(Resources.Information, message, MessageBoxImage.Asterisk, MessageBoxButton.YesNo) == DialogResult.Yes)
                        {
                            ValidationHelper.RestartApplication();
                        }
                    }

                    // First launch always ends with the standard tour for the current cart type,
                    // unless the restart above ended the process first.
                    FeatureTour.SetViewModelFactoryMethod(tourRun => new CustomTourViewModel(tourRun, this.Model));
                    TutorialHelper.LaunchTour(this.Model.SalesViewModel.CartSegment.CartType);
                }

                this.FullSyncFinal();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.InitializerFullSyncError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        private List<string> GetRevampTourElements()
        {
            List<string> tourData = new List<string>();
            switch (AppSettings.WebReporter.AppVersion)
            {
                case "1.0.8.6":
                    tourData = new List<string> { "ItemCustomization", "Thankyou" };
                    break;

                default: tourData = TutorialHelper.TourRepository?.Tour?.Steps?.Select(i => i.ElementID)?.ToList() ?? new List<string>();
                    break;
            }

            return tourData;
        }

        /// <summary>
        /// Fulls the synchronize final.
        /// </summary>
        private void FullSyncFinal()
        {
            // Passes false to CurrentViewOnFocus, the same call IncrementalSyncSuccessResponse
            // makes after its cart rebuild.
            this.Model.CommonClientBridge.CurrentViewOnFocus(false);
        }

        /// <summary>
        /// Starts the message service.
        /// </summary>
        public async void StartMessageService()
        {
            try
            {
                // Only the "cp_live" environment maps to "LIVE"; any other environment name maps
                // to "QA".
                string environment = ConfigFileResolver.Environment == "cp_live" ? "LIVE" : "QA";

                Log.Info("Starting Message Service", MethodBase.GetCurrentMethod(), string.Empty);

                // Uses the first Organization row. With an empty table this is null, and the next
                // line throws into the catch, which shows the error.
                var org = this.Model.SyncHelper.SyncEngine.SQLiteConnection.Table<Organization>().FirstOrDefault();
                long verticalId = org.VerticalId;
                // Builds nine space-separated arguments. Spaces inside the two product names are
                // replaced with a fixed marker string, so each name stays one argument. The user,
                // register and organization values are inserted as they are.
                string host = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6} {7} {8}", environment, AppSettings.WebReporter.CurrentBaseProduct.SamBaseProductName.Trim().Replace(" ", "!@#$%"), AppSettings.WebReporter.CustomerId, AppSettings.WebReporter.UserName, verticalId, AppSettings.WebReporter.RegisterName, AppSettings.WebReporter.UserId, ConfigFileResolver.ConfigInfo.Organization, ConfigFileResolver.ConfigInfo.ProductName.Trim().Replace(" ", "!@#$%"));

                // The executable is looked up in a MessagingService folder under the application's
                // startup path. If the file is not there, nothing is started and no error is
                // shown.
                string filepath = Path.Combine(System.Windows.Forms.Application.StartupPath, "MessagingService", "MessagingService.exe");
                Log.Info("host :::" + host, MethodBase.GetCurrentMethod(), string.Empty);
                Log.Info("filepath :::" + filepath, MethodBase.GetCurrentMethod(), string.Empty);
                if (File.Exists(filepath))
                {
                    Process proc = System.Diagnostics.Process.Start(filepath, host);
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.SyncProcessError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        private void CopyPOSConfiguration()
        {
            // The backup goes to a Copy folder beside the live configuration file, under the same
            // name.
            string sourceFile = Path.Combine(ConfigCreater.AppDataPath, "Settings", "POSConfiguration.xml");
            string folderCopy = Path.Combine(ConfigCreater.AppDataPath, "Settings", "Copy");
            string destinationFile = Path.Combine(ConfigCreater.AppDataPath, "Settings", "Copy", "POSConfiguration.xml");

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ConfigFileClass));

                // To read the file, create a FileStream.
                using (FileStream fileStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
                {
                    ////If file get corrpted old file being copied => hence file is being read 
                    ConfigFileClass configFileNew = (ConfigFileClass)serializer.Deserialize(fileStream);
                    // The source is parsed as ConfigFileClass first, and the folder is created and
                    // the file copied only after that succeeds, so a file that does not parse
                    // never overwrites the last good backup. The copy runs while the read stream
                    // is still open, which FileShare allows because the stream opened with read
                    // access.
                    Directory.CreateDirectory(folderCopy);
                    File.Copy(sourceFile, destinationFile, true);
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing source file, is logged at info level only, and
                // the existing backup is left as it is.
                Log.Info("POSconfig File get corrpted, so backup was not taken", null, string.Empty);
            }
        }

        /// <summary>
        /// Assignes the client helper.
        /// </summary>
        /// <returns></returns>
        public async Task AssignClientHelper(CancellationToken token)
        {
            // Payment methods are enabled first, then the valid offers for the sales view model
            // are loaded with the caller's token.
            await PaymentHelper.EnableActivePayments(this.Model.SyncHelper.SyncEngine, this.Model.SalesViewModel.IsSaleReturnPage);
            await SalesActiveLoader.GetInitialValidOffers(this.Model.SalesViewModel, token);
        }

        /// <summary>
        /// Gets the default customer.
        /// </summary>
        private void GetDefaultCustomer()
        {
            // Cleared first, so a default customer from an earlier sync does not remain when the
            // customer is no longer mandatory or the lookup fails.
            AppSettings.WebReporter.DefaultCustomerDetails = null;
            if (AppSettings.WebReporter.ConfigurationFactory.CustomerMandatory)
            {
                var getDefaultCustomer = new CustomerRepositryAccess().GetDefaultCustomer(this.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;
                if (getDefaultCustomer != null && !getDefaultCustomer.HasError && getDefaultCustomer.Result != null)
                {
                    AppSettings.WebReporter.DefaultCustomerDetails = getDefaultCustomer.Result;
                }
            }
        }

        /// <summary>
        /// Gets the default price level.
        /// </summary>
        private async void GetDefaultPriceLevel()
        {
            // Cleared first for the same reason. A DefaultPriceLevelId of 0 or less, which a
            // missing DEFPL gives, skips the lookup.
            AppSettings.WebReporter.DefaultPriceLevelDetails = null;
            if (AppSettings.WebReporter.ConfigurationFactory.DefaultPriceLevelId > 0)
            {
                var getDefaultPriceLevel = await new PriceLevelRepositry().GetPriceLevelByIdAsync(AppSettings.WebReporter.ConfigurationFactory.DefaultPriceLevelId, this.Model.SyncHelper.SyncEngine, CancellationToken.None);
                if (getDefaultPriceLevel != null && !getDefaultPriceLevel.HasError && getDefaultPriceLevel.Result != null)
                {
                    AppSettings.WebReporter.DefaultPriceLevelDetails = getDefaultPriceLevel.Result;
                }
            }
        }

        private void AssignRegisterConfigurations()
        {
            // Blocks on the register configuration fetch and then reads
            // Model.RegisterConfiguration.
            bool registerConfigurations = this.Model.RegisterLibraryAccess.GetRegisterConfigurationData().Result; //get RegisterConfiguration - Live Stock
            if (registerConfigurations && this.Model.RegisterConfiguration != null)
            {
                // Live stock is on only when ConfigValue parses to 1.
                AppSettings.WebReporter.IsLiveStockEnabled = int.Parse(this.Model.RegisterConfiguration?.ConfigValue, CultureInfo.InvariantCulture) == 1;
            }
            else
            {
                // This branch also runs when the fetch succeeded but RegisterConfiguration is
                // null, and then it sets live stock to true. A failed fetch sets it to false.
                AppSettings.WebReporter.IsLiveStockEnabled = registerConfigurations;
            }
        }

        private async void StopScheduler()
        {
            // Shuts the scheduler down only if it was started. A scheduler that was never started
            // is left alone.
            IScheduler scheduler = await this.Factory.GetScheduler();

            if (scheduler.IsStarted)
            {
                await scheduler.Shutdown();
            }
        }

        private async void Schedule()
        {
            // A running scheduler is kept as it is unless ResetAutoSyncScheduler is set. Returning
            // early avoids scheduling the fixed job1/trigger1 keys a second time, which Quartz
            // refuses for a key that already exists.
            IScheduler scheduler = await this.Factory.GetScheduler();

            if (scheduler.IsStarted)
            {
                // On a reset, the running scheduler is shut down and a new one is taken from the
                // factory, because a Quartz scheduler cannot be started again once shut down. The
                // flag is then cleared.
                if (AppSettings.WebReporter.ResetAutoSyncScheduler)
                {
                    await scheduler.Shutdown();
                    scheduler = await this.Factory.GetScheduler();
                    AppSettings.WebReporter.ResetAutoSyncScheduler = false;
                }
                else
                {
                    return;
                }
            }

            // Reaching here means the scheduler was not started, or it was just replaced.
            await scheduler.Start();

            // Schedules SyncJob to fire at once and then every AutoSyncIntervel minutes, repeating
            // without end. For example, an interval of 15 runs now, then after 15 and 30 minutes,
            // and so on. Callers schedule only when the interval is positive.
            IJobDetail job = JobBuilder.Create<SyncJob>().WithIdentity("job1", "group1").Build();
            ITrigger trigger = TriggerBuilder.Create().WithIdentity("trigger1", "group1").StartNow().WithSimpleSchedule(x => x
                .WithIntervalInMinutes(AppSettings.WebReporter.ConfigurationFactory.AutoSyncIntervel).RepeatForever()).Build();

            // Tell quartz to schedule the job using our trigger
            await scheduler.ScheduleJob(job, trigger);
        }

        private List<Shortcut> LoadShortcutData()
        {
            // Starts as an empty list, so a missing or empty asset and a deserialization failure
            // both return an empty list.
            List<Shortcut> shortcutDetails = new List<Shortcut>();
            try
            {
                string jsonData = this.LoadData("Shortcut.json");
                if (!string.IsNullOrEmpty(jsonData))
                {
                    ShortcutDetails result = JsonConvert.DeserializeObject<ShortcutDetails>(jsonData);
                    // Deserialized JSON of "null" would make result null, and reading Shortcuts
                    // then throws into the catch, which also leaves the empty list.
                    shortcutDetails = result.Shortcuts;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.ShortcutDataLoadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }

            return shortcutDetails;
        }

        /// <summary>
        /// Loads the content of a file from the assets folder.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string LoadData(string fileName)
        {
            try
            {
                string output = string.Empty;
                // The asset path is built from the executing assembly's own location, not from the
                // working directory.
                string path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                string jsonFilePath = Path.Combine(path, "SyncHelpers", "Assets", fileName);

                // An existing file returns its full text, which may be an empty string.
                if (File.Exists(jsonFilePath))
                {
                    using (StreamReader r = new StreamReader(jsonFilePath))
                    {
                        output = r.ReadToEnd();
                    }

                    return output;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, CommonClientExceptionConstants.AdditionalDetail, ErrorCodeConstants.Parser, string.Empty, InternalExceptionType.UIException, ErrorCodeConstants.MissingFileInAssets, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }

            // Null is returned when the file does not exist or reading it throws, and the failure
            // is logged without a dialog.
            return null;
        }
    }
}
