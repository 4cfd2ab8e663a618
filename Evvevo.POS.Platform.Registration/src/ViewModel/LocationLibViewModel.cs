/*
 * Runs the company, outlet and register (counter) selection step of registration, then posts the
 * chosen register to finish registration, or logs out and restarts the app. GetLocations loads
 * every outlet and then the company list on a background task. Success keeps the companies the
 * login may use and selects the first one, whose setter runs SetRegistrationValues,
 * FetchLocationsBasedonCompanyId, the SelectedOutletLocation setter, FetchRegisters and
 * BindCounterCalling in turn. Each choice is copied into the shared AppSettings.WebReporter and
 * the parent's RegistrationData, and later steps read those copies. SubmitCommand sends the
 * counter through PostCounterDetails and PostAsyncSuceess, and PerformCounterProcess commits the
 * registration and loads the sales view.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Registration.BusinessAccess;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.Registration.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Registration.ViewModel
{
    /// <summary>
    /// Represents the view model for the Location Lib
    /// </summary>
    /// <seealso cref="Evvevo.POS.WPF.Shared.ViewModel.ViewModelBase" />
    internal class LocationLibViewModel : ViewModelBase<LoginLibViewModel>
    {
        /// <summary>
        /// The location
        /// </summary>
        private List<Location> locationList;

        /// <summary>
        /// The selected Location
        /// </summary>
        private Location selectedLocation;

        /// <summary>
        /// The selected Register
        /// </summary>
        private Register selectedCounter;

        /// <summary>
        /// The selected Location
        /// </summary>
        private OutletLocationDetails selectedOutletLocation;

        /// <summary>
        /// The location click command
        /// </summary>
        private ICommand locationClickCommand;

        /// <summary>
        /// The try again register command.
        /// </summary>
        private ICommand tryAgainRegisterCommand;

        /// <summary>
        /// The logout click command
        /// </summary>
        private ICommand logoutClickCommand;

        /// <summary>
        /// The counter creation click command.
        /// </summary>
        private ICommand counterCreationClickCommand;

        /// <summary>
        /// The counter click command
        /// </summary>
        private ICommand counterClickCommand;

        /// <summary>
        /// The is demo
        /// </summary>
        private bool isDemo;

        /// <summary>
        /// used to store all the location data from login return
        /// if GetLoactionData is false;
        /// </summary>
        private List<LoginLocation> userLocation;

        /// <summary>
        /// List of all outlet locations come from the service.
        /// </summary>
        private List<OutletLocationDetails> outletLocationDetails;

        /// <summary>
        /// List of all outlet locations of the selected company.
        /// </summary>
        private List<OutletLocationDetails> filteredLocationDetails;

        /// <summary>
        /// Represents the counter list
        /// </summary>
        private List<Register> counterList;

        /// <summary>
        /// The show register error MSG
        /// </summary>
        private Visibility showRegisterErrorMsg = Visibility.Collapsed;

        /// <summary>
        /// The show register message
        /// </summary>
        private Visibility showRegisterMsg = Visibility.Visible;

        /// <summary>
        /// The show company selection
        /// </summary>
        private Visibility showCompanySelection = Visibility.Collapsed;

        /// <summary>
        /// The show location selection
        /// </summary>
        private Visibility showLocationSelection = Visibility.Visible;

        /// <summary>
        /// The location images visibility
        /// </summary>
        private Visibility gobillLocationImages;

        /// <summary>
        /// The enable continue CTA
        /// </summary>
        private bool enableContinueCTA = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationLibViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public LocationLibViewModel(LoginLibViewModel model) : base(model)
        {
            // Third-party login hides these images and every other app type shows them. The value
            // is worked out once, when the view model is built.
            this.GobillLoactionImages = Core.Settings.AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Represents the Location list
        /// </summary>
        public List<Location> LocationList
        {
            get
            {
                return this.locationList;
            }

            // Replacing the list only raises the change notification. Success chooses the first
            // entry separately by setting SelectedLocation.
            set
            {
                this.locationList = value;
                this.OnPropertyChanged(nameof(this.LocationList));
            }
        }

        /// <summary>
        /// Gets or sets all the Locations from login validation response
        /// </summary>
        public List<LoginLocation> UserLocation { get => this.userLocation; set => this.userLocation = value; }

        /// <summary>
        /// Gets or sets the user location information.
        /// </summary>
        public List<OutletLocationDetails> OutletLocationDetails
        {
            get
            {
                return this.outletLocationDetails;
            }

            // Set by PerformGetLocationList on a thread-pool thread. It holds every outlet the
            // service returned, across all companies. FetchLocationsBasedonCompanyId filters this
            // list for each company, so it must be loaded before any company is selected.
            set
            {
                this.outletLocationDetails = value;
                this.OnPropertyChanged(nameof(this.OutletLocationDetails));
            }
        }

        /// <summary>
        /// Gets or sets the filtered location details.
        /// </summary>
        public List<OutletLocationDetails> FilteredLocationDetails
        {
            get
            {
                return this.filteredLocationDetails;
            }

            // Holds only the outlets of SelectedLocation. For logins that are not third-party it
            // is narrowed further to the UserLocation ids. It feeds the outlet dropdown.
            set
            {
                this.filteredLocationDetails = value;
                this.OnPropertyChanged(nameof(this.FilteredLocationDetails));
            }
        }

        /// <summary>
        /// Represents the selected Location details
        /// </summary>
        public Location SelectedLocation
        {
            get
            {
                return this.selectedLocation;
            }

            // Order matters here. SetRegistrationValues writes the new company into AppSettings
            // and RegistrationData while SelectedOutletLocation still holds the previous company's
            // outlet, or null. FetchLocationsBasedonCompanyId then picks the new outlet and starts
            // the register fetch. Both calls dereference SelectedLocation, so a non-null value is
            // expected.
            set
            {
                this.selectedLocation = value;
                this.OnPropertyChanged(nameof(this.SelectedLocation));
                this.SetRegistrationValues();
                this.FetchLocationsBasedonCompanyId();
            }
        }

        /// <summary>
        /// Represents the selected Location details
        /// </summary>
        public OutletLocationDetails SelectedOutletLocation
        {
            get
            {
                return this.selectedOutletLocation;
            }

            // A non-null value starts FetchRegisters, and its Task is not awaited, so the
            // notification below fires before the fetch completes. Null is only stored and
            // announced. Callers that need registers with no outlet, such as
            // FetchLocationsBasedonCompanyId, call FetchRegisters themselves.
            set
            {
                this.selectedOutletLocation = value;
                if (value != null)
                {
                    this.FetchRegisters();
                }
                this.OnPropertyChanged(nameof(this.SelectedOutletLocation));
            }
        }

        /// <summary>
        /// Represents the selected counter details
        /// </summary>
        public Register SelectedCounter
        {
            get
            {
                return this.selectedCounter;
            }

            // SubmitCommand and PostCounterDetails read the counter through
            // Model.LocationViewModel.SelectedCounter. FetchRegisters sets this back to null
            // before every reload.
            set
            {
                this.selectedCounter = value;
                this.OnPropertyChanged(nameof(this.SelectedCounter));
            }
        }

        /// <summary>
        /// Represents the counter list
        /// </summary>
        public List<Register> CounterList
        {
            get
            {
                return this.counterList;
            }

            set
            {
                this.counterList = value;
                this.OnPropertyChanged(nameof(this.CounterList));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable continue CTA].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable continue CTA]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableContinueCTA
        {
            get
            {
                return this.enableContinueCTA;
            }

            set
            {
                this.enableContinueCTA = value;
                this.OnPropertyChanged(nameof(this.EnableContinueCTA));
            }
        }

        /// <summary>
        /// Gets or sets the show Counter error msg  .
        /// </summary>
        /// <value>
        /// The show Counter error msg.
        /// </value>
        public Visibility ShowRegisterErrorMsg
        {
            get
            {
                return this.showRegisterErrorMsg;
            }

            set
            {
                this.showRegisterErrorMsg = value;
                this.OnPropertyChanged(nameof(this.ShowRegisterErrorMsg));
            }
        }

        /// <summary>
        /// Gets or sets the location images visibility.
        /// </summary>
        /// <value>
        /// The location images visibility.
        /// </value>
        public Visibility GobillLoactionImages
        {
            get
            {
                return this.gobillLocationImages;
            }

            set
            {
                this.gobillLocationImages = value;
                this.OnPropertyChanged(nameof(this.GobillLoactionImages));
            }
        }

        /// <summary>
        /// Gets or sets the company selection visibility..
        /// </summary>
        /// <value>
        /// Visibility for company selection control.
        /// </value>
        public Visibility ShowCompanySelection
        {
            get
            {
                return this.showCompanySelection;
            }

            set
            {
                this.showCompanySelection = value;
                this.OnPropertyChanged(nameof(this.ShowCompanySelection));
            }
        }

        /// <summary>
        /// Gets or sets the location  selection visibility.
        /// </summary>
        /// <value>
        /// Visibility for Location selection control.
        /// </value>
        public Visibility ShowLocationSelection
        {
            get
            {
                return this.showLocationSelection;
            }

            set
            {
                this.showLocationSelection = value;
                this.OnPropertyChanged(nameof(this.ShowLocationSelection));
            }
        }

        /// <summary>
        /// Gets or sets the show register message.
        /// </summary>
        /// <value>
        /// The show register message.
        /// </value>
        public Visibility ShowRegisterMsg
        {
            get
            {
                return this.showRegisterMsg;
            }

            set
            {
                this.showRegisterMsg = value;
                this.OnPropertyChanged(nameof(this.ShowRegisterMsg));
            }
        }

        /// <summary>
        /// Gets the show create Counter visibility based on the base product.
        /// </summary>
        /// <value>
        /// The show create Counter visibility.
        /// </value>
        public Visibility ShowCreateButton
        {
            get
            {
                // Worked out again on every read from the current base product. A missing base
                // product counts as false. No change notification is raised for it.
                return BoolHelper.ToVisibility(AppSettings.WebReporter.CurrentBaseProduct?.IsRegisterCreationRequired ?? false);
            }
        }

        /// <summary>
        /// Gets the show logout button visibility based on login type.
        /// </summary>
        /// <value>
        /// The show logout button visibility.
        /// </value>
        public Visibility ShowLogoutButton
        {
            get
            {
                // Shown only for third-party login. A missing AppType counts as false, the same as
                // a normal login.
                return BoolHelper.ToVisibility(AppSettings.WebReporter.AppType?.ThirdPartyLoginAccess ?? false);
            }
        }

        /// <summary>
        /// Gets or sets the selected location identifier.
        /// </summary>
        /// <value>
        /// The selected location identifier.
        /// </value>
        public string SelectedLocationId { get; set; }

        /// <summary>
        /// Gets or sets the selected warehouse identifier.
        /// </summary>
        /// <value>
        /// The selected warehouse identifier.
        /// </value>
        public string SelectedWarehouseId { get; set; }

        /// <summary>
        /// Gets the location click command
        /// </summary>
        public ICommand LocationClickCommand => this.locationClickCommand ?? (this.locationClickCommand = new RelayCommand(this.LocationClick));

        /// <summary>
        /// Gets the try again register command
        /// </summary>
        public ICommand TryAgainRegisterCommand => this.tryAgainRegisterCommand ?? (this.tryAgainRegisterCommand = new RelayCommand(this.FetchRegistersCommand));

        /// <summary>
        ///  Gets the logout click command.
        /// </summary>
        public ICommand LogoutClickCommand => this.logoutClickCommand ?? (this.logoutClickCommand = new RelayCommand(this.LogoutSubmitCommand));

        /// <summary>
        /// Gets the counter creation click command.
        /// </summary>
        public ICommand CounterCreationClickCommand => this.counterCreationClickCommand ?? (this.counterCreationClickCommand = new RelayCommand(this.CounterCreationSubmitCommand));

        /// <summary>
        /// Gets the location list.
        /// </summary>
        public async Task GetLocations(bool isDemo = false)
        {
            try
            {
                // For a demo run the API link is replaced with the third-party adapter URL,
                // transformed by AppType when one is set. Otherwise the existing link is kept. The
                // URL is still built and awaited on runs that are not demos.
                var url = AppSettings.WebReporter.AppType != null ? await AppSettings.WebReporter.AppType.GetThirdPartyTransformLink(ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL) : ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL;
                AppSettings.WebReporter.WebReporterAPILink = isDemo ? url : AppSettings.WebReporter.WebReporterAPILink;
                // Kept for LocationClick, which uses it to choose the demo process over the normal
                // submit.
                this.isDemo = isDemo;

                // Every ExecuteAsync call in this class is preceded by clearing IsBusy.
                // ExecuteAsync is not awaited, so GetLocations returns once the work has started.
                // The company list arrives later through Success, and failures go to
                // ShowWindowHelper.ShowError.
                this.IsBusy = false;
                this.ExecuteAsync(
                async (token) => await Task.Run(() => PerformGetLocationList(token)),
                this.Success,
                ShowWindowHelper.ShowError,
                blurRequired: true,
                waitIndicatorRequired: true,
                message: Resources.WPF_Shared_Task_InProgress);
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while building the URL or starting ExecuteAsync land
                // here. Errors inside the background work are caught in PerformGetLocationList,
                // which uses the same Code163.
                var internalException = ExceptionHandler.Exception(ex, exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.Code163);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.Model.Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Fetch Registers based on selected Location
        /// </summary>
        public async void FetchRegistersCommand()
        {
            // This async void wrapper lets RelayCommand bind the Task-returning FetchRegisters to
            // the retry command. No Task reaches the command, so it cannot wait for the fetch.
            await this.FetchRegisters();
        }

        /// <summary>
        /// Fetch Registers based on selected Location
        /// </summary>
        public async Task FetchRegisters(bool isRegistrationError = false)
        {
            // Cleared first so a counter from the previous outlet cannot be submitted while the
            // new list loads.
            this.SelectedCounter = null;
            this.CounterList = null;

            // On a registration error the ids are cleared and the stored location details are left
            // untouched. BindCounterProcess then sends only the company id, with null location and
            // warehouse ids.
            if (isRegistrationError)
            {
                this.SelectedLocationId = null;
                this.SelectedWarehouseId = null;
            }
            else
            {
                // These are null-conditional: with no outlet selected, both ids become null rather
                // than a number string. Example: an outlet with Id 12 and WarehouseId 3 gives "12"
                // and "3".
                this.SelectedLocationId = this.SelectedOutletLocation?.Id.ToString();
                this.SelectedWarehouseId = this.SelectedOutletLocation?.WarehouseId.ToString();
                // The stored location details are deleted before the write below, so rows from an
                // earlier outlet do not remain beside the new one. With no outlet selected, the
                // table is left empty.
                await this.Model.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.DeleteLocationDetailsTable(this.Model.Model.SyncEngine, CancellationToken.None);

                if (this.SelectedOutletLocation != null)
                {
                    await this.Model.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.WriteLocationDetails(this.SelectedOutletLocation, this.Model.Model.SyncEngine, CancellationToken.None);
                }
            }

            // Both branches end by loading registers through the background call below.
            await this.BindCounterCalling();
        }

        /// <summary>
        /// Fetch locations based on selected company.
        /// </summary>
        public async void FetchLocationsBasedonCompanyId()
        {
            // Needs OutletLocationDetails to be loaded already. Success only sets SelectedLocation
            // after PerformGetLocationList has filled it. Example: outlets with CompanyId 3, 3 and
            // 8, with company 3 selected, give two entries.
            this.FilteredLocationDetails = this.OutletLocationDetails.Where(i => i.CompanyId == this.SelectedLocation.Id).ToList();

            // Logins that are not third-party are limited to outlets whose Id appears in
            // UserLocation, the locations returned by login. Third-party logins see every outlet
            // of the company.
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                this.FilteredLocationDetails = this.FilteredLocationDetails.Where(i => this.UserLocation.Any(j => j.Id == i.Id)).ToList();
            }

            // BindCounterProcess takes its company id from this setting, not from
            // SelectedLocation.
            AppSettings.WebReporter.CompanyId = this.SelectedLocation.Id;

            // Fill the location dropdown based on selected company.
            if (this.FilteredLocationDetails != null && this.FilteredLocationDetails.Count > 0)
            {
                // Selecting the first outlet runs the SelectedOutletLocation setter, which starts
                // FetchRegisters.
                this.ShowLocationSelection = Visibility.Visible;
                this.SelectedOutletLocation = this.FilteredLocationDetails.FirstOrDefault();
            }

            // Get the register list, if no locations are avalaible based on a company.
            else
            {
                // The setter does nothing for null, so registers are fetched explicitly here. The
                // fetch runs with null location and warehouse ids and an emptied location details
                // table.
                this.ShowLocationSelection = Visibility.Collapsed;
                this.SelectedOutletLocation = null;
                await this.FetchRegisters();
            }
        }

        /// <summary>
        /// Binds the counter calling.
        /// </summary>
        public async Task BindCounterCalling()
        {
            try
            {
                this.IsBusy = false;

                // No success callback is given. The operation result goes on through
                // this.Model.BindCounterData instead. The model argument is the third-party
                // registration view model for third-party logins and the parent view model
                // otherwise.
                this.ExecuteAsync(
                                   async (token) => await Task.Run(() => this.BindCounterProcess(token)),
                                   null,
                                   ShowWindowHelper.ShowError,
                                   null,
                                   this.Model.BindCounterData,
                                   blurRequired: true,
                                   waitIndicatorRequired: true,
                                   message: "Fetching Counters",
                                   model: AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? this.Model.Model.RegisterViewModel.ThirdPartyRegistrationViewModel : this.Model);
            }
            catch (Exception ex)
            {
                // Only failures in starting the call reach this block. Errors from the register
                // lookup itself come back inside the OperationResult from BindCounterProcess.
                var internalException = ExceptionHandler.Exception(ex, exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.Code156);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                this.Model.Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Sets the registration values.
        /// </summary>
        public void SetRegistrationValues()
        {
            // SelectedLocation is the company here and SelectedOutletLocation is the outlet. The
            // outlet values become null when no outlet is selected.
            AppSettings.WebReporter.CompanyId = this.SelectedLocation.Id;
            AppSettings.WebReporter.CompanyName = this.SelectedLocation.Name;
            AppSettings.WebReporter.LocationName = this.SelectedOutletLocation?.Name;
            AppSettings.WebReporter.LocationId = this.SelectedOutletLocation?.Id.ToString();
            AppSettings.WebReporter.WarehouseId = this.SelectedOutletLocation?.WarehouseId.ToString();

            this.Model.Model.RegistrationData.Location = this.SelectedLocation;
            // RegistrationData.LocationId also receives the company Id, the same value as
            // CompanyId. The outlet id is written only to AppSettings.WebReporter.LocationId
            // above.
            this.Model.Model.RegistrationData.LocationId = this.SelectedLocation.Id;
            this.Model.Model.RegistrationData.CompanyId = this.SelectedLocation.Id;
            this.Model.Model.RegistrationData.CompanyName = this.SelectedLocation.Name;
            this.Model.Model.RegistrationData.LocationName = this.SelectedOutletLocation?.Name;

            // For third-party logins, the company's CurrencySymbol is resolved through
            // CurrencyHelper.GetRegionFromISOSymbol. The region's currency symbol and two-letter
            // code are then saved to the config file. If no region is found, both are written as
            // null.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                var regionInfo = CurrencyHelper.GetRegionFromISOSymbol(this.SelectedLocation.CurrencySymbol);

                ConfigFileResolver.ConfigInfo.Currency = regionInfo?.CurrencySymbol;
                ConfigFileResolver.ConfigInfo.CountryCode = regionInfo?.TwoLetterISORegionName; // used for thirdparty right now.
                ConfigFileResolver.WriteConfigurationFile();
            }
        }

        /// <summary>
        /// object with entity type result
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// OperationResult, with Location list from the location
        /// </returns>
        private async Task<OperationResult<List<Location>>> PerformGetLocationList(CancellationToken cancellationToken)
        {
            // Starts empty, so a caught exception returns a result that carries only
            // InternalException.
            var result = new OperationResult<List<Location>>();

            try
            {
                var locationProcessor = this.Model.Model.RegisterViewModel.RegisterBusinessAccess.LocationProcessor;

                // Outlets are loaded first, and the company list is requested only if this
                // succeeds. Success and FetchLocationsBasedonCompanyId both depend on
                // OutletLocationDetails.
                var outletResult = await locationProcessor.GetOutletLocationList(cancellationToken);

                if (outletResult != null && !outletResult.HasError && outletResult.Result != null)
                {
                    this.OutletLocationDetails = outletResult.Result;
                }
                else
                {
                    // The inner exception is thrown instead of its wrapper, so the catch below
                    // wraps it only once. With no inner detail, a generic message is thrown
                    // instead.
                    if (outletResult != null && outletResult.HasError && outletResult.InternalException != null && outletResult.InternalException.InnerException != null)
                    {
                        throw outletResult.InternalException.InnerException;
                    }
                    else
                    {
                        throw new Exception("Unable to fetch location details from server. Please check the server accessibility and try again");
                    }
                }
                // The company list result is returned as it comes, including any error it reports.
                result = await locationProcessor.GetLocationList(cancellationToken);
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.Code163);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Successes the specified operation result.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private async void Success(OperationResult<List<Location>> operationResult)
        {
            if (!operationResult.HasError)
            {
                var locations = new List<Location>();

                // Normal path: each login location is mapped to its outlet's CompanyId, then to
                // the company with that Id, skipping duplicates. Example: user locations 11 and 12
                // in company 4 and 13 in company 9 give companies 4 and 9, in login order. A
                // location with no matching outlet maps to companyId 0.
                if (this.OutletLocationDetails != null && this.UserLocation != null && this.OutletLocationDetails.Count > 0)
                {
                    foreach (var item in this.UserLocation)
                    {
                        var companyId = this.OutletLocationDetails.FirstOrDefault(i => i.Id == item.Id)?.CompanyId ?? 0;

                        var location = operationResult.Result.FirstOrDefault(i => i.Id == companyId);

                        if (location != null)
                        {
                            // The Count check only short-circuits, because Any already returns
                            // false on an empty list.
                            if (locations.Count == 0 || !locations.Any(i => i.Id == location.Id))
                            {
                                locations.Add(location);
                            }
                        }
                    }
                }
                else if (this.UserLocation != null && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    // Reached when no outlets were returned for a third-party login. Login
                    // location ids are then matched directly against company ids, without removing
                    // duplicates.
                    foreach (var item in this.UserLocation)
                    {
                        var location = operationResult.Result.Where(i => i.Id == item.Id).FirstOrDefault();

                        if (location != null)
                        {
                            locations.Add(location);
                        }
                    }
                }

                // Any other case leaves the list empty, and the block below handles that as the
                // empty-location error.
                this.LocationList = locations;

                if (this.LocationList != null && this.LocationList.Count != 0)
                {
                    // With a single company there is nothing to choose, so the selector is hidden.
                    // The company is still selected below.
                    if (this.LocationList.Count == 1)
                    {
                        this.ShowCompanySelection = Visibility.Collapsed;
                    }
                    else
                    {
                        this.ShowCompanySelection = Visibility.Visible;
                    }

                    // Assigning SelectedLocation starts the whole chain: registration values,
                    // outlet filtering, selection of the first outlet and the register fetch.
                    this.SelectedLocation = this.LocationList.FirstOrDefault();
                }
                else
                {
                    // The error is logged with isToSync false and the user gets an alert. No
                    // company is selected, so no registers are fetched.
                    var exception = ExceptionHelper.CustomException("Location List is Empty");

                    var internalException = ExceptionHandler.Exception(
                                            exception,
                                            exception.Message,
                                            exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess,
                                            exceptionErrorCode: ErrorCode.Code163,
                                            isToSync: false);

                    Log.Error(internalException, MethodBase.GetCurrentMethod());

                    AlertHelper.EmptyLocationError();
                }
            }
            else
            {
                // Errors from PerformGetLocationList end up here, including a failed outlet fetch.
                this.Model.Model.ClientException(operationResult.InternalException);
            }
        }

        /// <summary>
        /// Triggers on Location Process
        /// </summary>
        private async void LocationClick()
        {
            // Run again so the outlet chosen after the company change is recorded. The call made
            // in the SelectedLocation setter still saw the previous outlet.
            this.SetRegistrationValues();

            // isDemo comes from the most recent GetLocations call.
            if (this.isDemo)
            {
                await this.Model.Model.RegisterViewModel.DemoProcess(CancellationToken.None);
            }
            else
            {
                // Outside demo mode, the work passes to SubmitCommand on Model.LocationViewModel.
                // The flag it returns is not used here.
                var registerResult = await this.Model.LocationViewModel.SubmitCommand();
            }
        }

        /// <summary>
        /// Perform Register Process
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>OperationResult of Object </returns>
        private async Task<OperationResult<CounterDetails>> BindCounterProcess(CancellationToken token)
        {
            // Default.
            var result = new OperationResult<CounterDetails>();

            try
            {
                // Uses the company id that SetRegistrationValues and
                // FetchLocationsBasedonCompanyId stored, formatted with the invariant culture.
                var companyId = AppSettings.WebReporter.CompanyId.ToString(CultureInfo.InvariantCulture);
                // Cleared before each lookup, so the later checks in PostCounterDetails,
                // PostAsyncSuceess and PerformCounterProcess only see a code set after this point.
                AppSettings.WebReporter.SalePostErrorCode = null;

                result = await this.Model.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.GetCounterDetailsAsync(
                                    companyId, this.SelectedLocationId, this.SelectedWarehouseId, token);

                return result;
            }
            catch (Exception ex)
            {
                // Failures are returned in the result under Code39 instead of being thrown. The
                // handler then receives them the same way as a successful lookup.
                var internalException = ExceptionHandler.Exception(ex, exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.Code39);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// logout Process
        /// </summary>
        public void LogoutSubmitCommand()
        {
            var dialogResult = AlertHelper.LogoutConfirmation();

            // Any answer other than Yes leaves the user on this screen with nothing changed.
            if (dialogResult == DialogResult.Yes)
            {
                this.LogoutConfirmation();
            }
        }

        /// <summary>
        /// Logouts the confirmation.
        /// </summary>
        public void LogoutConfirmation(bool resetRegisterName = true)
        {
            try
            {
                // Both logout commands use the default, so the register name is cleared. A caller
                // that passes false keeps it.
                if (resetRegisterName)
                {
                    AppSettings.WebReporter.RegisterName = string.Empty;
                }

                this.IsBusy = false;
                // The busy flags of both this view model and the parent model are cleared.
                // LogoutTrigger runs on the thread pool, the parent model is passed as the model
                // argument, and LogoutSuccess receives the bool result.
                this.Model.Model.IsBusy = false;
                this.ExecuteAsync(
                async (token) => await Task.Run(() => this.Model.Model.RegisterLibraryInstance.RegisterLibraryAccess.LogoutTrigger(token)),
                null,
                ShowWindowHelper.ShowError,
                null,
                this.LogoutSuccess,
                blurRequired: true,
                waitIndicatorRequired: true,
                message: Resources.WPF_Shared_Task_InProgress,
                model: this.Model.Model);
            }
            catch (Exception exception)
            {
                // Only failures in starting the logout reach this block. Logout errors come back
                // to LogoutSuccess in the result.
                var internalException = ExceptionHandler.Exception(exception, exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.Code170);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                this.Model.Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Logout success.
        /// </summary>
        /// <param name="result">The result.</param>
        private async void LogoutSuccess(OperationResult<bool> result)
        {
            if (result.HasError)
            {
                this.Model.Model.ClientException(result.InternalException);
            }
            else
            {
                // On a successful logout the config is reset: full sync on, not registered, first
                // launch pending again, and English language. The file is written before the
                // restart so the new process reads these values.
                if (result.Result == true)
                {
                    ConfigFileResolver.ConfigInfo.FullSync = true;
                    ConfigFileResolver.ConfigInfo.Registration = false;
                    ConfigFileResolver.ConfigInfo.HasFirstLaunch = false;
                    ConfigFileResolver.ConfigInfo.Language = Language.English;
                    ConfigFileResolver.WriteConfigurationFile();

                    this.RestartApplication();
                }
                else
                {
                    // if session not found for third party thow Access token expired error.
                    ConfigFileResolver.ConfigInfo.IsAuthTokenExpired = true;
                    // Written before the restart so the new process starts with the expired-token
                    // flag set.
                    ConfigFileResolver.WriteConfigurationFile();

                    this.RestartApplication();
                }
            }
        }

        /// <summary>
        /// Logout Submit command from alert
        /// </summary>
        public void LogoutfromAlertSumbitCommand(string regsiterName = "", bool isAllregistersActive = false, string errorCode = "", bool isLogoutCallFromAlert = false)
        {
            // Starting from Yes means a call coming from an alert logs out without asking for
            // confirmation again.
            var dialogResult = DialogResult.Yes;

            if (!isLogoutCallFromAlert)
            {
                dialogResult = AlertHelper.LogoutConfirmation();
            }

            if (dialogResult == DialogResult.Yes)
            {
                this.LogoutConfirmation();
            }
            else
            {
                // Show CTA only for thirdParty users.
                if (!string.IsNullOrEmpty(errorCode))
                {
                    // If the user declines, errorCode takes priority. Without it,
                    // isAllregistersActive chooses between the no-active-register warning and the
                    // already-active warning that names regsiterName.
                    this.Model.RegisterSelectionExceptionWarningForThirdParty(errorCode);
                }
                else
                {
                    if (isAllregistersActive)
                    {
                        this.Model.ActiveReigsterNotAvailWarningForThirdParty();
                    }
                    else
                    {
                        this.Model.RegisterAlreadyActiveWarningForThirdParty(regsiterName);
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the application.
        /// </summary>
        private void RestartApplication()
        {
            // A new instance is started from the current executable's path before this one shuts
            // down. The new instance reads the config the caller has just written.
            Process.Start(Process.GetCurrentProcess().MainModule?.FileName);
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Submits the command.
        /// </summary>
        /// <param name="isRegisterAlreadyCreated">if set to <c>true</c> [is register already created].</param>
        /// <returns>boolean value.</returns>
        public async Task<bool> SubmitCommand(bool isRegisterAlreadyCreated = false)
        {
            try
            {
                // auto update counter number only for thirdparty users login access.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.CurrentBaseProduct.IsAutoSessionCreation)
                {
                    // Runs only for third-party logins or base products with automatic session
                    // creation. The invoice and sales-as-order sequences come from the selected
                    // counter, and each is 1 when no counter is selected. The built detail is then
                    // committed through the sync engine.
                    var invoiceDetail = await new InvoiceDetailBuilderAccess().GetInvoiceDetailBuilderAsync(this.Model.LocationViewModel.SelectedCounter?.InvoiceSequence ?? 1, this.Model.LocationViewModel.SelectedCounter?.SalesActAsOrderSequence ?? 1, CancellationToken.None);
                    var invoiceResult = await new InvoiceDetailRepositryAccess().CommitInvoiceDetailsAsync(this.Model.Model.SyncEngine, invoiceDetail.Result, CancellationToken.None);
                }

                var installedAs = this.Model.Model.RegistrationData.InstalledAs;

                // SERVER installs skip posting a counter and return the personalize result
                // directly.
                if (installedAs == InstalledAsType.SERVER)
                {
                    return await this.Model.Model.RegisterViewModel.ToPerfomPersonalize();
                }

                // Both conditions must be true. The register was then made on the creation screen,
                // so a successful ValueResult is built here and passed straight to
                // PostAsyncSuceess, skipping the server post.
                if (AppSettings.WebReporter.CurrentBaseProduct.IsRegisterCreationRequired & isRegisterAlreadyCreated)
                {
                    OperationResult<ValueResult> value = new OperationResult<ValueResult>();
                    ValueResult result = new ValueResult();
                    result.Status = true;

                    value.Result = result;
                    this.PostAsyncSuceess(value);
                }
                else
                {
                    // Otherwise the post runs in the background and its outcome reaches
                    // PostAsyncSuceess. This method does not wait for that outcome.
                    await this.PostCounterAsyncExecutionTrigger();
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.Code143);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                this.Model.Model.ClientException(internalException);
            }

            // Every path except SERVER returns false, including exceptions, which are first
            // reported through ClientException.
            return false;
        }

        /// <summary>
        /// Posts the Counter details.
        /// </summary>
        /// <param name="token">Instance of cancellation token source.</param>
        /// <returns>
        /// Operation Result
        /// </returns>
        public async Task<OperationResult<ValueResult>> PostCounterDetails(CancellationToken token)
        {
            // Default.
            var result = new OperationResult<ValueResult>();
            // Status starts false and becomes true only when the post succeeds.
            var postResult = new ValueResult();

            try
            {
                OperationResult<string> registerResult = new OperationResult<string>();

                // With CustomRegisterValidation, the device id is sent as registerKey, and
                // SetDeviceId creates one first if it is missing. Otherwise registerKey is null.
                // Both branches post the counter as "Active" with session 0 and the ids set by
                // FetchRegisters.
                if (AppSettings.WebReporter.AppType.CustomRegisterValidation)
                {
                    if (AppSettings.WebReporter.DeviceId == null)
                    {
                        this.Model.Model.SetDeviceId();
                    }

                    registerResult = await this.Model.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.PostCounterDetailsAsync(
                                              this.Model.LocationViewModel.SelectedCounter.Id,
                                              this.Model.LocationViewModel.SelectedCounter.Name,
                                              "Active",
                                              token,
                                              registerKey: AppSettings.WebReporter.DeviceId,
                                              sessionId: 0,
                                              locationId: this.Model.LocationViewModel.SelectedLocationId,
                                              wareHouseId: this.Model.LocationViewModel.SelectedWarehouseId);
                }
                else
                {
                    registerResult = await this.Model.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.PostCounterDetailsAsync(
                                              this.Model.LocationViewModel.SelectedCounter.Id,
                                              this.Model.LocationViewModel.SelectedCounter.Name,
                                              "Active",
                                              token,
                                              registerKey: null,
                                              sessionId: 0,
                                              locationId: this.Model.LocationViewModel.SelectedLocationId,
                                              wareHouseId: this.Model.LocationViewModel.SelectedWarehouseId);
                }

                // The exception is copied into the result and Status stays false. Result is still
                // assigned below, so PostAsyncSuceess reports the error through ClientException.
                if (registerResult.HasError)
                {
                    result.InternalException = registerResult.InternalException;
                    postResult.Status = false;
                }
                else
                {
                    // For third-party logins the response is a JSON array, and the first element's
                    // "id" becomes RegisterId. If SalePostErrorCode is already set, the method
                    // returns early with Status true and RegisterId unchanged, and
                    // PostAsyncSuceess then shows the warning.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        postResult.Status = true;
                        if (AppSettings.WebReporter.SalePostErrorCode != null)
                        {
                            result.Result = postResult;
                            return result;
                        }

                        JArray jResult = JArray.Parse(registerResult.Result);

                        AppSettings.WebReporter.RegisterId = jResult.First["id"].ToString();
                    }
                    else
                    {
                        // For other logins the response string itself is the register id.
                        AppSettings.WebReporter.RegisterId = registerResult.Result;
                        postResult.Status = true;
                    }
                }

                result.Result = postResult;
            }
            catch (Exception ex)
            {
                // Just to Enclose Custom Register Window operation and post operation under a same response.
                postResult.Status = false;
                result.Result = postResult;

                // Exceptions are logged under Code40 and returned with Status false.
                // PostAsyncSuceess passes them to ClientException.
                var internalException = ExceptionHandler.Exception(ex, exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.Code40);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Performs the Counter process.
        /// </summary>
        /// <returns>The is done to proceed with next process.</returns>
        public async Task<bool> PerformCounterProcess()
        {
            // The loading window covers only the live register lookup and is closed before any
            // warning appears.
            var window = ShowWindowHelper.ShowLoadingWindow("Fetching Registers", this);

            var registerResult = await this.Model.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.GetRegisterDetailsLiveAsync(CancellationToken.None, false);

            ShowWindowHelper.ShowLoadingClose(window);

            if (registerResult?.Result != null)
            {
                // Update status as active if the status is inactive.
                if (registerResult.Result?.Status == "Inactive")
                {
                    // A register reported as "Inactive" is posted back as "Active" with the device
                    // id and session 0. The response to this post is not checked.
                    await this.Model.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.PostCounterDetailsAsync(
                        registerResult.Result.Id, registerResult.Result.Name, "Active", CancellationToken.None, AppSettings.WebReporter.DeviceId, sessionId: 0);
                }

                // The live register from the server, not SelectedCounter, becomes
                // RegistrationData.Register.
                this.Model.Model.RegistrationData.Register = registerResult.Result;
            }

            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // For third-party logins a pending SalePostErrorCode takes priority. A register
                // with an empty name gives warning code "0". Both checks return false before
                // anything is committed.
                if (AppSettings.WebReporter.SalePostErrorCode != null)
                {
                    this.Model.Model.LoginViewModel.RegisterSelectionExceptionWarningForThirdParty(AppSettings.WebReporter.SalePostErrorCode);
                    return false;
                }

                if (registerResult != null && string.IsNullOrEmpty(registerResult.Result?.Name))
                {
                    this.Model.Model.LoginViewModel.RegisterSelectionExceptionWarningForThirdParty("0");
                    return false;
                }

                // Login details are copied into AppSettings only when the read succeeds. A failed
                // read leaves the earlier values in place and processing continues.
                var loginDetails = await this.Model.Model.RegisterViewModel.RegisterDataAccess.LoginRepositry.ReadLoginDetails(this.Model.Model.SyncEngine, CancellationToken.None);
                if (!loginDetails.HasError && loginDetails.Result != null)
                {
                    AppSettings.WebReporter.UserName = loginDetails.Result.UserName;
                    AppSettings.WebReporter.EmailId = loginDetails.Result.MailId;
                    AppSettings.WebReporter.ThidPartyRegisterUserId = loginDetails.Result.ThirdPartyUserId;
                }
            }

            // The data is committed and then read back, so AppSettings is filled from the stored
            // registration rather than the object held in memory.
            var result = await this.Model.Model.RegisterViewModel.RegisterDataAccess.RegistrationDataRepositry.CommitRegistrationData(this.Model.Model.SyncEngine, this.Model.Model.RegistrationData, CancellationToken.None);

            if (result.Result == true)
            {
                var read = await this.Model.Model.RegisterViewModel.RegisterDataAccess.RegistrationDataRepositry.ReadRegistrationData(this.Model.Model.SyncEngine, CancellationToken.None);
                this.Model.Model.RegistrationData = read.Result;

                AppSettings.WebReporter.RegisterName = this.Model.Model.RegistrationData.Register.Name;
                // When register creation is required, the company id comes from RegistrationData.
                // Otherwise it comes from the register itself. Location and warehouse ids are
                // formatted with the invariant culture.
                AppSettings.WebReporter.CompanyId = AppSettings.WebReporter.CurrentBaseProduct.IsRegisterCreationRequired ? this.Model.Model.RegistrationData.CompanyId : this.Model.Model.RegistrationData.Register.CompanyId;
                AppSettings.WebReporter.LocationId = this.Model.Model.RegistrationData.Register.LocationId.ToString(CultureInfo.InvariantCulture);
                AppSettings.WebReporter.LocationName = this.Model.Model.RegistrationData.Register.LocationName;
                AppSettings.WebReporter.WarehouseId = this.Model.Model.RegistrationData.Register.WarehouseId.ToString(CultureInfo.InvariantCulture);
                AppSettings.WebReporter.DivisionId = this.Model.Model.RegistrationData.Register.DivisionId;
                AppSettings.WebReporter.CompanyName = this.Model.Model.RegistrationData.CompanyName;
                AppSettings.WebReporter.SessionIdFromRegister = this.Model.Model.RegistrationData?.SessionIdFromRegister ?? 0;

                // The parent location is set after AppSettings has been refreshed. The sales view
                // is loaded last, and only then does the method return true.
                this.Model.Model.SetParentLocationId();

                await this.Model.Model.RegisterToClientBridge.LoadSalesView();

                return true;
            }
            else
            {
                // A failed commit is reported and returns false. AppSettings keeps the values it
                // had before.
                this.Model.Model.ClientException(result.InternalException);
                return false;
            }
        }

        /// <summary>
        /// Triggers the post of the Counter details.
        /// </summary>
        /// <returns>awaits the execution.</returns>
        private async Task PostCounterAsyncExecutionTrigger()
        {
            this.IsBusy = false;

            // PostCounterDetails runs on the thread pool, and its result goes to PostAsyncSuceess.
            // The model argument follows the same third-party rule as BindCounterCalling.
            this.ExecuteAsync(
            async (token) => await Task.Run(() => this.PostCounterDetails(token)),
            this.PostAsyncSuceess,
            ShowWindowHelper.ShowError,
            null,
            blurRequired: true,
            waitIndicatorRequired: true,
            message: "Initialize POST counter Connection",
            model: AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? this.Model.Model.RegisterViewModel.ThirdPartyRegistrationViewModel : this.Model);
        }

        /// <summary>
        /// Posts the asynchronous suceess.
        /// </summary>
        /// <param name="postResult">The post result.</param>
        private async void PostAsyncSuceess(OperationResult<ValueResult> postResult)
        {
            // Show CTA only for thirdParty users.
            if (postResult != null && postResult.Result != null && AppSettings.WebReporter.SalePostErrorCode != null)
            {
                // A pending SalePostErrorCode is checked before Status, so it shows the warning
                // even when Status is true.
                this.Model.RegisterSelectionExceptionWarningForThirdParty(AppSettings.WebReporter.SalePostErrorCode);
            }
            else if (postResult != null && postResult.Result != null && postResult.Result.Status == true)
            {
                // If registration is already marked in the config, the counter process runs.
                // Otherwise the flow goes on to personalization.
                if (ConfigFileResolver.ConfigInfo.Registration)
                {
                    await this.PerformCounterProcess();
                }
                else
                {
                    await this.Model.Model.RegisterViewModel.ToPerfomPersonalize();
                }
            }
            else if (postResult != null && postResult.Result != null && postResult.Result.Status == false)
            {
                // Status false carries the exception from PostCounterDetails. A null result or a
                // null Result does nothing.
                this.Model.Model.ClientException(postResult.InternalException);
            }
        }

        /// <summary>
        /// Counters the creation submit command.
        /// </summary>
        public void CounterCreationSubmitCommand()
        {
            // The creation view model shares this parent model, and the parent's Content is
            // switched to the register creation view.
            RegisterCreationLibViewModel register = new RegisterCreationLibViewModel(this.Model);

            this.Model.Model.Content = new RegisterCreationLibView(register);
        }
    }
}
