/*
 * Exercises the loyalty tender through the editor the payment screen opens. Each test builds a
 * programme and a customer and hands them to TillSettings.Tender. It then sets UiRedeemPoint, the
 * only input, and reads back the tender's acceptance and the wrapper's redeemed points and
 * amounts. The tests expect that one entry to recompute the eligible amount, the redeem amount,
 * the paid amount and the balance. Each test holds a TillSettings in a using, so the static app
 * settings are put back when it ends.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Payments.Loyalty.Model;
using Evvevo.POS.Payments.Loyalty.WPF;
using Evvevo.POS.Payments.Loyalty.WPF.ViewModel;
using Xunit;
using CustomerModel = Evvevo.POS.CoreHelper.DataBase.Models.Customer;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Loyalty tender: the customer's points of a points-based programme are redeemed at the rate
    /// of the programme's slab (here 100 points = 5.00).
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class LoyaltyPaymentTests
    {
        /// <summary>
        /// Builds a fresh tender on a bill of 50 with one active programme (Id 1). Its single slab
        /// spans 0 to 1000 and pays 5 for every 100 points. The customer holds customerPoints under
        /// LoyaltyCode 1, the programme's Id. With withCustomer false the wrapper's customer is
        /// null.
        /// </summary>
        private static (LoyaltyPayment Payment, LoyaltyPaymentConfigurationViewModel ViewModel) Open(double customerPoints, double minimumRedeemPoint = 0, bool withCustomer = true)
        {
            var programme = new LoyaltyProgram
            {
                Id = 1,
                IsActive = true,
                MinimumRedeemPoint = minimumRedeemPoint,
                SlabDetails = new List<LoyaltySlabDetail> { new LoyaltySlabDetail { StartValue = 0, EndValue = 1000, Points = 100, PointsAmount = 5 } }
            };
            var customer = new CustomerModel { LoyaltyPoints = new List<LoyaltyPoint> { new LoyaltyPoint { LoyaltyCode = 1, LoyaltyPoints = customerPoints } } };
            var wrapper = new PaymentWrapper { Amount = 50, Customer = withCustomer ? customer : null, LoyaltyPrograms = new List<LoyaltyProgram> { programme } };
            return TillSettings.Tender<LoyaltyPayment, LoyaltyPaymentConfigurationViewModel>(new LoyaltyPaymentWPF(), wrapper);
        }

        [Fact]
        public void RedeemedPoints_PayTheirValueAtTheSlabRate()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(customerPoints: 300);
            var onOpen = payment.AreParametersOk();

            // Worked through: 300 points at 5 per 100 make 15 eligible. Entering 200 points makes
            // 10, which is paid against the bill of 50, and the wrapper reports the balance as
            // -40.
            viewModel.UiRedeemPoint = "200";

            // Nothing has been entered when the editor opens, so the tender is not yet acceptable.
            Assert.False(onOpen);
            Assert.Equal(15, viewModel.EligibleAmount);
            Assert.Equal("10", viewModel.UiRedeemAmount);
            Assert.True(payment.AreParametersOk());
            Assert.Equal((200d, 10d, 10d, -40d), (payment.PaymentWrapper.RedeemPoints, payment.PaymentWrapper.RedeemPointsInAmount, payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.Balance));
            Assert.Equal(300, payment.PaymentWrapper.TotalRedeemPoints);
        }

        [Fact]
        public void PointsBeyondTheCustomersBalance_PayNothing()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(customerPoints: 300);

            // 400 is more than the 300 the customer holds, so the test expects the excess warning
            // to show and nothing to be paid.
            viewModel.UiRedeemPoint = "400";

            Assert.False(payment.AreParametersOk());
            Assert.Equal("Visible", TillSettings.Visibility(viewModel, "ExcessEligiblePointVisibility"));
            Assert.Equal(0, payment.PaymentWrapper.PaidAmount);
        }

        [Fact]
        public void PointsRaisedBeyondTheBalanceAfterAValidEntry_AreRefused()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(customerPoints: 300);

            viewModel.UiRedeemPoint = "200";
            // A valid 200 entered first must not stay accepted once the entry is raised to 400.
            viewModel.UiRedeemPoint = "400";

            Assert.False(payment.AreParametersOk());
        }

        [Fact]
        public void BelowTheMinimumRedemption_NoPointsCanBeEntered()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(customerPoints: 300, minimumRedeemPoint: 500);

            // The programme needs at least 500 points and the customer has 300. The eligible
            // amount is therefore 0, and the message ends with the minimum in brackets.
            viewModel.UiRedeemPoint = "100";

            Assert.Equal(0, viewModel.EligibleAmount);
            Assert.Equal(Resources.Extension_Insufficient_Redemption + "(500)", viewModel.ValidationMessage);
            Assert.False(payment.AreParametersOk());
            Assert.Equal(0, payment.PaymentWrapper.RedeemPoints);
        }

        [Fact]
        public void WithoutACustomerOrAProgrammeTheyHoldPointsIn_NothingCanBeRedeemed()
        {
            using var settings = new TillSettings();
            // Two editors are opened: one with no customer at all, and one whose customer has 0
            // points in the programme. Both must refuse the tender.
            var (withoutCustomer, noCustomerViewModel) = Open(customerPoints: 300, withCustomer: false);
            var (noPoints, noPointsViewModel) = Open(customerPoints: 0);

            Assert.False(noCustomerViewModel.IsCustomerAvailable);
            Assert.False(withoutCustomer.AreParametersOk());
            Assert.Equal(Resources.Customer_Invalid_LoyaltyProgram, noPointsViewModel.ValidationMessage);
            Assert.False(noPoints.AreParametersOk());
        }
    }
}
