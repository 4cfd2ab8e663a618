/*
 * Tests two tenders paid against a reference. In the custom tender the reference is typed into
 * Number and ends up in the wrapper's CardNumber. In the wallet, ReferenceNumber ends up in
 * WalletReferenceNumber. The checks cover refusing a point in the reference, handling amounts over
 * what is owed, and the wallet's prefill under express tender when the store preloads amounts.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Payments.CustomTender.Model;
using Evvevo.POS.Payments.CustomTender.WPF;
using Evvevo.POS.Payments.CustomTender.WPF.ViewModel;
using Evvevo.POS.Payments.Wallet.Model;
using Evvevo.POS.Payments.Wallet.WPF;
using Evvevo.POS.Payments.Wallet.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Tenders paid with a reference number: a custom tender (the store's own tender type) and a
    /// wallet.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CustomTenderAndWalletPaymentTests
    {
        [Fact]
        public void CustomTender_TakesReferenceNumberAndAmountAndRefusesMoreThanOwed()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = TillSettings.Tender<CustomTenderPayment, CustomTenderPaymentConfigurationViewModel>(new CustomTenderPaymentWPF(), new PaymentWrapper { Amount = 100, AlreadyPaid = 40 }, p => p.IsPaymentPage = true);

            // "REF.1" is refused for its point. 70 against the 60 owed is refused. With "REF1" and
            // 60 it passes, and focus is set to the Amount element.
            viewModel.Number = "REF.1";
            var withPoint = payment.AreParametersOk();
            viewModel.Number = "REF1";
            viewModel.UIEnterAmount = "70";
            var over = payment.AreParametersOk();
            viewModel.UIEnterAmount = "60";

            Assert.False(withPoint);
            Assert.False(over);
            Assert.Equal("$60.00", viewModel.UIAmountToBePaid);
            Assert.True(payment.AreParametersOk());
            Assert.Equal(("REF1", 60d), (payment.PaymentWrapper.CardNumber, payment.PaymentWrapper.PaidAmount));
            Assert.Equal("ElementName=Amount", viewModel.FocusElement);
        }

        [Fact]
        public void Wallet_TakesReferenceAndAmountAndIgnoresAnAmountOverWhatIsOwed()
        {
            using var settings = new TillSettings();
            // 30 is owed (50 − 20), and the wallet fails before any entry is made. 25 gives
            // Balance −5. The later "31" is over 30 and is dropped: UIEnterAmount stays "25" and
            // the payment still passes.
            var (payment, viewModel) = TillSettings.Tender<WalletPayment, WalletPaymentConfigurationViewModel>(new WalletPaymentWPF(), new PaymentWrapper { Amount = 50, AlreadyPaid = 20 });
            var onOpen = payment.AreParametersOk();

            viewModel.ReferenceNumber = "UPI-778";
            viewModel.UIEnterAmount = "25";
            viewModel.UIEnterAmount = "31";

            Assert.False(onOpen);
            Assert.Equal("25", viewModel.UIEnterAmount);
            Assert.True(payment.AreParametersOk());
            Assert.Equal(("UPI-778", 25d, -5d), (payment.PaymentWrapper.WalletReferenceNumber, payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.Balance));
        }

        [Fact]
        public void WalletUnderExpressTender_IsPrefilledWhenTheStorePreloadsTheAmount()
        {
            using var settings = new TillSettings();
            // ShouldPreLoadTenderAmount, together with express tender, makes the wallet prefill
            // "50.00" and leave a balance of 0.
            settings.Factory.ShouldPreLoadTenderAmount = true;

            var (payment, viewModel) = TillSettings.Tender<WalletPayment, WalletPaymentConfigurationViewModel>(new WalletPaymentWPF(), new PaymentWrapper { Amount = 50 }, p =>
            {
                p.IsExpressTender = true;
                p.PayableAmount = 50;
            });

            Assert.Equal("50.00", viewModel.UIEnterAmount);
            Assert.True(payment.AreParametersOk());
            Assert.Equal(0, payment.PaymentWrapper.Balance);
        }
    }
}
