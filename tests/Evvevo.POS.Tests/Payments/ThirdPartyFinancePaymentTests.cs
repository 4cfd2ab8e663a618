/*
 * Exercises the third-party finance tender through its configuration editor. Open builds the
 * tender, marks it express or not, and sets its payable amount to the bill, all before the editor
 * is created. The tests type an amount into UIEnterAmount and read the tender's acceptance and the
 * wrapper's paid amount and balance. Each test holds a TillSettings for its duration, so the
 * static settings are restored afterwards.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Payments.ThirdPartyFinance.Model;
using Evvevo.POS.Payments.ThirdPartyFinance.WPF;
using Evvevo.POS.Payments.ThirdPartyFinance.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Third-party finance tender: the amount the finance company pays is entered on the
    /// configuration view model. The tender itself calls no server; the delivery order lookup
    /// (getDoDetails on the cloud API) sits behind the sales screen's DO dialog (Platform.SalesCustomization), which is WPF.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class ThirdPartyFinancePaymentTests
    {
        private static (ThirdPartyFinancePayment Payment, ThirdPartyFinancePaymentConfigurationViewModel ViewModel) Open(PaymentWrapper wrapper, bool expressTender = false)
        {
            return TillSettings.Tender<ThirdPartyFinancePayment, ThirdPartyFinancePaymentConfigurationViewModel>(new ThirdPartyFinancePaymentWPF(), wrapper, payment =>
            {
                payment.IsExpressTender = expressTender;
                // PayableAmount is set from the wrapper's full Amount, not from the part left
                // after AlreadyPaid.
                payment.PayableAmount = wrapper.Amount;
            });
        }

        [Fact]
        public async Task FinancedPartOfTheBill_IsTenderedAndTheRestStaysToPay()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(new PaymentWrapper { Amount = 1000, AlreadyPaid = 100 });
            var beforeAmount = payment.AreParametersOk();

            // Worked through: the bill is 1000 with 100 already paid. The 600 financed is paid,
            // and the balance comes to 600 + 100 - 1000 = -300, shown with the still-remaining
            // text.
            viewModel.UIEnterAmount = "600";
            var result = await payment.OnPerformPaymentCustomization(CancellationToken.None);

            Assert.False(beforeAmount);
            Assert.True(payment.AreParametersOk());
            Assert.Equal((600d, -300d), (payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.Balance));
            Assert.Equal(Resources.PaymentsExtension_Still_Remaining, viewModel.UIBalanceText);
            Assert.True(payment.IsCustomerNeed);
            Assert.True(result.Result.IsSuccess);
        }

        [Fact]
        public void ExpressTenderMustCoverTheWholeBill_AndAZeroEntryIsRefused()
        {
            using var settings = new TillSettings();
            var (express, expressViewModel) = Open(new PaymentWrapper { Amount = 1000, AlreadyPaid = 100 }, expressTender: true);
            var (payment, viewModel) = Open(new PaymentWrapper { Amount = 1000 });

            // On the express tender, 900 (the part not already paid) is refused, and only 1000,
            // the whole bill, is accepted, leaving a balance of 0. Each result is read into a
            // variable before the next entry replaces the amount.
            expressViewModel.UIEnterAmount = "900";
            var short900 = express.AreParametersOk();
            expressViewModel.UIEnterAmount = "1000";
            viewModel.UIEnterAmount = "300";
            var with300 = payment.AreParametersOk();
            // On the ordinary tender, 300, part of the bill, is accepted, while 0 is refused.
            viewModel.UIEnterAmount = "0";

            Assert.False(short900);
            Assert.True(express.AreParametersOk());
            Assert.Equal(0, express.PaymentWrapper.Balance);
            Assert.True(with300);
            Assert.False(payment.AreParametersOk());
        }
    }
}
