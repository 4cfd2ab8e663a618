/*
 * A WPF view model that takes an RRN payment amount typed by the cashier, checks it against what
 * is still owed, and writes accepted amounts and the resulting balance into the model's
 * PaymentWrapper. The constructor copies decimal places, express-tender mode, total and
 * already-paid from the model. The UIEnterAmount setter filters each entry, sets IsValidParameters
 * on the RRNPayment, and calls BalanceCalculation. That method updates the balance label,
 * BalanceVerifier and UIBalance, and UIBalance mirrors its value into PaymentWrapper.Balance.
 */
using System;
using System.Linq;
using Evvevo.POS.Payments.RRN.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Payments.RRN.WPF.ViewModel
{
    public class RRNPaymentConfigurationViewModel : ViewModelBase<Core.Extension.PaymentBase>
    {

        public RRNPaymentConfigurationViewModel(RRNPayment model) : base(model)
        {
            // A missing configuration factory falls back to zero decimal places.
            this.DecimalPlaces       = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            this.IsExpressTender     = Model.IsExpressTender;
            // This writes the backing field directly, so the setter's checks do not run and
            // PaidAmount and the balance are not computed here.
            this.uiEnterAmount       = this.IsExpressTender ? DoubleHelper.RoundedString(this.Model.PayableAmount) : string.Empty;
            this.UITotal             = this.Model.PaymentWrapper.Amount;
            this.AlreadyPaid         = this.Model.PaymentWrapper.AlreadyPaid;
        }

        #region====================== Property===========================

        public double UITotal
        {
            get;
            set;
        }

        public double AlreadyPaid
        {
            get;
            set;
        }

        public CartType CartType
        {
            get;
            set;
        }

        private string uiEnterAmount = "0.00";

        private double uiBalance = 0.0;

        private string uiBalanceText = Resources.Change_to_Give;
        
        private bool isExpressTender;

        private int decimalPlaces;

        private bool balanceVerifier = false;

       public double zeroValue { get; set; } = 0.0;

        public string UIBalanceText
        {
            get
            {
                return this.uiBalanceText;
            }

            set
            {
                this.uiBalanceText = value;
                this.OnPropertyChanged("UIBalanceText");
            }
        }

        public int DecimalPlaces
        {
            get { return this.decimalPlaces; }
            set
            {
                this.decimalPlaces = value;
                this.OnPropertyChanged("DecimalPlaces");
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
                this.OnPropertyChanged("IsExpressTender");
            }
        }

        public bool BalanceVerifier
        {
            get { return balanceVerifier; }
            set
            {
                balanceVerifier = value;
                this.OnPropertyChanged("BalanceVerifier");
            }
        }

        public string UIEnterAmount
        {
            get
            {
                return this.uiEnterAmount;
            }
            set
            {
                // The first check uses the UITotal captured in the constructor. In express-tender
                // mode the already-paid amount is ignored. Example, not express: total 100,
                // already paid 30, entry "80" gives 110 > 100, so it is rejected and the stored
                // text stays as it was.
                if (DoubleHelper.ConvertDouble(value) + (this.IsExpressTender ? 0.0 : this.AlreadyPaid) <= this.UITotal)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        this.uiEnterAmount = value;
                        // An empty entry shows the balance as if nothing was entered but marks the
                        // payment as not ready.
                        this.BalanceCalculation(0.0);
                        ((RRNPayment)this.Model).IsValidParameters = false;
                    }
                    else if (value == "." || DoubleHelper.ConvertDouble(value) == 0)
                    {
                        // A lone dot or a zero value is kept so typing can continue, as in "0."
                        // before "0.5", but it stays invalid and the balance is not recomputed.
                        this.uiEnterAmount = value;
                        ((RRNPayment)this.Model).IsValidParameters = false;
                    }
                    else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, false, 0))
                    {
                        ((RRNPayment)this.Model).IsValidParameters = true;
                        // The second limit comes from the live wrapper values. Not express: Amount
                        // 100, AlreadyPaid 30 gives a rounded remainder of 70, so "70.5" is
                        // refused even though IsValidParameters was already set true.
                        double dblInput = DoubleHelper.ConvertDouble(value);
                        double dblTotal;
                        if (this.IsExpressTender)
                            dblTotal = this.Model.PaymentWrapper.Amount;
                        else
                            dblTotal = DoubleHelper.RoundedDouble(this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid);
                        if (dblInput > 0.0 && dblInput <= dblTotal)
                        {
                            this.uiEnterAmount = value;
                            // Only an accepted amount reaches PaidAmount. Rejected entries leave
                            // the previous value in place.
                            this.Model.PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                            this.BalanceCalculation(DoubleHelper.ConvertDouble(value));
                        }
                    }   
                }

                // This is raised on every path, including rejection, so the bound view reads back
                // the stored text.
                this.OnPropertyChanged("UIEnterAmount");
            }
        }

        public double UIBalance
        {
            get
            {
                return this.uiBalance;
            }
            set
            {
                this.uiBalance = value;
                // Each balance change is copied to the wrapper, which keeps it in step with the
                // screen.
                this.Model.PaymentWrapper.Balance = this.uiBalance;
                this.OnPropertyChanged("UIBalance");
            }
        }

        /// <summary>
        /// Balance is entered plus already paid minus Amount, or entered minus Amount in express
        /// mode. Example: Amount 100, AlreadyPaid 30. Entering 50 gives -20, so "still remaining"
        /// is shown. Entering 70 gives 0, so "change to give" is shown.
        /// </summary>
        private void BalanceCalculation(double enterValue)
        {
            double balance = 0.0;
            if (this.IsExpressTender)
            {
                balance = enterValue - this.Model.PaymentWrapper.Amount;
            }
            else
            {
                balance = (enterValue + this.Model.PaymentWrapper.AlreadyPaid) - this.Model.PaymentWrapper.Amount;
            }

            if (balance >= 0.0)
            {
                this.UIBalanceText = Resources.Change_to_Give;
                this.BalanceVerifier = false;
            }
            else
            {
                // This reads the model's flag rather than the view model property. In express mode
                // a shortfall makes the payment invalid.
                if (this.Model.IsExpressTender == true)
                {
                    ((RRNPayment)this.Model).IsValidParameters = false;
                }
                this.UIBalanceText = Resources.PaymentsExtension_Still_Remaining;
                this.BalanceVerifier = true;
            }
            // Assigned through the property last, so the wrapper receives the final value.
            this.UIBalance = balance;
        }

        #endregion
    }
}
