#nullable enable
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.Registration.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
namespace Evvevo.POS.Platform.Registration.ViewModel
{
   /// <summary>
   /// Screen where the user enters the one-time password or asks for a new one. A valid code leads
   /// on to product selection.
   /// </summary>
   internal class RegisterValidationLibViewModel : ViewModelBase<RegisterLibViewModel>
   {
      /// <summary>
      /// Command that triggers validation of the entered OTP.
      /// </summary>
      private ICommand? validateOtpCommand;

      /// <summary>
      /// Command to resend the OTP code.
      /// </summary>
      private ICommand? resendOtpCommand;

      /// <summary>
      /// The OTP entered by the user.
      /// </summary>
      private string? oneTimePassword;

      /// <summary>
      /// Reference to the password box UI control used for OTP input.
      /// </summary>
      private PasswordBox? passwordBox;

      /// <summary>
      /// Initializes a new instance of the <see cref="RegisterValidationLibViewModel"/> class.
      /// </summary>
      /// <param name="model">Parent registration library view model.</param>
      public RegisterValidationLibViewModel(RegisterLibViewModel model)
          : base(model)
      { }

      /// <summary>
      /// Gets the command that triggers validation of the OTP.
      /// </summary>
      public ICommand ValidateOtpCommand =>
          validateOtpCommand ??= new RelayCommand<object>(ValidateOtp);

      /// <summary>
      /// Gets the command that triggers resending of the OTP.
      /// </summary>
      public ICommand ReSendOtpCommand =>
          resendOtpCommand ??= new RelayCommand(ResendOtp);

      /// <summary>
      /// Gets or sets the user-entered OTP.
      /// </summary>
      public string? OneTimePassword
      {
         get => oneTimePassword;
         set
         {
            oneTimePassword = value;
            OnPropertyChanged(nameof(OneTimePassword));
         }
      }

      /// <summary>
      /// Resends the OTP by calling the registration view model handler.
      /// </summary>
      public async void ResendOtp()
      {
         // Async void, so any exception from the resend is not observed here.
         await Model.RegistrationViewModel.SendOTPExcetion();
      }

      /// <summary>
      /// Binds the product list to the registration process and navigates the user accordingly.
      /// </summary>
      public async Task BindProductList()
      {
         // Two or more products show the product screen with the first one preselected.
         if (Model.RegistrationViewModel.Registration?.ProductList?.Count > 1)
         {
            Model.RegisterProductViewModel.ProductList = Model.RegistrationViewModel.Registration.ProductList;
            // Setting SelectedProduct runs BindLocationData, which reads back through
            // Model.RegisterProductViewModel. That must already point at this same instance.
            Model.RegisterProductViewModel.SelectedProduct = Model.RegistrationViewModel.Registration.ProductList.FirstOrDefault();
            Model.Model.RegistrationData.WebReporterExtension = Model.RegisterProductViewModel.SelectedProduct.UrlExtension;
            Model.Model.Content = new RegisterProductLibView(Model.RegisterProductViewModel);
         }
         else if (Model.RegistrationViewModel.Registration?.ProductList != null)
         {
            Model.RegisterProductViewModel.ProductList = Model.RegistrationViewModel.Registration.ProductList;
            Model.RegisterProductViewModel.SelectedProduct = Model.RegistrationViewModel.Registration.ProductList?.FirstOrDefault();
            Model.Model.RegistrationData.WebReporterExtension = Model.RegisterProductViewModel.ProductList?.FirstOrDefault().UrlExtension;
            await Model.RegisterProductViewModel.ManageLocation();
         }
      }

