/*
 * Lets the user enter the cash amount used to open or close a POS session, then carries out that
 * open or close through the shared SessionViewModel. The UIHandCash setter filters the typed text
 * and mirrors accepted values into HandCash, which every later step reads. To open a session,
 * PostSessionAction first builds a session from the registration data and HandCash and stores it
 * in the session field. CreateSessionExecution then reads that field, persists the session in the
 * background, and OnSuccess switches the views and commits invoice details. To close a session,
 * PostSessionAction calls CloseSessionExecution only when IsProductAvailable and
 * CustomerValidation(false) are false and no items are held; it syncs unsynced sales, closes the
 * session and shows the report through OnCloseSuccess.
 */
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using System.Threading;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.Session.View.Session;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Core.Domain.Models;
using System.Windows;
using System.Linq;
using System.Globalization;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Core.Properties;
using System.Windows.Threading;

namespace Evvevo.POS.Platform.Session.ViewModel
{
    public partial class CashHandViewModel : OkCancelViewModel<SessionViewModel>
    {
        /// <summary>
        /// Numeric copy of the entered amount; it changes only when the UIHandCash setter accepts
        /// the text.
        /// </summary>
        private double handCash;

        /// <summary>
        /// Text bound to the amount entry; the constructor overwrites this initial value.
        /// </summary>
        private string uiHandCash = "0.00";

        private string remarks;

        private ICommand okCommand;

        /// <summary>
        /// Set by the first CreateSessionAsync call in PostSessionAction and read by
        /// CreateSessionExecution, so that call must finish before CreateSessionExecution runs.
        /// </summary>
        private OperationResult<CoreHelper.DataBase.Models.Session> session;

        public CashHandViewModel(SessionViewModel model)
            : base(model)
        {
            Content = model;
            // Falls back to 0 decimal places when ConfigurationFactory is null.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
            // Goes through the UIHandCash setter, so the default only sticks if it passes the same
            // checks, and it also sets HandCash. Without a configured default, handCash is still 0
            // here, so the formatted zero is used.
            UIHandCash = AppSettings.WebReporter.ConfigurationFactory?.DefaultOpeningCashValue != null ? DoubleHelper.RoundedString(AppSettings.WebReporter.ConfigurationFactory.DefaultOpeningCashValue) : DoubleHelper.RoundedString(handCash);
            Model = model;
            // The cash-out view model shares the same SessionViewModel instance.
            CashOutViewModel = new CashOutViewModel(model);
        }

        #region Property

