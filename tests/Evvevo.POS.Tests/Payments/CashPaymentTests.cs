/*
 * Tests the cash tender through its configuration view model. Open builds a CashPayment on a
 * wrapper holding the bill amount and the amount already paid, with the express-tender flag and
 * the cart type set on the payment. Each test then types into UIEnterAmount and checks
 * AreParametersOk, PaidAmount, Balance and the view model's display properties. The cases are
 * change on an overpayment, the express-tender refusal of a shortfall, refusal when nothing is
 * owed or the entry is zero, a prefill under custom payment groups, and the denomination buttons
 * for India.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.Cash.Model;
using Evvevo.POS.Payments.Cash.WPF;
using Evvevo.POS.Payments.Cash.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Cash tender: CashExtension builds the CashPayment, CashPaymentWPF gives its configuration
    /// view model, where the amount typed is checked and the balance worked out. No SyncEngine is
    /// given, so no stored denominations are found.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CashPaymentTests
    {
        /// <summary>
        /// The cart type defaults to Invoice; only the denomination test passes FromSale.
        /// </summary>
        private static (CashPayment Payment, CashPaymentConfigurationViewModel ViewModel) Open(double amount, double alreadyPaid, bool expressTender = false, CartType cartType = CartType.Invoice)
        {
            return TillSettings.Tender<CashPayment, CashPaymentConfigurationViewModel>(new CashPaymentWPF(), new PaymentWrapper { Amount = amount, AlreadyPaid = alreadyPaid }, payment =>
            {
                payment.IsExpressTender = expressTender;
                payment.CartType = cartType;
            });
        }

        [Fact]
        public async Task CashReceived_GivesChangeAndCompletesThePayment()
        {
            using var settings = new TillSettings();
            // 60 is owed (100 − 40), and with nothing typed yet the payment is not ready.
            var (payment, viewModel) = Open(100, 40);
            Assert.False(payment.AreParametersOk());

            // 80 against 60 owed gives Balance 20 as change and IsZeroBalance "2". In the next
            // test a negative balance gives "1".
            viewModel.UIEnterAmount = "80";
            var performed = await payment.OnPerformPaymentCustomization(CancellationToken.None);

            Assert.True(payment.AreParametersOk());
            Assert.Equal(80, payment.PaymentWrapper.PaidAmount);
            Assert.Equal(20, payment.PaymentWrapper.Balance);
            Assert.Equal("2", viewModel.IsZeroBalance);
            Assert.Equal("$20.00", viewModel.UIBalanceAmount);
            Assert.True(performed.Result.IsSuccess);
            Assert.Equal(PaymentCatagory.CASH, payment.Catagory);
        }

        [Fact]
        public void ExpressTender_RefusesAShortfallThatAPartPaymentMayLeave()
        {
            using var settings = new TillSettings();
            // Without express tender, 50 against 60 owed is accepted with Balance −10. Under
            // express tender, 70 against 100 is refused with Balance −30, and
            // ShowLessAmountWarning becomes Visible.
            var (partPayment, partViewModel) = Open(100, 40);
            var (express, expressViewModel) = Open(100, 0, expressTender: true);

            partViewModel.UIEnterAmount = "50";
            expressViewModel.UIEnterAmount = "70";

            Assert.True(partPayment.AreParametersOk());
            Assert.Equal(-10, partPayment.PaymentWrapper.Balance);
            Assert.Equal("1", partViewModel.IsZeroBalance);
            Assert.False(express.AreParametersOk());
            Assert.Equal(-30, express.PaymentWrapper.Balance);
            Assert.Equal("Visible", TillSettings.Visibility(expressViewModel, "ShowLessAmountWarning"));
        }

        [Fact]
        public void Entry_IsRefusedWhenNothingIsOwedOrTheTextIsNoAmount()
        {
            using var settings = new TillSettings();
            // The first bill is settled (50 of 50 paid), so any entry is refused and
            // ShowExcessAmountWarning is shown.
            var (settled, settledViewModel) = Open(50, 50);
            var (payment, viewModel) = Open(50, 0);

            settledViewModel.UIEnterAmount = "10";
            viewModel.UIEnterAmount = "20";
            // After "-5" the payment still passes. After "0" it fails, though PaidAmount still
            // reads 20 at the end.
            viewModel.UIEnterAmount = "-5";
            var afterMinus = payment.AreParametersOk();
            viewModel.UIEnterAmount = "0";

            Assert.False(settled.AreParametersOk());
            Assert.Equal("Visible", TillSettings.Visibility(settledViewModel, "ShowExcessAmountWarning"));
            Assert.True(afterMinus);
            Assert.Equal(20, payment.PaymentWrapper.PaidAmount);
            Assert.False(payment.AreParametersOk());
        }

        [Fact]
        public void CustomPaymentGroup_PrefillsTheAmountStillOwed()
        {
            using var settings = new TillSettings();
            // IsCustomPaymentGroup is set before Open. That makes the view model prefill "60.00"
            // (100 − 40), so the payment passes without anything being typed.
            settings.AppType.IsCustomPaymentGroup = true;

            var (payment, viewModel) = Open(100, 40);

            Assert.Equal("60.00", viewModel.UIEnterAmount);
            Assert.Equal(60, payment.PaymentWrapper.PaidAmount);
            Assert.True(payment.AreParametersOk());
        }

        [Fact]
        public void DenominationButtons_OfferRoundedUpNotesOnSaleCartsInIndia()
        {
            using var settings = new TillSettings();
            // The country is India. On a FromSale cart of 123.4 the buttons offer $124, $125,
            // $130, $140, $150 and $200. On the default Invoice cart the buttons are collapsed.
            settings.Factory.Organization = new Organization { CountryName = "India" };

            var (_, onSale) = Open(123.4, 0, cartType: CartType.FromSale);
            var (_, onInvoice) = Open(123.4, 0);

            Assert.Equal("Visible", TillSettings.Visibility(onSale, "CashDenominationVisibility"));
            Assert.Equal(new[] { "$124", "$125", "$130", "$140", "$150", "$200" }, onSale.DenominationList);
            Assert.Equal("Collapsed", TillSettings.Visibility(onInvoice, "CashDenominationVisibility"));
        }
    }
}
