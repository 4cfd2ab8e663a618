/*
 * Runs the dialog that collects an integrated electronic payment for the current sale through one
 * of three flows, chosen by the payment's processing type: a dynamic UPI QR code, a payment link,
 * or a card terminal. InitializeIntegratedPayment picks the flow and calls an Initiate*Transaction
 * method to register the transaction with the payments API. It stores the returned id in
 * Content.TransactionId and then lets ProcessIntegratedPayment poll GetTransactionStatus on a
 * background task every ten seconds for up to ten minutes. The check-status, complete, cancel and
 * try-again handlers query the same id on demand. They share the Stopwatch,
 * IntegratedPaymentBackButtonInfo and IsPaymentSucceeded, which end the polling loop and let
 * TenderClickEventResult run only once per attempt. Every outcome is shown by setting bound
 * visibility, image and message properties.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Payment.View;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    /// <summary>
    /// View model for the QR, terminal and payment link dialogs. Content is the PaymentLibViewModel
    /// it was built with, and through it every method reaches the sale's payment wrapper, cart,
    /// sync engine and the bridge back to the sale screen.
    /// </summary>
    public class IntegratedPaymentQRViewModel : OkCancelViewModel<PaymentLibViewModel>
    {
        /// <summary>
        /// Backing fields for bound text and images; each public setter stores the value and raises
        /// OnPropertyChanged with the property's own name so the view refreshes.
        /// </summary>
        private string outstandingReceivables;
        private string currentSaleAmount;
        private string qrPath;
        private string qrErrorImage;
        private string terminalGifImage;
        private string integratedPaymentErrorMessage;
        private string integratedPaymentMessage;
        private string integratedPaymentHeaderMessage;
        private string integratedPaymentBackButtonInfo;
        private string tryAgainButtonContent;
        /// <summary>
        /// Command instances are created on first read and cached here, so the view keeps binding
        /// to the same object for the lifetime of this view model.
        /// </summary>
        private ICommand checkStatusCommand;
        private ICommand cancelTransactionCommand;
        private ICommand tryAgainCommand;
        private ICommand completeTransactionCommand;

        private ImageSource qrImage;
        /// <summary>
        /// The initial visibilities describe the waiting state: the instruction message and
        /// transition message are visible, and the error, retry, completion, snap and loading
        /// elements are collapsed. ResetIntegratedPaymentValues restores most of this before each
        /// new attempt.
        /// </summary>
        private Visibility showQRErrorImage = Visibility.Collapsed;
        private Visibility showTryAgainButton = Visibility.Collapsed;
        private Visibility hideTryAgainButton = Visibility.Collapsed;
        private Visibility showIntegratedPaymentMsg = Visibility.Visible;
        private Visibility showIntegratedPaymentErrorMsg = Visibility.Collapsed;
        private Visibility showCompleteTransaction = Visibility.Collapsed;
        private Visibility showIntegratedPaymentInSnap = Visibility.Collapsed;
        private Visibility showLoadingPanel = Visibility.Collapsed;
        private Visibility showTransitionMessage = Visibility.Visible;
        /// <summary>
        /// EnableCheckStatus and EnableCancelTrasaction gate their handlers so a click is ignored
        /// while a request is in flight. IsPaymentSucceeded guards the single tender call.
        /// IsCompleteTransactionShown remembers that the complete option was offered.
        /// </summary>
        private bool enableCheckStatus;
        private bool isPaymentSucceeded;
        private bool enableCancelTrasaction;
        private bool isTransactionStatusChecked;
        private bool isCompleteTransactionShown;
        private bool isIntegratedWindowClosed;

        /// <summary>
        /// The base-class arguments are passed through unchanged. Content is set to the same model
        /// so every method below can reach the payment data through it.
        /// </summary>
        public IntegratedPaymentQRViewModel(PaymentLibViewModel model) : base(model, null, null, true, null, false, true)
        {
            Content = model;
        }

        #region Command

        /// <summary>
        /// RelayCommand&lt;bool&gt; forwards the command parameter as checkStatusFromAlert, so an
        /// invocation that passes true runs the check even while EnableCheckStatus is false.
        /// </summary>
        public ICommand CheckStatusCommand
        {
            get
            {
                checkStatusCommand = checkStatusCommand ?? new RelayCommand<bool>(CheckTransactionStatusClick);
                return checkStatusCommand;
            }
        }

        /// <summary>
        /// Bound to the complete-transaction button, which becomes visible only once a pending
        /// payment has been waiting for at least a minute.
        /// </summary>
        public ICommand CompleteTransactionCommand
        {
            get
            {
                completeTransactionCommand = completeTransactionCommand ?? new RelayCommand(CompleteTransactionClick);
                return completeTransactionCommand;
            }
        }

        /// <summary>
        /// Bound to the cancel button; CancelTransactionClick itself ignores clicks while
        /// EnableCancelTrasaction is false.
        /// </summary>
        public ICommand CancelTransactionCommand
        {
            get
            {
                cancelTransactionCommand = cancelTransactionCommand ?? new RelayCommand(CancelTransactionClick);
                return cancelTransactionCommand;
            }
        }

        /// <summary>
        /// The same command either restarts the whole flow or, once IntegratedPaymentBackButtonInfo
        /// has text, returns to the sale screen; FetchQRCodeAgain makes that choice.
        /// </summary>
        public ICommand TryAgainCommand
        {
            get
            {
                tryAgainCommand = tryAgainCommand ?? new RelayCommand(FetchQRCodeAgain);
                return tryAgainCommand;
            }
        }

        /// <summary>
        /// Rendered from QrPath by QRCodeHelper. A null image after conversion is what switches the
        /// QR flow to its error image and try-again button.
        /// </summary>
        public ImageSource QRImage
        {
            get
            {
                return this.qrImage;
            }

            set
            {
                this.qrImage = value;
                OnPropertyChanged("QRImage");
            }
        }

        /// <summary>
        /// Raw QR payload returned by the initiate call, kept next to the rendered image.
        /// </summary>
        public string QrPath
        {
            get
            {
                return this.qrPath;
            }

            set
            {
                this.qrPath = value;
                OnPropertyChanged("QrPath");
            }
        }


        /// <summary>
        /// Pack path of the QR error image; the view shows it only while ShowQRErrorImage is
        /// Visible.
        /// </summary>
        public string QRErrorImage
        {
            get
            {
                return this.qrErrorImage;
            }

            set
            {
                this.qrErrorImage = value;
                OnPropertyChanged("QRErrorImage");
            }
        }

        /// <summary>
        /// Switched between the tap-card image while waiting and the error image on failure. It is
        /// used for every processing type other than dynamic_upi_qrcode.
        /// </summary>
        public string TerminalGifImage
        {
            get
            {
                return this.terminalGifImage;
            }

            set
            {
                this.terminalGifImage = value;
                OnPropertyChanged("TerminalGifImage");
            }
        }

        /// <summary>
        /// Caption is Try_Again normally and Go_Back after a cancellation that could not be
        /// confirmed, matching the two behaviours of FetchQRCodeAgain.
        /// </summary>
        public string TryAgainButtonContent
        {
            get
            {
                return tryAgainButtonContent;
            }
            set
            {
                tryAgainButtonContent = value;
                OnPropertyChanged("TryAgainButtonContent");

            }
        }

        /// <summary>
        /// Made visible on each QR failure. A Waiting status in the QR flow collapses it again so
        /// the code reappears.
        /// </summary>
        public Visibility ShowQRErrorImage
        {
            get
            {
                return showQRErrorImage;
            }
            set
            {
                showQRErrorImage = value;
                OnPropertyChanged("ShowQRErrorImage");
            }
        }

        /// <summary>
        /// ShowTryAgainButton and HideTryAgainButton are set as a pair, and every error branch
        /// makes exactly one of them Visible. The hide variant is chosen for transaction error code
        /// 1029, for status checks that returned an error or an unknown status, and for failed
        /// requests during polling.
        /// </summary>
        public Visibility ShowTryAgainButton
        {
            get
            {
                return showTryAgainButton;
            }
            set
            {
                showTryAgainButton = value;
                OnPropertyChanged("ShowTryAgainButton");
            }
        }

        public Visibility HideTryAgainButton
        {
            get
            {
                return hideTryAgainButton;
            }
            set
            {
                hideTryAgainButton = value;
                OnPropertyChanged("HideTryAgainButton");
            }
        }

        /// <summary>
        /// Cleared while a manual status request runs and when the initiate call produced no
        /// transaction. CheckTransactionStatusClick then does nothing unless it is called with
        /// checkStatusFromAlert set.
        /// </summary>
        public bool EnableCheckStatus
        {
            get
            {
                return enableCheckStatus;
            }
            set
            {
                enableCheckStatus = value;
                OnPropertyChanged("EnableCheckStatus");
            }
        }

        /// <summary>
        /// Set before TenderClickEventResult on every success path and tested first. The polling
        /// task and a click handler that both see Success therefore complete the tender only once.
        /// </summary>
        public bool IsPaymentSucceeded
        {
            get
            {
                return isPaymentSucceeded;
            }
            set
            {
                isPaymentSucceeded = value;
                OnPropertyChanged("IsPaymentSucceeded");
            }
        }

        /// <summary>
        /// Cleared at the start of a cancel and set back on each exit of that handler except the
        /// early return when no transaction exists. On that return the dialog is closed, and the
        /// next ResetIntegratedPaymentValues re-enables it.
        /// </summary>
        public bool EnableCancelTrasaction
        {
            get
            {
                return enableCancelTrasaction;
            }
            set
            {
                enableCancelTrasaction = value;
                OnPropertyChanged("EnableCancelTrasaction");
            }
        }

        /// <summary>
        /// Text shown with the error image. PaymentLinkCheckStatus copies it to the payment link
        /// view. The Waiting branch of ProcessIntegratedPayment compares it with
        /// IntegratedPayment_NetworkError to detect that a network error has cleared.
        /// </summary>
        public string IntegratedPaymentErrorMessage
        {
            get
            {
                return integratedPaymentErrorMessage;
            }
            set
            {
                integratedPaymentErrorMessage = value;
                OnPropertyChanged("IntegratedPaymentErrorMessage");
            }
        }

        /// <summary>
        /// Empty during a normal attempt and set to Terminal_GoBack_Msg after an unconfirmed
        /// cancellation. A non-empty value stops the polling loop at its next check and makes
        /// try-again go back instead of retrying.
        /// </summary>
        public string IntegratedPaymentBackButtonInfo
        {
            get
            {
                return integratedPaymentBackButtonInfo;
            }
            set
            {
                integratedPaymentBackButtonInfo = value;
                OnPropertyChanged("IntegratedPaymentBackButtonInfo");
            }
        }

        /// <summary>
        /// Set from the payment's custom type name at the start of each flow.
        /// </summary>
        public string IntegratedPaymentHeaderMessage
        {
            get
            {
                return integratedPaymentHeaderMessage;
            }
            set
            {
                integratedPaymentHeaderMessage = value;
                OnPropertyChanged("IntegratedPaymentHeaderMessage");
            }
        }

        /// <summary>
        /// Instruction text. It is Integrated_Payment_Message for QR, the terminal instruction with
        /// the terminal name and id, Transaction_Still_Progress after a manual check, or
        /// Complete_Transaction_Message once the complete option is offered.
        /// </summary>
        public string IntegratedPaymentMessage
        {
            get
            {
                return integratedPaymentMessage;
            }
            set
            {
                integratedPaymentMessage = value;
                OnPropertyChanged("IntegratedPaymentMessage");
            }
        }

        /// <summary>
        /// Visible while waiting normally. It is collapsed whenever the error message or the
        /// complete-transaction option takes its place.
        /// </summary>
        public Visibility ShowIntegratedPaymentMsg
        {
            get
            {
                return showIntegratedPaymentMsg;
            }
            set
            {
                showIntegratedPaymentMsg = value;
                OnPropertyChanged("ShowIntegratedPaymentMsg");
            }
        }

        /// <summary>
        /// Made visible by a manual status check that finds the payment still Waiting after at
        /// least a minute of polling. Later Waiting results from the polling loop keep it visible
        /// through IsCompleteTransactionShown.
        /// </summary>
        public Visibility ShowCompleteTransaction
        {
            get
            {
                return showCompleteTransaction;
            }
            set
            {
                showCompleteTransaction = value;
                OnPropertyChanged("ShowCompleteTransaction");
            }
        }

        /// <summary>
        /// Set Visible only in the QR flow once its view is opened. CloseIntegratedPaymentDialog
        /// and ResetIntegratedPaymentValues collapse it.
        /// </summary>
        public Visibility ShowIntegratedPaymentInSnap
        {
            get
            {
                return showIntegratedPaymentInSnap;
            }
            set
            {
                showIntegratedPaymentInSnap = value;
                OnPropertyChanged("ShowIntegratedPaymentInSnap");
            }
        }

        /// <summary>
        /// Once true, later Waiting results from the polling loop keep the complete option instead
        /// of reverting to the plain instruction message.
        /// </summary>
        public bool IsCompleteTransactionShown
        {
            get
            {
                return isCompleteTransactionShown;
            }
            set
            {
                isCompleteTransactionShown = value;
                OnPropertyChanged("IsCompleteTransactionShown");
            }
        }
        /// <summary>
        /// Set by CloseIntegratedPaymentDialog and cleared again by ResetIntegratedPaymentValues.
        /// </summary>
        public bool IsIntegratedWindowClosed
        {
            get
            {
                return isIntegratedWindowClosed;
            }
            set
            {
                isIntegratedWindowClosed = value;
                OnPropertyChanged("IsIntegratedWindowClosed");
            }
        }

        /// <summary>
        /// Swapped with ShowTransitionMessage by ShowLoadingIndicator and HideLoadingIndicator
        /// around each manual status, complete or cancel request.
        /// </summary>
        public Visibility ShowLoadingPanel
        {
            get
            {
                return showLoadingPanel;
            }
            set
            {
                showLoadingPanel = value;
                OnPropertyChanged("ShowLoadingPanel");
            }
        }

        /// <summary>
        /// Shown with IntegratedPaymentErrorMessage and collapsed again whenever a Waiting status
        /// comes back.
        /// </summary>
        public Visibility ShowIntegratedPaymentErrorMsg
        {
            get
            {
                return showIntegratedPaymentErrorMsg;
            }
            set
            {
                showIntegratedPaymentErrorMsg = value;
                OnPropertyChanged("ShowIntegratedPaymentErrorMsg");
            }
        }

        /// <summary>
        /// Visible except while a manual request runs, when the loading panel takes its place.
        /// </summary>
        public Visibility ShowTransitionMessage
        {
            get
            {
                return showTransitionMessage;
            }
            set
            {
                showTransitionMessage = value;
                OnPropertyChanged("ShowTransitionMessage");
            }
        }

        /// <summary>
        /// Set to true when GetTransactionStatus starts a request and to false before its normal
        /// return.
        /// </summary>
        public bool IsTransactionStatusChecked
        {
            get
            {
                return isTransactionStatusChecked;
            }
            set
            {
                isTransactionStatusChecked = value;
                OnPropertyChanged("IsTransactionStatusChecked");
            }
        }

        /// <summary>
        /// Response of the QR initiate call. It is stored only after it has been checked to carry
        /// both a transaction id and a QR payload.
        /// </summary>
        public IntegratedPaymentQR IntegratedPaymentQR { get; set; }

        public IntegratedPaymentPayU IntegratedPaymentPayU { get; set; }

        /// <summary>
        /// Created anew for each QR or terminal attempt with this view model as its data source;
        /// SetFocus forwards to it.
        /// </summary>
        public IntegratedPaymentQRView IntegratedPaymentQRView { get; set; }

        /// <summary>
        /// Hosts PayuIntegrationViewModel in the payment link flow; SetFocus also focuses it for
        /// dynamic_upi_qrcode payments when it exists.
        /// </summary>
        public PaymentLinkView PaymentLinkView { get; set; }

        /// <summary>
        /// Created only in the payment_link flow. ShowLoadingIndicator, HideLoadingIndicator and
        /// the Failure branch of polling use it without a null check whenever the processing type
        /// is payment_link, so they rely on that flow having run first.
        /// </summary>
        public PaymentLinkViewModel PayuIntegrationViewModel { get; set; }

        /// <summary>
        /// Read at the start of every initialization from the shortcut repository under the name
        /// checkStatus.
        /// </summary>
        public string CheckStatusShortcutKey { get; set; }

        public string OutstandingReceivables
        {
            get
            {
                return outstandingReceivables;
            }
            set
            {
                outstandingReceivables = value;
                OnPropertyChanged("OutstandingReceivables");
            }
        }

        /// <summary>
        /// Paid amount of the payment wrapper, formatted with currency by DoubleHelper. It is null
        /// when Content, PaymentBase or PaymentWrapper is null.
        /// </summary>
        public string CurrentSaleAmount
        {
            get
            {
                return currentSaleAmount;
            }
            set
            {
                currentSaleAmount = value;
                OnPropertyChanged("CurrentSaleAmount");
            }
        }

        /// <summary>
        /// Window that hosts the QR, terminal or payment link view. CloseIntegratedPaymentDialog
        /// closes it and clears the reference.
        /// </summary>
        public Window ShowLoadingWindowObj { get; set; }
        public Window WindowObjForTerminalSelection { get; set; }

        /// <summary>
        /// Started by ProcessIntegratedPayment. Its elapsed time limits polling to ten minutes and
        /// decides when the complete option appears. Stopping it from a click handler ends the
        /// polling loop at its next check.
        /// </summary>
        public Stopwatch Stopwatch { get; set; }

        #endregion Command

        #region Public Methods

        /// <summary>
        /// Entry point for each payment attempt. It resets state, then routes by processing type:
        /// dynamic_upi_qrcode initiates a QR transaction and polls it, and payment_link opens the
        /// link view. A custom payment group or a positive AddonPk selects or uses a terminal.
        /// Anything else alerts the user. The method awaits the polling task, so for QR and
        /// terminal it returns only when polling ends. Exceptions are logged and rethrown.
        /// </summary>
        public async Task InitializeIntegratedPayment()
        {
            try
            {
                IsBusy = false;
                CurrentSaleAmount = Content?.PaymentBase?.PaymentWrapper != null ? DoubleHelper.RoundedStringWithCurrency(Content.PaymentBase.PaymentWrapper.PaidAmount) : null;
                CheckStatusShortcutKey = new ShortcutRepositryAccess().GetKey(Content.SyncEngine, "checkStatus");
                // Every attempt, including the recursive retry below, starts from the waiting
                // state: no transaction id, no images, messages cleared and both enable flags on.
                ResetIntegratedPaymentValues();

                if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                {
                    IntegratedPaymentHeaderMessage = Content?.PaymentBase?.CustomTypeName;
                    // The loading window is opened with this view model as its owner and stays up
                    // only for the initiate request.
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Fetching QR Details...", this);
                    // ConfigureAwait(true) resumes on the calling synchronization context, which
                    // the window calls and property updates that follow rely on.
                    OperationResult<IntegratedPaymentResult> integratedPaymentResult = await InitiateQRTransaction().ConfigureAwait(true);
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);

                    // InitiateQRTransaction copies a failed call's error code into the shared
                    // SalePostErrorCode. For ZAK-7003 a permission-denied alert is shown: Yes
                    // reruns this whole method, and No starts a new sale. Either way the code is
                    // cleared and this call opens no QR view.
                    if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7003")
                    {
                        DialogResult dialog = AlertHelper.PermissionDeniedAlert();
                        if (dialog == DialogResult.Yes)
                        {
                            await InitializeIntegratedPayment();
                        }
                        else if (dialog == DialogResult.No)
                        {
                            Content.PaymentToClientBridge.NewSaleTask(true, true);
                        }
                        AppSettings.WebReporter.SalePostErrorCode = null;
                        return;
                    }

                    // The view is built only after the ZAK-7003 check, so it is never opened on
                    // that path. ShowLoadingWindow hosts it as the dialog content, and the window
                    // is kept for CloseIntegratedPaymentDialog.
                    IntegratedPaymentQRView = new IntegratedPaymentQRView(this);
                    IsBusy = false;

                    ShowLoadingWindowObj = ShowWindowHelper.ShowLoadingWindow(string.Empty, null, false, IntegratedPaymentQRView);
                    ShowIntegratedPaymentInSnap = Visibility.Visible;

                    if (integratedPaymentResult != null && !integratedPaymentResult.HasError)
                    {
                        // Only a response with both a transaction id and a QR payload counts as a
                        // started QR transaction; anything else falls to the error display in the
                        // else branch.
                        if (integratedPaymentResult.Result.IntegratedPaymentQR != null && integratedPaymentResult.Result.IntegratedPaymentQR.TransactionId != null && integratedPaymentResult.Result.IntegratedPaymentQR?.QrPath != null)
                        {
                            IntegratedPaymentQR = integratedPaymentResult.Result?.IntegratedPaymentQR;
                            // Content.TransactionId is the key that polling, check status,
                            // complete and cancel all query. Setting it here is what lets them
                            // act.
                            Content.TransactionId = IntegratedPaymentQR.TransactionId;
                            IntegratedPaymentMessage = Resources.Integrated_Payment_Message;
                            QrPath = IntegratedPaymentQR.QrPath;
                            QRImage = QRCodeHelper.StringtoQRCodeConverter(QrPath);
                            // The payload could not be turned into an image. The QR error image,
                            // the generic error message and try-again are shown, and polling is
                            // never started.
                            if (QRImage == null)
                            {
                                QRErrorImage = "/Images/QRCodeError.png";
                                ShowQRErrorImage = Visibility.Visible;
                                ShowTryAgainButton = Visibility.Visible;
                                HideTryAgainButton = Visibility.Collapsed;
                                IntegratedPaymentErrorMessage = Resources.Integrated_Payment_ErrorMessage;
                                ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                                ShowIntegratedPaymentMsg = Visibility.Collapsed;
                            }
                            else
                            {
                                EnableCheckStatus = true;
                                // Polling runs on a thread-pool task because it sleeps between
                                // requests, and awaiting it keeps this flow suspended until the
                                // loop returns. A true result is acted on only if no click handler
                                // has already completed the payment.
                                OperationResult<bool> paymentResult = await Task.Run(() => ProcessIntegratedPayment());
                                if (paymentResult?.Result == true && !IsPaymentSucceeded)
                                {
                                    // The dialog is closed and IsPaymentSucceeded set before
                                    // TenderClickEventResult, so any handler running afterwards
                                    // sees the flag and skips a second tender.
                                    CloseIntegratedPaymentDialog();
                                    IsPaymentSucceeded = true;

                                    // The dialog window tracked by ShowWindowHelper is closed if
                                    // one is open before the tender result is reported.
                                    if (ShowWindowHelper.DialogWindow != null)
                                    {
                                        ShowWindowHelper.DialogWindow.Close();
                                    }
                                    Content.TenderClickEventResult(paymentResult);
                                }
                            }
                        }
                        else
                        {
                            // The API answered without a usable QR, so its TransactionError
                            // message is shown. Code 1029 shows the hide variant of the retry
                            // button, and every other code offers try-again. Check status is
                            // disabled because there is no transaction to query.
                            EnableCheckStatus = false;
                            QRErrorImage = "/Images/QRCodeError.png";
                            ShowQRErrorImage = Visibility.Visible;
                            ShowIntegratedPaymentMsg = Visibility.Collapsed;
                            ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                            if (integratedPaymentResult?.Result.TransactionError?.Code == "1029")
                            {
                                ShowTryAgainButton = Visibility.Collapsed;
                                HideTryAgainButton = Visibility.Visible;
                            }
                            else
                            {
                                ShowTryAgainButton = Visibility.Visible;
                                HideTryAgainButton = Visibility.Collapsed;
                            }
                            IntegratedPaymentErrorMessage = integratedPaymentResult?.Result.TransactionError?.Message;
                        }
                    }
                    else
                    {
                        // No usable response at all: the result is null, or HasError is set by the
                        // auth, transport or exception paths of InitiateQRTransaction. A
                        // connection message and try-again are shown.
                        EnableCheckStatus = false;
                        QRErrorImage = "/Images/QRCodeError.png";
                        ShowQRErrorImage = Visibility.Visible;
                        ShowIntegratedPaymentMsg = Visibility.Collapsed;
                        ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                        ShowTryAgainButton = Visibility.Visible;
                        HideTryAgainButton = Visibility.Collapsed;
                        IntegratedPaymentErrorMessage = Resources.Check_Integrated_Payment_NetConnection;
                    }
                    loadingWindow = null;
                    integratedPaymentResult = null;
                }
                else if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "payment_link")
                {
                    // Payment link flow. The loading window is opened and closed at once, then the
                    // link view is hosted with the OK caption Send Payment Link. No transaction is
                    // initiated here; InitiatePayUTransaction, which takes the customer number, is
                    // the initiate call for this processing type.
                    IntegratedPaymentHeaderMessage = Content?.PaymentBase?.CustomTypeName;
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Fetching Details...", this);
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    PayuIntegrationViewModel = new PaymentLinkViewModel(this);
                    PaymentLinkView = new PaymentLinkView(PayuIntegrationViewModel);
                    IsBusy = false;
                    PayuIntegrationViewModel.OkCaption = "Send Payment Link";
                    ShowLoadingWindowObj = ShowWindowHelper.ShowLoadingWindow(string.Empty, null, false, PaymentLinkView);
                    loadingWindow = null;
                }
                else if (AppSettings.WebReporter.AppType.IsCustomPaymentGroup ||
                        (!AppSettings.WebReporter.AppType.IsCustomPaymentGroup && Content.PaymentBase.PaymentWrapper.Payment.AddonPk > 0))
                {
                    // Terminal flow, entered when the app type is a custom payment group or the
                    // payment has a positive AddonPk; the two-part condition reduces to exactly
                    // that. The configured terminal's settings and the list of terminals for this
                    // payment are fetched before deciding between terminal selection and a
                    // transaction.
                    OperationResult<Terminals> terminals;
                    IntegratedPaymentHeaderMessage = Content?.PaymentBase?.CustomTypeName;
                    Window loadingWindow = ShowWindowHelper.ShowLoadingWindow("Fetching terminal details...", this);
                    terminals = await PaymentProcessor.GetTerminalSettings(Content.SyncEngine, CancellationToken.None);
                    OperationResult<List<Terminals>> terminalDetails = await PaymentProcessor.GetTerminals(Content.SyncEngine, Content.PaymentBase.PaymentWrapper.Payment, 0);
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);

                    // Terminal selection opens instead of a transaction in three cases. No
                    // terminal may be configured (null or "0"), the fetched list may hold no
                    // terminal whose id equals the settings' terminal id, or the machine may be
                    // offline with no list. Example: the list holds terminals A and B but the
                    // settings name C, so the count is 0 and selection opens.
                    if (ConfigFileResolver.ConfigInfo.PaymentTerminal == null || ConfigFileResolver.ConfigInfo.PaymentTerminal == "0" ||
                        (terminalDetails != null && terminalDetails.Result?.Count(i => i.TerminalId == terminals?.Result?.TerminalId) == 0) ||
                        (!NetworkInterface.GetIsNetworkAvailable() && terminalDetails?.Result == null))
                    {
                        IntegratedTerminalSelectionViewModel integratedTerminalSelectionViewModel = new IntegratedTerminalSelectionViewModel(this, terminalDetails?.Result);
                        integratedTerminalSelectionViewModel.OkCaption = Resources.Connect_and_Proceed;
                        IntegratedTerminalSelection integratedTerminalSelection = new IntegratedTerminalSelection(integratedTerminalSelectionViewModel);
                        // If exactly one listed terminal belongs to the payment's provider, it is
                        // selected and assigned without asking. With zero or several matches the
                        // user chooses in a dialog, and the choice is assigned only on OK.
                        if (terminalDetails != null && terminalDetails.Result?.Count(i => i.PaymentProvider == Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider) == 1)
                        {
                            integratedTerminalSelectionViewModel.SelectedTerminal = terminalDetails?.Result?.FirstOrDefault(i => i.PaymentProvider == Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider);
                            integratedTerminalSelectionViewModel.AssignSelectedTerminal();
                        }
                        else
                        {
                            DialogResult dialogResult = ShowWindowHelper.ShowDialog(Resources.Terminal_NotConnected, integratedTerminalSelection, width: 450, height: 200, minWidth: 550, minHeight: 490);
                            if (dialogResult == DialogResult.OK)
                            {
                                integratedTerminalSelectionViewModel.AssignSelectedTerminal();
                            }
                        }
                        integratedTerminalSelectionViewModel = null;
                        integratedTerminalSelection = null;
                    }
                    else
                    {
                        // A terminal is configured and known, so the terminal transaction is
                        // initiated with the same ZAK-7003 handling as the QR flow.
                        Window window = ShowWindowHelper.ShowLoadingWindow("Initializing terminal transaction...", this);
                        OperationResult<IntegratedPaymentResult> integratedPaymentResult = await InitiateTerminalTransaction();
                        ShowWindowHelper.ShowLoadingClose(window);

                        if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7003")
                        {
                            DialogResult dialog = AlertHelper.PermissionDeniedAlert();
                            if (dialog == DialogResult.Yes)
                            {
                                await InitializeIntegratedPayment();
                            }
                            else if (dialog == DialogResult.No)
                            {
                                Content.PaymentToClientBridge.NewSaleTask(true, true);
                            }
                            AppSettings.WebReporter.SalePostErrorCode = null;
                            return;
                        }

                        IntegratedPaymentQRView = new IntegratedPaymentQRView(this);
                        IsBusy = false;

                        ShowLoadingWindowObj = ShowWindowHelper.ShowLoadingWindow(string.Empty, null, false, IntegratedPaymentQRView);

                        // Unlike the QR flow, success here needs only a transaction id. The
                        // message appends the terminal's name from settings and the configured
                        // terminal id; for example, a terminal named Counter 1 with id 7 adds "
                        // Counter 1 - 7".
                        if (integratedPaymentResult != null && !integratedPaymentResult.HasError)
                        {
                            IntegratedPaymentTerminal terminalResult = integratedPaymentResult?.Result.IntegratedPaymentTerminal;
                            TerminalGifImage = "/Images/terminalTapcard.png";
                            IntegratedPaymentMessage = Resources.Follow_The_Instruction_OnTerminal + " " + terminals?.Result.Name + " - " + ConfigFileResolver.ConfigInfo.PaymentTerminal;
                            Content.TransactionId = terminalResult?.TransactionId;
                            if (Content.TransactionId != null)
                            {
                                EnableCheckStatus = true;
                                OperationResult<bool> paymentResult = await Task.Run(() => ProcessIntegratedPayment());
                                if (paymentResult?.Result == true && !IsPaymentSucceeded)
                                {
                                    CloseIntegratedPaymentDialog();
                                    IsPaymentSucceeded = true;
                                    if (ShowWindowHelper.DialogWindow != null)
                                    {
                                        ShowWindowHelper.DialogWindow.Close();
                                    }
                                    Content.TenderClickEventResult(paymentResult);
                                }
                            }
                            else
                            {
                                // The API answered without a transaction id, so its error is
                                // shown, with the same 1029 rule for the retry button as the QR
                                // flow.
                                EnableCheckStatus = false;
                                TerminalGifImage = "/Images/terminalError.png";
                                ShowIntegratedPaymentMsg = Visibility.Collapsed;
                                ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                                if (integratedPaymentResult?.Result.TransactionError?.Code == "1029")
                                {
                                    ShowTryAgainButton = Visibility.Collapsed;
                                    HideTryAgainButton = Visibility.Visible;
                                }
                                else
                                {
                                    ShowTryAgainButton = Visibility.Visible;
                                    HideTryAgainButton = Visibility.Collapsed;
                                }
                                IntegratedPaymentErrorMessage = integratedPaymentResult?.Result.TransactionError?.Message;
                            }
                            terminalResult = null;
                        }
                        else
                        {
                            // The request failed outright, so the terminal error image, a
                            // connection message and try-again are shown.
                            EnableCheckStatus = false;
                            TerminalGifImage = "/Images/terminalError.png";
                            ShowIntegratedPaymentMsg = Visibility.Collapsed;
                            ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                            ShowTryAgainButton = Visibility.Visible;
                            HideTryAgainButton = Visibility.Collapsed;
                            IntegratedPaymentErrorMessage = Resources.Check_Integrated_Payment_NetConnection;
                        }
                        window = null;
                        integratedPaymentResult = null;
                    }
                    loadingWindow = null;
                    terminals = null;
                    terminalDetails = null;
                }
                else
                {
                    // No flow applies to this payment type, so the user is told the server could
                    // not be reached for it.
                    AlertHelper.IntegratedPaymentNotReachServer(Content.PaymentBase.CustomTypeName);
                }
            }
            catch (Exception ex)
            {
                // Logged under IntegratedPaymentError and rethrown unchanged, so callers that
                // await this method receive the original exception.
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.IntegratedPaymentError, ExceptionType.ERROR);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                throw;
            }
        }

        /// <summary>
        /// Returns the dialog to its waiting state before a new attempt or after going back.
        /// Clearing Content.TransactionId also ends a running polling loop after its current sleep,
        /// because the loop continues only while an id is set. ShowQRErrorImage is left as it was.
        /// </summary>
        public void ResetIntegratedPaymentValues()
        {
            IsIntegratedWindowClosed = false;
            IsPaymentSucceeded = false;
            Content.TransactionId = null;
            QRImage = null;
            QRErrorImage = null;
            TerminalGifImage = null;
            ShowIntegratedPaymentMsg = Visibility.Visible;
            ShowIntegratedPaymentErrorMsg = Visibility.Collapsed;
            ShowTryAgainButton = Visibility.Collapsed;
            HideTryAgainButton = Visibility.Collapsed;
            IntegratedPaymentErrorMessage = string.Empty;
            IntegratedPaymentBackButtonInfo = string.Empty;
            IntegratedPaymentMessage = string.Empty;
            EnableCheckStatus = true;
            EnableCancelTrasaction = true;
            ShowCompleteTransaction = Visibility.Collapsed;
            ShowTransitionMessage = Visibility.Visible;
            ShowLoadingPanel = Visibility.Collapsed;
            TryAgainButtonContent = Resources.Try_Again;
            IsCompleteTransactionShown = false;
            ShowIntegratedPaymentInSnap = Visibility.Collapsed;
        }

        /// <summary>
        /// Registers a dynamic UPI QR transaction. It builds the invoice number and a random
        /// payment id, signs the JSON body through AuthHeaders and posts it. It returns either the
        /// parsed IntegratedPaymentQR or the API's TransactionError in Result. Result is always a
        /// non-null IntegratedPaymentResult, and failures are returned in InternalException rather
        /// than thrown.
        /// </summary>
        public async Task<OperationResult<IntegratedPaymentResult>> InitiateQRTransaction()
        {
            Log.Info(" Inside IntegratedPaymentQR Details ", MethodBase.GetCurrentMethod());
            OperationResult<IntegratedPaymentResult> posApiResult = new OperationResult<IntegratedPaymentResult>();
            posApiResult.Result = new IntegratedPaymentResult();
            try
            {
                // With third-party login the endpoint is the web reporter API link plus
                // initiateTransaction keyed by RegisterId; otherwise it is the configured
                // integrated payments URL keyed by RegisterName. Example: a link ending in api/
                // with RegisterId 12 gives api/initiateTransaction?registerId=12.
                string hostName = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "initiateTransaction?registerId=" + AppSettings.WebReporter.RegisterId) : ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl + "initiateTransaction?registerId=" + AppSettings.WebReporter.RegisterName;
                OperationResult<InvoiceReturnDetail> invoiceResult = new OperationResult<InvoiceReturnDetail>();
                // GetInvoiceNumber supplies both the invoice number and the sale-as-order number;
                // only one of them is used below.
                invoiceResult.Result = await Content.GetInvoiceNumber(CancellationToken.None);
                Random rnd = new Random();
                // Next(99999) yields a value from 0 to 99998, which is sent as the string
                // paymentUniqueId without any uniqueness check.
                long paymentUniqueId = rnd.Next(99999);
                RegistrationData registration = Content.PaymentToClientBridge.RegistrationData as RegistrationData;
                string invoiceNo = string.Empty;

                // With third-party login, an empty cart SO number and auto sales orders enabled,
                // the order prefix and SaleActAsOrderNumber are used. Otherwise the invoice prefix
                // and InvoiceNumber are used, each zero-padded to the register's digit count.
                // Example: prefix INV, number 42 and 6 digits give INV000042. Without third-party
                // login the bare invoice number is sent.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    invoiceNo = Convert.ToBoolean(AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled) && string.IsNullOrEmpty(Content.CartSegment.SONOContent) ? Content.PaymentMadeEvent.OrderPrefix + invoiceResult.Result.SaleActAsOrderNumber.ToString().PadLeft(registration.Register.OrderSequenceDigits, '0') :
                                                   Content.PaymentMadeEvent.InvoicePrefix + invoiceResult.Result.InvoiceNumber.ToString().PadLeft(registration.Register.InvoiceSequenceDigits, '0');
                else
                    invoiceNo = invoiceResult.Result.InvoiceNumber.ToString();
                string requestData = SerializeLiveQRInput(string.Empty,
                                                          Content.PaymentBase.PaymentWrapper.PaidAmount,
                                                          invoiceNo,
                                                          paymentUniqueId.ToString(),
                                                          Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider,
                                                          "dynamic_upi_qrcode");
                // The request body is passed in so the headers can be derived from it; the first
                // argument is true only without third-party login. A failed or empty header result
                // ends the call and returns its exception.
                var authTokenResult = await AuthHeaders.GetAuthHeaders(!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess, Content.PaymentBase.PaymentWrapper.Payment.PaymentApiKey, Content.PaymentBase.PaymentWrapper.Payment.AddonServiceUserId, requestData);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    posApiResult.InternalException = authTokenResult.InternalException;
                    return posApiResult;
                }
                Dictionary<string, string> headers = authTokenResult.Result;

                APIClient apiClient = new APIClient(hostName, AuthenticationType.None, HttpMethod.Post, headers, requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(CancellationToken.None, 2).ConfigureAwait(true);
                // A failed call writes its error code to the shared SalePostErrorCode, which
                // InitializeIntegratedPayment checks for ZAK-7003, and a success clears it. If
                // neither HasError nor IsSuccess is set, nothing is recorded and Result stays
                // empty.
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    AppSettings.WebReporter.SalePostErrorCode = apiResult.ErrorCode;
                    posApiResult.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    AppSettings.WebReporter.SalePostErrorCode = null;
                    // A body with a transaction id is the QR. Otherwise the same JSON is read
                    // again as ResultType for the API's TransactionError, which may itself be
                    // null.
                    IntegratedPaymentQR integratedPaymentQR = JsonConvert.DeserializeObject<IntegratedPaymentQR>(apiResult.JSONString);
                    if (integratedPaymentQR != null && integratedPaymentQR.TransactionId != null)
                    {
                        posApiResult.Result.IntegratedPaymentQR = integratedPaymentQR;
                    }
                    else
                    {
                        ResultType resultObj = JsonConvert.DeserializeObject<ResultType>(apiResult.JSONString);
                        posApiResult.Result.TransactionError = resultObj?.TransactionError;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and returned in InternalException instead of thrown, so the caller
                // handles it as a failed response.
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                posApiResult.InternalException = exception;
            }
            return posApiResult;
        }

        /// <summary>
        /// Same steps as InitiateQRTransaction but for a card terminal. The body also carries the
        /// configured terminal id with processing type integrated_payment_terminal, and a
        /// successful response is read as IntegratedPaymentTerminal.
        /// </summary>
        public async Task<OperationResult<IntegratedPaymentResult>> InitiateTerminalTransaction()
        {
            Log.Info(" Inside IntegratedPayment Terminals ", MethodBase.GetCurrentMethod());
            OperationResult<IntegratedPaymentResult> posApiResult = new OperationResult<IntegratedPaymentResult>();
            posApiResult.Result = new IntegratedPaymentResult();
            try
            {
                string hostName = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "initiateTransaction?registerId=" + AppSettings.WebReporter.RegisterId) : ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl + "initiateTransaction?registerId=" + AppSettings.WebReporter.RegisterName;
                OperationResult<InvoiceReturnDetail> invoiceResult = new OperationResult<InvoiceReturnDetail>();
                invoiceResult.Result = await Content.GetInvoiceNumber(CancellationToken.None);
                Random rnd = new Random();
                long paymentUniqueId = rnd.Next(99999);
                RegistrationData registration = Content.PaymentToClientBridge.RegistrationData as RegistrationData;
                string invoiceNo = string.Empty;

                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    invoiceNo = Convert.ToBoolean(AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled) && string.IsNullOrEmpty(Content.CartSegment.SONOContent) ? Content.PaymentMadeEvent.OrderPrefix + invoiceResult.Result.SaleActAsOrderNumber.ToString().PadLeft(registration.Register.OrderSequenceDigits, '0') :
                                                   Content.PaymentMadeEvent.InvoicePrefix + invoiceResult.Result.InvoiceNumber.ToString().PadLeft(registration.Register.InvoiceSequenceDigits, '0');
                else
                    invoiceNo = invoiceResult.Result.InvoiceNumber.ToString();

                // terminalId is the PaymentTerminal value from the config file, which
                // InitializeIntegratedPayment has already checked is set and present in the
                // terminal list.
                string requestData = SerializeLiveTerminalInput(ConfigFileResolver.ConfigInfo.PaymentTerminal,
                                                          Content.PaymentBase.PaymentWrapper.PaidAmount,
                                                          invoiceNo,
                                                          paymentUniqueId.ToString(),
                                                          Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider,
                                                          "integrated_payment_terminal");
                var authTokenResult = await AuthHeaders.GetAuthHeaders(!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess, Content.PaymentBase.PaymentWrapper.Payment.PaymentApiKey, Content.PaymentBase.PaymentWrapper.Payment.AddonServiceUserId, requestData);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    posApiResult.InternalException = authTokenResult.InternalException;
                    return posApiResult;
                }
                Dictionary<string, string> headers = authTokenResult.Result;

                APIClient apiClient = new APIClient(hostName, AuthenticationType.None, HttpMethod.Post, headers, requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(CancellationToken.None, 2).ConfigureAwait(true);
                // SalePostErrorCode is recorded and cleared exactly as in the QR initiate, and the
                // terminal flow's ZAK-7003 check reads it.
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    AppSettings.WebReporter.SalePostErrorCode = apiResult.ErrorCode;
                    posApiResult.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    AppSettings.WebReporter.SalePostErrorCode = null;
                    IntegratedPaymentTerminal integratedPaymentTerminal = JsonConvert.DeserializeObject<IntegratedPaymentTerminal>(apiResult.JSONString);
                    if (integratedPaymentTerminal != null && integratedPaymentTerminal.TransactionId != null)
                    {
                        posApiResult.Result.IntegratedPaymentTerminal = integratedPaymentTerminal;
                    }
                    else
                    {
                        ResultType resultObj = JsonConvert.DeserializeObject<ResultType>(apiResult.JSONString);
                        posApiResult.Result.TransactionError = resultObj?.TransactionError;
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                posApiResult.InternalException = exception;
            }
            return posApiResult;
        }
        /// <summary>
        /// Initiates a payment_link transaction for the cart's customer, sending the customer's
        /// name and the mobile number passed in. It differs from the other initiate calls in always
        /// passing true as the first AuthHeaders argument and in leaving SalePostErrorCode
        /// untouched.
        /// </summary>
        public async Task<OperationResult<IntegratedPaymentResult>> InitiatePayUTransaction(string customerNumber)
        {
            Log.Info(" Inside IntegratedPaymentPayU Details ", MethodBase.GetCurrentMethod());
            OperationResult<IntegratedPaymentResult> posApiResult = new OperationResult<IntegratedPaymentResult>();
            posApiResult.Result = new IntegratedPaymentResult();
            try
            {
                string hostName = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "initiateTransaction?registerId=" + AppSettings.WebReporter.RegisterId) : ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl + "initiateTransaction?registerId=" + AppSettings.WebReporter.RegisterName;
                OperationResult<InvoiceReturnDetail> invoiceResult = new OperationResult<InvoiceReturnDetail>();
                invoiceResult.Result = await Content.GetInvoiceNumber(CancellationToken.None);
                Random rnd = new Random();
                long paymentUniqueId = rnd.Next(99999);
                RegistrationData registration = Content.PaymentToClientBridge.RegistrationData as RegistrationData;
                string invoiceNo = string.Empty;

                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    invoiceNo = Convert.ToBoolean(AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled) && string.IsNullOrEmpty(Content.CartSegment.SONOContent) ? Content.PaymentMadeEvent.OrderPrefix + invoiceResult.Result.SaleActAsOrderNumber.ToString().PadLeft(registration.Register.OrderSequenceDigits, '0') :
                                                   Content.PaymentMadeEvent.InvoicePrefix + invoiceResult.Result.InvoiceNumber.ToString().PadLeft(registration.Register.InvoiceSequenceDigits, '0');
                else
                    invoiceNo = invoiceResult.Result.InvoiceNumber.ToString();

                // The cart customer is cast with as and its Name is read directly. A cart without
                // a Customer raises inside the try and comes back as InternalException.
                Customer customer = Content.CartSegment.Customer as Customer;
                string requestData = SerializeLivePayUInput(string.Empty,
                                                          Content.PaymentBase.PaymentWrapper.PaidAmount,
                                                          invoiceNo,
                                                          paymentUniqueId.ToString(),
                                                          Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider,
                                                          "payment_link",
                                                          customer.Name,
                                                          customerNumber);
                var authTokenResult = await AuthHeaders.GetAuthHeaders(true, Content.PaymentBase.PaymentWrapper.Payment.PaymentApiKey, Content.PaymentBase.PaymentWrapper.Payment.AddonServiceUserId, requestData);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    posApiResult.InternalException = authTokenResult.InternalException;
                    return posApiResult;
                }
                Dictionary<string, string> headers = authTokenResult.Result;

                APIClient apiClient = new APIClient(hostName, AuthenticationType.None, HttpMethod.Post, headers, requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(CancellationToken.None, 2).ConfigureAwait(true);
                // Only the exception is kept on failure; no error code is copied to shared
                // settings in this flow.
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    posApiResult.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    // A response with a transaction id is the link transaction; otherwise its
                    // TransactionError is read from the same JSON.
                    IntegratedPaymentPayU integratedPaymentPayU = JsonConvert.DeserializeObject<IntegratedPaymentPayU>(apiResult.JSONString);
                    if (integratedPaymentPayU != null && integratedPaymentPayU.TransactionId != null)
                    {
                        posApiResult.Result.IntegratedPaymentPayU = integratedPaymentPayU;
                    }
                    else
                    {
                        ResultType resultObj = JsonConvert.DeserializeObject<ResultType>(apiResult.JSONString);
                        posApiResult.Result.TransactionError = resultObj?.TransactionError;
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                posApiResult.InternalException = exception;
            }
            return posApiResult;
        }

        /// <summary>
        /// Builds the QR initiate body from amount, invoiceNo, paymentUniqueId, paymentProvider and
        /// processingType. Without third-party login a timeStamp in Unix seconds is appended; the
        /// amount is written as a JSON number.
        /// </summary>
        private string SerializeLiveQRInput(string terminalId, double amount, string invoiceNo, string paymentUniqueId, string paymentProvider, string processingType)
        {
            JObject liveQRData = new JObject(
               new JProperty("amount", amount),
               new JProperty("invoiceNo", invoiceNo),
               new JProperty("paymentUniqueId", paymentUniqueId),
               new JProperty("paymentProvider", paymentProvider),
               new JProperty("processingType", processingType));
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                liveQRData.Add(new JProperty("timeStamp", DateTimeOffset.Now.ToUnixTimeSeconds()));
            }
            return liveQRData.ToString();
        }
        /// <summary>
        /// Same body as the QR input, with the terminal id added as the first property.
        /// </summary>
        private string SerializeLiveTerminalInput(string terminalId, double amount, string invoiceNo, string paymentUniqueId, string paymentProvider, string processingType)
        {
            JObject liveQRData = new JObject(
               new JProperty("terminalId", terminalId),
               new JProperty("amount", amount),
               new JProperty("invoiceNo", invoiceNo),
               new JProperty("paymentUniqueId", paymentUniqueId),
               new JProperty("paymentProvider", paymentProvider),
               new JProperty("processingType", processingType));
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                liveQRData.Add(new JProperty("timeStamp", DateTimeOffset.Now.ToUnixTimeSeconds()));
            }
            return liveQRData.ToString();
        }
        /// <summary>
        /// QR-style body extended with customerName and customerMobile for the payment link flow,
        /// with the same conditional timeStamp.
        /// </summary>
        private string SerializeLivePayUInput(string terminalId, double amount, string invoiceNo, string paymentUniqueId, string paymentProvider, string processingType, string customerName, string customerMobile)
        {
            JObject livePayUData = new JObject(
               new JProperty("amount", amount),
               new JProperty("invoiceNo", invoiceNo),
               new JProperty("paymentUniqueId", paymentUniqueId),
               new JProperty("paymentProvider", paymentProvider),
               new JProperty("processingType", processingType),
               new JProperty("customerName", customerName),
               new JProperty("customerMobile", customerMobile));
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                livePayUData.Add(new JProperty("timeStamp", DateTimeOffset.Now.ToUnixTimeSeconds()));
            }
            return livePayUData.ToString();
        }

        /// <summary>
        /// Body for status requests. GetTransactionStatus builds it only when third-party login is
        /// off, which is why the timeStamp is added unconditionally here.
        /// </summary>
        private string GetCommonPaymentRequestData(string paymentProvider, string processingType, string transactionId)
        {
            JObject transactionStatusRequest = new JObject();
            transactionStatusRequest.Add(new JProperty("paymentProvider", paymentProvider));
            transactionStatusRequest.Add(new JProperty("processingType", processingType));
            transactionStatusRequest.Add(new JProperty("transactionId", transactionId));
            transactionStatusRequest.Add(new JProperty("timeStamp", DateTimeOffset.Now.ToUnixTimeSeconds()));
            return transactionStatusRequest.ToString();
        }

        /// <summary>
        /// Polls the transaction status until it leaves Waiting, ten minutes pass, or another
        /// handler ends the attempt. Result is true only for Success; Failure and error outcomes
        /// update the display and return false. Callers start it with Task.Run, so the ten-second
        /// Thread.Sleep blocks a pool thread rather than the dispatcher. Exceptions are returned in
        /// InternalException.
        /// </summary>
        public async Task<OperationResult<bool>> ProcessIntegratedPayment()
        {
            OperationResult<bool> paymentResult = new OperationResult<bool>();
            paymentResult.Result = false;
            OperationResult<IntegratedPaymentResult> transactionStatusResult;

            try
            {
                // A new Stopwatch replaces any earlier one. Click handlers stop it to end this
                // loop and read it to decide when to offer complete transaction.
                Stopwatch = Stopwatch.StartNew();
                Log.Info("Time Starts");
                while (true)
                {
                    // Content.TransactionId is read again on every pass.
                    transactionStatusResult = await GetTransactionStatus(Content.TransactionId);
                    if (transactionStatusResult != null && !transactionStatusResult.HasError)
                    {
                        // Success only sets the result; the shared stop and return below end the
                        // loop, and the caller performs the tender.
                        if ("Success".Equals(transactionStatusResult.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase))
                        {
                            paymentResult.Result = true;
                        }
                        else if ("Failure".Equals(transactionStatusResult.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase))
                        {
                            // Failure: the error image for the flow and the provider's error
                            // message are shown with try-again, go-back state is cleared, and the
                            // loop returns false.
                            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                            {
                                QRErrorImage = "/Images/QRCodeError.png";
                                ShowQRErrorImage = Visibility.Visible;
                            }
                            else
                            {
                                TerminalGifImage = "/Images/terminalError.png";
                            }
                            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "payment_link")
                            {
                                // The payment link view gets the error text and a warning icon
                                // directly, in addition to the dialog's own properties.
                                PayuIntegrationViewModel.PayUResponseMsg = transactionStatusResult.Result?.TransactionStatus?.ErrorMessage;
                                PayuIntegrationViewModel.Warningicon = Visibility.Visible;
                                PayuIntegrationViewModel.Successfullicon = Visibility.Collapsed;
                            }
                            ShowIntegratedPaymentMsg = Visibility.Collapsed;
                            ShowCompleteTransaction = Visibility.Collapsed;
                            ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                            ShowTryAgainButton = Visibility.Visible;
                            HideTryAgainButton = Visibility.Collapsed;
                            IntegratedPaymentErrorMessage = transactionStatusResult.Result?.TransactionStatus.ErrorMessage;
                            TryAgainButtonContent = Resources.Try_Again;
                            IntegratedPaymentBackButtonInfo = string.Empty;
                            paymentResult.Result = false;
                        }
                        else if ("Waiting".Equals(transactionStatusResult.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase))
                        {
                            // Waiting: the waiting visuals are restored. For payment_link the link
                            // view is updated only if the previous pass showed the network error,
                            // meaning the connection has come back. Every other combination,
                            // including payment_link without that error, resets the tap-card
                            // image.
                            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                            {
                                ShowQRErrorImage = Visibility.Collapsed;
                            }
                            else if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "payment_link" &&
                                    IntegratedPaymentErrorMessage == Resources.IntegratedPayment_NetworkError)
                            {
                                PayuIntegrationViewModel.PayUResponseMsg = Resources.Transaction_Still_Progress;
                                PayuIntegrationViewModel.PayUCheckREsponse = Visibility.Visible;
                                PayuIntegrationViewModel.Warningicon = Visibility.Collapsed;
                            }
                            else
                            {
                                TerminalGifImage = "/Images/terminalTapcard.png";
                            }
                            ShowIntegratedPaymentErrorMsg = Visibility.Collapsed;

                            // Once a manual check has offered complete transaction, later Waiting
                            // results keep showing that option instead of the normal instruction
                            // message.
                            if (IsCompleteTransactionShown)
                            {
                                ShowIntegratedPaymentMsg = Visibility.Collapsed;
                                ShowCompleteTransaction = Visibility.Visible;
                                IsCompleteTransactionShown = true;
                                IntegratedPaymentMessage = Resources.Complete_Transaction_Message;
                            }
                            else
                            {
                                ShowIntegratedPaymentMsg = Visibility.Visible;
                            }

                            // Under ten minutes with the watch still running, the loop sleeps ten
                            // seconds and polls again, but only while a transaction id exists and
                            // no go-back message is set. Example: at 9.9 minutes one more sleep
                            // and request happen. At 10.0 minutes, or once a handler has stopped
                            // the watch, it falls through to Time expired and returns false. That
                            // allows roughly sixty polls at most.
                            double totalMinute = Stopwatch.Elapsed.TotalMinutes;
                            if ((totalMinute < 10) && Stopwatch.IsRunning)
                            {
                                System.Threading.Thread.Sleep(10000);
                                if (Content.TransactionId != null && string.IsNullOrEmpty(IntegratedPaymentBackButtonInfo))
                                {
                                    continue;
                                }
                            }
                            Log.Info("Time expired");
                        }
                        else
                        {
                            // The status answered but was not Success, Failure or Waiting, which
                            // includes a missing TransactionStatus. The API error or the network
                            // message is shown, check status stays enabled, and the loop returns
                            // false without retrying.
                            paymentResult.Result = false;

                            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                            {
                                QRErrorImage = "/Images/QRCodeError.png";
                                ShowQRErrorImage = Visibility.Visible;
                            }
                            else
                            {
                                TerminalGifImage = "/Images/terminalError.png";
                            }
                            ShowIntegratedPaymentMsg = Visibility.Collapsed;
                            ShowCompleteTransaction = Visibility.Collapsed;
                            ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                            ShowTryAgainButton = Visibility.Collapsed;
                            HideTryAgainButton = Visibility.Visible;
                            EnableCheckStatus = true;
                            // The API's TransactionError message is preferred; without one the
                            // network error text is shown.
                            IntegratedPaymentErrorMessage = transactionStatusResult?.Result?.TransactionError != null ? transactionStatusResult?.Result?.TransactionError.Message : Resources.IntegratedPayment_NetworkError;
                            // Called after the message is set, because it copies
                            // IntegratedPaymentErrorMessage into the payment link view.
                            PaymentLinkCheckStatus();
                        }
                        // Every answered status ends here, and the watch is stopped before
                        // returning.
                        Stopwatch.Stop();
                        Log.Info("Time Ends");
                        return paymentResult;
                    }
                    else
                    {
                        // The request failed (null result or HasError). The error is shown, but
                        // polling continues on the same ten-second and ten-minute schedule, so a
                        // short network loss does not end the attempt and a later Waiting result
                        // restores the display.
                        if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                        {
                            QRErrorImage = "/Images/QRCodeError.png";
                            ShowQRErrorImage = Visibility.Visible;
                        }
                        else
                        {
                            TerminalGifImage = "/Images/terminalError.png";
                        }
                        ShowIntegratedPaymentMsg = Visibility.Collapsed;
                        ShowCompleteTransaction = Visibility.Collapsed;
                        ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                        ShowTryAgainButton = Visibility.Collapsed;
                        HideTryAgainButton = Visibility.Visible;
                        EnableCheckStatus = true;
                        IntegratedPaymentErrorMessage = transactionStatusResult?.Result?.TransactionError != null ? transactionStatusResult?.Result?.TransactionError.Message : Resources.IntegratedPayment_NetworkError;
                        PaymentLinkCheckStatus();

                        double totalMinute = Stopwatch.Elapsed.TotalMinutes;
                        if ((totalMinute < 10) && Stopwatch.IsRunning)
                        {
                            System.Threading.Thread.Sleep(10000);
                            if (Content.TransactionId != null && string.IsNullOrEmpty(IntegratedPaymentBackButtonInfo))
                            {
                                continue;
                            }
                        }

                        // Time is up or another handler has ended the attempt, so the loop is left
                        // with Result false.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under CancelTransactionError and returned on the result rather than
                // thrown, since callers only inspect the returned value.
                var exception = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.CancelTransactionError, ExceptionType.ERROR);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                paymentResult.InternalException = exception;
            }
            return paymentResult;
        }

        /// <summary>
        /// Queries the status of one transaction. Result is always non-null and holds either
        /// TransactionStatus or TransactionError, and failed requests also set InternalException.
        /// With third-party login the request is a GET with the id in the query string and no body;
        /// otherwise it is a signed POST to transactionStatus with the body from
        /// GetCommonPaymentRequestData.
        /// </summary>
        public async Task<OperationResult<IntegratedPaymentResult>> GetTransactionStatus(string transactionId)
        {
            Log.Info(" Inside Get Transaction Status ", MethodBase.GetCurrentMethod());
            OperationResult<IntegratedPaymentResult> posApiResult = new OperationResult<IntegratedPaymentResult>();
            posApiResult.Result = new IntegratedPaymentResult();
            try
            {
                IsTransactionStatusChecked = true;
                string hostName = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "transactionStatus?transaction_id=" + transactionId) : ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl + "transactionStatus";
                // Maps the payment's processing type, ignoring case, to the value the status API
                // expects. integrated_gateway_terminal becomes integrated_payment_terminal,
                // payment_link and dynamic_upi_qrcode pass through, and anything else becomes an
                // empty string.
                string processType = "integrated_gateway_terminal".Equals(Content.PaymentBase.PaymentWrapper.Payment.ProcessingType, StringComparison.OrdinalIgnoreCase) ? "integrated_payment_terminal" :
                                                                                                                                                   "payment_link".Equals(Content.PaymentBase.PaymentWrapper.Payment.ProcessingType, StringComparison.OrdinalIgnoreCase) ? "payment_link" :
                                                                                                                                                   "dynamic_upi_qrcode".Equals(Content.PaymentBase.PaymentWrapper.Payment.ProcessingType, StringComparison.OrdinalIgnoreCase) ? "dynamic_upi_qrcode" : string.Empty;
                string requestJson = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? null : GetCommonPaymentRequestData(Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider, processType, transactionId);
                var authTokenResult = await AuthHeaders.GetAuthHeaders(!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess, Content.PaymentBase.PaymentWrapper.Payment.PaymentApiKey, Content.PaymentBase.PaymentWrapper.Payment.AddonServiceUserId, requestJson);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    posApiResult.InternalException = authTokenResult.InternalException;
                    return posApiResult;
                }
                Dictionary<string, string> headers = authTokenResult.Result;

                // The HTTP method follows the same third-party switch as the host name: GET with a
                // null body, or POST with the JSON body.
                APIClient apiClient = new APIClient(hostName, AuthenticationType.None, AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? HttpMethod.Get : HttpMethod.Post, headers, requestJson);
                APIResult apiResult = await apiClient.GetAPIResultAsync(CancellationToken.None, 2).ConfigureAwait(true);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    // A failed call with an error code is also turned into a TransactionError
                    // carrying that code and the exception's message, so the status handlers can
                    // display it.
                    if (apiResult.ErrorCode != null)
                    {
                        TransactionError error = new TransactionError();
                        error.Code = apiResult.ErrorCode.ToString();
                        error.Message = apiResult.InternalException.Message;
                        posApiResult.Result.TransactionError = error;
                    }
                    posApiResult.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    // Success clears SalePostErrorCode as the initiate calls do. A body without
                    // TransactionStatus is read again as ResultType for its error.
                    AppSettings.WebReporter.SalePostErrorCode = null;
                    TransactionStatusRoot transactionStatus = JsonConvert.DeserializeObject<TransactionStatusRoot>(apiResult.JSONString);
                    if (transactionStatus?.TransactionStatus != null)
                    {
                        posApiResult.Result.TransactionStatus = transactionStatus?.TransactionStatus;
                    }
                    else
                    {
                        ResultType resultObj = JsonConvert.DeserializeObject<ResultType>(apiResult.JSONString);
                        posApiResult.Result.TransactionError = resultObj?.TransactionError;
                    }
                }
                IsTransactionStatusChecked = false;
                return posApiResult;
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                posApiResult.InternalException = exception;
                return posApiResult;
            }
        }

        /// <summary>
        /// Handles the check-status button with one status request, then updates the display and,
        /// on Success, performs the tender. It is async void, so callers do not wait for it.
        /// CancelTransactionClick calls it with checkStatusFromAlert true to run it despite the
        /// disabled gate. Without a transaction id only SetFocus runs.
        /// </summary>
        public async void CheckTransactionStatusClick(bool checkStatusFromAlert = false)
        {
            if (EnableCheckStatus || checkStatusFromAlert)
            {
                OperationResult<IntegratedPaymentResult> transactionStatusResult;
                if (Content.TransactionId != null)
                {
                    // Check status is disabled while the request runs so repeated clicks do not
                    // overlap, and it is re-enabled before the result is handled.
                    ShowLoadingIndicator();
                    EnableCheckStatus = false;
                    transactionStatusResult = await GetTransactionStatus(Content.TransactionId);
                    HideLoadingIndicator();
                    EnableCheckStatus = true;
                    if (transactionStatusResult != null && !transactionStatusResult.HasError)
                    {
                        if ("Success".Equals(transactionStatusResult.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase))
                        {
                            OperationResult<bool> paymentResult = new OperationResult<bool>();
                            paymentResult.Result = true;
                            // The dialog is closed even if the polling task already tendered;
                            // IsPaymentSucceeded prevents a second TenderClickEventResult.
                            CloseIntegratedPaymentDialog();
                            if (!IsPaymentSucceeded)
                            {
                                IsPaymentSucceeded = true;
                                if (ShowWindowHelper.DialogWindow != null)
                                {
                                    ShowWindowHelper.DialogWindow.Close();
                                }
                                Content.TenderClickEventResult(paymentResult);
                            }
                        }
                        else if ("Failure".Equals(transactionStatusResult.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase))
                        {
                            // Failure gets the same display as in the polling loop: the provider
                            // message, try-again, and no go-back state.
                            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                            {
                                QRErrorImage = "/Images/QRCodeError.png";
                                ShowQRErrorImage = Visibility.Visible;
                            }
                            else
                            {
                                TerminalGifImage = "/Images/terminalError.png";
                            }
                            ShowIntegratedPaymentMsg = Visibility.Collapsed;
                            ShowCompleteTransaction = Visibility.Collapsed;
                            ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                            ShowTryAgainButton = Visibility.Visible;
                            HideTryAgainButton = Visibility.Collapsed;
                            IntegratedPaymentErrorMessage = transactionStatusResult.Result?.TransactionStatus?.ErrorMessage;
                            TryAgainButtonContent = Resources.Try_Again;
                            IntegratedPaymentBackButtonInfo = string.Empty;
                        }
                        else if ("Waiting".Equals(transactionStatusResult.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase))
                        {
                            // Still waiting: the instruction message returns and the error message
                            // is hidden before deciding whether to offer completion.
                            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                            {
                                ShowQRErrorImage = Visibility.Collapsed;
                            }
                            else
                            {
                                TerminalGifImage = "/Images/terminalTapcard.png";
                            }
                            ShowIntegratedPaymentMsg = Visibility.Visible;
                            ShowIntegratedPaymentErrorMsg = Visibility.Collapsed;
                            // Minutes since polling started, counted only after 60 seconds; a null
                            // Stopwatch yields 0. Example: 75 seconds gives 1.25, which offers
                            // complete transaction for integration-payment apps on a
                            // non-sales-order cart. 45 seconds gives 0 and shows
                            // Transaction_Still_Progress instead.
                            double totalMinute = Stopwatch?.Elapsed.TotalSeconds > 60 ? Stopwatch.Elapsed.TotalMinutes : 0;
                            if ((totalMinute == 1 || totalMinute > 1) && AppSettings.WebReporter.AppType.IntegrationPayment && !(Content.CartSegment.CartType == CartType.SalesOrder))
                            {
                                ShowIntegratedPaymentMsg = Visibility.Collapsed;
                                ShowCompleteTransaction = Visibility.Visible;
                                IsCompleteTransactionShown = true;
                                IntegratedPaymentMessage = Resources.Complete_Transaction_Message;
                            }
                            else
                            {
                                ShowCompleteTransaction = Visibility.Collapsed;
                                IntegratedPaymentMessage = Resources.Transaction_Still_Progress;
                                // The link view model exists only after the payment link flow has
                                // run, hence the null check before mirroring the progress text.
                                if (PayuIntegrationViewModel != null)
                                {
                                    PayuIntegrationViewModel.PayUResponseMsg = Resources.Transaction_Still_Progress;
                                    PayuIntegrationViewModel.PayUCheckREsponse = Visibility.Visible;
                                }
                            }
                        }
                        else
                        {
                            // An unknown status or error payload shows the error with the hide
                            // variant of the retry button, keeping check status available.
                            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                            {
                                QRErrorImage = "/Images/QRCodeError.png";
                                ShowQRErrorImage = Visibility.Visible;
                            }
                            else
                            {
                                TerminalGifImage = "/Images/terminalError.png";
                            }
                            IntegratedPaymentErrorMessage = transactionStatusResult?.Result != null && transactionStatusResult?.Result.TransactionError != null ? transactionStatusResult?.Result.TransactionError.Message : Resources.IntegratedPayment_NetworkError;
                            ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                            ShowTryAgainButton = Visibility.Collapsed;
                            HideTryAgainButton = Visibility.Visible;
                            ShowIntegratedPaymentMsg = Visibility.Collapsed;
                            ShowCompleteTransaction = Visibility.Collapsed;
                            EnableCheckStatus = true;
                            // Runs after IntegratedPaymentErrorMessage is assigned above, so the
                            // link view receives the current text.
                            PaymentLinkCheckStatus();
                        }
                    }
                    else
                    {
                        // The request failed outright, so the display matches the unknown-status
                        // case above.
                        if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                        {
                            QRErrorImage = "/Images/QRCodeError.png";
                            ShowQRErrorImage = Visibility.Visible;
                        }
                        else
                        {
                            TerminalGifImage = "/Images/terminalError.png";
                        }
                        IntegratedPaymentErrorMessage = transactionStatusResult?.Result?.TransactionError != null ? transactionStatusResult?.Result?.TransactionError.Message : Resources.IntegratedPayment_NetworkError;
                        ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                        ShowTryAgainButton = Visibility.Collapsed;
                        HideTryAgainButton = Visibility.Visible;
                        ShowIntegratedPaymentMsg = Visibility.Collapsed;
                        ShowCompleteTransaction = Visibility.Collapsed;
                        EnableCheckStatus = true;
                        PaymentLinkCheckStatus();
                    }
                }
                SetFocus();
            }
        }

        /// <summary>
        /// Returns keyboard focus to the dialog's views. For dynamic_upi_qrcode the payment link
        /// view is also focused if one exists, and the QR view is focused whenever it exists.
        /// </summary>
        public void SetFocus()
        {
            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
            {
                PaymentLinkView?.SetFocus();
            }
            IntegratedPaymentQRView?.SetFocus();
        }

        /// <summary>
        /// Lets the cashier finish a sale whose payment is still pending. After confirmation one
        /// status check is made: Failure shows the error with try-again, and Success or Waiting
        /// both stop polling and complete the tender. Anything else, including a failed request,
        /// shows the error.
        /// </summary>
        public async void CompleteTransactionClick()
        {
            DialogResult dialogResult = AlertHelper.CompleteTransactionAlert();

            if (dialogResult == DialogResult.Yes)
            {
                OperationResult<IntegratedPaymentResult> transactionStatusResult;
                ShowLoadingIndicator();
                transactionStatusResult = await GetTransactionStatus(Content.TransactionId);
                HideLoadingIndicator();
                // Failure is matched first, so only a Failure status returns to the retry display.
                if (transactionStatusResult != null && "Failure".Equals(transactionStatusResult.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase))
                {
                    if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                    {
                        QRErrorImage = "/Images/QRCodeError.png";
                        ShowQRErrorImage = Visibility.Visible;
                    }
                    else
                    {
                        TerminalGifImage = "/Images/terminalError.png";
                    }
                    ShowIntegratedPaymentMsg = Visibility.Collapsed;
                    ShowCompleteTransaction = Visibility.Collapsed;
                    ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                    ShowTryAgainButton = Visibility.Visible;
                    HideTryAgainButton = Visibility.Collapsed;
                    IntegratedPaymentErrorMessage = transactionStatusResult.Result?.TransactionStatus.ErrorMessage;
                    TryAgainButtonContent = Resources.Try_Again;
                    IntegratedPaymentBackButtonInfo = string.Empty;
                    SetFocus();
                }
                else if (transactionStatusResult != null && ("Success".Equals(transactionStatusResult.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase) ||
                         "Waiting".Equals(transactionStatusResult.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase)))
                {
                    // Stopping the watch ends the polling loop after its current sleep, so it
                    // cannot report a result of its own later.
                    Stopwatch?.Stop();
                    OperationResult<bool> paymentResult = new OperationResult<bool>();
                    paymentResult.Result = true;
                    CloseIntegratedPaymentDialog();
                    ResetFocus();
                    // The IsPaymentSucceeded guard skips the tender if polling or another handler
                    // already performed it.
                    if (!IsPaymentSucceeded)
                    {
                        IsPaymentSucceeded = true;
                        Content.TenderClickEventResult(paymentResult);
                    }
                }
                else
                {
                    if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                    {
                        QRErrorImage = "/Images/QRCodeError.png";
                        ShowQRErrorImage = Visibility.Visible;
                    }
                    else
                    {
                        TerminalGifImage = "/Images/terminalError.png";
                    }
                    // The API's TransactionError message is used if present; otherwise the network
                    // error text is shown.
                    IntegratedPaymentErrorMessage = transactionStatusResult?.Result?.TransactionError != null ? transactionStatusResult.Result.TransactionError.Message : Resources.IntegratedPayment_NetworkError;
                    ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                    ShowTryAgainButton = Visibility.Collapsed;
                    HideTryAgainButton = Visibility.Visible;
                    ShowIntegratedPaymentMsg = Visibility.Collapsed;
                    ShowCompleteTransaction = Visibility.Collapsed;
                    EnableCheckStatus = true;
                    PaymentLinkCheckStatus();
                }
            }
        }

        /// <summary>
        /// Handles the cancel button. After confirmation it checks the status first: a payment that
        /// already succeeded is tendered rather than cancelled, and a Waiting or Failed one is
        /// cancelled with the provider. Answering No runs a status check instead. Both enable flags
        /// are cleared at the start so a second click is ignored while the handler runs.
        /// </summary>
        public async void CancelTransactionClick()
        {
            if (EnableCancelTrasaction)
            {
                EnableCheckStatus = false;
                EnableCancelTrasaction = false;
                OperationResult<IntegratedPaymentResult> transactionStatusResult;
                String processType = Content.PaymentBase.PaymentWrapper.Payment.ProcessingType;
                // Confirmation text: QR and payment_link use Cancel_Transaction_Msg, a paytm
                // provider its own message, and anything else the PineLab message. Example: a
                // terminal payment with provider paytm gets Cancel_Transaction_PaytmMsg, and with
                // any other provider Cancel_Transaction_PineLabMsg.
                string cancellationMsg = processType == "dynamic_upi_qrcode" ? Resources.Cancel_Transaction_Msg :
                                               Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider == "paytm" ? Resources.Cancel_Transaction_PaytmMsg :
                                               processType == "payment_link" ? Resources.Cancel_Transaction_Msg : Resources.Cancel_Transaction_PineLabMsg;

                DialogResult dialogResult = AlertHelper.CancelTransactionAlert(cancellationMsg);

                if (dialogResult == DialogResult.Yes)
                {
                    // No transaction was started, so the dialog closes at once, polling stops and
                    // control returns to the sale screen's payment entry.
                    if (Content.TransactionId == null)
                    {
                        Stopwatch?.Stop();
                        CloseIntegratedPaymentDialog();
                        Content.EnablePaymentRunning();
                        ResetFocus();
                        return;
                    }
                    ShowLoadingIndicator();
                    transactionStatusResult = await GetTransactionStatus(Content.TransactionId);
                    HideLoadingIndicator();

                    // Checked first: the payment already went through, so it is tendered instead
                    // of cancelled.
                    if ("Success".Equals(transactionStatusResult?.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase))
                    {
                        Stopwatch?.Stop();
                        OperationResult<bool> paymentResult = new OperationResult<bool>();
                        paymentResult.Result = true;
                        CloseIntegratedPaymentDialog();
                        ResetFocus();
                        if (!IsPaymentSucceeded)
                        {
                            IsPaymentSucceeded = true;
                            if (ShowWindowHelper.DialogWindow != null)
                            {
                                ShowWindowHelper.DialogWindow.Close();
                            }
                            Content.TenderClickEventResult(paymentResult);
                        }
                    }
                    else if ("Waiting".Equals(transactionStatusResult?.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase) ||
                             "Failure".Equals(transactionStatusResult?.Result?.TransactionStatus?.Status, StringComparison.OrdinalIgnoreCase))
                    {
                        // Checked again after the await, because the id may have been cleared
                        // meanwhile, for example by ResetIntegratedPaymentValues.
                        if (Content.TransactionId == null)
                        {
                            Stopwatch?.Stop();
                            CloseIntegratedPaymentDialog();
                            Content.EnablePaymentRunning();
                            ResetFocus();
                        }
                        else
                        {
                            ShowLoadingIndicator();

                            // Asks the provider to cancel the pending transaction under its id,
                            // with the loading indicator shown for the duration.
                            OperationResult<IntegratedPaymentResult> integratedPaymentResult = await PaymentProcessor.CancelTransaction(Content.TransactionId,
                                                                                                                                       Content.PaymentBase.PaymentWrapper.Payment);
                            HideLoadingIndicator();
                            // ZAK-7003 from the cancel call shows a cancel permission alert. OK
                            // re-enables cancel and repeats the whole cancel flow, including its
                            // confirmation; any other answer restores both buttons.
                            if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7003")
                            {
                                DialogResult dialog = AlertHelper.CancelPermissionDeniedAlert();
                                if (dialog == DialogResult.OK)
                                {
                                    EnableCancelTrasaction = true;
                                    CancelTransactionClick();
                                }
                                else
                                {
                                    EnableCheckStatus = true;
                                    EnableCancelTrasaction = true;
                                }
                                return;
                            }
                            // The provider confirmed the cancellation, so the dialog is reset and
                            // closed and payment entry is re-enabled on the sale screen.
                            if (integratedPaymentResult != null && "Success".Equals(integratedPaymentResult.Result?.CancelledTransaction?.Status, StringComparison.OrdinalIgnoreCase))
                            {
                                Stopwatch?.Stop();
                                ResetIntegratedPaymentValues();
                                CloseIntegratedPaymentDialog();
                                Content.EnablePaymentRunning();
                                ResetFocus();
                            }
                            else
                            {
                                // The cancellation was not confirmed. The provider error or
                                // Terminal_Cancellation_Offline is shown, and try-again is turned
                                // into go-back by setting IntegratedPaymentBackButtonInfo, which
                                // also stops the polling loop.
                                if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                                {
                                    QRErrorImage = "/Images/QRCodeError.png";
                                    ShowQRErrorImage = Visibility.Visible;
                                }
                                else
                                {
                                    TerminalGifImage = "/Images/terminalError.png";
                                }
                                ShowIntegratedPaymentMsg = Visibility.Collapsed;
                                ShowCompleteTransaction = Visibility.Collapsed;
                                ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                                ShowTryAgainButton = Visibility.Visible;
                                HideTryAgainButton = Visibility.Collapsed;
                                IntegratedPaymentErrorMessage = integratedPaymentResult.Result.TransactionError != null ? integratedPaymentResult.Result.TransactionError.Message : Resources.Terminal_Cancellation_Offline;
                                IntegratedPaymentBackButtonInfo = Resources.Terminal_GoBack_Msg;
                                TryAgainButtonContent = Resources.Go_Back;
                            }
                        }
                        // Focus returns to the dialog on both outcomes of the cancel request.
                        SetFocus();
                    }
                    else
                    {
                        // The status was unavailable. payment_link closes and resets immediately,
                        // while the other types show the error with the go-back option.
                        if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "dynamic_upi_qrcode")
                        {
                            QRErrorImage = "/Images/QRCodeError.png";
                            ShowQRErrorImage = Visibility.Visible;
                        }
                        else if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "payment_link")
                        {
                            CloseIntegratedPaymentDialog();
                            Content.EnablePaymentRunning();
                            ResetFocus();
                            ResetIntegratedPaymentValues();
                        }
                        else
                        {
                            TerminalGifImage = "/Images/terminalError.png";
                        }
                        ShowIntegratedPaymentMsg = Visibility.Collapsed;
                        ShowCompleteTransaction = Visibility.Collapsed;
                        ShowIntegratedPaymentErrorMsg = Visibility.Visible;
                        ShowTryAgainButton = Visibility.Visible;
                        HideTryAgainButton = Visibility.Collapsed;
                        IntegratedPaymentErrorMessage = transactionStatusResult?.Result?.TransactionError != null ? transactionStatusResult.Result.TransactionError.Message : Resources.Terminal_Cancellation_Offline;
                        IntegratedPaymentBackButtonInfo = Resources.Terminal_GoBack_Msg;
                        TryAgainButtonContent = Resources.Go_Back;
                        SetFocus();
                    }
                }
                else if (dialogResult == DialogResult.No)
                {
                    // No means the cashier keeps waiting, so a status check runs despite
                    // EnableCheckStatus having been cleared above.
                    CheckTransactionStatusClick(true);
                }

                // Check status is re-enabled only if a transaction still exists, while cancel is
                // always re-enabled at the end.
                if (Content.TransactionId != null)
                {
                    EnableCheckStatus = true;
                }
                EnableCancelTrasaction = true;
                SetFocus();
            }
        }

        /// <summary>
        /// Try-again handler with two modes chosen by IntegratedPaymentBackButtonInfo. Empty means
        /// retry: the watch is stopped to end the old polling loop, the dialog closed and the whole
        /// initialization rerun. Non-empty means go back: state is reset and the sale screen
        /// regains control without a new attempt.
        /// </summary>
        public async void FetchQRCodeAgain()
        {
            if (string.IsNullOrEmpty(IntegratedPaymentBackButtonInfo))
            {
                Stopwatch?.Stop();
                CloseIntegratedPaymentDialog();
                await InitializeIntegratedPayment();
            }
            else
            {
                ResetIntegratedPaymentValues();
                CloseIntegratedPaymentDialog();
                Content.EnablePaymentRunning();
                ResetFocus();
            }
        }

        /// <summary>
        /// Sends focus back to the sale screen: the payment text block on the payment page,
        /// otherwise the search view.
        /// </summary>
        public void ResetFocus()
        {
            if (Content.IsPaymentPage)
            {
                Content.PaymentToClientBridge.PaymentTextBlockFocus();
            }
            else
            {
                Content.PaymentToClientBridge.SearchViewFocus();
            }
        }

        /// <summary>
        /// Replaces the transition message with the loading panel during a manual request. For
        /// payment_link it also hides the link view's message and icons, shows its loader and
        /// disables its cancel, which needs PayuIntegrationViewModel to exist.
        /// </summary>
        public void ShowLoadingIndicator()
        {
            ShowTransitionMessage = Visibility.Collapsed;
            ShowLoadingPanel = Visibility.Visible;
            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "payment_link")
            {
                PayuIntegrationViewModel.PayUResponseMsgVisibility = Visibility.Collapsed;
                PayuIntegrationViewModel.Warningicon = Visibility.Collapsed;
                PayuIntegrationViewModel.Successfullicon = Visibility.Collapsed;
                PayuIntegrationViewModel.PayUCheckREsponse = Visibility.Collapsed;
                PayuIntegrationViewModel.PayULoading = Visibility.Visible;
                PayuIntegrationViewModel.IsEnableCancelTransaction = false;
            }
        }

        /// <summary>
        /// Reverses ShowLoadingIndicator. The link view's message elements stay hidden until the
        /// caller's result handling sets them again.
        /// </summary>
        public void HideLoadingIndicator()
        {
            ShowTransitionMessage = Visibility.Visible;
            ShowLoadingPanel = Visibility.Collapsed;
            if (Content.PaymentBase.PaymentWrapper.Payment.ProcessingType == "payment_link")
            {
                PayuIntegrationViewModel.PayULoading = Visibility.Collapsed;
                PayuIntegrationViewModel.IsEnableCancelTransaction = true;
            }
        }

        /// <summary>
        /// Closes the hosting window and drops the reference so a later attempt opens a fresh one.
        /// IsIntegratedWindowClosed records the close until ResetIntegratedPaymentValues clears it.
        /// </summary>
        public void CloseIntegratedPaymentDialog()
        {
            IsIntegratedWindowClosed = true;
            ShowIntegratedPaymentInSnap = Visibility.Collapsed;
            ShowWindowHelper.ShowLoadingClose(ShowLoadingWindowObj);
            ShowLoadingWindowObj = null;
        }
        /// <summary>
        /// Shows IntegratedPaymentErrorMessage in the payment link view with a warning icon, so
        /// callers assign that message first. It does nothing when no link view model has been
        /// created.
        /// </summary>
        public void PaymentLinkCheckStatus()
        {
            if (PayuIntegrationViewModel != null)
            {
                PayuIntegrationViewModel.PayUResponseMsgVisibility = Visibility.Visible;
                PayuIntegrationViewModel.Warningicon = Visibility.Visible;
                PayuIntegrationViewModel.Successfullicon = Visibility.Collapsed;
                PayuIntegrationViewModel.PayUResponseMsg = IntegratedPaymentErrorMessage;
                PayuIntegrationViewModel.PayUCheckREsponse = Visibility.Collapsed;
            }
        }

        #endregion Public Methods
    }
}
