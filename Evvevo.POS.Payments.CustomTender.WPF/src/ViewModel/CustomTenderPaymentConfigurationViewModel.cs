/*
 * Backs the custom tender amount entry screen. It validates the typed amount, marks the payment
 * model valid or invalid, and mirrors the paid amount, balance, note and card number into the
 * payment wrapper. Each empty, zero or well-formed amount runs BalanceCalculation, which sets the
 * change-or-due label, BalanceVerifier and the shown balance. The constructor sets IsExpressTender
 * and IsPaymentPage before UIEnterAmount because the setter's checks read them.
 */
using System;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Payments.CustomTender.Model;
using System.Windows;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Linq;

namespace Evvevo.POS.Payments.CustomTender.WPF.ViewModel
{
public class CustomTenderPaymentConfigurationViewModel : ViewModelBase<PaymentBase>
{
#region Private Fields
private string uiEnterAmount = "0.00";
private string uiAmountToBePaid = "0.00";
private double uiBalance = 0;
private string number;
private string note;
private string uiBalanceText = Resources.Change_to_Give;
private bool isEnteredAmountExceeded = false;
private bool isExpressTender;
private bool balanceVerifier;
private string uiBalanceAmount;
private int decimalPlaces;
private Visibility showExcessAmountWarning = Visibility.Collapsed;
private string uiCardNumber;
private bool isPaymentPage;
#endregion
public CustomTenderPaymentConfigurationViewModel(CustomTenderPayment model = null) : base(model)
{
this.IsPaymentPage = model.IsPaymentPage;
this.DecimalPlaces = ( AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0 );
this.UICardNumber = AppSettings.WebReporter.AppType.CardNumberText;
this.IsExpressTender = model.IsExpressTender;
// For a custom payment group or an express tender, the box is prefilled with what is still due: a
// total of 100 with 30 paid gives "70.00". Otherwise the box starts empty, which the setter treats
// as invalid.
if (AppSettings.WebReporter.AppType.IsCustomPaymentGroup || IsExpressTender)
{
this.UIEnterAmount = ( Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid ).RoundedString();
}
else
{
this.UIEnterAmount = string.Empty;
}

this.FocusElement = IsPaymentPage ? "ElementName=Amount" : "ElementName=ReferenceNo";
this.UITotal = Model.PaymentWrapper.Amount.RoundedStringWithCurrency();
this.AlreadyPaid = Model.PaymentWrapper.AlreadyPaid.RoundedStringWithCurrency();
this.UIBalanceAmount = this.UIBalance.RoundedStringWithCurrency();
// Going through the setters also clears the wrapper's note and card number, and it marks the card
// number valid.
this.Note = string.Empty;
this.Number = string.Empty;
// Recomputes from the stored entry text. This replaces the UIBalanceAmount set just above with the
// amount-due form.
this.BalanceCalculation(uiEnterAmount.ConvertDouble());
}
public string UITotal { get; set; }
public string AlreadyPaid { get; set; }
public string FocusElement { get; set; }

public int DecimalPlaces
{
    get { return decimalPlaces; }
    set
    {
        decimalPlaces = value;
        OnPropertyChanged("DecimalPlaces");
    }
}

public string UICardNumber
{
    get { return uiCardNumber; }
    set
    {
        uiCardNumber = value;
        OnPropertyChanged("UICardNumber");
    }
}

public string UIBalanceText
{
    get { return uiBalanceText; }
    set
    {
        uiBalanceText = value;
        OnPropertyChanged("UIBalanceText");
    }
}

public bool IsEnteredAmountExceeded
{
    get { return isEnteredAmountExceeded; }
    set
    {
        isEnteredAmountExceeded = value;
        OnPropertyChanged("IsEnteredAmountExceeded");
    }
}

public string UIBalanceAmount
{
    get { return uiBalanceAmount; }
    set
    {
        uiBalanceAmount = value;
        OnPropertyChanged("UIBalanceAmount");
    }
}

public bool IsExpressTender
{
    get { return isExpressTender; }
    set
    {
        isExpressTender = value;
        OnPropertyChanged("IsExpressTender");
    }
}

public bool IsPaymentPage
{
    get { return isPaymentPage; }
    set
    {
        isPaymentPage = value;
        OnPropertyChanged("IsPaymentPage");
    }
}

public bool BalanceVerifier
{
    get { return balanceVerifier; }
    set
    {
        balanceVerifier = value;
        OnPropertyChanged("BalanceVerifier");
    }
}

public Visibility ShowExcessAmountWarning
{
    get { return showExcessAmountWarning; }
    set
    {
        showExcessAmountWarning = value;
        OnPropertyChanged("ShowExcessAmountWarning");
    }
}

public string UIAmountToBePaid
{
    get { return uiAmountToBePaid; }
    set
    {
        uiAmountToBePaid = value;
        OnPropertyChanged("UIAmountToBePaid");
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
        // Empty or zero-valued text is kept as typed, but the payment becomes invalid and the
        // balance is computed as if nothing was entered.
        if (String.IsNullOrEmpty(value))
        {
            uiEnterAmount = value;
            this.BalanceCalculation(0);
            ( (CustomTenderPayment) Model ).IsValidParameters = false;
            ShowExcessAmountWarning = Visibility.Collapsed;
        }
        else if (value == "." || value.ConvertDouble() == 0)
        {
            uiEnterAmount = value;
            this.BalanceCalculation(0);
            ( (CustomTenderPayment) Model ).IsValidParameters = false;
            ShowExcessAmountWarning = Visibility.Collapsed;
        }
        else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && value.CheckDigits())
        {
            // Only text with no minus sign, at most one dot, no leading dot and passing
            // CheckDigits reaches this branch. Any other text leaves the stored value unchanged.
            uiEnterAmount = value;
            ( (CustomTenderPayment) Model ).IsValidParameters = true;
            var enteredAmount = value.ConvertDouble();

            // It Exceeds the Amount.
            if (enteredAmount > ( Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid ).RoundedDouble())
            {
                ((CustomTenderPayment) Model).IsValidParameters = false;
                // An amount above the rounded sum still due is kept but makes the payment invalid,
                // and PaidAmount is not updated. Only the payment page shows the warning with the
                // due sum. With a total of 100 and 30 paid, an entry of 80 exceeds 70.
                if (IsPaymentPage)
                {
                    UIAmountToBePaid = (Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid).RoundedStringWithCurrency();
                    ShowExcessAmountWarning = Visibility.Visible;
                    IsEnteredAmountExceeded = true;
                }

                this.BalanceCalculation(value.ConvertDouble());
            }

            // Exceted Entered Amount.
            else if (enteredAmount > 0)
            {
                // An entry within the due sum becomes the wrapper's PaidAmount and hides any
                // earlier excess warning.
                ShowExcessAmountWarning = Visibility.Collapsed;
                IsEnteredAmountExceeded = false;
                Model.PaymentWrapper.PaidAmount = value.ConvertDouble();
                this.BalanceCalculation(value.ConvertDouble());
            }
        }

        // Raised in every branch, including rejected input where the stored text did not change.
        OnPropertyChanged("UIEnterAmount");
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

        uiBalance = value;
        Model.PaymentWrapper.Balance = uiBalance;
        OnPropertyChanged("UIBalance");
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
        OnPropertyChanged("Note");
    }
}

public string Number
{
    get
    {
        return number;
    }

    set
    {
        // Text containing a dot is rejected: the stored number and the wrapper's card number stay
        // as they were, and the card-number flag is set false. Any other text, empty included,
        // passes the length test, is stored and copied to the wrapper.
        if (!value.Contains("."))
        {
            number = value;
            if (!(value.Length <= 0 && value.Length != 0) || String.IsNullOrEmpty(value))
            {
                ( (CustomTenderPayment) Model ).IsValidCartNumberParameters = true;
                Model.PaymentWrapper.CardNumber = number;
            }
            else
            {
                ( (CustomTenderPayment) Model ).IsValidCartNumberParameters = false;
            }
        }
        else
        {
            ( (CustomTenderPayment) Model ).IsValidCartNumberParameters = false;
        }

        OnPropertyChanged("Number");
    }
}

/// <summary>
/// A positive result is change owed and a negative one is still due. For a non-express tender, an
/// entry of 50 with 30 paid against 100 gives -20: the label reads balance to be paid,
/// BalanceVerifier is true and UIBalanceAmount shows 20. An entry of 80 gives 10 as change, and
/// UIBalanceAmount shows 0.
/// </summary>
private void BalanceCalculation(double enterValue)
{
    double result = 0;

    if (IsExpressTender)
    {
            // An express tender ignores AlreadyPaid and compares the entry with the whole total.
            result = enterValue - Model.PaymentWrapper.Amount;
    }
    else
    {
        result = enterValue + Model.PaymentWrapper.AlreadyPaid - Model.PaymentWrapper.Amount;
    }

    if (result >= 0)
    {
        UIBalanceText = Resources.Extension_Change_to_Give;
        BalanceVerifier = false;
    }
    else
    {
        // A shortfall invalidates only an express tender. Other tenders keep the validity set by
        // the UIEnterAmount setter.
        if(Model.IsExpressTender)
        {
            (( (CustomTenderPayment) Model ).IsValidParameters )= false;
        }
        UIBalanceText = Resources.Extension_BalanceToBePaid;
        BalanceVerifier = true;
    }

    // Keeps the signed rounded result, which the UIBalance setter also writes to the wrapper's
    // Balance. The display shows only a shortfall.
    UIBalance = result.RoundedDouble();
    var displayValue = UIBalance < 0 ? UIBalance : 0;
    UIBalanceAmount = Math.Abs(displayValue).RoundedStringWithCurrency();
}
}
}
