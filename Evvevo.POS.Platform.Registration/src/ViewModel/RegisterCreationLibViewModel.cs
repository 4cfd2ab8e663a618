/*
 * Lets the user name a new register, creates it through the registration activator, then moves on
 * to the location step. RegisterCreationSubmitCommand checks the name first.
 * CreateCounterExcecution then runs PerformCounterCreation on a Task.Run task through the base
 * class's ExecuteAsync, with Success as the completion handler. PerformCounterCreation stores the
 * new register id in AppSettings.WebReporter.RegisterId. Success reports an error, continues to
 * location submission, or shows an alert.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.Registration.ViewModel
{
    internal class RegisterCreationLibViewModel: ViewModelBase<LoginLibViewModel>
    {
        string registerName;
        ICommand registerCreationClickCommand;

        public RegisterCreationLibViewModel(LoginLibViewModel model) : base(model)
        {
        }

        /// <summary>
        /// Built on first access and then reused, so every binding gets the same command instance.
        /// </summary>
        public ICommand RegisterCreationClickCommand => registerCreationClickCommand ?? (registerCreationClickCommand = new RelayCommand(RegisterCreationSubmitCommand, null));

        public string RegisterName
        {
            get { return registerName; }
            set { registerName = value; OnPropertyChanged("RegisterName"); }
        }

        public async void RegisterCreationSubmitCommand()
        {
            // Rejects the placeholder text in any letter case, null or empty input, and names over
            // five characters. For example, "Front1" (six characters) shows the alert, while "Bar"
            // goes on to creation.
            if (string.Equals(RegisterName, "Enter counter name", StringComparison.OrdinalIgnoreCase) == true || string.IsNullOrEmpty(RegisterName) == true || RegisterName.Length > 5)
            {
                AlertHelper.EnterValidCounterName();
            }
            else
            {
                await CreateCounterExcecution();
            }
        }

        public async Task CreateCounterExcecution()
        {
            try
            {
                IsBusy = false;
                // ExecuteAsync is not awaited, so this catch only sees exceptions raised while
                // starting the call; the creation outcome reaches Success instead.
                ExecuteAsync<OperationResult<bool>>(async token => await Task.Run(() => PerformCounterCreation(token)), Success, ShowWindowHelper.ShowError);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.ClientException(internalException);
            }
        }

        public async Task<OperationResult<bool>> PerformCounterCreation(CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                OperationResult<string> registerResult = await Model.Model.RegisterViewModel.RegisterBusinessAccess.RegistrationActivator.CreateRegisterLiveAsync(RegisterName, "Active", 1, CancellationToken.None);
                // On error the method returns early with Result still at its default, so
                // RegisterId is left unchanged.
                if (registerResult.HasError)
                {
                    operationResult.InternalException = registerResult.InternalException;
                    return operationResult;
                }
                AppSettings.WebReporter.RegisterId = registerResult.Result;
                operationResult.Result = true;
            }
            catch (Exception ex)
            {
                // Exceptions are turned into the result's InternalException rather than rethrown,
                // so Success reports them through ClientException.
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
        private async void Success(OperationResult<bool> operationResult)
        {
            // An error takes precedence over Result; a null result, or a false result without an
            // error, falls through to the UnableToCreateRegister alert.
            if (operationResult != null && operationResult.HasError == true)
            {
                Model.Model.ClientException(operationResult.InternalException);
            }
            else if (operationResult != null && operationResult.Result == true)
            {
                await Model.LocationViewModel.SubmitCommand(true);
            }
            else
            {
                AlertHelper.UnableToCreateRegister();
            }
        }
    }
}
