/*
 * Drives the bill-date dialog: the user picks a bill date no later than today and no earlier than
 * a configured number of days back. The constructor seeds SelectedDate from the cart's bill date,
 * or from now if that date is in the future. It also sets the Reset button's visibility and the
 * CurrentDate and AllowedBackDate bounds. OK checks the range before validating and closing, and
 * shows a warning if the date is out of range. Reset clears the delivery bill and closes, and
 * ResetDate clears the back-dated bill and sets the date back to now.
 */
using Evvevo.POS.Core.Exceptions;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public class BillDateViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        private ICommand okCommand;
        private ICommand cancelButtonCommand;
        private ICommand resetButtonCommand;
        private ICommand resetDate;
        private DateTime currentDate;
        private DateTime selectedDate;
        private DateTime allowedBackDate;
        private Visibility showResetBillDate;

        public BillDateViewModel(SalesCustomizationViewModel model, bool isVirtualKeyBoardRequired)
            : base(model, null, null, true, null, false, true)
        {
            this.ShowResetBillDate = Visibility.Collapsed;
            // A future cart date is never carried into the picker and is replaced by the current
            // time.
            if (model.CartSegment.BillDate.Date <= DateTime.Now.Date)
            {
                this.SelectedDate = model.CartSegment.BillDate;
            }
            else
            {
                this.SelectedDate = DateTime.Now;
            }
            // Reset is shown only when the date differs from today, that is, when the bill is
            // back-dated.
            if (this.SelectedDate.Date != DateTime.Now.Date)
            {
                this.ShowResetBillDate = Visibility.Visible;
            }
            this.CurrentDate = DateTime.Now.Date;
            // With a setting of 7 and today on the 10th, AllowedBackDate is the 3rd. A setting of
            // zero or less allows only today.
            this.AllowedBackDate = ConfigurationFactory.NoOfDaysAllowedForBackDateEntries <= 0 ? DateTime.Now.Date : DateTime.Now.Date.AddDays(ConfigurationFactory.NoOfDaysAllowedForBackDateEntries * -1);
            this.IsVirtualKeyBoardRequired = isVirtualKeyBoardRequired;
        }
        #region Virtual Properties
        /// <summary>
        /// Virtual Save/Cancel button command
        /// </summary>

        public ICommand OkCommand
        {
            // Each command is created on first access and reused afterwards.
            get { return okCommand ?? (okCommand = new RelayCommand<Window>(CanValidate)); }
        }

        public ICommand CancelButtonCommand
        {
            get { return cancelButtonCommand ?? (cancelButtonCommand = new RelayCommand<Window>(CancelValidate)); }
        }
        public ICommand ResetButtonCommand
        {
            get { return resetButtonCommand ?? (resetButtonCommand = new RelayCommand<Window>(ResetBillDate)); }
        }

        public ICommand ResetDate
        {
            get { return resetDate ?? (resetDate = new RelayCommand(BillDateReset)); }
        }
        public DateTime SelectedDate
        {
            get
            {
                return this.selectedDate;
            }
            set
            {
                this.selectedDate = value;
                OnPropertyChanged(nameof(SelectedDate));
            }
        }

        public Visibility ShowResetBillDate {
            get
            {
                return showResetBillDate;
            }
            set
            {
                showResetBillDate = value;
                OnPropertyChanged(nameof(ShowResetBillDate));
            }
        }
        public DateTime CurrentDate
        {
            get
            {
                return this.currentDate;
            }
            set
            {
                this.currentDate = value;
                OnPropertyChanged(nameof(CurrentDate));
            }
        }
        public DateTime AllowedBackDate
        {
            get
            {
                return this.allowedBackDate;
            }
            set
            {
                this.allowedBackDate = value;
                OnPropertyChanged(nameof(AllowedBackDate));
            }
        }
        public bool IsVirtualKeyBoardRequired { get; set; }
        #endregion

        #region Virtual Methods

        /// <summary>
        /// Refuses to close while SelectedDate is out of range. Any exception raised while
        /// validating is logged under code SF154 and passed to Content.ClientException.
        /// </summary>
        protected async void CanValidate(Window window)
        {
            try
            {
                if (!DateValidation())
                {
                    AlertHelper.InvalidDateWarning();
                    return;
                }
                // Resets the inherited dialogResultSet flag before handing the window to the base
                // Validate.
                this.dialogResultSet = false;
                this.Validate(window);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.SF154, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                Content.ClientException(internalException, string.Empty);
            }
        }
        private async void CancelValidate(Window window)
        {
            this.dialogResultSet = false;
            this.Cancel(window);
        }
        private bool DateValidation()
        {
            // Both bounds are inclusive and compare dates only. With AllowedBackDate on the 3rd
            // and today the 10th, the 3rd and the 10th pass, while the 2nd and the 11th fail.
            return this.SelectedDate.Date <= DateTime.Now.Date && SelectedDate.Date >= this.AllowedBackDate.Date;
        }
        /// <summary>
        /// Clears the delivery bill in the parent model and closes the dialog through Cancel, with
        /// no date check.
        /// </summary>
        private async void ResetBillDate(Window window)
        {
            Content.ClearDeliveryBill();
            this.dialogResultSet = false;
            this.Cancel(window);
        }
        /// <summary>
        /// Keeps the dialog open: clears the back-dated bill, passing false, and sets the picker
        /// back to now.
        /// </summary>
        private async void BillDateReset()
        {
            Content.ClearBackdatedBill(false);
            SelectedDate = DateTime.Now;
        }
        #endregion

    }
}
