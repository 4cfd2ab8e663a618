/*
 * Holds the state behind a payment screen as bindable properties: the tender lists, the balance
 * and paid figures with their currency text, toast and keypad visibilities, labels, and lazily
 * created commands. The constructor reads the cart type from its CartSegment argument to choose
 * which buttons, summaries, headers and labels appear, then assigns the available tender types and
 * refreshes them. While paying, assigning ToBePaid drives the screen: it picks the balance label,
 * switches IsPaySubmit, which calls the client bridge when switched on, and rewrites the currency
 * text. The bridge, the sync engine and the cart segment are all reached through
 * PaymentLibraryInstance, so that property must be set before balances are assigned.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.LibraryHelper;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        /// <summary>
        /// Starts false and changes only through the IsEnableTender setter, which also raises the
        /// change for bindings.
        /// </summary>
        private bool isEnableTender = false;

        /// <summary>
        /// Root of the bridge-based accessors below: BillGridModelItems reads it directly, while
        /// PaymentToClientBridge, SyncEngine and CartSegment go through its bridge. The constructor
        /// does not assign it, so it has to be set before ToBePaid or IsPaySubmit is used.
        /// </summary>
        public PaymentLibraryInstance PaymentLibraryInstance { get; set; }

        private bool isPaymentAdded = false;

        private bool invokeCashDrawer = false;

        /// <summary>
        /// The initial label is replaced as soon as ToBePaid is assigned.
        /// </summary>
        private string balanceUIText = Core.Properties.Resources.Tobepaid;

        /// <summary>
        /// Starts as the split-payments label and changes only when PaymentButtonContent is set.
        /// </summary>
        private string paymentButtonContent = Core.Properties.Resources.Split_Payments;

        private bool isExpressTender;

        private bool showDialogInPaymentPage = false;

        private bool restrictUnrecordedAlert = false;

        private bool isPaymentRunning = false;

        private bool isPaymentSubmitRunning = false;

        private bool isPaySubmit;

        /// <summary>
        /// Visible by default. The constructor recalculates it only inside its cart-segment check,
        /// so with a null cart segment, or with beforeLoginCreation, the payment button stays
        /// visible.
        /// </summary>
        private Visibility isPaymentButtonVisible = Visibility.Visible;

        private Visibility showAlertToastMsg = Visibility.Collapsed;

        private Visibility showRedAlertToastMsg = Visibility.Collapsed;

        /// <summary>
        /// Visible by default and collapsed only for a SalesOrder cart, so a null cart segment
        /// leaves the entire-payment buttons shown.
        /// </summary>
        private Visibility isEntirePaymentVisible = Visibility.Visible;
        private Visibility isSalesOrderButtonVisible = Visibility.Collapsed;

        private Visibility showVirtualKeyPad = Visibility.Collapsed;

        private Visibility showTenderButton = Visibility.Collapsed;

        private Visibility showAddCustomerMessage = Visibility.Collapsed;

        private Visibility showToastMsg = Visibility.Collapsed;

        private Visibility numericKeyboardVisibility = Visibility.Collapsed;

        private Visibility alphaNumericKeyBoardVisibility = Visibility.Collapsed;

        private Visibility showOutstandingSplitPayments = Visibility.Collapsed;

        private Visibility showSplitPayments = Visibility.Collapsed;

        private Visibility showPaymenetSummaryForSales = Visibility.Collapsed;

        private Visibility showPaymentSummary = Visibility.Collapsed;

        private Visibility showTotalAmountForSO = Visibility.Collapsed;

        private String paymentKey;

        private String tenderHeaderContent;

        private String tenderButtonContent;

        private String toastAlertMessage;

        private String toastRedAlertMessage;

        private String integratedPaymentErrorMessage;

        /// <summary>
        /// Starts shown while the error message below starts collapsed, so the normal
        /// integrated-payment message is the initial state. The two flags are separate fields, and
        /// nothing here switches one when the other changes.
        /// </summary>
        private Visibility showIntegratedPaymentMsg = Visibility.Visible;

        private Visibility showIntegratedPaymentErrorMsg = Visibility.Collapsed;

        private String integratedPaymentMessage;

        private String transactionId;

        private ICommand paymentClickCommand;

        private ICommand normalPaymentClickCommand;

        private ICommand paymentCompleteCommand;

        private ICommand enterClickCommand;

        private ICommand tenderCommand;

        private ICommand removeTenderCommand;

        private ICommand paySoAdvanceCommand;

        private Visibility multiCurrencyVisibility = Visibility.Collapsed;

        /// <summary>
        /// Null whenever PaymentLibraryInstance is unset; members that go through it with the
        /// null-conditional then yield null instead of throwing.
        /// </summary>
        public Core.LibraryHelper.IPaymentToClientBridge PaymentToClientBridge
        {
            get
            {
                return PaymentLibraryInstance?.PaymentToClientBridge;
            }
        }

        private PaymentEditViewModel paymentEdit;

        private PaymentEditViewModel paymentSplitTenderContent;

        private PaymentGroup paymentGroup;

        /// <summary>
        /// Starts as the save-order label and keeps it here, since the constructor does not touch
        /// it.
        /// </summary>
        private string salesOrderButtonContent = Core.Properties.Resources.SaveOrderContent;

        /// <summary>
        /// Both margin-control flags start true; the constructor leaves them unchanged.
        /// </summary>
        private bool billMarginButtonControl = true;

        private bool billMarginButtonControlSplit = true;

        private Sale localSale;

        private List<Sale> saleList;

        /// <summary>
        /// Unlike the bridge accessors, this throws if PaymentLibraryInstance is null.
        /// </summary>
        internal IBillGridModelItems BillGridModelItems
        {
            get
            {
                return this.PaymentLibraryInstance.BillGridModelItems;
            }
        }

        /// <summary>
        /// Resolved from the bridge on every read rather than cached, so it follows whatever
        /// PaymentLibraryInstance holds at that moment.
        /// </summary>
        internal Platform.SyncEngine.Helpers.SyncEngine SyncEngine
        {
            get
            {
                // The "as" cast yields null when the bridge returns an engine of another type, as
                // well as when there is no bridge.
                return (PaymentToClientBridge?.GetSyncEngine() as Platform.SyncEngine.Helpers.SyncEngine);
            }
        }

        /// <summary>
        /// The constructor works from its cartSegment argument, not from this property, while the
        /// ToBePaid setter reads the cart type from this one through the bridge.
        /// </summary>
        internal CartSegment CartSegment
        {
            get
            {
                return PaymentToClientBridge?.CartSegment;
            }
        }

        private ExtensionViewModel selectedtenderPayment;

        public Window Window { get; set; }

        public Window ShowLoadingWindowObj { get; set; }

        public ViewModelBase ParentModel { get; set; }

        public Stopwatch Stopwatch { get; set; }

        private bool isSalesReturnScreen = false;

        private bool isReceiptScreen = false;

        /// <summary>
        /// Has no initializer, so it holds the default Visibility value, Visible, until the
        /// constructor sets it for a non-null cart segment.
        /// </summary>
        private Visibility isCollection;

        private Visibility isSalesOrderAdvanceButtonVisible = Visibility.Collapsed;

        private bool isAdvance = false;

        private string paymentSummaryHeader;

        private string backContent;

        /// <summary>
        /// Empty until the constructor sets it, which happens even when the cart segment is null
        /// because that assignment sits outside the cart check.
        /// </summary>
        private string splitPaymentCompleteButtonContent = string.Empty;

        private Visibility orderSummaryVisibility = Visibility.Collapsed;

        private bool isRecordPayment = false;
        private bool isRecordPaymentSucceded = false;
        private bool isCreditSalePopup = false;

        /// <summary>
        /// When beforeLoginCreation is true, everything is skipped: no tenders, commands'
        /// dependencies or visibilities are set, and the fields keep their initial values. Use that
        /// mode only for an instance that will be set up again later.
        /// </summary>
        public PaymentLibViewModel(ViewModelBase parentModel, CartSegment cartSegment, bool beforeLoginCreation = false, bool isSaleReturnPage = false, bool isReceiptsPage = false) : base(parentModel)
        {
            if (!beforeLoginCreation)
            {
                isSalesReturnScreen = isSaleReturnPage;
                isReceiptScreen = isReceiptsPage;

                ParentModel = parentModel;

                // Available tender types are built first because AssignAvailableTenderTypes and
                // RefreshPaymentTypes below read AvailableTypes.
                SetAvailableTypes(isSaleReturnPage, isReceiptsPage, cartSegment);

                // Both helper view models get this instance as their constructor argument and are
                // created only in the normal path, so with beforeLoginCreation these properties
                // stay null.
                this.AdvanceCashHandViewModel = new AdvanceCashHandViewModel(this);

                this.IntegratedPaymentQRViewModel = new IntegratedPaymentQRViewModel(this);

                // Sales page means neither a sales return nor a receipts page; the payment-button
                // rule below depends on it.
                IsSalesPage = !isSaleReturnPage && !isReceiptsPage;
                IsPaymentPage = false;
                // Derived from IsPaymentPage through the ToVisibility extension. The IsPaymentPage
                // setter does not refresh it, so code that later changes one of the pair must set
                // the other as well.
                IsPaymentPageVisibility = IsPaymentPage.ToVisibility();

                // With no cart segment, the cart-type visibilities keep their defaults, and the
                // later cart-type checks fall back to the non-sales-order choices through the
                // null-conditional.
                if (cartSegment != null)
                {
                    //Enable or disable the Payment Button based on the Validation key
                    IsPaymentButtonVisible = (cartSegment.CartType == CartType.Invoice || cartSegment.CartType == CartType.SalesReturn)
                        && AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation ? Visibility.Collapsed
                        : IsSalesPage && cartSegment.CartType != CartType.SalesOrder && cartSegment.CartType != CartType.SALES_ORDER_APPROVAL
                        ? Visibility.Visible : Visibility.Collapsed;

                    // A SalesOrder cart shows the sales-order button, while the payment button
                    // above and the entire-payment buttons below are collapsed for it. Invoice and
                    // SalesReturn carts also lose the payment button when PharmacyValidation is
                    // on. Example: an Invoice cart on the sales page with PharmacyValidation off
                    // gets a Visible payment button and a Collapsed sales-order button.
                    IsSalesOrderButtonVisible = cartSegment.CartType == CartType.SalesOrder ? Visibility.Visible : Visibility.Collapsed;

                    // isEntirePaymentVisible :: This property is to hide Entire Payment buttons
                    IsEntirePaymentVisible = cartSegment.CartType != CartType.SalesOrder ? Visibility.Visible : Visibility.Collapsed;

                    // Invoice and CollectionEntry carts show the sales summary; ShowPaymentSummary
                    // below uses the same set plus SalesOrder.
                    ShowPaymenetSummaryForSales = (cartSegment.CartType == CartType.Invoice || cartSegment.CartType == CartType.CollectionEntry) ? Visibility.Visible : Visibility.Collapsed;

                    ShowPaymentSummary = cartSegment.CartType == CartType.Invoice || cartSegment.CartType == CartType.CollectionEntry || cartSegment.CartType == CartType.SalesOrder ? Visibility.Visible : Visibility.Collapsed;

                    // Shown for SalesOrder, SalesReturn and SALES_ORDER_APPROVAL carts; an Invoice
                    // or CollectionEntry cart, for example, gets Collapsed.
                    ShowTotalAmountForSO = (cartSegment.CartType == CartType.SalesOrder || cartSegment.CartType == CartType.SalesReturn || cartSegment.CartType == CartType.SALES_ORDER_APPROVAL) ? Visibility.Visible : Visibility.Collapsed;
                    // A CollectionEntry cart gets the collection summary header and the plain Back
                    // label; every other cart type gets the sales summary header and Back to sale.
                    HeaderName = cartSegment.CartType == CartType.CollectionEntry ? Resources.Collection_Summary_Grouping_UI : Resources.Sales_Summary_Grouping_UI;
                    BackContent = cartSegment.CartType == CartType.CollectionEntry ? Resources.Back : Resources.Back_to_sale;
                    // IsCollection is Visible for every cart except a collection, the reverse of
                    // what the name suggests, so bindings treat it as "not a collection".
                    IsCollection = cartSegment.CartType == CartType.CollectionEntry ? Visibility.Collapsed : Visibility.Visible;
                }

                // Sits outside the cart check, so tenders are assigned and refreshed even when no
                // cart segment was given.
                AssignAvailableTenderTypes(AvailableTypes);
                RefreshPaymentTypes();

                //If:: Payment for sales order --> Visible '+ Advance(Ctrl+M)' button,
                //Else :: Payment for entire amount --> Hide '+ Advance(Ctrl+M)' button
                IsSalesOrderAdvanceButtonVisible = (AppSettings.WebReporter.ConfigurationFactory.PromptAdvanceAmount && cartSegment?.CartType == CartType.SalesOrder) ? Visibility.Visible : Visibility.Collapsed;

                // Only a SalesOrder cart switches to the sales-order completion label; a
                // SALES_ORDER_APPROVAL cart, which also hides the payment button, still gets the
                // complete-sale label.
                SplitPaymentCompleteButtonContent = cartSegment?.CartType == CartType.SalesOrder ? Resources.Complete_Sales_Order : Resources.CompleteSale;

                PaymentSummaryHeader = cartSegment?.CartType == CartType.SalesOrder ? Resources.Advance_Summary : Resources.Payment_Summary_Grouping_UI;
            }
        }

        public List<Product> ItemAmountLessthanZeroProductsWhenWithoutReturn { get; set; }

        public Action PreviousPaymentAction { get; set; }

        public ICommand PaymentCompleteCommand
        {
            get
            {
                // Commands are created lazily on first access and then cached, so bindings always
                // see the same instance.
                return paymentCompleteCommand ?? (paymentCompleteCommand = new RelayCommand<bool>(PaymentCompleteTask));
            }
        }

        /// <summary>
        /// Each command is bound to a handler of this view model; the ones built with plain
        /// RelayCommand take no typed parameter.
        /// </summary>
        public ICommand EnterClickCommand { get => enterClickCommand ?? (enterClickCommand = new RelayCommand(ExecuteEnterCommand)); }

        public ICommand TenderCommand { get => tenderCommand ?? (tenderCommand = new RelayCommand(TenderClickEvent)); }

        /// <summary>
        /// The generic RelayCommand forms take a typed parameter: an ExtensionViewModel here, a
        /// PaymentWrapper for RemoveTenderCommand and a bool for PaymentCompleteCommand.
        /// </summary>
        public ICommand PaymentClickCommand { get => paymentClickCommand ?? (paymentClickCommand = new RelayCommand<ExtensionViewModel>(Payment)); }

        public ICommand NormalPaymentClickCommand { get => normalPaymentClickCommand ?? (normalPaymentClickCommand = new RelayCommand(NormalPayment)); }

        private ICommand payCommand;
        public ICommand PayCommand { get => payCommand ?? (payCommand = new RelayCommand(Pay)); }

        private ICommand addCustomerCommand;

        private ICommand cashDrawerCommand;

        /// <summary>
        /// Built the same lazy way as the commands above, on first read of the property.
        /// </summary>
        public ICommand PaySoAdvanceCommand { get => paySoAdvanceCommand ?? (paySoAdvanceCommand = new RelayCommand(PaySoAdvanceAmount)); }

        public ICommand CashDrawerCommand { get => cashDrawerCommand ?? (cashDrawerCommand = new RelayCommand(OpenCashDrawer)); }

        public ICommand AddCustomerCommand { get => addCustomerCommand ?? (addCustomerCommand = new RelayCommand(AddCustomer)); }

        public ICommand RemoveTenderCommand { get => removeTenderCommand ?? (removeTenderCommand = new RelayCommand<PaymentWrapper>(RemoveTender)); }

        public PaymentBase PaymentBase { get; set; }

        public PaymentMadeEvent PaymentMadeEvent { get; set; }
        /// <summary>
        /// Holds current selected extension viewmodel
        /// </summary>
        public ExtensionViewModel CurrentExtensionViewModel { get; set; }
        /// <summary>
        /// Holds the direct print string object
        /// </summary>
        public DirectPrintString DirectPrintString { get; set; }

        private IEnumerable<ExtensionViewModel> availableTypes;

        /// <summary>
        /// Only replacing the whole sequence raises a change; changes to items inside it raise
        /// nothing here. The constructor passes this sequence to AssignAvailableTenderTypes, so it
        /// must be filled before that call.
        /// </summary>
        public IEnumerable<ExtensionViewModel> AvailableTypes
        {
            get
            {
                return availableTypes;
            }
            set
            {
                availableTypes = value;
                OnPropertyChanged("AvailableTypes");
            }
        }

        private IEnumerable<ExtensionViewModel> expressTenderAvailableTypes;

        /// <summary>
        /// Same pattern as AvailableTypes: reassigning the sequence notifies, changing its items
        /// does not.
        /// </summary>
        public IEnumerable<ExtensionViewModel> ExpressTenderAvailableTypes
        {
            get
            {
                return expressTenderAvailableTypes;
            }
            set
            {
                expressTenderAvailableTypes = value;
                OnPropertyChanged("ExpressTenderAvailableTypes");
            }
        }

        /// <summary>
        /// Unlike PaymentRightPanelMargin, this auto-property raises no change notification, so a
        /// binding is not told when it is reassigned.
        /// </summary>
        public Thickness PaymentButtonMargin { get; set; }

        public bool AssignPreviousTender { get; set; }

        public PaymentEditViewModel PaymentEdit
        {
            get
            {
                return paymentEdit;
            }
            set
            {
                paymentEdit = value;
                OnPropertyChanged("PaymentEdit");
            }
        }

        /// <summary>
        /// Raises its own change name, separate from PaymentEdit, even though both hold a
        /// PaymentEditViewModel.
        /// </summary>
        public PaymentEditViewModel PaymentSplitTenderContent
        {
            get { return paymentSplitTenderContent; }
            set { paymentSplitTenderContent = value; OnPropertyChanged("PaymentSplitTenderContent"); }
        }

        public Visibility IsCollection
        {
            get { return isCollection; }
            set
            {
                isCollection = value;
                OnPropertyChanged("IsCollection");
            }
        }

        /// <summary>
        /// Computed on every read and not raised by a property-change notification here, so
        /// bindings will not refresh it on their own.
        /// </summary>
        public int ExtensionCount
        {
            get
            {
                return GetExtensionCount();
            }
        }

        private Thickness paymentRightPanelMargin;

        public Thickness PaymentRightPanelMargin
        {
            get { return paymentRightPanelMargin; }
            set
            {
                paymentRightPanelMargin = value;
                OnPropertyChanged("PaymentRightPanelMargin");
            }
        }

        public Visibility ShowVirtualKeyPad
        {
            get { return showVirtualKeyPad; }
            set { showVirtualKeyPad = value; OnPropertyChanged("ShowVirtualKeyPad"); }
        }

        private bool showNumericKeyPad;

        /// <summary>
        /// A bool flag kept apart from the ShowVirtualKeyPad visibility above; neither setter
        /// changes the other.
        /// </summary>
        public bool ShowNumericKeyPad
        {
            get { return showNumericKeyPad; }
            set { showNumericKeyPad = value; OnPropertyChanged("ShowNumericKeyPad"); }
        }

        public Visibility ShowAddCustomerMessage
        {
            get { return showAddCustomerMessage; }
            set
            {
                showAddCustomerMessage = value;
                OnPropertyChanged("ShowAddCustomerMessage");
            }
        }

        public Visibility ShowToastMsg
        {
            get { return showToastMsg; }
            set
            {
                showToastMsg = value;
                OnPropertyChanged("ShowToastMsg");
            }
        }
        /// <summary>
        /// The text and the ShowAlertToastMsg visibility are separate properties, so showing a
        /// toast takes setting both.
        /// </summary>
        public String ToastAlertMessage
        {
            get { return toastAlertMessage; }
            set
            {
                toastAlertMessage = value;
                OnPropertyChanged("ToastAlertMessage");
            }
        }

        /// <summary>
        /// Paired with ShowRedAlertToastMsg in the same way as the plain alert text and its
        /// visibility.
        /// </summary>
        public String ToastRedAlertMessage
        {
            get { return toastRedAlertMessage; }
            set
            {
                toastRedAlertMessage = value;
                OnPropertyChanged("ToastRedAlertMessage");
            }
        }
        public String IntegratedPaymentErrorMessage
        {
            get { return integratedPaymentErrorMessage; }
            set
            {
                integratedPaymentErrorMessage = value;
                OnPropertyChanged("IntegratedPaymentErrorMessage");
            }
        }

        /// <summary>
        /// Collapsed by default, so an alert toast stays hidden until this is set, even when
        /// ToastAlertMessage already holds text.
        /// </summary>
        public Visibility ShowAlertToastMsg
        {
            get { return showAlertToastMsg; }
            set
            {
                showAlertToastMsg = value;
                OnPropertyChanged("ShowAlertToastMsg");
            }
        }

        public Visibility ShowRedAlertToastMsg
        {
            get { return showRedAlertToastMsg; }
            set
            {
                showRedAlertToastMsg = value;
                OnPropertyChanged("ShowRedAlertToastMsg");
            }
        }

        public String IntegratedPaymentMessage
        {
            get { return integratedPaymentMessage; }
            set
            {
                integratedPaymentMessage = value;
                OnPropertyChanged("IntegratedPaymentMessage");
            }
        }

        /// <summary>
        /// Set by the constructor from the cart type and the PharmacyValidation setting; a later
        /// assignment here overrides that rule.
        /// </summary>
        public Visibility IsPaymentButtonVisible
        {
            get { return isPaymentButtonVisible; }
            set
            {
                isPaymentButtonVisible = value;
                OnPropertyChanged("IsPaymentButtonVisible");
            }
        }

        public Visibility IsEntirePaymentVisible
        {
            get { return isEntirePaymentVisible; }
            set
            {
                isEntirePaymentVisible = value;
                OnPropertyChanged("IsEntirePaymentVisible");
            }
        }

        public Visibility IsSalesOrderButtonVisible
        {
            get { return isSalesOrderButtonVisible; }
            set
            {
                isSalesOrderButtonVisible = value;
                OnPropertyChanged("IsSalesOrderButtonVisible");
            }
        }

        public Visibility IsSalesOrderAdvanceButtonVisible
        {
            get { return isSalesOrderAdvanceButtonVisible; }
            set
            {
                isSalesOrderAdvanceButtonVisible = value;
                OnPropertyChanged("IsSalesOrderAdvanceButtonVisible");
            }
        }

        /// <summary>
        /// Stays null when no cart segment was given, since only the cart-type branch of the
        /// constructor assigns it.
        /// </summary>
        public String HeaderName
        {
            get { return headerName; }
            set
            {
                headerName = value;
                OnPropertyChanged("HeaderName");
            }
        }

        public bool IsExpressTender
        {
            get { return isExpressTender; }
            set { isExpressTender = value; OnPropertyChanged("IsExpressTender"); }
        }

        public bool IsPaymentPage
        {
            get { return isPaymentPage; }
            set { isPaymentPage = value; OnPropertyChanged("IsPaymentPage"); }
        }

        public bool IsRecordPaymentSucceded
        {
            get { return isRecordPaymentSucceded; }
            set { isRecordPaymentSucceded = value; OnPropertyChanged("IsRecordPaymentSucceded"); }
        }

        public long RecordPaymentBillid
        {
            get { return recordPaymentBillid; }
            set { recordPaymentBillid = value; OnPropertyChanged("RecordPaymentBillid"); }
        }

        public bool IsBackToSalePressed
        {
            get { return isBackToSalePressed; }
            set { isBackToSalePressed = value; OnPropertyChanged("IsBackToSalePressed"); }
        }

        /// <summary>
        /// Visibility form of IsPaymentPage, assigned separately through this setter.
        /// </summary>
        public Visibility IsPaymentPageVisibility
        {
            get { return isPaymentPageVisibility; }
            set { isPaymentPageVisibility = value; OnPropertyChanged("IsPaymentPageVisibility"); }
        }

        public bool ShowDialogInPaymentPage
        {
            get { return showDialogInPaymentPage; }
            set { showDialogInPaymentPage = value; OnPropertyChanged("ShowDialogInPaymentPage"); }
        }

        public Visibility ShowDialogInPaymentPageVisibility
        {
            get { return showDialogInPaymentPageVisibility; }
            set { showDialogInPaymentPageVisibility = value; OnPropertyChanged("ShowDialogInPaymentPageVisibility"); }
        }

        public bool RestrictUnrecordedAlert
        {
            get { return restrictUnrecordedAlert; }
            set { restrictUnrecordedAlert = value; OnPropertyChanged("RestrictUnrecordedAlert"); }
        }

        public Visibility ShowTenderButton
        {
            get { return showTenderButton; }
            set { showTenderButton = value; OnPropertyChanged("ShowTenderButton"); }
        }

        /// <summary>
        /// Set once in the constructor: true only when the screen is neither a sales return nor a
        /// receipts page.
        /// </summary>
        public bool IsSalesPage
        {
            get { return isSalesPage; }
            set { isSalesPage = value; OnPropertyChanged("IsSalesPage"); }
        }

        public bool IsPaySubmit
        {
            get { return isPaySubmit; }
            set
            {
                isPaySubmit = value;
                // Focus is only pushed when submit becomes possible; clearing the flag leaves
                // focus where it is.
                if (value)
                {
                    PaymentToClientBridge.PaymentSubmitFocus();
                }
                OnPropertyChanged("IsPaySubmit");
            }
        }

        public bool IsEnableTender
        {
            get { return isEnableTender; }
            set { isEnableTender = value; OnPropertyChanged("IsEnableTender"); }
        }

        /// <summary>
        /// Starts false and changes only through this setter.
        /// </summary>
        public bool IsPaymentAdded
        {
            get { return isPaymentAdded; }
            set
            {
                isPaymentAdded = value;
                OnPropertyChanged("IsPaymentAdded");
            }
        }

        public string BalanceUIText
        {
            get { return balanceUIText; }
            set { balanceUIText = value; OnPropertyChanged("BalanceUIText"); }
        }

        private double toBePaid;

        public double ToBePaid
        {
            get { return toBePaid; }
            set
            {
                toBePaid = value;

                // A negative balance means the tenders exceed the amount due; the stored value is
                // flipped to its magnitude so ToBePaid is never negative, and the label switches
                // to change. Example: 100 due with 120 tendered gives -20, stored as 20 with
                // "Change to Give".
                if (value < 0)
                {
                    // Reading ToBePaid here returns the field just assigned, so this stores
                    // Math.Abs(value); for -20 the field becomes 20.
                    toBePaid = Math.Abs(ToBePaid);
                    // Setting IsPaySubmit to true asks the client bridge to focus the submit
                    // control. The bridge is reached without a null check here, so
                    // PaymentLibraryInstance must be set before a zero or negative balance is
                    // assigned.
                    IsPaySubmit = true;
                    BalanceUIText = Resources.Change_to_Give;
                }
                else if (value == 0)
                {
                    // CartSegment is dereferenced directly on this path and the next one, so any
                    // non-negative assignment needs a bridge with a cart segment. A zero balance
                    // still allows submit, because nothing is left to pay.
                    BalanceUIText = (CartSegment.CartType == CartType.SalesOrder ? Resources.Remaining_Advance : Resources.Remaining_Amount);
                    IsPaySubmit = true;
                }
                else
                {
                    BalanceUIText = (CartSegment.CartType == CartType.SalesOrder ? Resources.Remaining_Advance : Resources.Remaining_Amount);
                    // A positive balance keeps submit off until the tenders cover the amount.
                    IsPaySubmit = false;
                }

                // The formatted text uses the original signed value's magnitude, so it shows the
                // same figure as the stored field in every branch.
                ToBePaidWithCurrency = DoubleHelper.RoundedStringWithCurrency(Math.Abs(value));

                // The notification is raised last, after the label, the submit flag and the
                // currency text have been updated.
                OnPropertyChanged("ToBePaid");
            }
        }

        /// <summary>
        /// Starts as formatted zero so the view has text before the first balance is assigned.
        /// </summary>
        private string toBePaidWithCurrency = DoubleHelper.RoundedStringWithCurrency(0);
        public string ToBePaidWithCurrency
        {
            get { return toBePaidWithCurrency; }
            set
            {
                toBePaidWithCurrency = value;
                OnPropertyChanged("ToBePaidWithCurrency");
            }
        }

        private string toBePaidWithMultiCurrency;
        /// <summary>
        /// The ToBePaid setter does not refresh this text, unlike ToBePaidWithCurrency, so it is
        /// updated only when assigned directly.
        /// </summary>
        public string ToBePaidWithMultiCurrency
        {
            get { return toBePaidWithMultiCurrency; }
            set
            {
                toBePaidWithMultiCurrency = value;
                OnPropertyChanged("ToBePaidWithMultiCurrency");
            }
        }

        private double totalPaidAmt;

        /// <summary>
        /// Separate from TotalPaidAmtUI: setting this changes neither the UI amount, its currency
        /// text nor the balance.
        /// </summary>
        public double TotalPaidAmt
        {
            get { return totalPaidAmt; }
            set { totalPaidAmt = value; OnPropertyChanged("TotalPaidAmt"); }
        }

        /// <summary>
        /// Kept apart from TotalPaidAmt; neither setter updates the other or the balance.
        /// </summary>
        private double alreadyPaidAmt;

        public double AlreadyPaidAmt
        {
            get { return alreadyPaidAmt; }
            set { alreadyPaidAmt = value; OnPropertyChanged("AlreadyPaidAmt"); }
        }


        private double totalPaidAmtUI;

        /// <summary>
        /// Example: assigning 150 stores 150 and sets TotalPaidAmtUIWithCurrency to the
        /// currency-formatted 150 before the change is raised for this property.
        /// </summary>
        public double TotalPaidAmtUI
        {
            get { return totalPaidAmtUI; }
            set
            {
                // Setting the amount also refreshes the currency text, so the text should not be
                // assigned separately.
                totalPaidAmtUI = value;

                TotalPaidAmtUIWithCurrency = DoubleHelper.RoundedStringWithCurrency(value);

                OnPropertyChanged("TotalPaidAmtUI");
            }
        }

        /// <summary>
        /// Formatted zero until TotalPaidAmtUI is first set, which keeps this text in step with it.
        /// </summary>
        private string totalPaidAmtUIWithCurrency = DoubleHelper.RoundedStringWithCurrency(0);
        public string TotalPaidAmtUIWithCurrency
        {
            get { return totalPaidAmtUIWithCurrency; }
            set
            {
                totalPaidAmtUIWithCurrency = value;
                OnPropertyChanged("TotalPaidAmtUIWithCurrency");
            }
        }

        private string totalAmount;

        /// <summary>
        /// Held as text; no number conversion or currency formatting happens in this setter.
        /// </summary>
        public string TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                OnPropertyChanged("TotalAmount");
            }
        }

        private double redeemedPoints;

        /// <summary>
        /// Points and their money value in RedeemedAmount are stored independently; neither setter
        /// converts one into the other.
        /// </summary>
        public double RedeemedPoints
        {
            get { return redeemedPoints; }
            set { redeemedPoints = value; OnPropertyChanged("RedeemedPoints"); }
        }

        private double redeemedAmount;

        public double RedeemedAmount
        {
            get { return redeemedAmount; }
            set { redeemedAmount = value; OnPropertyChanged("RedeemedAmount"); }
        }

        private double amount;

        public double Amount
        {
            get { return amount; }
            set { amount = value; OnPropertyChanged("Amount"); }
        }

        private LoyaltyProgram selectedLoyaltyProgram;

        public LoyaltyProgram SelectedLoyaltyProgram
        {
            get { return selectedLoyaltyProgram; }
            set
            {
                selectedLoyaltyProgram = value;
                OnPropertyChanged("SelectedLoyaltyProgram");
            }
        }

        /// <summary>
        /// Replaced as a whole object; only reassignment raises a change.
        /// </summary>
        private Banks bankDetails;

        public Banks BankDetails
        {
            get { return bankDetails; }
            set { bankDetails = value; OnPropertyChanged("BankDetails"); }
        }

        private GridLength popupExtendedGridWidth;

        public GridLength PopupExtendedGridWidth { get { return popupExtendedGridWidth; } set { popupExtendedGridWidth = value; OnPropertyChanged("PopupExtendedGridWidth"); } }

        private InsuranceClaimResponse insuranceClaimResponse;

        public InsuranceClaimResponse InsuranceClaimResponse
        {
            get { return insuranceClaimResponse; }
            set { insuranceClaimResponse = value; OnPropertyChanged("InsuranceClaimResponse"); }
        }

        /// <summary>
        /// Assigned once in the normal constructor path; its setter raises no change notification.
        /// </summary>
        public AdvanceCashHandViewModel AdvanceCashHandViewModel { get; set; }

        public IntegratedPaymentQRViewModel IntegratedPaymentQRViewModel { get; set; }

        /// <summary>
        /// A plain auto-property that the constructor does not set, unlike
        /// IntegratedPaymentQRViewModel above.
        /// </summary>
        public IntegratedPaymentQR IntegratedPaymentQR { get; set; }

        private System.Windows.Input.Key keyPressed;

        private System.Windows.Input.ModifierKeys modifiers;

        public String PaymentKey
        {
            get { return paymentKey; }
            set
            {
                paymentKey = value;
                OnPropertyChanged("PaymentKey");
            }
        }

        public String TenderHeaderContent
        {
            get { return tenderHeaderContent; }
            set
            {
                tenderHeaderContent = value;
                OnPropertyChanged("TenderHeaderContent");
            }
        }

        public String TenderButtonContent
        {
            get { return tenderButtonContent; }
            set
            {
                tenderButtonContent = value;
                OnPropertyChanged("TenderButtonContent");
            }
        }

        public string PaymentButtonContent
        {
            get { return paymentButtonContent; }
            set { paymentButtonContent = value; OnPropertyChanged("PaymentButtonContent"); }
        }

        private IEnumerable<PaymentWrapper> splitPayments;

        /// <summary>
        /// Like AvailableTypes, only reassigning the sequence raises a change for bindings.
        /// </summary>
        public IEnumerable<PaymentWrapper> SplitPayments
        {
            get { return splitPayments; }
            set
            {
                splitPayments = value;
                OnPropertyChanged("SplitPayments");
            }
        }

        /// <summary>
        /// Raised through this.OnPropertyChanged, the same notification the other setters raise.
        /// </summary>
        public string TransactionId
        {
            get { return transactionId; }
            set
            {
                transactionId = value;
                this.OnPropertyChanged("TransactionId");
            }
        }

        private string transactionSequenceNumber;

        private IEnumerable<PaymentWrapper> splitPaymentsUI;

        private IEnumerable<PaymentWrapper> outstandingSplitPaymentsUI;

        private double exChangeRate;

        private string headerName;

        private bool isSalesPage;

        private bool isPaymentPage;

        private bool isBackToSalePressed;

        /// <summary>
        /// Holds the default Visibility value, Visible, until the constructor derives it from
        /// IsPaymentPage; with beforeLoginCreation it keeps Visible while IsPaymentPage stays
        /// false.
        /// </summary>
        private Visibility isPaymentPageVisibility;

        /// <summary>
        /// Defaults to Visible while ShowDialogInPaymentPage defaults to false; neither setter
        /// updates the other, so callers keep the pair in step.
        /// </summary>
        private Visibility showDialogInPaymentPageVisibility;

        private double leftPanelMinWidth;

        private double rightPanelMinWidth;

        /// <summary>
        /// Zero until a bill id is assigned through RecordPaymentBillid.
        /// </summary>
        private long recordPaymentBillid;

        private string salesActAsOrderDetails;

        private string salesPersonContent;

        private string salesOrderButtonKey;
    }
}
