/*
 * Backs the manual-bill dialog, which holds a bill number, amount and date seeded from the cart of
 * a SalesCustomizationViewModel. The number and amount setters filter typed input and keep the
 * last accepted value when new text is rejected, while the amount string is parsed into
 * ManualBillAmountText. OK and Cancel both reset the inherited dialogResultSet flag before handing
 * the window to the inherited Validate or Cancel.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Linq;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public class ManualBillViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        #region Private Members
        private string manualBillNumberText;
        private double manualBillAmountText;
        private DateTime selectedManualBillDate;
        private DateTime currentDate;
        private ICommand okCommand;
        private ICommand cancelButtonCommand;
        private string manualBillAmountString;
        private bool rightToLeft;
        private int decimalPlaces;
        #endregion

        #region Ctor
        public ManualBillViewModel(SalesCustomizationViewModel model)
            : base(model)
        {
            CurrentDate = DateTime.Now;
            // DateTime.MinValue marks a cart with no manual bill date, which then defaults to now;
            // the field is set directly, so no change notification is raised here.
            if (model.CartSegment.ManualBillDate == DateTime.MinValue)
            {
                selectedManualBillDate = DateTime.Now;
            }
            else
            {
                SelectedManualBillDate = model.CartSegment.ManualBillDate;
            }
            this.ManualBillNumberText = model.CartSegment.ManualBillNumber;
            this.ManualBillAmountText = model.CartSegment.ManualBillAmount;
            // The amount is mirrored as text for the input box, so a stored 0 shows as "0".
            this.ManualBillAmountString = model.CartSegment.ManualBillAmount.ToString();
            // Decimal places come from the configured RoundOffValue, or 0 when no configuration is
            // loaded.
            this.DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            this.RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
        }
        #endregion

        #region ICommand
        public ICommand OkCommand
        {
            get
            {
                // The CanValidate method below is the command's action here, not a can-execute
                // check.
                return okCommand ?? (okCommand = new RelayCommand<Window>(CanValidate));
            }
        }
        public ICommand CancelButtonCommand
        {
            get
            {
                return cancelButtonCommand ?? (cancelButtonCommand = new RelayCommand<Window>(CancelValidate));
            }
        }
        #endregion

        #region Properties

        public string ManualBillNumberText
        {
            get
            {
                return this.manualBillNumberText;
            }
            set
            {
                // Accepts empty text or only letters, digits and spaces: "MB 102" is kept, while
                // "MB-102" leaves the previous text in place. The notification is raised either
                // way, so a bound box re-reads the stored value.
                if (string.IsNullOrEmpty(value) || (!string.IsNullOrEmpty(value) && (new Regex("^[a-zA-Z0-9 ]*$", RegexOptions.IgnoreCase)).IsMatch(value)))
                {
                    this.manualBillNumberText = value;
                }
                OnPropertyChanged("ManualBillNumberText");
            }
        }
        public string ManualBillAmountString
        {
            get
            {
                return this.manualBillAmountString;
            }
            set
            {
                // Empty text is stored but leaves ManualBillAmountText at its previous value.
                if (string.IsNullOrEmpty(value))
                {
                    this.manualBillAmountString = value;
                }
                else if (value == "." || DoubleHelper.ConvertDouble(value) == 0)
                {
                    this.manualBillAmountString = value;
                    this.ManualBillAmountText = 0;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, false, 0))
                {
                    this.manualBillAmountString = value;
                    this.ManualBillAmountText = DoubleHelper.ConvertDouble(value);
                }
                OnPropertyChanged("ManualBillAmountString");
            }
        }
        /// <summary>
        /// Auto-property without change notification; in this class only the constructor and the
        /// amount-string setter assign it.
        /// </summary>
        public double ManualBillAmountText
        {
            get;
            set;
        }
        public DateTime SelectedManualBillDate
        {
            get
            {
                return this.selectedManualBillDate;
            }
            set
            {
                this.selectedManualBillDate = value;
                OnPropertyChanged("SelectedManualBillDate");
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
                OnPropertyChanged("CurrentDate");
            }
        }

        public int DecimalPlaces
        {
            get
            {
                return this.decimalPlaces;
            }

            set
            {
                this.decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
            }
        }

        public bool RightToLeft
        {
            get
            {
                return rightToLeft;
            }

            set
            {
                rightToLeft = value;
                OnPropertyChanged("RightToLeft");
            }
        }
        #endregion

        #region Private Method
        protected async void CanValidate(Window window)
        {
            // Resets the inherited dialogResultSet flag before Validate runs.
            this.dialogResultSet = false;
            Validate(window);
        }
        private async void CancelValidate(Window window)
        {
            // Same reset before the window closes through the inherited Cancel.
            this.dialogResultSet = false;
            Cancel(window);
        }
        #endregion
    }
}
