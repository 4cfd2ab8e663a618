/*
 * Drives the first step of registration: it collects a mobile number and email, validates them,
 * and asks the back end to generate an OTP. Typed values are mirrored into three places: the
 * shared registration data, the LoginRegistration request and the GenerateOtp request. SendOtp
 * stores both validation results in fields, and ValidationSuccessProcessing then reads them. That
 * step either opens country selection or goes straight to OTP generation. Success then swaps in
 * the validation view. OTPExcetion and SuccessOtp finish the flow by submitting the OTP and
 * passing the returned registration to that validation view model.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.Registration.View;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;

namespace Evvevo.POS.Platform.Registration.ViewModel
{
    /// <summary>
    /// View model bound to the registration view; its base class supplies Model, IsBusy,
    /// ExecuteAsync and OnPropertyChanged.
    /// </summary>
    internal class RegistrationLibViewModel : ViewModelBase<RegisterLibViewModel>
    {
        private string mobileNumber;
        private string emailId;
        private Models.HelperModels.Registration registration;
        private bool countryVisibility;
        private ICommand sendOtpClickCommand;
        /// <summary>
        /// Validation result filled by SendOtp and read later by ValidationSuccessProcessing, so
        /// that method must run after SendOtp has assigned it.
        /// </summary>
        private OperationResult<bool> mobileRes;
        private OperationResult<bool> emailRes;
        /// <summary>
        /// Holds the OTP generation reply that Success assigns through GenerateOtpResponse.
        /// </summary>
        private GenerateOtpResponse renerateOtpResponse;
        public RegistrationLibViewModel(RegisterLibViewModel model) : base(model)
        {
            // LoginRegistration keeps the product code as the configured string, while GenerateOtp
            // needs it as a long and converts it through IntHelper.ConvertLong.
            LoginRegistration = new LoginRegistration
            {
                ProductCode = ConfigFileResolver.ConfigInfo.ProductCode,
                GenerateOtp = true
            };
            GenerateOtp = new GenerateOtp
            {
                ProductCode = IntHelper.ConvertLong(ConfigFileResolver.ConfigInfo.ProductCode),
                DeviceId = AppSettings.WebReporter.DeviceId
            };

            // Starts hidden, so by default a valid submission skips country selection and requests
            // the OTP directly.
            CountryVisibility = false;
        }
        public Models.HelperModels.Registration Registration
        {
            get
            {
                return registration;
            }
            set
            {
                registration = value;
            }
        }
        public GenerateOtpResponse GenerateOtpResponse
        {
            get
            {
                return renerateOtpResponse;
            }
            set
            {
                renerateOtpResponse = value;
            }
        }

        public LoginRegistration LoginRegistration { get; set; }

        public GenerateOtp GenerateOtp { get; set; }
        /// <summary>
        /// Created lazily on first access and then reused, so the binding always gets the same
        /// RelayCommand instance.
        /// </summary>
        public ICommand SendOtpClickCommand => sendOtpClickCommand ?? (sendOtpClickCommand = new RelayCommand(SendOtp));

        public string MobileNumber
        {
            get
            {
                return mobileNumber;
            }
            set
            {
                // Accepts that exact mask text (in any case), an empty value, or digits only;
                // anything else, such as "98a", is ignored, so the old value stays and no change
                // notification is raised.
                if (value.Equals("98XXXXXXX1", StringComparison.OrdinalIgnoreCase)||string.IsNullOrEmpty(value)||Regex.IsMatch(value, @"^\d+$"))
                {
                    mobileNumber = value;
                    // Copied into the shared registration data and into both request objects, so
                    // later requests use the latest number without rereading the view model.
                    Model.Model.RegistrationData.MobileNumber = value;
                    LoginRegistration.MobileNumber = value;
                    GenerateOtp.MobileNumber = value;
                    OnPropertyChanged(nameof(MobileNumber));
                }
            }
        }

        public string EmailId
        {
            get
            {
                return emailId;
            }
            set
            {
                // Unlike MobileNumber, any text is accepted here; format checking happens only in
                // SendOtp through ValidateEmail.
                emailId = value;
                Model.Model.RegistrationData.EmailId = value;
                LoginRegistration.EmailId = value;
                GenerateOtp.EmailId = value;
                OnPropertyChanged(nameof(EmailId));
            }
        }
        public bool CountryVisibility
        {
            get
            {
                return countryVisibility;
            }
            set
            {
                countryVisibility = value;
                OnPropertyChanged(nameof(CountryVisibility));
            }
        }
        /// <summary>
        /// Reads a text asset from SyncHelpers/Assets next to the running assembly; returns null
        /// when the file is missing or reading fails.
        /// </summary>
        public string LoadData(string fileName)
        {
            try
            {
                string fileContent = string.Empty;
                // CodeBase is a URI, so it is wrapped in Uri and LocalPath is used to get a
                // file-system path before taking its directory.
                string physicalPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                var folderDetails = Path.Combine(physicalPath, "SyncHelpers", "Assets", fileName);
                if (File.Exists(folderDetails))
                {
                    using (StreamReader reader = new StreamReader(folderDetails))
                    {
                        fileContent = reader.ReadToEnd();
                    }
                    return fileContent;
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, Core.Exceptions.InternalExceptionType.UIException, ErrorCode.Registration_UI_InProgress_011_LoadDataError, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
            }
            // Reached both when the file does not exist and after a logged exception.
            return null;
        }
        /// <summary>
        /// Command handler: validates email and mobile in turn, tags both requests with the Windows
        /// OS, then continues the flow; any failure is logged and passed to ClientException.
        /// </summary>
        public async void SendOtp()
        {
            try
            {
                // Both checks always run and both results are kept, even when the email is
                // invalid, because ValidationSuccessProcessing decides which warning to show.
                emailRes = await Model.RegisterBusinessAccess.RegistrationValidator.ValidateEmail(EmailId, CancellationToken.None);
                mobileRes = await Model.RegisterBusinessAccess.RegistrationValidator.ValidateMobileNumber(MobileNumber, CancellationToken.None);
                LoginRegistration.MobileOs = "Windows";
                GenerateOtp.MobileOs = "Windows";
                await ValidationSuccessProcessing();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, Core.Exceptions.InternalExceptionType.UIException, ErrorCode.CL_SendOTPError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.ClientException(internalException);
            }
        }
        /// <summary>
        /// The mobile result is checked first, so when both inputs are invalid only the mobile
        /// warning appears.
        /// </summary>
        public async Task ValidationSuccessProcessing()
        {
            if (mobileRes.Result)
            {
                if (emailRes.Result)
                {
                    // When country selection is visible, this view model is handed to the country
                    // screen instead of requesting the OTP here.
                    if (CountryVisibility)
                    {
                        CountrySelectionLibViewModel countrySelectionViewModel = new CountrySelectionLibViewModel(this);
                        Model.Model.Content = new CountrySelectionLibView(countrySelectionViewModel);
                    }
                    else
                    {
                        await SendOTPExcetion();
                    }

                }
                else
                {
                    AlertHelper.ValidEmailWarningMessage();
                }
            }
            else
            {
                AlertHelper.ValidmobileWarningMessage();
            }
        }

        public async Task SendOTPExcetion()
        {
            try
            {
                IsBusy = false;
                // The OTP request runs on a worker through Task.Run with the token that
                // ExecuteAsync supplies; Success and ShowWindowHelper.ShowError are passed as
                // callbacks, and the in-progress text is taken from resources.
                ExecuteAsync<OperationResult<GenerateOtpResponse>>(async token => await Task.Run(() => Model.RegisterBusinessAccess.RegistrationActivator.GenerateOtp(GenerateOtp, token)), Success, ShowWindowHelper.ShowError, null, null, true, true, Resources.WPF_Shared_Task_InProgress);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, Core.Exceptions.InternalExceptionType.UIException, ErrorCode.CL_SendOTPError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.ClientException(internalException);
            }
        }

        /// <summary>
        /// Handles the OTP generation result: on error it forwards the contained exception,
        /// otherwise it shows the server message and moves to the validation screen.
        /// </summary>
        private void Success(OperationResult<GenerateOtpResponse> operationResult)
        {
            try
            {
                if (operationResult.HasError)
                {
                    Model.Model.ClientException(operationResult.InternalException);
                }
                else
                {
                    GenerateOtpResponse = operationResult.Result;
                    ShowWindowHelper.ShowMessage("Send Otp", GenerateOtpResponse.Message, MessageBoxImage.Asterisk, MessageBoxButton.OK);
                    // Creates the validation view model on the shared Model; SuccessOtp later
                    // calls into this instance.
                    Model.RegisterValidationViewModel = new RegisterValidationLibViewModel(Model);
                    Model.Model.Content = new RegisterValidationLibView(Model.RegisterValidationViewModel);
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, Core.Exceptions.InternalExceptionType.UIException, ErrorCode.Registration_UI_InProgress_011_LoadDataError, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                Model.Model.ClientException(exception);
            }
        }

        public async Task OTPExcetion(OtpValidationResponse otpValidationResponse)
        {
            try
            {
                IsBusy = false;
                // Submits the OTP using the GenerateOtp request held by
                // Model.RegistrationViewModel plus the stored location data, with SuccessOtp
                // handling the result.
                ExecuteAsync<OperationResult<Models.HelperModels.Registration>>(async token => await Task.Run(() => Model.RegisterBusinessAccess.RegistrationActivator.SendOtp(otpValidationResponse, Model.RegistrationViewModel.GenerateOtp, Model.LocationData, token)), SuccessOtp, ShowWindowHelper.ShowError, null, null, true, true, Resources.WPF_Shared_Task_InProgress);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, Core.Exceptions.InternalExceptionType.UIException, ErrorCode.CL_SendOTPError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.ClientException(internalException);
            }
        }
        /// <summary>
        /// Stores the returned registration, copies its evaluation flag into the shared
        /// registration data, then forwards the whole result to the validation view model.
        /// </summary>
        private void SuccessOtp(OperationResult<Models.HelperModels.Registration> operationResult)
        {
            try
            {
                if (operationResult.HasError)
                {
                    Model.Model.ClientException(operationResult.InternalException);
                }
                else
                {
                    Registration = operationResult.Result;
                    Model.Model.RegistrationData.IsEvaluationUser = Registration.IsEvaluationUser;
                    // Expects Model.RegisterValidationViewModel to have been set, as Success does
                    // before this step.
                    Model.RegisterValidationViewModel.Registrationasync(operationResult);
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, Core.Exceptions.InternalExceptionType.UIException, ErrorCode.Registration_UI_InProgress_011_LoadDataError, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                Model.Model.ClientException(exception);
            }
        }
    }
}