        private int decimalPlaces;

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
            }
        }

        private bool rightToLeft;

        public bool RightToLeft
        {
            get { return rightToLeft; }
            set
            {
                rightToLeft = value;
                OnPropertyChanged("RightToLeft");
            }

        }

        public Visibility VirtualKeyboardVisibility
        {
            // Computed on every read; no change notification is raised for this property.
            get { return BoolHelper.ToVisibility(Content.Model.MenusToClientBridge.IsVirtualKeyBoardRequired); }
        }

        public SessionViewModel Model { get; set; }

        public ICommand OkCommand
        {
            // Created once on first access; running it calls CanValidate with the window passed as
            // the command parameter.
            get { return okCommand ?? (okCommand = new RelayCommand<System.Windows.Window>(CanValidate)); }
        }

        public double HandCash
        {
            get { return handCash; }
            set
            {
                handCash = value;
                OnPropertyChanged("HandCash");
            }
        }

        public string Remarks
        {
            get { return remarks; }
            set
            {
                remarks = value;
                OnPropertyChanged("Remarks");
            }
        }

        public string UIHandCash
        {
            get
            {
                return uiHandCash;
            }
            set
            {
                // A null or empty value is stored so the field can be cleared, but HandCash keeps
                // its previous number.
                if (string.IsNullOrEmpty(value))
                {
                    uiHandCash = value;
                }
                // Accepts text only when it has no minus sign, at most one dot, does not start
                // with a dot, and passes CheckDigits(false). For example, "12.50" is stored and
                // HandCash becomes 12.5, while "1.2.3" or ".5" leave both fields unchanged.
                if (!String.IsNullOrEmpty(value) && !value.Contains("-") && (value.Count(x => x == '.') <= 1) && (value.First() != '.') && value.CheckDigits(false))
                {
                    uiHandCash = value;
                    HandCash = value.ConvertDouble();
                }
                // Raised even when the text is rejected, so the bound control reads back the last
                // accepted text.
                OnPropertyChanged("UIHandCash");
            }
        }

        public InvoiceDetailBuilderAccess InvoiceDetailBuilderAccess { get; set; }

        public InvoiceDetailRepositryAccess InvoiceDetailRepositryAccess { get; set; }
        public CashOutViewModel CashOutViewModel { get; set; }
        #endregion

        #region Action

        /// <summary>
        /// Picks one path in order: create when IsCreateSession is set, else show the customer
        /// message when IsProductAvailable or CustomerValidation(false) is true, else close when
        /// HoldItemCount is 0, else warn about recalling held bills.
        /// </summary>
        public async Task PostSessionAction()
        {
            if (Model.IsCreateSession)
            {
                // First step of creating a session: builds it from RegistrationData and HandCash
                // and keeps the result in the field for CreateSessionExecution.
                session = await Model.SessionBuilder.CreateSessionAsync((Model.Model.MenusToClientBridge.RegistrationData as RegistrationData), HandCash, CancellationToken.None);

                if (session.HasError)
                {
                    Model.Model.MenusToClientBridge.PostClientException(session.InternalException);
                }
                else
                {
                    // CreateSessionExecution is async void, so this call returns before the
                    // session is persisted.
                    CreateSessionExecution();
                }
            }
            else if (Model.Model.MenusToClientBridge.IsProductAvailable || Model.Model.MenusToClientBridge.CustomerValidation(false))
            {
                AlertHelper.RemoveCustomerMessage();
            }
            else if (Model.Model.MenusToClientBridge.HoldItemCount == 0)
            {
                await CloseSessionExecution();
            }
            else
            {
                AlertHelper.RecallBillWarningToClear();
            }
        }

        /// <summary>
        /// Async void, so no caller can await it; every exception is caught here, logged and posted
        /// to the client.
        /// </summary>
        private async void CreateSessionExecution()
        {
            try
            {
                // A zero amount needs a Yes answer. Otherwise it returns, leaving the built
                // session in the field without persisting it.
                if (HandCash == 0 && AlertHelper.ToCheckCashHandZeroValidationCreation() != DialogResult.Yes) return;
                #region thirdparty
                // Runs the year-end check only for third-party login with a sale post error code
                // set; CheckErrorCode repeats the same test.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.SalePostErrorCode != null)
                {
                    Model.ValidateYearEndProcessCheck();
                }
                #endregion
                if (!session.HasError)
                {
                    // The second overload takes the built session and attaches Remarks.
                    var operationResult = await Model.SessionBuilder.CreateSessionAsync(this.session.Result, CancellationToken.None, Remarks);

                    if (operationResult.HasError)
                    {
                        Model.Model.MenusToClientBridge.PostClientException(operationResult.InternalException);
                        return;
                    }

                    // This local shadows the session field and holds the session returned by the
                    // second call.
                    var session = operationResult.Result;

                    var syncEngine = Model.SyncEngine;
                    var install = (Model.Model.MenusToClientBridge.RegistrationData as RegistrationData).InstallationType;
                    IsBusy = false;

                    // Runs the repository create on a thread-pool thread through ExecuteAsync.
                    // OnSuccess receives the result, ShowWindowHelper.ShowError and CheckErrorCode
                    // are also passed in, and the progress text is the in-progress resource.
                    ExecuteAsync(
                      async (token) => await Task.Run(() => Model.SessionRepositry.CreateSessionAsync(install, session, syncEngine, token)),
                        OnSuccess,
                        ShowWindowHelper.ShowError,
                        null,
                        CheckErrorCode,
                        false,
                        true,
                        Resources.WPF_Shared_Task_InProgress);
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException);
                Model.Model.MenusToClientBridge.PostClientException(internalException); ;
            }
        }

        private void SetFocusToSales(OperationResult<bool> result)
        {
            Model.Model.MenusToClientBridge.SetFocus();
        }

        /// <summary>
        /// When the result is false, posts the exception as a network error if it has a message,
        /// otherwise shows the generic session error. When it is true, switches to the
        /// opened-session views, reloads the history, commits invoice details and shows the opening
        /// toast.
        /// </summary>
        private async void OnSuccess(OperationResult<bool> result)
        {
            try
            {

                if (result != null)
                {
                    if (!result.Result)
                    {
                        if (!string.IsNullOrEmpty(result?.InternalException?.Message))
                        {
                            Model.Model.MenusToClientBridge.PostClientException(result.InternalException, Resources.NetworkError);
                        }
                        else
                        {
                            AlertHelper.SessionCloseErrorMessage();
                        }
                    }
                    else
                    {
                        SetPostCreateSessionSuccess();
                        Model.GetAllSessionHistory();
                        await Model.ActiveSessionHistory();
                        // Clears the create flag so the next PostSessionAction call goes down the
                        // close path.
                        Model.IsCreateSession = false;

                        InvoiceDetailBuilderAccess = new InvoiceDetailBuilderAccess();
                        InvoiceDetailRepositryAccess = new InvoiceDetailRepositryAccess();

                        // Waits synchronously for the builder task and takes its inner Result,
                        // using the active session's invoice and order sequences.
                        var invoiceDetail = InvoiceDetailBuilderAccess.GetInvoiceDetailBuilderAsync(Model.ActiveSession.InvoiceSequence, 
                                                                                                    Model.ActiveSession.SalesActAsOrderSequence, 
                                                                                                    CancellationToken.None).Result.Result;

                        var invoiceResult = await InvoiceDetailRepositryAccess.CommitInvoiceDetailsAsync(Model.SyncEngine, invoiceDetail, CancellationToken.None);

                        // Shows the settlement message only when settlement is enabled and the
                        // active session's status is exactly "Open".
                        bool settlement = AppSettings.WebReporter.ConfigurationFactory.Settlement && Model.ActiveSession.SettlementStatus == "Open";
                       
                        // The settlement date is formatted as two-digit day, month and year with
                        // the invariant culture, then a full stop is appended.
                        string sessionMsg = settlement ? Resources.Session_Creation_Message_Settlement + Model.ActiveSession.SettlementDate.ToString("dd/MM/yy", CultureInfo.InvariantCulture) + "." : Resources.Session_Opened_Successfully;

                        Model.Model.MenusToClientBridge.ShowMainToastMsg(sessionMsg);

                        if (Model.ActiveSession != null)
                        {
                            // Reads ActiveSession again because ActiveSessionHistory was awaited
                            // after SetPostCreateSessionSuccess had already set these values.
                            // Third-party login uses SessionNo; otherwise the Id is used as text.
                            Model.SessionId = Model.ActiveSession.Id;
                            Model.SessionNo = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Model.ActiveSession.SessionNo : Model.ActiveSession.Id.ToString();
                        }

                    // Replaces the view set in SetPostCreateSessionSuccess with a new
                    // OpenedSession, then asks the menus library to refresh the session view.
                    Model.View = new OpenedSession(Model);
                       Model.Model.MenusToClientBridge.MenusLibraryAccess.RefreshSessionView();

                    }
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException);
                Model.Model.MenusToClientBridge.PostClientException(internalException); ;
            }
        }

        /// <summary>
        /// Used both as an ExecuteAsync callback and after closing; it runs the conditional
        /// year-end check, then returns focus through SetFocus.
        /// </summary>
        private async void CheckErrorCode(OperationResult<bool> operationResult)
        {
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.SalePostErrorCode != null)
            {
                Model.ValidateYearEndProcessCheck();
            }
            SetFocusToSales(operationResult);
        }

        /// <summary>
        /// Puts the screen into the opened state: shows the tab menus, selects OverView, hides the
        /// create button and footer, and sets the view and content.
        /// </summary>
        private void SetPostCreateSessionSuccess()
        {
            Model.ShowSessionTabMenus = Visibility.Visible;
            Model.ShowViewVisibility = Visibility.Visible;
            if (Model.ActiveSession != null)
            {
                Model.SessionId = Model.ActiveSession.Id;
                Model.SessionNo = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Model.ActiveSession.SessionNo : Model.ActiveSession.Id.ToString();
            }
            // Becomes null when no menu button's name equals the OverView resource.
            Model.SelectedSessionMenus = Model.SessionMenus.FirstOrDefault(i => i.ButtonName == Resources.OverView);
            Model.IsEnableCreateSession = Visibility.Collapsed;
            Model.ShowSessionFooterMenus = Visibility.Collapsed;

            OpenedSession openedSession = new OpenedSession(Model);
            Model.View = openedSession;

            ActiveSession activesession = new ActiveSession(Model);
            Model.Content = activesession;
        }

        #endregion


        /// <summary>
        /// Rejects an empty entry or a lone dot before handing the window to the base validation.
        /// </summary>
        protected async void CanValidate(Window w)
        {
            try
            {
                if (string.IsNullOrEmpty(UIHandCash))
                {
                    AlertHelper.InvalidUserInput();
                    return;
                }
                if (UIHandCash == ".")
                {
                    AlertHelper.InvalidUserInput();
                    return;
                }

                base.Validate(w);
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException);
                Model.Model.MenusToClientBridge.PostClientException(internalException); ;
            }
        }

        /// <summary>
        /// On failure, shows the posted exception or the generic error. On success, reloads
        /// history, sets IsCreateSession so the next action creates a session, and shows either the
        /// restriction view or the closed session's report.
        /// </summary>
        void OnCloseSuccess(OperationResult<bool> result)
        {
            try
            {
                if (result != null)
                {
                    if (!result.Result)
                    {
                        if (!string.IsNullOrEmpty(result?.InternalException?.Message))
                        {
                            Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
                        }
                        else
                        {
                            AlertHelper.SessionCloseErrorMessage();
                        }
                    }
                    else
                    {
                        Model.GetAllSessionHistory();
                        Model.IsCreateSession = true;
                        Model.Model.MenusToClientBridge.ShowMainToastMsg(Resources.Session_Closed_Successfully);
                        // Finds the just-closed session by ActiveSession.Id; this is null when
                        // SessionItems is null or has no match, and that value goes to the report
                        // view model.
                        var session = Model.SessionItems?.FirstOrDefault(i => i.Id == Model.ActiveSession.Id);
                        Model.SelectedSessionMenus = Model.SessionMenus.FirstOrDefault(i => i.ButtonName == Resources.OverView);
                        Model.ShowViewVisibility = Visibility.Visible;
                        Model.ShowActiveView = Visibility.Collapsed;
                        Model.ShowClosedView = Visibility.Visible;
                        // RestrictSessionReport shows the restriction view instead of the report.
                        if (Model.RestrictSessionReport)
                        {
                            Model.Content = new Session.View.SessionRestrictionView(Model);
                        }
                        else
                        {
                            SessionReportViewModel ReportViewModel = new SessionReportViewModel(Model, session);
                            Model.Content = new Session.View.SessionReport(ReportViewModel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException);
                Model.Model.MenusToClientBridge.PostClientException(internalException); ;
            }
        }

        /// <summary>
        /// Closes the open session with HandCash as the counted cash and no denominations, after
        /// the unsynced sales are sent; a zero amount needs explicit confirmation.
        /// </summary>
        public async Task CloseSessionExecution()
        {
            try
            {
                // Closing with zero cash also needs a Yes answer; otherwise nothing is synced or
                // closed.
                if (HandCash == 0 && AlertHelper.ToCheckCashHandZeroValidationClose() != DialogResult.Yes) return;
                // Remarks are copied onto the active session before it is passed to
                // CloseSessionAsync.
                Model.ActiveSession.Remarks = Remarks;
                // Sales are synced first; the close call starts only after the sync task
                // completes.
                await SyncUnsyncedSalesAsync(CancellationToken.None);
                // An empty denomination list is passed, so only the HandCash total is given as the
                // counted cash.
                var result = await Model.SessionRepositry.CloseSessionAsync(Model.ActiveSession, HandCash, new List<SessionDenomination>(), Model.SyncEngine, CancellationToken.None);
                // Both handlers run for every close result, success or failure, in this order.
                OnCloseSuccess(result);
                CheckErrorCode(result);
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException);
                Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// Runs the synchronous sale sync on a thread-pool thread so the caller can await it.
        /// </summary>
        private async Task SyncUnsyncedSalesAsync(CancellationToken token)
            => await Task.Run(() => new SaleRepositryAccess().SyncUnsyncedSales(Model.SyncEngine, CancellationToken.None, false));
    }
}
