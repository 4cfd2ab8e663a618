/*
 * Tests the coupon tender. Open builds a wrapper for a bill of 200 with one cash and one coupon
 * payment type, plus one coupon series that holds a single 50 denomination. allowDenominations
 * decides whether the coupon type takes denomination lines or a typed amount. Tests add or remove
 * lines through the view model's commands, or type an amount, and then check PaidAmount, Balance
 * and AreParametersOk.
 */
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.Coupon.Model;
using Evvevo.POS.Payments.Coupon.WPF;
using Evvevo.POS.Payments.Coupon.WPF.ViewModel;
using Xunit;
using PaymentMaster = Evvevo.POS.CoreHelper.DataBase.Models.Payment;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Coupon tender: the configuration view model offers the COUPON payment types and coupon
    /// series, adds coupon lines (value x count) and checks the coupon value against what is owed.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CouponPaymentTests
    {
        private static (CouponPayment Payment, CouponPaymentConfigurationViewModel ViewModel) Open(bool allowDenominations)
        {
            // Only the coupon entry, Id 9, is expected in viewModel.Payments. CouponId 2 ties the
            // 50 denomination to the Meal series, and the added line carries both ids.
            var wrapper = new PaymentWrapper
            {
                Amount = 200,
                Payments = new List<PaymentMaster>
                {
                    new PaymentMaster { Id = 4, Name = "Cash", Type = "CASH" },
                    new PaymentMaster { Id = 9, Name = "Meal coupon", Type = "coupon", AllowDenominations = allowDenominations, ShowPosDenominations = allowDenominations }
                },
                CouponMasters = new List<CouponMaster>
                {
                    new CouponMaster { Id = 2, Description = "Meal", Denominations = new List<CouponDenomination> { new CouponDenomination { Value = 50, CouponId = 2 } } }
                }
            };
            return TillSettings.Tender<CouponPayment, CouponPaymentConfigurationViewModel>(new CouponPaymentWPF(), wrapper);
        }

        [Fact]
        public void CouponLines_AddUpToThePaidAmount()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(allowDenominations: true);

            // 3 coupons of 50 make a line worth 150. Against 200 owed this gives PaidAmount 150
            // and Balance −50, and the payment is accepted.
            viewModel.UIQty = "3";
            viewModel.AddDenominationCommand.Execute(null);

            Assert.Equal(new[] { "Meal coupon" }, viewModel.Payments.Select(i => i.Name));
            var line = Assert.Single(payment.PaymentWrapper.DenominationHelpers);
            Assert.Equal((50d, 3, 150d, 9L, 2), (line.Value, line.Count, line.TotalValue, line.PaymentId, line.CouponId));
            Assert.Equal(150, payment.PaymentWrapper.PaidAmount);
            Assert.Equal(-50, payment.PaymentWrapper.Balance);
            Assert.True(payment.AreParametersOk());
        }

        [Fact]
        public void CouponValue_OverWhatIsOwedIsRefusedAndRemovingTheLineClearsIt()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(allowDenominations: true);
            // 5 × 50 = 250 exceeds the 200 owed, so the payment is refused. DeleteCloseCommand,
            // given that line, removes it, and with no lines left the payment fails.
            viewModel.UIQty = "5";

            viewModel.AddDenominationCommand.Execute(null);
            var overpaid = payment.AreParametersOk();
            viewModel.DeleteCloseCommand.Execute(payment.PaymentWrapper.DenominationHelpers.Single());

            Assert.False(overpaid);
            Assert.Empty(payment.PaymentWrapper.DenominationHelpers);
            Assert.False(payment.AreParametersOk());
        }

        [Fact]
        public void TypedCouponValue_WithoutDenominationsMayNotPassWhatIsOwed()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(allowDenominations: false);

            // Without denominations the value is typed: 250 is over 200 and refused, while 120 is
            // accepted.
            viewModel.UIEnterAmount = "250";
            var over = payment.AreParametersOk();
            viewModel.UIEnterAmount = "120";

            Assert.False(over);
            Assert.True(payment.AreParametersOk());
            Assert.Equal(120, payment.PaymentWrapper.PaidAmount);
        }
    }
}
