/*
 * Tests the card tender through its configuration view model: each test opens a CardPayment with
 * TillSettings.Tender, sets view-model properties as a cashier would, then reads back
 * AreParametersOk and the PaymentWrapper fields. Every test holds a TillSettings in a using block
 * for its whole run. The checks cover copying the bank and card number into the wrapper, refusing
 * a number with a decimal point, refusing an amount above what is owed, and a service charge
 * worked out on the entered amount or, under express tender, on the whole bill.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.Card.Model;
using Evvevo.POS.Payments.Card.WPF;
using Evvevo.POS.Payments.Card.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Card tender: CardExtension builds the CardPayment; the configuration view model takes the
    /// amount, the bank and the card number and checks them.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CardPaymentTests
    {
        /// <summary>
        /// Two entries: one named "Select Bank" with Id 0, and a real bank with Id 7. The first
        /// test picks TwoBanks[1] and expects "City Bank" to be copied into CardName.
        /// </summary>
        private static readonly List<Banks> TwoBanks = new List<Banks>
        {
            new Banks { Id = 0, Name = "Select Bank" },
            new Banks { Id = 7, Name = "City Bank" }
        };

        /// <summary>
        /// The lambda sets the express-tender and payment-page flags on the payment and copies
        /// wrapper.Amount into PayableAmount, so each test picks only the wrapper and those two
        /// flags.
        /// </summary>
        private static (CardPayment Payment, CardPaymentConfigurationViewModel ViewModel) Open(PaymentWrapper wrapper, bool expressTender = false, bool paymentPage = false)
        {
            return TillSettings.Tender<CardPayment, CardPaymentConfigurationViewModel>(new CardPaymentWPF(), wrapper, payment =>
            {
                payment.IsExpressTender = expressTender;
                payment.IsPaymentPage = paymentPage;
                payment.PayableAmount = wrapper.Amount;
            });
        }

        [Fact]
        public void CardTender_TakesAmountBankAndCardNumber()
        {
            using var settings = new TillSettings();
            // A bill of 100 with 40 already paid leaves 60 owed, so the 60 typed below gives
            // PaidAmount 60 and Balance 0. CardName is empty until a bank is selected.
            var (payment, viewModel) = Open(new PaymentWrapper { Amount = 100, AlreadyPaid = 40, BankDetails = TwoBanks });
            Assert.Equal(string.Empty, payment.PaymentWrapper.CardName);

            viewModel.SelectedBank = TwoBanks[1];
            viewModel.Number = "4111";
            viewModel.UIEnterAmount = "60";

            Assert.True(payment.AreParametersOk());
            Assert.Equal("City Bank", payment.PaymentWrapper.CardName);
            Assert.Equal("4111", payment.PaymentWrapper.CardNumber);
            Assert.Equal(60, payment.PaymentWrapper.PaidAmount);
            Assert.Equal(0, payment.PaymentWrapper.Balance);
            Assert.Equal(PaymentCatagory.CREDIT_CARD, payment.Catagory);
        }

        [Fact]
        public void CardNumberWithAPointOrAnAmountOverWhatIsOwed_IsRefused()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(new PaymentWrapper { Amount = 100, AlreadyPaid = 40, BankDetails = new List<Banks>() }, paymentPage: true);
            viewModel.UIEnterAmount = "50";

            // A card number that contains a decimal point fails AreParametersOk. The same amount
            // of 50 passes once the number is "4111".
            viewModel.Number = "4111.5";
            var withPoint = payment.AreParametersOk();
            viewModel.Number = "4111";
            var withNumber = payment.AreParametersOk();
            // 75 goes past the 60 owed (100 − 40). The payment is then refused,
            // IsEnteredAmountExceeded is set, and PaidAmount keeps the last accepted 50.
            viewModel.UIEnterAmount = "75";

            Assert.False(withPoint);
            Assert.True(withNumber);
            Assert.Equal("4111", payment.PaymentWrapper.CardNumber);
            Assert.False(payment.AreParametersOk());
            Assert.True(viewModel.IsEnteredAmountExceeded);
            Assert.Equal("$60.00", viewModel.UIAmountToBePaid);
            Assert.Equal(50, payment.PaymentWrapper.PaidAmount);
            // The bank list is empty here, and ShowBankTextBox is expected to be Visible.
            Assert.Equal("Visible", TillSettings.Visibility(viewModel, "ShowBankTextBox"));
        }

        [Fact]
        public void ServiceCharge_IsOnTheEnteredAmountOrOnTheWholeBillUnderExpressTender()
        {
            using var settings = new TillSettings();
            // ServiceCharge 2 is applied as a percentage. Worked through: 2% of the 50 typed is 1,
            // giving a total of $51.00. Under express tender it is 2% of the whole 200, which is
            // 4, giving $204.00.
            var (payment, viewModel) = Open(new PaymentWrapper { Amount = 200, ServiceCharge = 2, BankDetails = new List<Banks>() });
            var (express, expressViewModel) = Open(new PaymentWrapper { Amount = 200, ServiceCharge = 2, BankDetails = new List<Banks>() }, expressTender: true);

            viewModel.UIEnterAmount = "50";

            Assert.Equal(1, payment.PaymentWrapper.ServiceChargeAmount);
            Assert.Equal("$51.00", viewModel.UiTotalToBePaid);
            Assert.Equal(4, express.PaymentWrapper.ServiceChargeAmount);
            Assert.Equal("$204.00", expressViewModel.UiTotalToBePaid);
            Assert.True(express.AreParametersOk());
        }

        [Fact]
        public void ServiceCharge_AlreadyExactToTheCent_IsNotRoundedUpAnotherCent()
        {
            using var settings = new TillSettings();
            // 2% of 110 is exactly 2.2, and the total must read $112.20, with no extra cent added
            // by rounding up.
            var (payment, viewModel) = Open(new PaymentWrapper { Amount = 110, ServiceCharge = 2, BankDetails = new List<Banks>() }, expressTender: true);

            Assert.Equal(2.2, payment.PaymentWrapper.ServiceChargeAmount);
            Assert.Equal("$112.20", viewModel.UiTotalToBePaid);
        }
    }
}
