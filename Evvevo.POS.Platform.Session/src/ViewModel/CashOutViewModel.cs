/*
 * Drives the cash dialog of the open session held in Content, the SessionViewModel passed to the
 * base. The dialog's bindings fill CashType, UIAmount and Remarks. CashOut checks the parsed
 * Amount, stores and posts the movement through SaveCashTransactionAsync, opens the cash drawer
 * and reloads the session history. SearchSessions writes its results and visibilities back into
 * Content. CloseSession hands the active session to the denomination dialog. CashOutPrint sends
 * one stored movement straight to the configured printer.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Session.View.Session;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Session.ViewModel
{
    /// <summary>
    /// Cash in and cash out of the open session, the cash activity list, the session search and
    /// the close of the session with the counted cash.
    /// </summary>
    public class CashOutViewModel : OkCancelViewModel<SessionViewModel>
    {
        /// <summary>
        /// Starts as cash out; CashOutSwitchCommand moves it to cash in only when the configuration
        /// allows that.
        /// </summary>
        private string cashType = POSClientConstants.CashOut;

        /// <summary>
        /// The text the user sees; amount below holds the parsed number that CashOut checks and
        /// SaveCashTransactionAsync stores.
        /// </summary>
        private string uiAmount = string.Empty;

        private double amount;

        private string remarks;

        private bool isEnabled;

        private IEnumerable<SessionCashTransactions> cashoutHistory;

        private SessionCashTransactions selectedCashoutActivity;

        /// <summary>
        /// This and NoCashOutHistory are a pair of opposite visibilities; they start with the "no
        /// history" state shown.
        /// </summary>
        private Visibility showCashOutHistory = Visibility.Collapsed;

        private Visibility noCashOutHistory = Visibility.Visible;

        /// <summary>
        /// Filled lazily by PrintShortcut.
        /// </summary>
        private Shortcut printShortcut;

        private ICommand cashOutSwitch;

        private ICommand cashOutPrintCommand;

        public CashOutViewModel(SessionViewModel model)
            : base(model)
        {
        }

        /// <summary>
        /// "cashIn" or "cashOut": the kind of cash movement the dialog posts.
        /// </summary>
        public string CashType
        {
            get { return cashType; }
            set
            {
                cashType = value;
                OnPropertyChanged("CashType");
                // AmountCaption is derived from CashType, so it is raised here too; without this
                // the label would keep the caption of the previous type.
                OnPropertyChanged("AmountCaption");
            }
        }

        /// <summary>
        /// Only the exact CashIn constant gives the cash-in caption; every other value, null
        /// included, gives the cash-out caption.
        /// </summary>
        public string AmountCaption => CashType == POSClientConstants.CashIn ? Resources.CashIn_Amount : Resources.CashOut_Amount;

        public double Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                OnPropertyChanged("Amount");
            }
        }

        /// <summary>
        /// The amount as typed; like the opening cash field, only non-negative text with at most one
        /// point and the configured decimals is taken.
        /// </summary>
        public string UIAmount
        {
            get { return uiAmount; }
            set
            {
                // Null or empty text resets Amount to 0, which CashOut then refuses as an invalid
                // amount.
                if (string.IsNullOrEmpty(value))
                {
                    uiAmount = value;
                    Amount = 0;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && value.CheckDigits())
                {
                    // Reached only for text with no minus sign, at most one point, no leading
                    // point, that also passes CheckDigits. For example "12.5" is taken, while "-3"
                    // and ".5" are not. Refused text leaves both uiAmount and Amount as they were.
                    uiAmount = value;
                    Amount = value.ConvertDouble();
                }
                // Raised in every branch, including refused text, when uiAmount still holds the
                // last accepted value.
                OnPropertyChanged("UIAmount");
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

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public IEnumerable<SessionCashTransactions> CashoutHistory
        {
            get { return cashoutHistory; }
            set
            {
                cashoutHistory = value;
                OnPropertyChanged("CashoutHistory");
            }
        }

        public SessionCashTransactions SelectedCashoutActivity
        {
            get { return selectedCashoutActivity; }
            set
            {
                selectedCashoutActivity = value;
                OnPropertyChanged("SelectedCashoutActivity");
            }
        }

        public Visibility ShowCashOutHistory
        {
            get { return showCashOutHistory; }
            set
            {
                showCashOutHistory = value;
                OnPropertyChanged("ShowCashOutHistory");
            }
        }

        public Visibility NoCashOutHistory
        {
            get { return noCashOutHistory; }
            set
            {
                noCashOutHistory = value;
                OnPropertyChanged("NoCashOutHistory");
            }
        }

        /// <summary>
        /// The "sessionCashTxnPrinting" shortcut of the sales view, read once from the shortcut table.
        /// </summary>
        public Shortcut PrintShortcut
        {
            get
            {
                // The lookup blocks on the async call's Result and tolerates a null outer or inner
                // result. A miss leaves printShortcut null, so the table is searched again on the
                // next read; only a found shortcut is cached.
                return printShortcut ?? (printShortcut = new ShortcutRepositryAccess().GetAllDynamicShortcutsAsync(Content.SyncEngine, CancellationToken.None).Result?.Result?
                    .FirstOrDefault(i => i.Name == POSClientConstants.SessionCashTxnPrinting && i.ClassNameSpace == "Evvevo.POS.Client.View.SalesView"));
            }
        }

        /// <summary>
        /// Both commands are created once, on first access, and reused afterwards.
        /// </summary>
        public ICommand CashOutSwitch => cashOutSwitch ?? (cashOutSwitch = new RelayCommand<string>(CashOutSwitchCommand));

        public ICommand CashOutPrintCommand => cashOutPrintCommand ?? (cashOutPrintCommand = new RelayCommand<SessionCashTransactions>(CashOutPrint));

        /// <summary>
        /// Switches between cash in and cash out. Cash in needs cash in shown in sessions and allowed
        /// for the user; cash out needs it allowed; with only one allowed, that one is taken.
        /// </summary>
        public void CashOutSwitchCommand(string parameter)
        {
            // Cash in needs both the session flag and AllowUserCashIn equal to 1. A missing
            // ConfigurationFactory gives null, and null == 1 is false, so cash in is then refused.
            bool cashInAllowed = AppSettings.WebReporter.AppType.ShowCashInSession && AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashIn == 1;
            bool cashOutAllowed = AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashOut == 1;
            // Traces: both types allowed, so the parameter decides. Only cash in allowed, so a
            // "cashOut" parameter still gives CashIn. Neither allowed, so the result is CashOut.
            CashType = cashInAllowed && (parameter == POSClientConstants.CashIn || !cashOutAllowed) ? POSClientConstants.CashIn : POSClientConstants.CashOut;
        }

        /// <summary>
        /// Posts the cash movement of the dialog to the open session, opens the drawer and refreshes
        /// the session screen.
        /// </summary>
        public async void CashOut()
        {
            try
            {
                // Zero and negative amounts stop here, before anything is stored.
                if (Amount <= 0)
                {
                    AlertHelper.InvalidAmount();
                    return;
                }

                // The drawer opens only after the movement has been stored; on a save error the
                // exception is posted and the drawer stays shut.
                var result = await SaveCashTransactionAsync(CancellationToken.None);
                if (result.HasError)
                {
                    Content.Model.MenusToClientBridge.PostClientException(result.InternalException);
                    return;
                }

                // Runs after a successful save: opens the drawer, updates the offline count, shows
                // the toast matching CashType, then reloads the session history.
                await PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
                Content.Model.MenusToClientBridge.SetOfflineBillsCount();
                Content.Model.MenusToClientBridge.ShowMainToastMsg(CashType == POSClientConstants.CashIn ? Resources.Cashin_Toast_Msg : Resources.Cashout_Toast_Msg);
                await Content.ActiveSessionHistory();
            }
            catch (Exception exception)
            {
                // Being async void, this method has no caller that could observe a failure, so
                // every exception is logged and posted to the client here.
                var internalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.CL_SessionProcessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Content.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// Keeps the cash movement in the local store as not yet posted, then posts the session's
        /// unposted movements; offline they stay unposted and go with the session close.
        /// </summary>
        public async Task<OperationResult<bool>> SaveCashTransactionAsync(CancellationToken token)
        {
            // Each record gets a fresh ClientUID and a local timestamp in invariant "yyyy-MM-dd
            // HH:mm:ss" form; its InActive status marks it as not yet posted.
            var cashTransaction = new SessionCashTransactions
            {
                SessionId = Content.ActiveSession.Id,
                Type = CashType,
                Amount = Amount,
                Remarks = Remarks,
                UserName = AppSettings.WebReporter.UserName,
                TxnDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                ClientUID = Guid.NewGuid().ToString(),
                Status = "InActive"
            };

            // Posting is tried only after the local save succeeded. The posting result is not
            // checked, so the returned value reflects the save alone.
            var result = await Content.SessionRepositry.SaveCashOutAsync(cashTransaction, Content.SyncEngine, token);
            if (!result.HasError)
            {
                await Content.SessionRepositry.PostCashOutTransactions(cashTransaction.SessionId, Content.SyncEngine, token);
                // Recounts the inactive movements left after posting; a null result gives 0.
                AppSettings.WebReporter.OfflineCashTransactionsCount = (await Content.SessionRepositry.GetInactiveCashOutAsync(Content.SyncEngine, token)).Result?.Count() ?? 0;
            }
            return result;
        }

        /// <summary>
        /// Closes the open session with the counted cash, entered in the denomination dialog.
        /// </summary>
        public void CloseSession()
        {
            // The dialog works on the active session; its OK caption is set before the view is
            // built from the view model.
            var denominationViewModel = new DenominationViewModel(Content, Content.ActiveSession);
            denominationViewModel.OkCaption = Resources.Close_Session;
            var denominationView = new View.DenominationView(denominationViewModel);
            denominationViewModel.DenominationView = denominationView;
            // The virtual keyboard stays off while the denomination dialog is shown and is
            // switched back on once ShowDialog returns.
            Content.Model.MenusToClientBridge.DisableVirtualKeyBoard();
            ShowWindowHelper.ShowDialog(Resources.Counted_Closing_Cash, denominationView, 700, 400, 700, 400, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, !denominationViewModel.IsReadOnly);
            Content.Model.MenusToClientBridge.EnableVirtualKeyBoard();
        }

        /// <summary>
        /// Lists the sessions between the search dates (CurrentDate to EndDate of the session view).
        /// </summary>
        public async void SearchSessions()
        {
            // On error the exception is posted and the previous search results in Content stay as
            // they were.
            var result = await Content.SessionRepositry.GetSessionSearchAccess(Content.SyncEngine, CancellationToken.None, Content.CurrentDate, Content.EndDate);
            if (result.HasError)
            {
                Content.Model.MenusToClientBridge.PostClientException(result.InternalException);
                return;
            }

            // The shown range uses the current culture's short date pattern ("d").
            Content.FromDate = Content.CurrentDate.ToString("d", CultureInfo.CurrentCulture);
            Content.ToDate = Content.EndDate.ToString("d", CultureInfo.CurrentCulture);
            Content.SessionItems = result.Result;
            // A null result counts as nothing found: the empty message shows and the list
            // collapses. The clear button is shown in both cases.
            bool found = result.Result?.Any() == true;
            Content.EmptySearchMsg = found ? Visibility.Collapsed : Visibility.Visible;
            Content.ShowSessionItems = found ? Visibility.Visible : Visibility.Collapsed;
            Content.ShowClearButton = Visibility.Visible;
        }

        /// <summary>
        /// Prints one cash movement on the configured printer.
        /// </summary>
        private void CashOutPrint(SessionCashTransactions cashActivity)
        {
            try
            {
                // A null parameter prints nothing.
                if (cashActivity == null)
                {
                    return;
                }

                string targetPrinter = ConfigFileResolver.ConfigInfo.Printer;
                // A missing printer, or one named "None" in any letter case, prints nothing. The
                // user is offered the print configuration instead, and Yes opens it at category 3.
                if (string.IsNullOrEmpty(targetPrinter) || targetPrinter.Equals("None", StringComparison.OrdinalIgnoreCase))
                {
                    if (AlertHelper.ExportConfigEnableWarning(true) == DialogResult.Yes)
                    {
                        Content.Model.MenusToClientBridge.PrintConfigureRedirection();
                        Content.Model.ConfigurationLibrary.SetSelectedCategory(3);
                    }
                    return;
                }

                // The print view is built from this view model, so the movement to print is placed
                // in SelectedCashoutActivity first.
                SelectedCashoutActivity = cashActivity;
                var printView = new CashOutPrintView(this);
                var printDlg = new System.Windows.Controls.PrintDialog();
                // Targets the named queue on the local print server. PrintDocument then prints
                // without showing the dialog.
                printDlg.PrintQueue = new System.Printing.PrintQueue(new System.Printing.PrintServer(), targetPrinter);
                printDlg.PrintDocument(((System.Windows.Documents.IDocumentPaginatorSource)printView.CashOutFlowDoc).DocumentPaginator, Resources.Cash_Out_Print);
            }
            catch (Exception exception)
            {
                // A printing failure is logged and posted to the client rather than thrown to the
                // command.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.Unknown, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Content.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }
    }
}
