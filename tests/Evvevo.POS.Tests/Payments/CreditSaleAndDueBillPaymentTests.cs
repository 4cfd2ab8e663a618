/*
 * Tests the two tenders that leave a bill unpaid for now, credit sale and due bill, each opened
 * through TillSettings.Tender on a bill of 100. The checks are that both refuse more than what is
 * owed and what each prefills. They also check the flags the payment screen reads: a credit sale
 * needs a customer and a credit-limit check, and a due bill does not work with split payment.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Payments.CreditSale.Model;
using Evvevo.POS.Payments.CreditSale.WPF;
using Evvevo.POS.Payments.CreditSale.WPF.ViewModel;
using Evvevo.POS.Payments.DueBill.Model;
using Evvevo.POS.Payments.DueBill.WPF;
using Evvevo.POS.Payments.DueBill.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Tenders that leave the bill (partly) unpaid: credit sale, charged to the customer, and due
    /// bill. The customer's credit limit itself is checked by the payment screen (Platform.Payment), which reads
    /// IsCheckCustomerCreditLimit.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CreditSaleAndDueBillPaymentTests
    {
        [Fact]
        public void CreditSale_TakesTheAmountOwedForACustomerWithACreditLimitCheck()
        {
            using var settings = new TillSettings();
            // 40 of 100 is paid, so 60 is owed. 75 is refused; 60 is accepted with a balance of
            // $0.00 and no exceeded flag.
            var (payment, viewModel) = TillSettings.Tender<CreditSalePayment, CreditSalePaymentConfigurationViewModel>(new CreditSalePaymentWPF(), new PaymentWrapper { Amount = 100, AlreadyPaid = 40 }, p => p.IsPaymentPage = true);

            viewModel.UIEnterAmount = "75";
            var over = payment.AreParametersOk();
            viewModel.UIEnterAmount = "60";

            Assert.True(payment.IsCustomerNeed);
            Assert.True(payment.IsCheckCustomerCreditLimit);
            Assert.False(over);
            Assert.True(payment.AreParametersOk());
            Assert.Equal(60, payment.PaymentWrapper.PaidAmount);
            Assert.False(viewModel.IsEnteredAmountExceeded);
            Assert.Equal("$0.00", viewModel.UIBalanceAmount);
        }

        [Fact]
        public void CreditSaleUnderExpressTender_IsPrefilledWithTheWholeAmount()
        {
            using var settings = new TillSettings();

            // Under express tender with nothing paid, the whole 100 is prefilled as "100", with no
            // decimals, unlike the due bill's "60.00".
            var (payment, viewModel) = TillSettings.Tender<CreditSalePayment, CreditSalePaymentConfigurationViewModel>(new CreditSalePaymentWPF(), new PaymentWrapper { Amount = 100 }, p => p.IsExpressTender = true);

            Assert.Equal("100", viewModel.UIEnterAmount);
            Assert.True(payment.AreParametersOk());
            Assert.Equal(100, payment.PaymentWrapper.PaidAmount);
        }

        [Fact]
        public void DueBill_IsPrefilledWithWhatIsStillOwedAndRefusesMore()
        {
            using var settings = new TillSettings();
            // The due bill prefills the 60 owed as "60.00" and passes without typing. 61, one
            // above that, is refused. The note typed is copied into the wrapper.
            var (payment, viewModel) = TillSettings.Tender<DueBillPayment, DueBillPaymentConfigurationViewModel>(new DueBillPaymentWPF(), new PaymentWrapper { Amount = 100, AlreadyPaid = 40 });
            var prefilled = (viewModel.UIEnterAmount, payment.PaymentWrapper.PaidAmount, payment.AreParametersOk());

            viewModel.Note = "Pay on Friday";
            viewModel.UIEnterAmount = "61";

            Assert.Equal(("60.00", 60d, true), prefilled);
            Assert.False(payment.AreParametersOk());
            Assert.Equal("Pay on Friday", payment.PaymentWrapper.Note);
            Assert.False(payment.IsWorkWithSplitPayment);
            Assert.Equal(PaymentCatagory.DUE_BILL, payment.Catagory);
        }
    }
}
