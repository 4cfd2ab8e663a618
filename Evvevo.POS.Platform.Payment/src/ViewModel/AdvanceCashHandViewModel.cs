/*
 * Runs the dialog where the cashier enters an advance cash amount, capped at the cart total minus
 * its net loan amount. The constructor reads the rounding and keyboard-direction settings,
 * computes the cap and its display text, and builds four quick-pick amounts from the cap. Typed
 * text goes through UIHandCash, which stores the text and, when it parses as a plain non-negative
 * number, updates HandCash. Picking a quick amount goes through the same setter. CanValidate
 * accepts only non-empty text with at most one dot whose HandCash does not exceed the cap.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public class AdvanceCashHandViewModel : OkCancelViewModel<PaymentLibViewModel>
    {
        /// <summary>
        /// handCash holds the last successfully parsed amount, while uiHandCash holds the text
        /// shown, so the two can differ after rejected input.
        /// </summary>
        private double handCash;
        private string uiHandCash;
        int decimalPlaces;
        double maximumAdvanceAmount;
        string maximumAdvanceAmountWithCurrency;
        string advanceMessage;
        ICommand denominationClickCommand;
        bool rightToLeft;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvanceCashHandViewModel"/> class.
        /// </summary>
        public AdvanceCashHandViewModel(PaymentLibViewModel model)
            : base(model, null, null, true, null, false, true)
        {
            handCash = 0;
            uiHandCash = "0.00";
            base.Content = model;
            // Without a configuration factory this is 0, so right-to-left quick picks get a bare
            // trailing dot and no zeros.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            
            RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
            // Goes through the setter, so the same parsing rules decide whether HandCash is
            // recomputed from the formatted text.
            UIHandCash = DoubleHelper.RoundedString(handCash);
            Model = model;
            // Cap is total minus net loan, for example 500 - 120 = 380; a missing cart counts both
            // as 0, giving a cap of 0.
            MaximumAdvanceAmount = (Model?.CartSegment?.TotalAmount ?? 0) - (Model?.CartSegment?.TotalNetLoanAmount ?? 0);
            MaximumAdvanceAmountWithCurrency = DoubleHelper.RoundedStringWithCurrency(MaximumAdvanceAmount);
            // A null CartSegment makes the lifted comparison false, so the order-amount text is
            // shown.
            AdvanceMessage = Model?.CartSegment?.TotalNetLoanAmount > 0 ? Resources.Maximum_Advance_Amount : Resources.Order_Amount;
            // Built once from the cap here; later changes to MaximumAdvanceAmount do not rebuild
            // the list.
            DenominationList = CalculateCashDenomination(MaximumAdvanceAmount);
        }

        public ICommand DenominationClickCommand
        {
            // Created on first access and cached; each click passes the denomination string the
            // button shows.
            get => denominationClickCommand ?? (denominationClickCommand = new RelayCommand<string>(BindDenominationValue));
        }

        /// <summary>
        /// Gets or sets the decimal places.
        /// </summary>
        /// <value>
        /// The decimal places.
        /// </value>
        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                decimalPlaces = value;

                this.OnPropertyChanged("DecimalPlaces");
            }
        }

        /// <summary>
        /// Gets or sets the maximum advance amount.
        /// </summary>
        /// <value>
        /// The maximum advance amount.
        ///
        /// </value>
        public double MaximumAdvanceAmount
        {
            get
            {
                return maximumAdvanceAmount;
            }
            set
            {
                maximumAdvanceAmount = value;

                this.OnPropertyChanged("MaximumAdvanceAmount");
            }
        }

        public PaymentLibViewModel Model
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the hand cash.
        /// </summary>
        /// <value>
        /// The hand cash.
        /// </value>
        public double HandCash
        {
            get
            {
                return handCash;
            }
            set
            {
                handCash = value;
                this.OnPropertyChanged("HandCash");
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
                // Null or empty text is stored but leaves HandCash unchanged; CanValidate then
                // rejects it.
                if (string.IsNullOrEmpty(value))
                {
                    uiHandCash = value;
                }

                // Text with more than one dot is kept for display, but HandCash keeps its last
                // parsed value, so validation rejects the text.
                if (!string.IsNullOrEmpty(value) && value.Count(x => x.Equals('.')) > 1)
                {
                    uiHandCash = value;
                }
                else if (!string.IsNullOrEmpty(value) && !value.Contains("-") && value.Count(x => x.Equals('.')) <= 1 && value.First() != '.' && value.CheckDigits(false, 0))
                {
                    // Reached only with no minus sign, at most one dot, no leading dot and a
                    // CheckDigits pass. For example "12.5" sets HandCash to 12.5, while "-3" or
                    // ".5" change neither field.
                    uiHandCash = value;
                    HandCash = value.ConvertDouble();
                }

                // Raised even when the text was rejected, so the bound control is refreshed with
                // the previously stored text.
                this.OnPropertyChanged("UIHandCash");
            }
        }

        public string MaximumAdvanceAmountWithCurrency
        {
            get
            {
                return maximumAdvanceAmountWithCurrency;
            }
            set
            {
                maximumAdvanceAmountWithCurrency = value;

                this.OnPropertyChanged("MaximumAdvanceAmountWithCurrency");
            }
        }

        public string AdvanceMessage
        {
            get
            {
                return advanceMessage;
            }
            set
            {
                advanceMessage = value;

                this.OnPropertyChanged("AdvanceMessage");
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
                this.OnPropertyChanged("RightToLeft");
            }
        }

        public List<string> DenominationList
        {
            get; set;
        }

        /// <summary>
        /// Offers the cap and 75%, 50% and 25% of it, each rounded up. For example, a cap of 380.40
        /// gives 381, 286 (from 285.3), 191 (from 190.2) and 96 (from 95.1).
        /// </summary>
        private List<string> CalculateCashDenomination(double totalAmount)
        {
            List<string> denominatonList = new List<string>
            {
                Math.Ceiling(totalAmount).StringWithCurrency(),
                Math.Ceiling(totalAmount * 0.75).StringWithCurrency(),
                Math.Ceiling(totalAmount * 0.50).StringWithCurrency(),
                Math.Ceiling(totalAmount * 0.25).StringWithCurrency()
            };
            
            return denominatonList;
        }

        private void BindDenominationValue(string denomination)
        {
            // Drops the first character of the displayed denomination and appends a dot.
            string value = denomination.Substring(1) + ".";
            if (RightToLeft)
            {
                // Right-to-left entry gets the dot plus DecimalPlaces zeros, so "381" with 2
                // places becomes "381.00".
                UIHandCash = value.PadRight(value.Length + DecimalPlaces, '0');
            }
            else
            {
                // Otherwise only the whole number without the dot is used, for example "381".
                UIHandCash = denomination.Substring(1);
            }
        }

        /// <summary>
        /// Determines whether this instance [can validate] the specified w.
        /// </summary>
        /// <param name="w">The w.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can validate] the specified w; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanValidate(Window w)
        {
            try
            {
                // Requires non-empty text with at most one dot and an amount not above the cap; if
                // evaluating this throws, the error is logged and only the base check decides.
                return base.CanValidate(w) && !string.IsNullOrEmpty(UIHandCash) && UIHandCash.Count(x => x.Equals('.')) <= 1 && HandCash <= MaximumAdvanceAmount;
            }
            catch (Exception ex)
            {
                Log.Error(ex, System.Reflection.MethodBase.GetCurrentMethod());
            }

            // Reached only when evaluating the full check threw.
            return base.CanValidate(w);
        }
    }
}