      /// <summary>
      /// Validates the OTP entered in the password box and triggers verification if valid.
      /// </summary>
      /// <param name="parameter">Parameter from the UI control (usually PasswordBox).</param>
      private async void ValidateOtp(object parameter)
      {
         try
         {
            // The command parameter is expected to be the PasswordBox itself, because its Password
            // cannot be data-bound. Success and Registrationasync later clear this stored
            // reference.
            passwordBox = parameter as PasswordBox;
            OneTimePassword = passwordBox?.Password;
            // An empty or missing code shows the generic verification error without calling the
            // service.
            if (string.IsNullOrEmpty(OneTimePassword))
            {
               AlertHelper.OTPVerifitionError();
            }
            else
            {
               await OTPValidationExcetion();
            }
         }
         catch (Exception exception)
         {
            InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.Segment_5_164, ExceptionType.ERROR, true);
            Log.Error(internalException, MethodBase.GetCurrentMethod()!);
            Model.Model.ClientException(internalException);
         }
      }

      /// <summary>
      /// Executes the OTP validation process asynchronously by calling the registration service.
      /// </summary>
      private async Task OTPValidationExcetion()
      {
         try
         {
            IsBusy = false;
            // Verification runs on a worker thread and is checked against the code generated by
            // the registration view model.
            Func<CancellationToken, Task<OperationResult<OtpValidationResponse>>> task = async (CancellationToken token) => await Task.Run(() => Model.RegisterBusinessAccess.RegistrationActivator.VerifyOtp(OneTimePassword!, Model.RegistrationViewModel.GenerateOtp, token));
            Action<Exception> error = ShowWindowHelper.ShowError;
            // ExecuteAsync is not awaited, so this method returns before verification ends. The
            // result arrives in Success, and failures go to ShowWindowHelper.ShowError.
            ExecuteAsync(task, Success, error, null, null, true, true, Resources.WPF_Shared_Task_InProgress);
         }
         catch (Exception exception)
         {
            InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.Segment_5_164, ExceptionType.ERROR, true);
            Log.Error(internalException, MethodBase.GetCurrentMethod()!);
            Model.Model.ClientException(internalException);
         }
      }

      /// <summary>
      /// Handles success response after OTP validation.
      /// Proceeds with registration or displays error messages as needed.
      /// </summary>
      /// <param name="operationResult">Result of the OTP validation operation.</param>
      private async void Success(OperationResult<OtpValidationResponse> operationResult)
      {
         try
         {
            // Status is compared as the exact strings "true" and "false", so any other casing or
            // value reaches the final branch.
            if (!operationResult.HasError && operationResult.Result != null && operationResult.Result.Status == "true")
            {
               await Model.RegistrationViewModel.OTPExcetion(operationResult.Result);
            }
            else if (!operationResult.HasError && operationResult.Result != null && !string.IsNullOrEmpty(operationResult.Result.ErrorMessage) && operationResult.Result.Status == "false")
            {
               AlertHelper.OTPVerifitionCustomError(operationResult.Result.ErrorMessage);
            }
            else if (operationResult.HasError)
            {
               passwordBox.Clear();
               Model.Model.ClientException(operationResult.InternalException!);
            }
            else
            {
               passwordBox.Clear();
               AlertHelper.OTPVerifitionError();
            }
         }
         catch (Exception exception)
         {
            InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.Segment_5_38, ExceptionType.ERROR, true);
            Log.Error(internalException, MethodBase.GetCurrentMethod()!);
            Model.Model.ClientException(internalException);
         }
      }

      /// <summary>
      /// Handles logic to proceed to registration or show appropriate messages after OTP validation.
      /// </summary>
      public async void Registrationasync(OperationResult<Registration.Models.HelperModels.Registration> operationResult)
      {
         try
         {
            if (!operationResult.HasError)
            {
               // A fresh product view model is made for each successful registration, so earlier
               // selections are dropped before the product list is bound.
               Model.RegisterProductViewModel = new RegisterProductLibViewModel(Model);
               await BindProductList();
            }
            else if (operationResult.HasError)
            {
               passwordBox.Clear();
               Model.Model.ClientException(operationResult.InternalException!);
            }
            else
            {
               passwordBox.Clear();
               AlertHelper.OTPVerifitionError();
            }
         }
         catch (Exception exception)
         {
            InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.Segment_5_38, ExceptionType.ERROR, true);
            Log.Error(internalException, MethodBase.GetCurrentMethod()!);
            Model.Model.ClientException(internalException);
         }
      }
   }
}
