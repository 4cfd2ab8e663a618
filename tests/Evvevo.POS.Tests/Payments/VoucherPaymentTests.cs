/*
 * Exercises the gift voucher editor. Open gives the tender one voucher with two serials, and
 * Redeem types a serial and runs the Enter command as the cashier would. The tests then read the
 * redeemed list, RestrictAdding, the cleared serial field, and the wrapper's paid amount and
 * balance. They also remove a redeemed voucher to see the tender become unacceptable again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Payments.Voucher.Model;
using Evvevo.POS.Payments.Voucher.WPF;
using Evvevo.POS.Payments.Voucher.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Gift voucher tender: a sold voucher's serial number redeems its value, capped at what is
    /// still owed. Refusals (unknown, expired or repeated serial) are told in a message window,
    /// which cannot open on Linux, so those paths are not run here.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class VoucherPaymentTests
    {
        private static (VoucherPayment Payment, VoucherPaymentConfigurationViewModel ViewModel) Open(double amount)
        {
            // GV-100 (value 50, SerialAid 11) is held in SerialNo1, and GV-200 (value 20,
            // SerialAid 12) in SerialNo2. The tests redeem both, so a serial is expected to be
            // found in either field.
            var vouchers = new List<GiftVoucher>
            {
                new GiftVoucher
                {
                    Id = 1,
                    Name = "Gift card",
                    GiftVoucherDetails = new List<GiftVoucherDetail>
                    {
                        new GiftVoucherDetail { SerialAid = 11, SerialNo1 = "GV-100", Value = 50, ValidUpto = new DateTime(1900, 1, 1) },
                        new GiftVoucherDetail { SerialAid = 12, SerialNo2 = "GV-200", Value = 20, ValidUpto = DateTime.Now.AddDays(30) }
                    }
                }
            };
            return TillSettings.Tender<VoucherPayment, VoucherPaymentConfigurationViewModel>(new VoucherPaymentWPF(), new PaymentWrapper { Amount = amount, GiftVouchers = vouchers });
        }

        private static void Redeem(VoucherPaymentConfigurationViewModel viewModel, string serialNumber)
        {
            viewModel.SerialNumber = serialNumber;
            // The command gets a null parameter, so the serial it redeems comes from SerialNumber,
            // set just above.
            viewModel.EnterClickCommand.Execute(null);
        }

        [Fact]
        public void Voucher_RedeemsNoMoreThanIsOwedAndThenStopsFurtherVouchers()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(30);
            var onOpen = payment.AreParametersOk();

            // Lower-case input is matched to GV-100. Worked through: the voucher is worth 50 but
            // only 30 is owed, so the redeemed row carries 30 and the balance reaches 0. Further
            // vouchers are then blocked and the serial field is cleared.
            Redeem(viewModel, "gv-100");

            Assert.False(onOpen);
            var redeemed = Assert.Single(viewModel.RedemedGiftVoucherDetails);
            Assert.Equal(("GV-100", 11L, 30d), (redeemed.SerialNo, redeemed.SerialAid, redeemed.Value));
            Assert.True(payment.AreParametersOk());
            Assert.True(viewModel.RestrictAdding);
            Assert.Equal((30d, 0d), (payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.Balance));
            Assert.Equal(string.Empty, viewModel.SerialNumber);
        }

        [Fact]
        public void SmallerVoucher_PaysPartOfTheBillUntilItIsRemoved()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(100);

            // GV-200 is worth 20 against a bill of 100. 20 is paid, the balance is -80, and more
            // vouchers may still be added.
            Redeem(viewModel, "GV-200");
            var partPaid = (payment.AreParametersOk(), payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.Balance, viewModel.RestrictAdding);
            // Removing the only redeemed voucher takes the total back to 0, and the tender is
            // refused again.
            viewModel.RemoveClickCommand.Execute(viewModel.RedemedGiftVoucherDetails.Single());

            Assert.Equal((true, 20d, -80d, false), partPaid);
            Assert.False(payment.AreParametersOk());
            Assert.Equal(0, viewModel.VoucherTotal);
        }
    }
}
