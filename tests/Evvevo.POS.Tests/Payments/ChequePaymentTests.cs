/*
 * Tests the cheque tender. Open builds a ChequePayment on a bill of 100 with 40 already paid,
 * leaving 60 owed, and varies only the cart type. Tests set the bank, cheque number, date and
 * amount on the view model. The checks cover copying those values into the wrapper, the
 * mobile-invoice rule that needs both a selected bank and a number, and the refusal of an
 * overpayment.
 */
using System;
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.Cheque.Model;
using Evvevo.POS.Payments.Cheque.WPF;
using Evvevo.POS.Payments.Cheque.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Cheque tender: ChequeExtension builds the ChequePayment; the configuration view model takes
    /// the bank, cheque number, date and amount.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class ChequePaymentTests
    {
        /// <summary>
        /// The second entry carries ShortName and BsrCode. When it is selected, the mobile-invoice
        /// test expects these in ChequeBankShortName and ChequeBsrCode.
        /// </summary>
        private static readonly List<Banks> Banks = new List<Banks>
        {
            new Banks { Id = 0, Name = "Select Bank" },
            new Banks { Id = 3, Name = "State Bank", Branch = "Main Road", ShortName = "SB", BsrCode = "0001" }
        };

        private static (ChequePayment Payment, ChequePaymentConfigurationViewModel ViewModel) Open(CartType cartType)
        {
            return TillSettings.Tender<ChequePayment, ChequePaymentConfigurationViewModel>(new ChequePaymentWPF(), new PaymentWrapper { Amount = 100, AlreadyPaid = 40, BankDetails = Banks }, payment => payment.CartType = cartType);
        }

        [Fact]
        public void ChequeTender_TakesBankNumberDateAndAmount()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(CartType.Invoice);

            viewModel.Name = "State Bank";
            viewModel.Number = "000123";
            // The date is set ten days ahead and then to yesterday. The wrapper keeps the future
            // date, so the past date is not taken.
            viewModel.SelectedChequeDate = DateTime.Now.Date.AddDays(10);
            viewModel.SelectedChequeDate = DateTime.Now.Date.AddDays(-1);
            viewModel.UIEnterAmount = "60";

            Assert.True(payment.AreParametersOk());
            Assert.Equal("State Bank", payment.PaymentWrapper.ChequeBankName);
            Assert.Equal("000123", payment.PaymentWrapper.ChequeNumber);
            Assert.Equal(DateTime.Now.Date.AddDays(10), payment.PaymentWrapper.ChequeDate);
            Assert.Equal(60, payment.PaymentWrapper.PaidAmount);
            // Only the view model's properties were set, yet the cheque tender reports that it
            // needs a customer.
            Assert.True(payment.IsCustomerNeed);
        }

        [Fact]
        public void MobileInvoice_NeedsARealBankAndAChequeNumber()
        {
            using var settings = new TillSettings();
            // On a MobInvoiceitem cart, the amount alone fails and the amount plus a number still
            // fails. Only selecting Banks[1] makes the payment pass.
            var (payment, viewModel) = Open(CartType.MobInvoiceitem);
            viewModel.UIEnterAmount = "60";
            var onOpen = payment.AreParametersOk();

            viewModel.Number = "000123";
            var numberOnly = payment.AreParametersOk();
            viewModel.SelectedBank = Banks[1];

            Assert.False(onOpen);
            Assert.False(numberOnly);
            Assert.True(payment.AreParametersOk());
            Assert.Equal("SB", payment.PaymentWrapper.ChequeBankShortName);
            Assert.Equal("0001", payment.PaymentWrapper.ChequeBsrCode);
        }

        [Fact]
        public void Overpayment_IsRefusedThoughTheChangeIsShown()
        {
            using var settings = new TillSettings();
            var (payment, viewModel) = Open(CartType.Invoice);

            // 80 against 60 owed is refused. Balance still shows 20 of change, while PaidAmount
            // stays 0 because no valid amount was taken.
            viewModel.UIEnterAmount = "80";

            Assert.False(payment.AreParametersOk());
            Assert.Equal(20, payment.PaymentWrapper.Balance);
            Assert.Equal(0, payment.PaymentWrapper.PaidAmount);
        }
    }
}
