/*
 * Drives a point-of-sale receipts screen. The user picks a customer, loads that customer's unpaid
 * bills and records amounts received against them, and the sum feeds the parent sales view model's
 * totals. ReceiptSyncAlone runs PerformReceiptsOperation in the background and hands its result to
 * LoadIdSuccess, which copies the bills into OutstandingBills and swaps in the customer and
 * selection views. Checkbox, select-all and cell edits all pass through ReceiptBalance, which
 * recomputes balances and validates the current row. They also pass through ReceiptPay, which
 * rewrites the totals and refreshes the OutstandingBillSync snapshot. The current row
 * (OutstandingBill) and a DataGrid cached from a selection event are shared by the grid handlers
 * and the focus logic.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Model is the sales view model; Model.Model is its parent, which exposes the main screen
    /// content, the sync helper, the settings and sales-model creation.
    /// </summary>
    public class ReceiptsViewModel : ViewModelBase<SalesViewModel>
    {
        #region Private variable

        private System.Windows.Visibility transactionNotFoundVisibility = System.Windows.Visibility.Visible;
        private System.Windows.Visibility receiptCustomerIconShow = System.Windows.Visibility.Visible;
        private System.Windows.Visibility receiptEmptyIconShow = System.Windows.Visibility.Collapsed;
        private ObservableCollection<Customer> customers;
        private Customer selectedCustomer;
        private CustomerOutstanding selectedOutstanding;
        private bool hideCheckBox = false;
        private bool isSelected = true;
        private bool isCustomerAvailable = false;
        private bool isClearAvailable = false;
        private object content;
        private ICommand fullCloseCommand;
        private ICommand tabCheckCommand;
        private ReceiptsSearchViewModel receiptSearchViewModel;
        private ICommand keyPadEnableCommand;
        private ICommand cancelCommand;
        private bool showVirtualKeypad;
        private object receiptModeContent;
        private TabViewContentViewModel tabViewContentViewModel;
        private string customerInfo;
        private CustomerViewViewModel customerViewViewModel;
        private IEnumerable<OutstandingBill> outstandingBills;
        private OutstandingBill outstandingBill;
        private ICommand checkCommand;
        private ICommand clearReceiptEntries;
        /// <summary>
        /// Backing value for SelectAll; CheckValitation writes it directly so the setter's side
        /// effects do not run.
        /// </summary>
        private bool selectAll;
        /// <summary>
        /// Backing list for the snapshot that SyncOutStanding rebuilds.
        /// </summary>
        private ObservableCollection<OutstandingBill> outstandingBillSync;
        private TotalLibViewModel totalLibViewModel;
        private Visibility showCheckBox;
        private Visibility showToastMsg;
        private string toastAlertMessage;
        /// <summary>
        /// Grid captured by SelectionChanged only while no row is current; the OutstandingBill
        /// setter uses it to refresh layout and restore focus.
        /// </summary>
        private DataGrid dataGrid;
        /// <summary>
        /// Allowed decimal count for an entered amount; ReceiptBalance rejects entries that exceed
        /// it.
        /// </summary>
        private int decimalPlaces;
        #endregion
        #region Constructor

        public ReceiptsViewModel(SalesViewModel model) : base(model)
        {
            // Read once here, so a later change to the round-off setting is not picked up by this
            // instance.
            this.DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            this.CustomerViewViewModel = new CustomerViewViewModel(model);
            this.ReceiptSearchViewModel = new ReceiptsSearchViewModel(model);
            this.ShowToastMsg = Visibility.Collapsed;
            // Passing true resets the fields without replacing the parent's current screen content
            // during construction.
            this.InitialReceiptsScreen(true);
        }
        #endregion
        #region public Properties
        public bool IsVirtualKeyBoardRequired => Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.InBuiltKeyBoardRequired;
        public ICommand TabCheckCommand => this.tabCheckCommand ??= new RelayCommand(this.TabContentCheck);

        public ICommand PageCancelCommand => cancelCommand ??= new RelayCommand(this.Cancel);

        public ICommand FullCloseCommand => fullCloseCommand ??= new RelayCommand(this.FullClose);

        public ICommand KeyPadEnableCommand => keyPadEnableCommand ??= new RelayCommand(this.EnableVirtualKeyBoard);

        /// <summary>
        /// The command passes the clicked row, so CheckValitation acts on that row rather than on
        /// the current OutstandingBill.
        /// </summary>
        public ICommand CheckCommand => this.checkCommand ??= new RelayCommand<OutstandingBill>(this.CheckValitation);
        public ICommand ClearReceiptEntries => clearReceiptEntries ??= new RelayCommand(this.ClearEntries);
        /// <summary>
        /// Raw result of the last load as returned; the grid edits the copies in OutstandingBills,
        /// not these objects.
        /// </summary>
        public CustomerOutstanding OutStandings { get; set; }

        public ReceiptsSearchViewModel ReceiptSearchViewModel
        {
            get => this.receiptSearchViewModel;
            set
            {
                receiptSearchViewModel = value;
                OnPropertyChanged(nameof(ReceiptSearchViewModel));
            }
        }

        public CustomerViewViewModel CustomerViewViewModel
        {
            get => this.customerViewViewModel;
            set
            {
                this.customerViewViewModel = value;
                this.OnPropertyChanged(nameof(CustomerViewViewModel));
            }
        }

        public bool ShowVirtualKeypad
        {
            get => this.showVirtualKeypad;
            set
            {
                this.showVirtualKeypad = value;
                this.OnPropertyChanged(nameof(ShowVirtualKeypad));
            }
        }

        public int DecimalPlaces
        {
            get => this.decimalPlaces;
            set
            {
                this.decimalPlaces = value;
                this.OnPropertyChanged(nameof(DecimalPlaces));
            }
        }

        public IEnumerable<OutstandingBill> OutstandingBills
        {
            get => this.outstandingBills;
            set
            {
                this.outstandingBills = value;
                this.OnPropertyChanged(nameof(OutstandingBills));
            }
        }

        public Visibility ShowToastMsg
        {
            get => this.showToastMsg;
            set
            {
                this.showToastMsg = value;
                OnPropertyChanged(nameof(ShowToastMsg));
            }
        }

        public string ToastAlertMessage
        {
            get => this.toastAlertMessage;
            set
            {
                this.toastAlertMessage = value;
                this.OnPropertyChanged(nameof(ToastAlertMessage));
            }
        }

        /// <summary>
        /// Current grid row. Setting it also re-raises OutstandingBills. Once a grid is cached, it
        /// refreshes the grid's layout and asks the selection view to focus the grid's selected
        /// index; with any other Content the focus step is skipped.
        /// </summary>
        public OutstandingBill OutstandingBill
        {
            get => this.outstandingBill;
            set
            {
                this.outstandingBill = value;
                this.OnPropertyChanged(nameof(OutstandingBill));
                this.OnPropertyChanged(nameof(OutstandingBills));
                if (this.dataGrid != null)
                {
                    dataGrid.UpdateLayout();
                    if (this.Content is ReceiptsSelectionView)
                    {
                        var x = (this.Content as ReceiptsSelectionView);
                        x.SetFocusOnGrid(dataGrid, dataGrid.SelectedIndex);
                    }
                   
                }
            }
        }

        /// <summary>
        /// Snapshot copies rebuilt by SyncOutStanding; nothing in this class reads it back.
        /// </summary>
        public ObservableCollection<OutstandingBill> OutstandingBillSync
        {
            get => this.outstandingBillSync;
            set
            {
                this.outstandingBillSync = value;

                this.OnPropertyChanged(nameof(OutstandingBillSync));
            }
        }

        public ObservableCollection<Customer> Customers
        {
            get => this.customers;
            set
            {
                this.customers = value;
                this.OnPropertyChanged(nameof(Customers));
            }
        }

        public Customer SelectedCustomer
        {
            get => this.selectedCustomer;
            set
            {
                this.selectedCustomer = value;
                this.OnPropertyChanged(nameof(SelectedCustomer));
            }
        }

        public string CustomerInfo { get => this.customerInfo; set { this.customerInfo = value; this.OnPropertyChanged(nameof(CustomerInfo)); } }

        public CustomerOutstanding SelectedOutstanding
        {
            get => this.selectedOutstanding;
            set
            {
                this.selectedOutstanding = value;
                this.OnPropertyChanged(nameof(SelectedOutstanding));
            }
        }

        public TotalLibViewModel TotalLibViewModel
        {
            get => this.totalLibViewModel;
            set
            {
                this.totalLibViewModel = value;
                this.OnPropertyChanged(nameof(TotalLibViewModel));
            }
        }

        public TabViewContentViewModel TabViewContentViewModel
        {
            get => tabViewContentViewModel;
            set
            {
                this.tabViewContentViewModel = value;
                OnPropertyChanged(nameof(TabViewContentViewModel));
            }
        }

        /// <summary>
        /// Main area: the empty-search view or the bill selection view; the OutstandingBill setter
        /// checks which one is shown.
        /// </summary>
        public object Content
        {
            get => this.content;
            set
            {
                this.content = value;
                this.OnPropertyChanged(nameof(Content));
            }
        }

        public System.Windows.Visibility ReceiptCustomerIconShow
        {
            get => receiptCustomerIconShow;
            set
            {
                this.receiptCustomerIconShow = value;
                this.OnPropertyChanged(nameof(ReceiptCustomerIconShow));
            }
        }

        public System.Windows.Visibility ReceiptEmptyIconShow
        {
            get => receiptEmptyIconShow;
            set
            {
                this.receiptEmptyIconShow = value;
                this.OnPropertyChanged(nameof(ReceiptEmptyIconShow));
            }
        }

        public bool HideCheckBox
        {
            get => this.hideCheckBox;
            set
            {
                this.hideCheckBox = value;
                this.OnPropertyChanged(nameof(HideCheckBox));
            }
        }

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                this.isSelected = value;
                this.OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Reflects whether any row is checked; recomputed after checks, select-all and each
        /// ReceiptBalance pass.
        /// </summary>
        public bool IsCustomerAvailable
        {
            get => this.isCustomerAvailable;
            set
            {
                this.isCustomerAvailable = value;
                this.OnPropertyChanged(nameof(IsCustomerAvailable));
            }
        }

        public bool IsClearAvailable
        {
            get => this.isClearAvailable;
            set
            {
                this.isClearAvailable = value;
                this.OnPropertyChanged(nameof(IsClearAvailable));
            }
        }

        public Visibility ShowCheckBox
        {
            get => this.showCheckBox;
            set
            {
                this.showCheckBox = value;
                this.OnPropertyChanged(nameof(ShowCheckBox));
            }
        }

        /// <summary>
        /// Holds the customer view once a customer's bills have loaded.
        /// </summary>
        public object ReceiptModeContent
        {
            get => this.receiptModeContent;
            set
            {
                this.receiptModeContent = value;
                this.OnPropertyChanged(nameof(this.ReceiptModeContent));
            }
        }

        /// <summary>
        /// Cart type ClearScreen uses in place of SalesReturn; it is not set within this class.
        /// </summary>
        public CartType MainCartType { get; set; }
        /// <summary>
        /// With no bills, only the change notification is raised. Otherwise the choice is applied
        /// to every row, ReceiptPay totals the checked entries and ReceiptBalance recomputes
        /// balances. When ReceiptSyncAlone sets it false while a previous customer's bills are
        /// loaded, those rows are unchecked and the total drops to 0 before the new load.
        /// </summary>
        public bool SelectAll
        {
            get => selectAll;
            set
            {
                if (OutstandingBills != null && OutstandingBills.Count() > 0)
                {
                    selectAll = value;
                    SelectAllAction(value);
                    ReceiptPay();
                    ReceiptBalance();
                }
                this.OnPropertyChanged("OutstandingBills");
            }
        }

        #endregion
        #region Private Events

        /// <summary>
        /// Acts only once bills are loaded.
        /// </summary>
        private void TabContentCheck()
        {
            if (this.outstandingBills != null)
            {
                this.TabCheckValitation();
            }
        }

        private void Cancel()
        {
            // Rebuilds the receipts view around this same instance, so the loaded customer, rows
            // and entries survive the cancel.
            Model.Model.AssignNewContent(new ReceiptsView(this));
        }

        private void FullClose()
        {
            // Runs first so Model points at the fresh sales view model before the parent's default
            // view is shown.
            this.ClearScreen();
            Model.Model.AssignNewContent(Model.Model.GetView());
        }
        #endregion
        #region Public Functions

        /// <summary>
        /// Checking everything forces rows with a negative CustomerId unchecked with a zero entry.
        /// Other unchecked rows become checked with their whole Balance as the entry, and rows
        /// already checked keep the amount typed in. Example: an unchecked row with Balance 100 and
        /// a checked row with entry 20 end with entries 100 and 20. Unchecking clears every flag
        /// and entry. Balances are not recomputed here; the SelectAll setter runs ReceiptBalance
        /// afterwards.
        /// </summary>
        public void SelectAllAction(bool checkedStatus)
        {
            if (this.OutstandingBills != null)
            {
                if (checkedStatus)
                {
                    foreach (var o in this.OutstandingBills)
                    {
                        if (o.CustomerId < 0)
                        {
                            o.CheckStatus = false;
                            o.AdjustmentAmount = 0;
                        }
                        else if (!o.CheckStatus)
                        {
                            o.CheckStatus = true;
                            o.AdjustmentAmount = o.Balance;
                            this.IsCustomerAvailable = (outstandingBills.Any(i => i.CheckStatus) ? true : false);
                        }
                    }
                }
                else
                {
                    foreach (var o in this.OutstandingBills)
                    {
                        o.CheckStatus = false;
                        o.AdjustmentAmount = 0;

                        this.IsCustomerAvailable = (outstandingBills.Any(i => i.CheckStatus) ? true : false);
                    }
                }
                this.OnPropertyChanged("OutstandingBills");
            }        
        }

        /// <summary>
        /// Only re-raises the change notification for a checked current row; an unchecked or
        /// missing row is left as it is.
        /// </summary>
        public async void TabCheckValitation()
        {
            if (this.OutstandingBill == null)
                return;

            if (this.OutstandingBill.CheckStatus)
            {
                this.OutstandingBill.CheckStatus = true;

                this.OnPropertyChanged(nameof(this.OutstandingBill));
                return;
            }
        }

        public void ClearScreen()
        {
            // A sales-return cart is replaced by MainCartType; any other cart type carries over to
            // the new sales model.
            this.Model.Model.CreateNewSalesModel(false, this.Model.CartSegment.CartType == CartType.SalesReturn ? this.MainCartType : this.Model.CartSegment.CartType, false, false);
            // Rebinds to the sales view model the parent holds after the rebuild, so later calls
            // act on the new sales model.
            this.Model = this.Model.Model.SalesViewModel;
        }


        /// <summary>
        /// Returns the screen to its no-customer state: search view, customer icon shown,
        /// empty-result icon hidden and a fresh customer view model. Loaded bills and the current
        /// row are not cleared here.
        /// </summary>
        public async void InitialReceiptsScreen(bool ignoreScreenAssignment = false)
        {
            this.SelectAll = false;
            this.ShowToastMsg = System.Windows.Visibility.Collapsed;
            ReceiptCustomerIconShow = System.Windows.Visibility.Visible;
            ReceiptEmptyIconShow = System.Windows.Visibility.Collapsed;
            this.Content = new ReceiptsSelectionEmpty(this);
            this.Customers = null;
            this.CustomerViewViewModel = new CustomerViewViewModel(Model);

            
            // The parent's content is swapped only when called with false.
            if (!ignoreScreenAssignment)
            {
                Model.Model.AssignNewContent(Model.Model.GetView());
            }
        }
        /// <summary>
        /// Loads receipts for the chosen customer; a null customer leaves only the select-all and
        /// toast reset.
        /// </summary>
        public async void ReceiptSyncAlone(Customer customer)
        {
            this.SelectAll = false;
            this.ShowToastMsg = Visibility.Collapsed;
            if (customer != null)
            {
                base.IsBusy = false;

                // PerformReceiptsOperation runs on a worker thread via Task.Run, with
                // ShowWindowHelper.ShowError and LoadIdSuccess passed as the callbacks.
                this.ExecuteAsync(
                    async token => await Task.Run(() => this.PerformReceiptsOperation(customer, token)),
                    null,
                    ShowWindowHelper.ShowError,
                    null,
                    this.LoadIdSuccess,
                    true,
                    true,
                    Resources.WPF_Shared_Task_InProgress,
                    false,
                    this.Model.Model);
            }
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Works on the parent sales view model's search, resetting it and then replacing it with a
        /// new instance; this class's own ReceiptSearchViewModel is untouched.
        /// </summary>
        public void ClearEntries()
        {
            Model.ReceiptsSearchViewModel.ResetSearch();
            Model.ReceiptsSearchViewModel = new ReceiptsSearchViewModel(Model);
        }
        /// <summary>
        /// Fetches the customer's live record through the sync engine, then the outstanding bills,
        /// with three outcomes. An error carrying an internal exception is passed on. A found
        /// customer becomes SelectedCustomer, and the outstanding-details result is returned as is.
        /// Anything else, such as no result and no internal exception, yields a
        /// LocalCustomerNotFound error.
        /// </summary>
        public async Task<OperationResult<CustomerOutstanding>> PerformReceiptsOperation(Customer customer,
            CancellationToken token)
        {
            var result = new OperationResult<CustomerOutstanding>();

            var customerResult
                = await new CustomerBuildHelper().GetLiveCustomerAsync(customer, Model.Model.SyncHelper.SyncEngine,
                    token);

            if (customerResult.HasError && customerResult.InternalException != null)
            {
                result.InternalException = customerResult.InternalException;
            }
            else if (customerResult?.Result != null)
            {
                // Set before the details request because that request reads the Id from it.
                this.SelectedCustomer = customerResult.Result;
                result
                    = await new CustomerBuildHelper().GetCustomerOutstandingDetails(SelectedCustomer.Id, token);
            }
            else
            {
                var ex = ExceptionHelper.CustomException(Resources.CustomerNotFound);
                var internalException = ExceptionHandler.Exception(ex, Resources.CustomerNotFound, "", "", ""
                    , InternalExceptionType.Data, ErrorCode.LocalCustomerNotFound,
                    ExceptionType.ERROR,
                    true, false, false);
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Branches on the row's current CheckStatus. When checked, the entry becomes the row's
        /// whole Balance, the snapshot and totals are refreshed and balances are recomputed; for
        /// example, receivable 75 gives entry 75 and then Balance 0. When unchecked, the entry goes
        /// to 0 and the balances and totals follow.
        /// </summary>
        private async void CheckValitation(OutstandingBill outstanding)
        {
            if (outstanding.CheckStatus)
            {
                outstanding.CheckStatus = true;
                outstanding.AdjustmentAmount = outstanding.Balance;       
                this.OnPropertyChanged(nameof(CheckValitation));
                this.OnPropertyChanged(nameof(this.OutstandingBills));
                this.SyncOutStanding();
                this.IsCustomerAvailable = (outstandingBills.Any(i => i.CheckStatus) ? true : false);
                this.ReceiptPay();
                this.ReceiptBalance();
                return;
            }

            outstanding.CheckStatus = false;
            outstanding.AdjustmentAmount = 0;
            // Writes the field rather than SelectAll, because the setter would run SelectAllAction
            // over every row; the value is false while this unchecked row is in the list, which
            // clears the header tick.
            selectAll = OutstandingBills.All(i => i.CheckStatus);
            this.OnPropertyChanged("OutstandingBills");
            this.OnPropertyChanged("SelectAll");

            this.IsCustomerAvailable = (outstandingBills.Any(i => i.CheckStatus) ? true : false);
            ReceiptBalance();
            this.ReceiptPay();
        }

        /// <summary>
        /// Toggles the keypad; focus moves to the search box only when the keypad opens and the
        /// configured view is Touch.
        /// </summary>
        private void EnableVirtualKeyBoard()
        {
            this.ShowVirtualKeypad = !this.ShowVirtualKeypad;
            if (this.ShowVirtualKeypad && ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Touch)
            {
                ReceiptSearchViewModel.Focus();
            }
        }

        /// <summary>
        /// Handles the background result. A missing result or an empty bill list shows the empty
        /// view and a no-receipt alert naming the customer. Otherwise it refreshes the customer
        /// from the live source, binds the customer view, copies the bills into editable rows and
        /// shows the selection view with the first row current.
        /// </summary>
        private async void LoadIdSuccess(OperationResult<CustomerOutstanding> operationResult)
        {
            // Reformats the total as it stands; loading new rows does not recompute it until a row
            // is checked or edited.
            Model.TotalViewModel.UITotalAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalAmount);
            // Empties the rows first, so the old customer's bills are gone even when the
            // empty-result path returns below.
            this.OutstandingBills = new List<OutstandingBill>();
            this.OutStandings = operationResult.Result;
            if (OutStandings == null || (OutStandings != null && !(OutStandings.OutstandingBills.Count > 0)))
            {
                this.SetSelectionEmpty();
                AlertHelper.NoReceiptFound(selectedCustomer.Name);
                return;
            }
            if (this.OutStandings != null)
            {
                this.CustomerViewViewModel = new CustomerViewViewModel(Model);
                 var liveResult
                        = await this.CustomerViewViewModel.GetCustomerLiveInfoAsync(this.SelectedCustomer, CancellationToken.None);
                 // A failed live lookup keeps the customer already found by
                 // PerformReceiptsOperation.
                 if(liveResult != null && !liveResult.HasError && liveResult.Result != null)
                {
                    this.SelectedCustomer = liveResult.Result;
                }
                await this.CustomerViewViewModel.BindViewCart(this.SelectedCustomer, false, false, false, false, true, true, false);                
                CustomerView customerView =
                        new CustomerView(CustomerViewViewModel);
                ReceiptModeContent = customerView;
                IsClearAvailable = true;
                ReceiptSearchViewModel.ShowFocus = false;
                                
                this.ReceiptSelection(this.OutStandings);
            
                ReceiptsSelectionView receiptView = new ReceiptsSelectionView(this);
                this.Content = receiptView;
                // Non-null here because an empty list returned earlier; setting it triggers the
                // setter's refocus when a grid is cached.
                this.OutstandingBill = OutstandingBills.FirstOrDefault();
            }
        }
        /// <summary>
        /// Disables the customer and clear actions and shows both icons. It removes the customer
        /// from the parent's customer view when one exists, then returns focus to search.
        /// </summary>
        private void SetSelectionEmpty()
        {
            IsCustomerAvailable = false;
            IsClearAvailable = false;
            if (Model.CustomerViewViewModel != null)
            {
                Model.CustomerViewViewModel.CustomerRemove();
            }
            ReceiptCustomerIconShow = System.Windows.Visibility.Visible;
            ReceiptEmptyIconShow = System.Windows.Visibility.Visible;
            this.Content = new ReceiptsSelectionEmpty(this);
            ReceiptSearchViewModel.Focus();
        }
        /// <summary>
        /// Builds editable copies of the loaded bills, so edits never touch the objects in
        /// OutStandings. ReceivableAmount is fixed to the bill's Balance at load, and
        /// ReceiptBalance later derives Balance from it. Dates are shown as day/month/year in
        /// invariant culture.
        /// </summary>
        private void ReceiptSelection(CustomerOutstanding customerOutstanding)
        {
            ObservableCollection<OutstandingBill> outstandings = new ObservableCollection<OutstandingBill>();
            foreach (OutstandingBill stand in customerOutstanding.OutstandingBills)
            {
                outstandings.Add(new OutstandingBill
                {
                    Age = stand.Age,
                    Adjustment = stand.Adjustment,
                    AdjustmentAmount = stand.AdjustmentAmount,
                    Amount = stand.Amount,
                    AmountWithCurrency = DoubleHelper.RoundedStringWithCurrency(stand.Amount),
                    Balance = stand.Balance,
                    ReceivableAmount = stand.Balance,
                    BalanceWithCurrency = DoubleHelper.RoundedStringWithCurrency(stand.Balance),
                    CompanyCode = stand.CompanyCode,
                    CompanyId = stand.CompanyId,
                    CheckStatus = stand.CheckStatus,
                    CustomerId = stand.CustomerId,
                    Date = stand.Date,
                    FormattedDate = stand.Date.DateTime.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    DiscountAmount = stand.DiscountAmount,
                    DiscountPercent = stand.DiscountPercent,
                    Id = stand.Id,
                    InvoiceNumber = stand.InvoiceNumber,
                    IsSalesBill = stand.IsSalesBill,
                    SyncTs = stand.SyncTs
                });
            }
            this.OutstandingBills = outstandings;
        }   
        /// <summary>
        /// Recomputes every row's Balance, then applies rules to the current row only, in order.
        /// The first three require the entry's decimal count within DecimalPlaces: an entry above
        /// the receivable has its sign flipped, a positive entry checks the row and a zero entry
        /// unchecks it. Next, an entry larger than the receivable in magnitude is reset with an
        /// alert. Last, an entry with too many decimals is reset with an alert. Each rule that
        /// fires refreshes the totals through ReceiptPay.
        /// </summary>
        private void ReceiptBalance()
        {
            if (this.OutstandingBills != null && this.OutstandingBills.Count() > 0)
            {
                foreach (var o in this.OutstandingBills)
                {
                    // Example: receivable 120 and entry 45 give Balance 75.
                    o.Balance = o.ReceivableAmount - o.AdjustmentAmount;
                }

                // Decimal count of the current row's entry, as DoubleHelper reports it; 0 when no
                // row is current.
                var count = outstandingBill != null ? DoubleHelper.GetDecimalCount(outstandingBill.AdjustmentAmount) : 0;

                // Example: receivable 100 and entry 150 give Balance -50. The entry becomes -150
                // and the row is checked. The magnitude rule below then resets the entry to 0,
                // restores Balance 100 and raises the excess alert.
                if (this.outstandingBill?.AdjustmentAmount > 0 && (this.outstandingBill?.Balance < 0) && count <= this.DecimalPlaces)
                {
                    if(this.outstandingBill?.Balance != null)
                    {
                        this.outstandingBill.AdjustmentAmount = -this.outstandingBill.AdjustmentAmount;
                        this.outstandingBill.CheckStatus = true;
                        this.IsSelected = false;
                        this.IsCustomerAvailable = (outstandingBills.Any(i => i.CheckStatus) ? true : false);
                        this.ReceiptPay();
                    }
                    
                }

                // Example: entry 40 on receivable 100 checks the row, and ReceiptPay adds 40 to
                // the total.
                if (this.outstandingBill?.AdjustmentAmount > 0 && this.outstandingBill?.AdjustmentAmount > 0 && count <= this.DecimalPlaces)
                {
                    this.outstandingBill.CheckStatus = true;
                    this.IsSelected = false;
                    this.IsCustomerAvailable = (outstandingBills.Any(i => i.CheckStatus) ? true : false);
                    this.ReceiptPay();
                }

                // A cleared entry unchecks the row so it drops out of the total.
                if (this.outstandingBill?.AdjustmentAmount == 0 && this.outstandingBill?.AdjustmentAmount == 0 && count <= this.DecimalPlaces)
                {
                    this.IsSelected = false;
                    this.outstandingBill.CheckStatus = false;
                    this.ReceiptPay();
                }

                // Compares magnitudes, so a negative entry beyond the receivable is caught as well
                // as one flipped by the first rule.
                if (this.outstandingBill != null && Math.Abs(this.outstandingBill.AdjustmentAmount) > Math.Abs(this.outstandingBill.ReceivableAmount))
                {
                    this.outstandingBill.AdjustmentAmount = 0;
                    AlertHelper.ExcessReceiptAmount(this.outstandingBill.ReceivableAmount);
                    this.outstandingBill.Balance = this.outstandingBill.ReceivableAmount;
                    this.ReceiptPay();
                }

                // The entry is cleared and the balance restored when its decimal count exceeds the
                // configured limit.
                if(count > DecimalPlaces)
                {
                    AlertHelper.InvalidInputQtyAllow();
                    this.outstandingBill.AdjustmentAmount = 0;
                    this.outstandingBill.Balance = this.outstandingBill.ReceivableAmount;
                    this.IsCustomerAvailable = (outstandingBills.Any(i => i.CheckStatus) ? true : false);
                    ReceiptPay();
                }

                // Final recompute so the flag matches the checked rows after all the rules.
                this.IsCustomerAvailable = (outstandingBills.Any(i => i.CheckStatus) ? true : false);

            }
        }

        /// <summary>
        /// Rebuilds OutstandingBillSync as fresh copies of the current rows. Unlike
        /// ReceiptSelection, each copy's ReceivableAmount takes the row's current Balance; for
        /// example, receivable 100 with entry 40 and a recomputed Balance 60 gives a copy with
        /// ReceivableAmount 60.
        /// </summary>
        public void SyncOutStanding()
        {
            ObservableCollection<OutstandingBill> outstandings = new ObservableCollection<OutstandingBill>();
            foreach (OutstandingBill stand in this.outstandingBills)
            {
                outstandings.Add(new OutstandingBill
                {
                    Age = stand.Age,
                    Amount = stand.Amount,
                    Adjustment = stand.Adjustment,
                    AdjustmentAmount = stand.AdjustmentAmount,
                    AmountWithCurrency = DoubleHelper.RoundedStringWithCurrency(stand.Amount),
                    Balance = stand.Balance,
                    ReceivableAmount = stand.Balance,
                    BalanceWithCurrency = DoubleHelper.RoundedStringWithCurrency(stand.Balance),
                    CompanyCode = stand.CompanyCode,
                    CompanyId = stand.CompanyId,
                    CustomerId = stand.CustomerId,
                    CheckStatus = stand.CheckStatus,
                    Date = stand.Date,
                    FormattedDate = stand.Date.DateTime.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    DiscountAmount = stand.DiscountAmount,
                    DiscountPercent = stand.DiscountPercent,
                    Id = stand.Id,
                    InvoiceNumber = stand.InvoiceNumber,
                    IsSalesBill = stand.IsSalesBill,
                    SyncTs = stand.SyncTs
                });
            }
            this.OutstandingBillSync = outstandings;
        }
        /// <summary>
        /// Always rewrites the totals, but refreshes the snapshot only when a row is checked, so
        /// unchecking the last row leaves the previous snapshot in place.
        /// </summary>
        public void ReceiptPay()
        {
            if (OutstandingBills!= null && OutstandingBills.Any(i => i.CheckStatus))
            {
            
                AssignTotalViewModelData();
                this.SyncOutStanding();
            }
            else
            {
                AssignTotalViewModelData();
            }
        }

        /// <summary>
        /// Total and subtotal are both the sum of the checked rows' entries, so entries on
        /// unchecked rows are ignored. Example: checked entries 40 and 25.5 give 65.5, formatted
        /// with currency for the UI fields. With no checked rows the sum is 0.
        /// </summary>
        private void AssignTotalViewModelData()
        {
            this.Model.TotalViewModel.TotalAmount = (double)(OutstandingBills?.Where(i => i.CheckStatus)?.Sum(i => i.AdjustmentAmount));
            this.Model.TotalViewModel.UITotalAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalAmount);
            this.Model.TotalViewModel.UISubTotal = this.Model.TotalViewModel.UITotalAmount;
            this.Model.TotalViewModel.SubTotal = this.Model.TotalViewModel.TotalAmount;
        }

        /// <summary>
        /// Handles the end of a cell edit by validating through ReceiptBalance. Resetting
        /// ItemsSource to null and back makes the grid regenerate its rows with the new values, and
        /// the previously selected row is then reselected and focused.
        /// </summary>
        public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {          
            ReceiptBalance();
            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                var selectedIndex = dataGrid.SelectedIndex;
                dataGrid.ItemsSource = null;
                dataGrid.ItemsSource = OutstandingBills;
                this.SetFocusOnGrid(dataGrid, selectedIndex);
            }
        }
        /// <summary>
        /// Caches the grid only while no row is current, as before LoadIdSuccess sets the first
        /// row; later selection events keep the cached grid.
        /// </summary>
        public void SelectionChanged(object sender, EventArgs e)
        {
            if (this.OutstandingBill == null)
            {
                this.dataGrid = sender as DataGrid;
            }
        }

        /// <summary>
        /// Clamps -1 (no selection) and other negatives to the first row. UpdateLayout after
        /// scrolling lets the grid create the row container so ContainerFromIndex can return it; if
        /// it is still null, the focus move is skipped. MoveFocus with Next sends keyboard focus
        /// into that row.
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            index = index > 0 ? index : 0;

            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            grid.UpdateLayout();
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;

            DataGridRow headerDataGridRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            headerDataGridRow?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

        }
        #endregion
    }
}
