/*
 * Acts as the registration library's access point, passing work from registration, login, logout,
 * location and register configuration calls to the activator, repositories and sync engine that
 * hang off one shared MainRegisterLibViewModel. Live register fetches copy location, location name
 * and warehouse into the global AppSettings.WebReporter and replace the in-memory
 * RegistrationData.Register, which the logout and device sync paths later read back.
 * AppSettings.WebReporter.SalePostErrorCode links the methods: an inactive register or a -1
 * session id sets it, device sync skips its refresh while it is set, and logout treats any value
 * as leave to finish locally. AssignNewRegisterObjects writes into the RegisterViewModel that
 * AssignRegisterElements creates, so that view model must already exist when it runs.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.Registration.View;
using Evvevo.POS.Platform.Registration.ViewModel;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine;
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Windows;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.Registration
{
    /// <summary>
    /// Keeps only the image paths and RegisterConfiguration itself; every other piece of state it
    /// touches lives on MainRegisterLibViewModel or in AppSettings.WebReporter.
    /// </summary>
    public class RegisterLibraryAccess : IRegisterLibraryAccess
    {
        public RegisterLibraryAccess(MainRegisterLibViewModel mainRegisterLibViewModel)
        {
            MainRegisterLibViewModel = mainRegisterLibViewModel;
            // The Gobill registration image is shown only when third-party login access is off;
            // otherwise it is collapsed and takes no layout space.
            MainRegisterLibViewModel.GobillRegistrationImageVisibility = (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Read through LoginViewModel on every access, so it follows whichever LoginViewModel was
        /// installed last; if LoginViewModel is null at that moment the access throws a
        /// NullReferenceException.
        /// </summary>
        public IBaseProductDetails BaseProductDetails => MainRegisterLibViewModel.LoginViewModel.BaseProductDetails;

        private readonly string bgImagePath = POS.Platform.Registration.Properties.Settings.Default.BackGroundImage;

        /// <summary>
        /// Without third-party login the normal registration background is used; with it,
        /// right-to-left cultures get the flipped image and all others the generic background.
        /// Field initializers run at construction, so culture and app type are read once per
        /// instance.
        /// </summary>
        private readonly string registrationBgImagePath = (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) ? POS.Platform.Registration.Properties.Settings.Default.RegistrationBackgroundImage : System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? POS.Platform.Registration.Properties.Settings.Default.RegistrationBgFlippedImage : POS.Platform.Registration.Properties.Settings.Default.BackGroundImage;
        /// <summary>
        /// Right-to-left cultures get the mirrored illustration so the layout reads in the correct
        /// direction.
        /// </summary>
        private readonly string registrationillustrationImagePath = System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? POS.Platform.Registration.Properties.Settings.Default.RegistrationillustrationFlippedImage : POS.Platform.Registration.Properties.Settings.Default.RegistrationillustrationImage;
        private readonly string gobillIconPath = POS.Platform.Registration.Properties.Settings.Default.GobillIcon;
        public IRegisterConfiguration RegisterConfiguration { get; set; }
        public ILoginDetails LoginDetails => MainRegisterLibViewModel.LoginViewModel.LoginDetails;
        internal MainRegisterLibViewModel MainRegisterLibViewModel { get; set; }
        public async Task<bool> LogoutWithoutReset()
        {
            return await MainRegisterLibViewModel.RegisterViewModel.ThirdPartyRegistrationViewModel.LogoutWithoutReset();
        }

        /// <summary>
        /// Contains no await, so the confirmation call runs synchronously and an already completed
        /// task is returned; false is passed straight through to the location view model.
        /// </summary>
        public async Task LogoutConfirmation()
        {
            MainRegisterLibViewModel.LoginViewModel.LocationViewModel.LogoutConfirmation(false);
        }

        /// <summary>
        /// Fetches the register live and, on success, copies location and warehouse into
        /// AppSettings and replaces RegistrationData.Register before any status check. As a result
        /// an inactive register still leaves those values, and any refreshed location table, in
        /// place even though false is returned.
        /// </summary>
        public async Task<bool> GetRegisterDetailsLiveAsync(bool saveLocationDetailsData = false, bool considerforFullsync = true)
        {
            var registerResult = await MainRegisterLibViewModel.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.GetRegisterDetailsLiveAsync(CancellationToken.None, false);
            if (!registerResult.HasError && registerResult?.Result != null)
            {
                AppSettings.WebReporter.LocationId = registerResult?.Result.LocationId.ToString();
                AppSettings.WebReporter.LocationName = registerResult?.Result.LocationName;
                AppSettings.WebReporter.WarehouseId = registerResult?.Result.WarehouseId.ToString();
                MainRegisterLibViewModel.RegistrationData.Register = registerResult.Result;

                if (saveLocationDetailsData)
                {
                    // The location table is refreshed from the LocationId just stored in
                    // AppSettings, so it always matches the register that was fetched.
                    await PerformLocationDetailsAsync(AppSettings.WebReporter.LocationId);
                }
                // String equality is ordinal and case-sensitive: only the exact value "Inactive"
                // stops the commit below.
                if (registerResult?.Result.Status == "Inactive")
                {
                    // Setting this code makes PerformPutRegisterSyncProcess skip its refresh, and
                    // LogoutTrigger then finishes logout locally even if the server call fails.
                    AppSettings.WebReporter.SalePostErrorCode = "ZAK-4003";
                    return false;
                }
                // Only active registers reach here, so persisted registration data is never
                // overwritten with an inactive register.
                await MainRegisterLibViewModel.RegisterViewModel.RegisterDataAccess.RegistrationDataRepositry.CommitRegistrationData(
                MainRegisterLibViewModel.SyncEngine, MainRegisterLibViewModel.RegistrationData, CancellationToken.None);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the same fetch and AppSettings update as GetRegisterDetailsLiveAsync but without
        /// the inactive check or persistence. It returns Result even when the fetch reported an
        /// error, so callers may get null.
        /// </summary>
        public async Task<object> GetRegisterDetailsAsync()
        {
            var register = await MainRegisterLibViewModel.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.GetRegisterDetailsLiveAsync(CancellationToken.None, false);
            if (!register.HasError && register?.Result != null)
            {
                AppSettings.WebReporter.LocationId = register?.Result.LocationId.ToString();
                AppSettings.WebReporter.LocationName = register?.Result.LocationName;
                AppSettings.WebReporter.WarehouseId = register?.Result.WarehouseId.ToString();
                MainRegisterLibViewModel.RegistrationData.Register = register.Result;
            }
            return register.Result;
        }

        /// <summary>
        /// The new result is built with only Result set, so error details from the activator's
        /// result are not copied; a failed lookup shows up as a null Result. The explicit cast
        /// throws InvalidCastException if the returned object does not implement
        /// IOutletLocationDetails.
        /// </summary>
        public async Task<OperationResult<IOutletLocationDetails>> GetLocationDetailsAsync(CancellationToken cancellationToken)
        {
            var locationResult = await MainRegisterLibViewModel.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.GetLocationDetailsAsync(MainRegisterLibViewModel.SyncEngine, cancellationToken);
            var registerResult = new OperationResult<IOutletLocationDetails>
            {
                Result = (IOutletLocationDetails)locationResult?.Result
            };
            return registerResult;
        }

        /// <summary>
        /// The stored location table is cleared and rewritten only when the outlet lookup returned
        /// data, so a failed lookup leaves the previous location details as they were.
        /// </summary>
        public async Task PerformLocationDetailsAsync(string locationId)
        {
            var outletLocationDetailsResult = await MainRegisterLibViewModel.RegisterViewModel.RegisterBusinessAccess.LocationProcessor.GetOutletLocationById(locationId, CancellationToken.None);
            if (outletLocationDetailsResult?.Result != null)
            {
                await MainRegisterLibViewModel.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.DeleteLocationDetailsTable(MainRegisterLibViewModel.SyncEngine, CancellationToken.None);
                await MainRegisterLibViewModel.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.WriteLocationDetails(outletLocationDetailsResult.Result, MainRegisterLibViewModel.SyncEngine, CancellationToken.None);
            }
        }

        /// <summary>
        /// Builds a fresh register view model and view, then loads the four images from paths built
        /// relative to the assembly directory.
        /// </summary>
        public void AssignRegisterElements()
        {
            MainRegisterLibViewModel.RegisterViewModel = new RegisterLibViewModel(MainRegisterLibViewModel);
            MainRegisterLibViewModel.Content = new RegisterLibView(MainRegisterLibViewModel.RegisterViewModel);
            // RelativeOrAbsolute lets the Uri constructor accept the concatenated
            // directory-plus-setting string whether or not it parses as absolute.
            var uri = new Uri(GetExecutablePath(bgImagePath), UriKind.RelativeOrAbsolute);
            MainRegisterLibViewModel.BgImage = new BitmapImage(uri);
            var registrationUri = new Uri(GetExecutablePath(registrationBgImagePath), UriKind.RelativeOrAbsolute);
            MainRegisterLibViewModel.RegistrationBgImage = new BitmapImage(registrationUri);
            var illustrationUri = new Uri(GetExecutablePath(registrationillustrationImagePath), UriKind.RelativeOrAbsolute);
            MainRegisterLibViewModel.RegistrationIllustraionImage = new BitmapImage(illustrationUri);
            var gobillUri = new Uri(GetExecutablePath(gobillIconPath), UriKind.RelativeOrAbsolute);
            MainRegisterLibViewModel.GobillLogoImage = new BitmapImage(gobillUri);
        }

        /// <summary>
        /// Discards the current login view model and registration data, including any fetched
        /// Register, and replaces them with new instances. It dereferences RegisterViewModel, so
        /// AssignRegisterElements must have created one first.
        /// </summary>
        public void AssignNewRegisterObjects()
        {
            MainRegisterLibViewModel.LoginViewModel = new LoginLibViewModel(MainRegisterLibViewModel);
            MainRegisterLibViewModel.RegistrationData = new RegistrationData();
            MainRegisterLibViewModel.RegisterViewModel.RegistrationViewModel = new RegistrationLibViewModel(MainRegisterLibViewModel.RegisterViewModel);
        }

        /// <summary>
        /// Loads the configuration tagged SELL_AND_PICK into RegisterConfiguration. A missing or
        /// failed read clears the property, while a thrown exception is logged and leaves the
        /// previous value untouched.
        /// </summary>
        public async Task<bool> GetRegisterConfigurationData()
        {
            try
            {
                var registerConfiguration = await MainRegisterLibViewModel.RegisterViewModel.RegisterDataAccess.RegisterConfigurationRepositry.ReadRegisterConfigurationByTagIdAsync("SELL_AND_PICK", MainRegisterLibViewModel.SyncEngine, CancellationToken.None);
                if (registerConfiguration.HasError || registerConfiguration.Result == null)
                {
                    RegisterConfiguration = null;
                    return false;
                }
                RegisterConfiguration = registerConfiguration.Result;
                return true;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.NotMapped, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Reads the configuration tagged EN_SESS, overwrites its ConfigValue with sessionStatus
        /// and writes it back. A missing read clears RegisterConfiguration, but a successful update
        /// never assigns that property.
        /// </summary>
        public async Task<bool> UpdateRegisterConfigurationData(string sessionStatus)
        {
            try
            {
                var registerConfiguration = await MainRegisterLibViewModel.RegisterViewModel.RegisterDataAccess.RegisterConfigurationRepositry.ReadRegisterConfigurationByTagIdAsync("EN_SESS", MainRegisterLibViewModel.SyncEngine, CancellationToken.None);
                if (registerConfiguration.HasError || registerConfiguration.Result == null)
                {
                    RegisterConfiguration = null;
                    return false;
                }

                registerConfiguration.Result.ConfigValue = sessionStatus;
                // The write's result is not inspected; true is returned as soon as the call
                // completes without throwing.
                await MainRegisterLibViewModel.RegisterViewModel.RegisterDataAccess.RegisterConfigurationRepositry.WriteRegisterConfigurationAsync(registerConfiguration.Result, MainRegisterLibViewModel.SyncEngine, CancellationToken.None);
                return true;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.NotMapped, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        public async Task<OperationResult<System.Collections.Generic.List<IRegisterConfiguration>>> GetRegisterConfigurations(CancellationToken cancellationToken)
        {
            return await MainRegisterLibViewModel.RegisterViewModel.RegisterDataAccess.RegisterConfigurationRepositry.FetchRegisterConfigurations(MainRegisterLibViewModel.SyncEngine, cancellationToken);
        }

        /// <summary>
        /// Wraps only Result in the same way as GetLocationDetailsAsync, so error details from the
        /// repository result are dropped.
        /// </summary>
        public async Task<OperationResult<ILocation>> GetLocationAsync(CancellationToken token)
        {
            var locationResult = await MainRegisterLibViewModel.RegisterViewModel.RegisterDataAccess.LocationRepository.GetLocationAsync(MainRegisterLibViewModel.SyncEngine, token);
            var registerResult = new OperationResult<ILocation>
            {
                Result = (ILocation)locationResult?.Result
            };
            return registerResult;
        }

        public async Task RegistrationProcess()
        {
            await MainRegisterLibViewModel.RegistrationProcess();
        }

        /// <summary>
        /// First deactivates the counter on the server when custom register validation is on and a
        /// register id and name are known; otherwise it builds an empty successful result so the
        /// local steps still run. A mapped device is then only marked inactive locally, while an
        /// unmapped device logs out through the integration and wipes local data.
        /// </summary>
        public async Task<OperationResult<bool>> LogoutTrigger(CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            Register register;
            bool result = false;
            OperationResult<string> registerDeactivated;
            if (AppSettings.WebReporter.AppType.CustomRegisterValidation && !string.IsNullOrEmpty(AppSettings.WebReporter.RegisterId) && !string.IsNullOrEmpty(AppSettings.WebReporter.RegisterName))
            {
                // Convert.ToInt64 throws FormatException if RegisterId is not numeric; that
                // exception is not caught here.
                registerDeactivated = await MainRegisterLibViewModel.RegisterViewModel
                   .RegisterBusinessAccess.RegistrationActivator.PostCounterDetailsAsync(
                   Convert.ToInt64(AppSettings.WebReporter.RegisterId),
                   AppSettings.WebReporter.RegisterName, "Inactive", token, AppSettings.WebReporter.DeviceId, AppSettings.WebReporter.SessionIdFromRegister);
            }
            else
            {
                registerDeactivated = new OperationResult<string>() { Result = string.Empty };
            }
            // Logout goes ahead when the server call succeeded, when it failed only because the
            // device is unassigned, or when any SalePostErrorCode is set. For example, a server
            // error with another code and no SalePostErrorCode falls through to the
            // CounterCloseMessage failure.
            if (!registerDeactivated.HasError || registerDeactivated?.InternalException?.ExceptionErrorCode == POS.Core.Exceptions.ErrorCode.LOGOUT_DEVICE_UNASSIGNED || AppSettings.WebReporter.SalePostErrorCode != null)
            {
                // The flag is compared with the exact lowercase string "true", so "True" takes the
                // full-logout branch.
                if (AppSettings.WebReporter.IsDeviceMapped == "true")
                {
                    register = MainRegisterLibViewModel.RegistrationData.Register;
                    if (register != null)
                    {
                        register.Status = "InActive";
                        await MainRegisterLibViewModel.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.WriteRegisterDetails(register, MainRegisterLibViewModel.SyncEngine, CancellationToken.None);
                    }
                    // Result false with no InternalException marks this local-only deactivation,
                    // unlike the failure branches, which also attach an exception.
                    operationResult.Result = false;
                    register = null;
                }
                else
                {
                    result = await AppSettings.WebReporter.CurrentIntegrationBase.Logout();
                    if (result)
                    {
                        // Tables are flushed and the cache folder deleted only after the
                        // integration logout succeeds, so a failed logout leaves local data
                        // intact.
                        await MainRegisterLibViewModel.SyncEngine.FlushAllTablesFromDB(token, true);
                        AppSettings.WebReporter.AppType.DeleteCacheFolder();
                        operationResult.Result = true;
                    }
                    else
                    {
                        var exception = ExceptionHelper.CustomException("Unable to logout the registered user");
                        operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.LOGOUT_USER_FAILED, ExceptionType.ERROR, false, false, false, false, false);
                        exception = null;
                    }
                }
            }
            else
            {
                var exception = ExceptionHelper.CustomException(Resources.CounterCloseMessage);
                operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.LOGOUT_USER_FAILED, ExceptionType.ERROR, false, false, false, false, false);
                exception = null;
            }
            return operationResult;
        }

        /// <summary>
        /// Runs only when the stored register has no DeviceId; it posts the register as Active with
        /// session id 0 and, if no SalePostErrorCode is set afterwards, refetches the register to
        /// persist its invoice sequences and registration data. It requires
        /// RegistrationData.Register to be non-null, and returns false when a DeviceId exists, an
        /// error code is set or the refetch fails.
        /// </summary>
        public async Task<bool> PerformPutRegisterSyncProcess(CancellationToken token, bool considerforFullsync = true)
        {
            if (string.IsNullOrEmpty(MainRegisterLibViewModel.RegistrationData.Register.DeviceId))
            {
                var postResult = await MainRegisterLibViewModel.RegisterViewModel
                .RegisterBusinessAccess.RegistrationActivator.PostCounterDetailsAsync(
                MainRegisterLibViewModel.RegistrationData.Register.Id,
                MainRegisterLibViewModel.RegistrationData.Register.Name, "Active", token, AppSettings.WebReporter.DeviceId, 0, considerforFullsync);

                // Whether to continue depends on AppSettings.WebReporter.SalePostErrorCode rather
                // than on postResult, which is not inspected.
                if (AppSettings.WebReporter.SalePostErrorCode == null)
                {
                    var registerResult = await MainRegisterLibViewModel.RegisterViewModel
                        .RegisterBusinessAccess.RegistrationActivator.GetRegisterDetailsLiveAsync(token, false);

                    // Invoice details are committed only from a fetched register, so a failed
                    // fetch leaves the stored sequences as they are.
                    if (!registerResult.HasError && registerResult.Result != null)
                    {
                        // The invoice and sales-as-order sequences come from the freshly fetched
                        // register, so the local numbering follows the server's current values.
                        var invoiceDetail = await new InvoiceDetailBuilderAccess().GetInvoiceDetailBuilderAsync(registerResult.Result.InvoiceSequence, registerResult.Result.SalesActAsOrderSequence, CancellationToken.None);
                        await new InvoiceDetailRepositryAccess().CommitInvoiceDetailsAsync(MainRegisterLibViewModel.SyncEngine, invoiceDetail.Result, CancellationToken.None);
                        MainRegisterLibViewModel.RegistrationData.Register = registerResult.Result;
                        if (MainRegisterLibViewModel.RegistrationData.Register?.SessionIdFromRegister == -1)
                        {
                            // A session id of -1 becomes the error code "-1", which later makes
                            // LogoutTrigger proceed even when its server deactivation fails.
                            AppSettings.WebReporter.SalePostErrorCode = MainRegisterLibViewModel.RegistrationData.Register.SessionIdFromRegister.ToString();
                        }
                        var operationResult = await MainRegisterLibViewModel.RegisterViewModel
                            .RegisterDataAccess.RegistrationDataRepositry.CommitRegistrationData(
                            MainRegisterLibViewModel.SyncEngine, MainRegisterLibViewModel.RegistrationData, CancellationToken.None);
                        // After a successful commit, the data is read back so the in-memory
                        // RegistrationData matches what was stored; on a failed commit the fetched
                        // data stays in memory only.
                        if (operationResult.Result == true)
                        {
                            var read = await MainRegisterLibViewModel.RegisterViewModel
                           .RegisterDataAccess.RegistrationDataRepositry.ReadRegistrationData(MainRegisterLibViewModel.SyncEngine, CancellationToken.None);
                            MainRegisterLibViewModel.RegistrationData = read.Result;
                        }
                        // True is returned once the fetch succeeded, whatever the commit outcome.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A null path falls back to the background image path. The assembly's CodeBase URI is
        /// turned into a local file path and its directory is joined to path by plain concatenation
        /// with no separator added, so each setting must start with one. For example, an assembly
        /// at C:\App\Reg.dll and the path \Images\bg.png give C:\App\Images\bg.png.
        /// </summary>
        public string GetExecutablePath(string path = null)
        {
            if (path == null)
                path = bgImagePath;
            string codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return Path.GetDirectoryName(Path.GetFullPath(new Uri(codeBase).LocalPath)) + path;
        }
    }
}
