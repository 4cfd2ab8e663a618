/*
 * Edits a due-bill payment for the WPF view. The constructor seeds flags from app settings and
 * display strings from the model's PaymentWrapper, then assigns UIEnterAmount so the prefilled
 * amount goes through the same validation as typed input. The UIEnterAmount setter decides the
 * DueBillPayment's IsValidParameters flag and, for an in-range amount, writes PaidAmount. The
 * UIBalance and Note setters write straight into PaymentWrapper. Every bindable property raises
 * OnPropertyChanged after storing its value.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Payments.DueBill.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.Payments.DueBill.WPF.ViewModel
{
    /// <summary>
    /// Model is typed as PaymentBase, so the amount setter casts it to DueBillPayment each time it
    /// touches IsValidParameters.
    /// </summary>
    public class DueBillPaymentConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        #region Model

        /// <summary>
        /// Holds "0.00" only until the constructor assigns the amount still due.
        /// </summary>
        private string uiEnterAmount = "0.00";

        private bool isExpressTender;

        private double uiBalance = 0;

        private bool balanceVerifier;

        private int decimalPlaces;

        private string note;

        private bool rightToLeft;

        /// <summary>
        /// Formatted zero with currency; unlike uiBalance, nothing in this class ties it to
        /// PaymentWrapper.
        /// </summary>
        private string uiBalanceAmount = DoubleHelper.RoundedStringWithCurrency(0);

        /// <summary>
        /// UITotal and AlreadyPaid are plain auto-properties without change notification, so only
        /// values set before the view binds, as in the constructor, are shown.
        /// </summary>
        public string UITotal { get; set; }

        public string AlreadyPaid { get; set; }

        private Visibility stillRemainingVisibility = Visibility.Collapsed;

        private bool isPaymentPage;

        #endregion Model

        public DueBillPaymentConfigurationViewModel(DueBillPayment model = null) : base(model)
        {
            // Falls back to 0 decimal places when the configuration factory is missing.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;

            // Copied once from the model; the setter only notifies and does not write back to
            // Model.
            IsExpressTender = Model.IsExpressTender;

            // Prefills the amount still due, e.g. total 100.00 with 40.00 paid gives "60.00"; the
            // setter validates it like typed input.
            UIEnterAmount = DoubleHelper.RoundedString(Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid);

            UITotal = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.Amount);

            AlreadyPaid = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.AlreadyPaid);

            Note = string.Empty;

            RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;

            // Starts visible only when the app allows several tenders of the same kind; a valid
            // entered amount also makes it visible.
            StillRemainingVisibility = AppSettings.WebReporter.AppType.AllowMultipleSameTenders ? Visibility.Visible : Visibility.Collapsed;

            // Reads the constructor parameter rather than Model, so a null argument throws here.
            IsPaymentPage = model.IsPaymentPage;
        }

        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                decimalPlaces = value;

                OnPropertyChanged(nameof(DecimalPlaces));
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

                OnPropertyChanged(nameof(RightToLeft));
            }
        }

        /// <summary>
        /// A display-only string whose setter stores and notifies; it is not mirrored into
        /// PaymentWrapper.
        /// </summary>
        public string UIBalanceAmount

        {
            get
            {
                return uiBalanceAmount;
            }

            set
            {
                uiBalanceAmount = value;

                OnPropertyChanged(nameof(UIBalanceAmount));
            }
        }

        public bool IsExpressTender
        {
            get
            {
                return isExpressTender;
            }

            set
            {
                isExpressTender = value;

                OnPropertyChanged(nameof(IsExpressTender));
            }
        }

        public bool BalanceVerifier
        {
            get
            {
                return balanceVerifier;
            }

            set
            {
                balanceVerifier = value;

                OnPropertyChanged(nameof(BalanceVerifier));
            }
        }

        public string UIEnterAmount
        {
            get
            {
                return uiEnterAmount;
            }

            set
            {
                // Empty, "." and zero all leave the text editable but mark the payment invalid, so
                // partial typing is kept without being accepted.
                if (string.IsNullOrEmpty(value))
                {
                    uiEnterAmount = value;

                    (Model as DueBillPayment).IsValidParameters = false;
                }
                else if (value == "." || DoubleHelper.ConvertDouble(value) == 0)
                {
                    uiEnterAmount = value;

                    (Model as DueBillPayment).IsValidParameters = false;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value))
                {
                    // Reached only for text with no minus sign, at most one dot, no leading dot,
                    // and digits accepted by StringHelper.CheckDigits; for example "12.5" passes
                    // while "1.2.3" or "-4" fall through and leave uiEnterAmount unchanged.
                    StillRemainingVisibility = Visibility.Visible;

                    uiEnterAmount = value;

                    (Model as DueBillPayment).IsValidParameters = true;

                    // Parsed again here because the earlier parse only served the zero check.
                    double currentValue = DoubleHelper.ConvertDouble(value);

                    // Compares against the rounded amount due, so entering exactly the remaining
                    // balance passes despite floating-point residue; anything above it is invalid.
                    if (currentValue > DoubleHelper.RoundedDouble(Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid))
                    {
                        (Model as DueBillPayment).IsValidParameters = false;
                    }
                    else if (currentValue > 0)
                    {
                        // PaidAmount changes only for an amount from just above zero up to the
                        // rounded amount due; with 60.00 due, "25" sets it to 25, while "75",
                        // empty text or zero leave the previous PaidAmount in place.
                        Model.PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                    }
                }

                // Raised even when the input was rejected and uiEnterAmount kept its last accepted
                // value, so bindings read that value back.
                OnPropertyChanged(nameof(UIEnterAmount));
            }
        }

        public double UIBalance
        {
            get
            {
                return uiBalance;
            }

            set
            {
                // Balance and Note are mirrored into PaymentWrapper on every set, so the model
                // always holds what the view shows.
                uiBalance = value;

                Model.PaymentWrapper.Balance = uiBalance;

                OnPropertyChanged(nameof(UIBalance));
            }
        }

        public string Note
        {
            get
            {
                return note;
            }

            set
            {
                note = value;

                Model.PaymentWrapper.Note = note;

                OnPropertyChanged(nameof(Note));
            }
        }

        /// <summary>
        /// Once a valid amount makes it Visible, no later input in this class collapses it again.
        /// </summary>
        public Visibility StillRemainingVisibility
        {
            get
            {
                return stillRemainingVisibility;
            }
            set
            {
                stillRemainingVisibility = value;

                OnPropertyChanged(nameof(StillRemainingVisibility));
            }
        }

        /// <summary>
        /// Seeded from the constructor's model argument; the setter does not write back to the
        /// model.
        /// </summary>
        public bool IsPaymentPage
        {
            get { return isPaymentPage; }
            set
            {
                isPaymentPage = value;
                OnPropertyChanged(nameof(IsPaymentPage));
            }
        }
    }
}
