/*
 * Lets the cashier apply one or more RRN/CN notes from the web reporter server against the balance
 * still due on a payment. It keeps the payment wrapper's paid amount, balance and note list in
 * step with the grid. Notes arrive through AssignRrnCnDetails in one of two ways: one at a time by
 * number, which appends to the list, or all at once for the cart's customer, which replaces the
 * list. Setting the list or the selection, editing a cell, pressing Enter and deleting a row all
 * lead to Update. Update keeps adjusted amounts from exceeding the balance due, then recomputes
 * the totals and the RRNPayment validity flag.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Payments.RRN.Model;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows.Controls;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;

namespace Evvevo.POS.Payments.RRN.WPF.ViewModel
{
    public class RRNPaymentCompleteConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        ICommand loadRRNCommand;
        ICommand loadAllRRNCommand;
        ICommand enterClickCommand;
        ICommand deleteCloseCommand;
        /// <summary>
        /// Notes shown in the grid; this stays null until the first successful load, and Update
        /// checks for that before summing.
        /// </summary>
        private ObservableCollection<RrnCnDetails> rrnCnDetails;
        private bool isExpressTender;

        private string rrnCnNumber;
        private RrnCnDetails selectedRrnCnDetail;

        private bool shouldShowDataGridLabelContent = false;
        private double uiBalance = 0;

        /// <summary>
        /// The payment starts out invalid. The balance due is the wrapper amount less what is
        /// already paid (e.g. 100 with 30 paid gives 70), and the UIBalance setter also writes it
        /// to the wrapper's Balance.
        /// </summary>
        public RRNPaymentCompleteConfigurationViewModel(RRNPayment model) : base(model)
        {
            ((RRNPayment)Model).IsValidParameters = false;
            IsExpressTender = Model.IsExpressTender;
            UITotal = Model.PaymentWrapper.Amount;
            AlreadyPaid = Model.PaymentWrapper.AlreadyPaid;
            UIBalance = Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid;
            RefreshLabelVisibility();

        }

        public ICommand LoadRRNCommand
        {
            get { return loadRRNCommand ?? (loadRRNCommand = new RelayCommand(LoadRRN)); }
        }

        public ICommand LoadAllRRNCommand
        {
            get { return loadAllRRNCommand ?? (loadAllRRNCommand = new RelayCommand(LoadAllRRN)); }
        }

        public ICommand EnterClickCommand
        {
            get { return enterClickCommand ?? (enterClickCommand = new RelayCommand<object>(ExecuteEnterCommand)); }
        }

        public ICommand DeleteCloseCommand
        {
            get { return deleteCloseCommand ?? (deleteCloseCommand = new RelayCommand<RrnCnDetails>(DeleteSelectedItem)); }
        }

        public double UITotal { get; set; }

        public double AlreadyPaid { get; set; }

        public bool IsExpressTender
        {
            get { return isExpressTender; }
            set
            {
                isExpressTender = value;
                OnPropertyChanged(nameof(IsExpressTender));
            }
        }

        public bool ShouldShowDataGridLabelContent
        {
            get { return shouldShowDataGridLabelContent; }
            set
            {
                shouldShowDataGridLabelContent = value;
                OnPropertyChanged(nameof(ShouldShowDataGridLabelContent));
            }
        }

        public bool ShowLoadAll
        {
            // True only when the wrapper's customer is a Customer with a positive Id, the same
            // condition ValidateCustomer requires before LoadAllRRN queries by that Id.
            get { return Model.PaymentWrapper.Customer is Customer customer && customer.Id > 0; }
        }

        public ObservableCollection<RrnCnDetails> RrnCnDetails
        {
            get { return rrnCnDetails; }
            // Assigning a new list runs Update before notifying, so the totals match the new
            // contents; items added to the collection afterwards do not trigger this setter.
            set
            {
                rrnCnDetails = value;
                Update();
                OnPropertyChanged(nameof(RrnCnDetails));
            }
        }

        public RrnCnDetails SelectedRrnCnDetail
        {
            get { return selectedRrnCnDetail; }
            // Changing the selection also reruns Update, which is where the selected note gets
            // capped and the totals refreshed.
            set
            {
                selectedRrnCnDetail = value;
                Update();
                OnPropertyChanged(nameof(SelectedRrnCnDetail));
            }
        }

        public double UIBalance
        {
            get
            {
                return uiBalance;
            }

            // Every write is copied into the wrapper's Balance, so the payment reports the same
            // balance the screen shows.
            set
            {
                uiBalance = value;
                Model.PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged(nameof(UIBalance));
            }
        }

        public string RrnCnNumber
        {
            get
            {
                return rrnCnNumber;
            }

            set
            {
                rrnCnNumber = value;
                OnPropertyChanged(nameof(RrnCnNumber));
            }
        }

        /// <summary>
        /// Fetches one note by the typed number and appends it, rejecting an empty box or the
        /// prompt text. A cart customer is optional here, but if one is present it must pass
        /// ValidateCustomer and is then matched against the note. The input is cleared only on
        /// success, and the loading window is closed on both paths.
        /// </summary>
        public async void LoadRRN()
        {
            Window loadingWindow = null;

            try
            {
                loadingWindow = ShowWindowHelper.ShowLoadingWindow("Fetching RRN/CN details");

                if (string.IsNullOrEmpty(RrnCnNumber) || RrnCnNumber.Equals("Enter RRN/CN Number", StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("Enter valid RRN/CN Number");
                }
                string queryString = string.Format("?q=redeemedAmount>>0,rrnCnNo=={0},companyId=={1}", RrnCnNumber, AppSettings.WebReporter.CompanyId);
                Customer customer = null;
                if (Model.PaymentWrapper.Customer != null)
                {
                    customer = Model.PaymentWrapper.Customer as Customer;
                    ValidateCustomer(customer);
                }
                await AssignRrnCnDetails(queryString, CancellationToken.None, false, customer);
                ShowWindowHelper.ShowLoadingClose(loadingWindow);
                RrnCnNumber = string.Empty;
            }
            catch (Exception ex)
            {
                if (loadingWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                }

                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }

        /// <summary>
        /// Replaces the list with every note for the cart's customer, queried by customer Id; a
        /// missing customer, or one whose Id is not positive, throws before any request is made.
        /// </summary>
        public async void LoadAllRRN()
        {
            Window loadingWindow = null;
            try
            {
                loadingWindow = ShowWindowHelper.ShowLoadingWindow("Fetching RRN/CN details");
                Customer customer = Model.PaymentWrapper.Customer as Customer;
                ValidateCustomer(customer);
                string queryString = string.Format("?q=redeemedAmount>>0,customerCode=={0},companyId=={1}", customer.Id, AppSettings.WebReporter.CompanyId);
                await AssignRrnCnDetails(queryString, CancellationToken.None, true);
                ShowWindowHelper.ShowLoadingClose(loadingWindow);
                RrnCnNumber = string.Empty;
            }
            catch (Exception ex)
            {
                if (loadingWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                }

                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }

        /// <summary>
        /// Checks that the server is reachable, then queries notes. With isAssignCall true it
        /// replaces the list; with false it appends the first match after customer checks. Failures
        /// are thrown as plain exceptions taken from the InnerException of the logged wrapper, and
        /// the calling command shows them.
        /// </summary>
        public async Task AssignRrnCnDetails(string queryString,
                                      CancellationToken cancellationToken,
                                      bool isAssignCall = true,
                                      Customer customer = null)
        {
            if (!await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink, 2))
            {
                Exception exception = new Exception("Unable to fetch the RRN details from the server. Please check your network connection and try again");
                InternalException internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }

            RrnCnProcessorAccess rrnCnProcessorAccess = new RrnCnProcessorAccess();
            OperationResult<List<RrnCnDetails>> rrnCnDetailsResult = await rrnCnProcessorAccess.GetRrnDetailsByQueryAsync(queryString, cancellationToken);
            // An error and an empty result both land here. A server-side exception is rethrown as
            // it is; otherwise the message depends on whether this was a customer-wide lookup or a
            // single-number lookup.
            if (rrnCnDetailsResult.HasError || rrnCnDetailsResult.Result.IsNullOrEmpty())
            {
                if (rrnCnDetailsResult.InternalException != null)
                {
                    Log.Error(rrnCnDetailsResult.InternalException, MethodBase.GetCurrentMethod());
                    throw rrnCnDetailsResult.InternalException.InnerException;
                }

                Exception exception = new Exception("Entered RRN/CN number not available in server");
                if (isAssignCall)
                {
                    exception = new Exception("There is no RRN/CN details available for the selected customer");
                }

                InternalException internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }

            // Customer-wide load: the list is rebuilt and the first note is selected, and that
            // setter runs Update with the full list.
            if (isAssignCall)
            {
                RrnCnDetails = new ObservableCollection<RrnCnDetails>();
                RrnCnDetails.AddRange(rrnCnDetailsResult.Result);
                SelectedRrnCnDetail = RrnCnDetails?.FirstOrDefault();
                RefreshLabelVisibility();
                return;
            }

            // A single-number load uses only the first result.
            RrnCnDetails localRrnCn = rrnCnDetailsResult.Result.FirstOrDefault();
            // Because && binds tighter than ||, the note is accepted in three cases: it has no
            // customer code; no customer is on the cart and the setting does not require one; or
            // the cart customer's Id equals the note's customer code. Anything else is reported as
            // a mismatch.
            if (localRrnCn.CustomerCode == 0 || (!AppSettings.WebReporter.ConfigurationFactory.CustomerMandatoryForRRN && customer == null || customer != null && localRrnCn.CustomerCode == customer.Id))
            {
                OperationResult<bool> validationResult = CheckAdditionalValidations(localRrnCn, customer);
                if (!validationResult.Result)
                {
                    throw validationResult.InternalException.InnerException;
                }

                if (RrnCnDetails.IsNullOrEmpty())
                {
                    RrnCnDetails = new ObservableCollection<RrnCnDetails>();
                }

                // A note whose number is already listed (ordinal match) is not added again; when
                // one is added, the selection returns to the first note, which runs Update.
                if (!RrnCnDetails.Any(i => i.RrnCnNo.Equals(localRrnCn.RrnCnNo, StringComparison.Ordinal)))
                {
                    RrnCnDetails.Add(localRrnCn);
                    SelectedRrnCnDetail = RrnCnDetails?.FirstOrDefault();
                }
            }
            else
            {
                Exception exception = new Exception("Entered RRN/CN number not matched with the customer added to cart");
                InternalException internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }

            RefreshLabelVisibility();
        }

        /// <summary>
        /// Applies only when AdditionalValidationForRRN is on. A note with a customer code needs a
        /// customer on the cart, and a note with code 0 forbids one. Returns the failure instead of
        /// throwing so the caller can throw its inner exception.
        /// </summary>
        private OperationResult<bool> CheckAdditionalValidations(RrnCnDetails localRrnCn, Customer customer)
        {
            OperationResult<bool> validationResult = new OperationResult<bool> { Result = true };
            if (AppSettings.WebReporter.ConfigurationFactory.AdditionalValidationForRRN)
            {
                if (localRrnCn.CustomerCode > 0 && customer == null)
                {
                    validationResult.Result = false;
                    Exception exception = new Exception("RRN created with customer cannot be redeemed without customer. Please add customer to cart and try again");
                    InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic);
                    Log.Error(internalException, MethodBase.GetCurrentMethod());
                    validationResult.InternalException = internalException;
                }
                else if (localRrnCn.CustomerCode == 0 && customer != null)
                {
                    validationResult.Result = false;
                    Exception exception = new Exception("RRN created without customer cannot be redeemed with customer in cart. Please remove customer and try again.");
                    InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic);
                    Log.Error(internalException, MethodBase.GetCurrentMethod());
                    validationResult.InternalException = internalException;
                }
            }

            return validationResult;
        }

        public void DeleteSelectedItem(RrnCnDetails selectedItem)
        {
            // Removes the row only if it is listed. Reselecting the first remaining row runs
            // Update, and the final Update call recomputes the totals even when the list is now
            // empty.
            if (selectedItem != null && RrnCnDetails.Contains(selectedItem))
            {
                RrnCnDetails.Remove(selectedItem);
                if (RrnCnDetails.Count > 0)
                {
                    SelectedRrnCnDetail = RrnCnDetails?.FirstOrDefault();
                }
            }

            Update();
        }

        public void UpdateSelectedItem()
        {
            // Acts only when the selected note's adjusted amount exceeds its redeemed amount. It
            // then sets the adjusted amount to the smaller of the redeemed amount and what is left
            // of the balance due after the other notes. E.g. due 80, other notes 50, selected
            // adjusted 60 with redeemed 45: 30 is left, so adjusted becomes 30.
            if (SelectedRrnCnDetail != null)
            {
                double balanceTopay = UITotal - this.AlreadyPaid;
                if (SelectedRrnCnDetail.AdjustedAmount > SelectedRrnCnDetail.RedeemedAmount)
                {
                    double leftAfterOtherNotes = balanceTopay - (RrnCnDetails.Sum(i => i.AdjustedAmount) - SelectedRrnCnDetail.AdjustedAmount);
                    if (SelectedRrnCnDetail.RedeemedAmount > leftAfterOtherNotes)
                    {
                        SelectedRrnCnDetail.AdjustedAmount = leftAfterOtherNotes;
                    }
                    else
                    {
                        SelectedRrnCnDetail.AdjustedAmount = SelectedRrnCnDetail.RedeemedAmount;
                    }
                }
            }
        }

        public void UpdateValidParameters()
        {
            // Express tender is valid only when the balance shown is exactly 0; otherwise any
            // non-zero sum of adjusted amounts is enough.
            if (IsExpressTender && UIBalance == 0)
            {
                (Model as RRNPayment).IsValidParameters = true;
            }
            else if (!IsExpressTender && RrnCnDetails.Sum(i => i.AdjustedAmount) != 0)
            {
                (Model as RRNPayment).IsValidParameters = true;
            }
            else
            {
                (Model as RRNPayment).IsValidParameters = false;
            }
        }

        public void Update()
        {
            // Caps the selected note first, then compares the rounded sum of adjusted amounts with
            // the rounded balance due.
            UpdateSelectedItem();
            if (RrnCnDetails != null)
            {
                double totalAdjustedAmount = RrnCnDetails.Sum(i => i.AdjustedAmount).RoundedDouble();
                double balanceTopay = (UITotal - this.AlreadyPaid).RoundedDouble();
                // The notes fit within the balance: paid is their total and the remainder stays as
                // balance. The validity flag set here is recomputed by UpdateValidParameters
                // below.
                if (balanceTopay >= totalAdjustedAmount)
                {
                    Model.PaymentWrapper.PaidAmount = totalAdjustedAmount;
                    Model.PaymentWrapper.Balance = balanceTopay - totalAdjustedAmount;
                    UIBalance = balanceTopay - totalAdjustedAmount;
                    (Model as RRNPayment).IsValidParameters = true;
                }
                else
                {
                    // The notes exceed the balance. If the other notes alone fit, the selected
                    // note is trimmed to the rest: due 80, notes 50 and 40 (redeemed 40), with the
                    // 40 selected, gives 80 - 50 = 30, so paid becomes 80 and balance 0. If the
                    // other notes alone exceed the balance, paid and balance keep their earlier
                    // values.
                    double adjustedAmount = SelectedRrnCnDetail.AdjustedAmount;
                    if (totalAdjustedAmount - adjustedAmount <= balanceTopay)
                    {
                        double leftAfterOtherNotes = balanceTopay - (RrnCnDetails.Sum(i => i.AdjustedAmount) - SelectedRrnCnDetail.AdjustedAmount);
                        if (SelectedRrnCnDetail.RedeemedAmount > leftAfterOtherNotes)
                        {
                            SelectedRrnCnDetail.AdjustedAmount = leftAfterOtherNotes;
                        }
                        else
                        {
                            SelectedRrnCnDetail.AdjustedAmount = SelectedRrnCnDetail.RedeemedAmount;
                        }

                        double trimmedTotal = RrnCnDetails.Sum(i => i.AdjustedAmount).RoundedDouble();
                        Model.PaymentWrapper.PaidAmount = trimmedTotal;
                        UIBalance = balanceTopay - trimmedTotal;
                    }
                }

                // Only notes with a positive adjusted amount are handed to the payment.
                Model.PaymentWrapper.RrnCnDetails = RrnCnDetails.Where(i => i.AdjustedAmount > 0).ToList();
                UpdateValidParameters();
            }

            RefreshLabelVisibility();
        }

        /// <summary>
        /// Receives the grid as its parameter: recomputes the totals, then puts focus back on the
        /// grid's selected row.
        /// </summary>
        public void ExecuteEnterCommand(object dataGrid)
        {
            Update();
            if (dataGrid != null && dataGrid is DataGrid)
            {
                var grid = dataGrid as DataGrid;
                this.SetFocusOnGrid(grid, grid.SelectedIndex);
            }
        }

        /// <summary>
        /// The grid's cell-edit and double-click handlers both just recompute the totals.
        /// </summary>
        public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            this.Update();
        }
        public void MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Update();
        }

        /// <summary>
        /// Does nothing for an empty grid, and any selected index of 0 or below, including -1 for
        /// no selection, becomes the first row. The row is scrolled into view before its container
        /// is fetched, and focus then moves onward from that row.
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            if (grid.Items.Count == 0)
            {
                return;
            }

            index = (index > 0) ? index : 0;
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;

            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        /// <summary>
        /// The grid's placeholder label shows while there are no notes.
        /// </summary>
        private void RefreshLabelVisibility()
        {
            ShouldShowDataGridLabelContent = RrnCnDetails.IsNullOrEmpty();
        }

        /// <summary>
        /// Throws when no customer is given or when its Id is 0 or negative, each time with a
        /// message telling the cashier what to do next.
        /// </summary>
        private void ValidateCustomer(Customer customer)
        {
            if (customer == null)
            {
                Exception exception = new Exception("Please select a customer and proceed.");
                InternalException internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException.InnerException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }

            if (customer.Id <= 0)
            {
                Exception exception = new Exception("Please do incremental sync and proceed.");
                InternalException internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException.InnerException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }
        }
    }
}
