/*
 * Opens the multi-currency tender through TillSettings.Tender on a bill of 100, with currency 2 at
 * rate 3.5 and currency 3 at rate 4. The tests type amounts and rates into the view model and
 * check what the payment wrapper records. Each test creates TillSettings first so that the static
 * settings the tender reads are in place.
 */
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.MultiCurrency.Model;
using Evvevo.POS.Payments.Cash.WPF;
using Evvevo.POS.Payments.MultiCurrency.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Multi-currency tender: the amount is typed in the chosen foreign currency and converted at
    /// its exchange rate; with dynamic rates the cashier types the rate.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class MultiCurrencyPaymentTests
    {
        /// <summary>
        /// The first currency in the list is the one selected by default; the first test gets Id 2
        /// without choosing it.
        /// </summary>
        private static (MultiCurrencyPayment Payment, MultiCurrencyPaymentConfigurationViewModel ViewModel) Open()
        {
            var currencies = new List<CurrencyMaster>
            {
                new CurrencyMaster { Id = 2, Symbol = "€", ExchangeRateMasters = new List<ExchangeRateMaster> { new ExchangeRateMaster { CurrencyId = 2, ExchangeRate = 3.5 } } },
                new CurrencyMaster { Id = 3, Symbol = "£", ExchangeRateMasters = new List<ExchangeRateMaster> { new ExchangeRateMaster { CurrencyId = 3, ExchangeRate = 4 } } }
            };
            return TillSettings.Tender<MultiCurrencyPayment, MultiCurrencyPaymentConfigurationViewModel>(new MultiCurrencyPaymentWPF(), new PaymentWrapper { Amount = 100, CurrencyMasters = currencies });
        }

        [Fact]
        public void ForeignAmount_IsConvertedAtTheCurrencysExchangeRate()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open();
            // Before any amount is typed the tender is not ready to pay.
            var onOpen = payment.AreParametersOk();

            // 10 at rate 3.5 pays 35 toward the bill, leaving a balance of 35 − 100 = −65.
            viewModel.UIEnterAmount = "10";

            Assert.False(onOpen);
            // The bill in the foreign currency is 100 / 3.5 = 28.571428…, shown as 28.5715, so it
            // is rounded up at the fourth place.
            Assert.Equal("28.5715", viewModel.UICurrencyValueBasedTotal);
            Assert.True(payment.AreParametersOk());
            Assert.Equal((35d, 10d, -65d, 3.5), (payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.CurrencyAmount, payment.PaymentWrapper.Balance, payment.PaymentWrapper.ExchangeRate));
            Assert.Equal(2, ((CurrencyMaster)payment.PaymentWrapper.SelectedCurrencyMaster).Id);
        }

        [Fact]
        public void ReopenedTender_KeepsItsCurrencyAndAmount()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open();
            // Last picks currency 3 at rate 4, so 10 pays 40 and the balance is −60.
            viewModel.SelectedCurrencyGroupMaster = viewModel.CurrencyGroupMaster.Last();
            viewModel.UIEnterAmount = "10";

            // A new view model over the same payment reads the chosen currency and typed amount
            // back from the wrapper.
            var reopened = new MultiCurrencyPaymentConfigurationViewModel(payment);

            Assert.Equal((3, "10"), (reopened.SelectedCurrencyGroupMaster.Id, reopened.UIEnterAmount));
            Assert.True(payment.AreParametersOk());
            Assert.Equal((40d, 10d, -60d), (payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.CurrencyAmount, payment.PaymentWrapper.Balance));
        }

        [Fact]
        public void DynamicRate_IsTypedByTheCashierAndAZeroRateIsRefused()
        {
            using var settings = new TillSettings();
            // Set before Open so the view model takes its rate from UiExchangeRate.
            settings.BaseProduct.ConsiderDynamicExchangeRate = true;
            var (payment, viewModel) = Open();

            // 10 at the typed rate 3.2 pays 32.
            viewModel.UiExchangeRate = "3.2";
            viewModel.UIEnterAmount = "10";
            var atTypedRate = (payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.ExchangeRate, payment.AreParametersOk());
            // Changing the rate recomputes the paid amount to 10 × 3 = 30 and the balance to 30 −
            // 100 = −70.
            viewModel.UiExchangeRate = "3";
            var atChangedRate = (payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.Balance);
            // A zero rate is not taken: ExchangeRate stays at 3 and the tender is no longer ready.
            viewModel.UiExchangeRate = "0";

            Assert.Equal((32d, 3.2, true), atTypedRate);
            Assert.Equal((30d, -70d), atChangedRate);
            Assert.False(payment.AreParametersOk());
            Assert.Equal(3, viewModel.ExchangeRate);
        }

        [Fact]
        public void ForeignTotal_AlreadyExactAtTheRoundingPlaces_IsNotRoundedUp()
        {
            using var settings = new TillSettings();
            var currency = new CurrencyMaster { Id = 2, Symbol = "€", ExchangeRateMasters = new List<ExchangeRateMaster> { new ExchangeRateMaster { CurrencyId = 2, ExchangeRate = 12.5 } } };
            // 14 / 12.5 = 1.12 exactly, so no round-up at the fourth place.
            var (_, viewModel) = TillSettings.Tender<MultiCurrencyPayment, MultiCurrencyPaymentConfigurationViewModel>(new MultiCurrencyPaymentWPF(), new PaymentWrapper { Amount = 14, CurrencyMasters = new List<CurrencyMaster> { currency } });

            Assert.Equal("1.12", viewModel.UICurrencyValueBasedTotal);
        }
    }
}
