using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Payments.Card.WPF;
using Evvevo.POS.Payments.Card.WPF.ViewModel;
using Evvevo.POS.Payments.Cash.WPF;
using Evvevo.POS.Payments.Cash.WPF.ViewModel;
using Evvevo.POS.Platform.Payment;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Moq;
using SQLiteNetExtensions.Extensions;
using Xunit;

namespace Evvevo.POS.Tests.PaymentLibrary
{
    /// <summary>
    /// The payment page of Platform.Payment (PaymentLibViewModel) with the real Cash and Card tenders: a tender
    /// opens in the page, the cashier types the amount and presses Tender, the page shows what is
    /// still to pay or the change, and completing the payment builds, numbers and saves the sale.
    /// The client (Platform.CommonClient) is played by mocks of its bridges; the data is a till database (Till).
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class PaymentLibViewModelTests
    {
        [Fact]
        public async Task BillIsTenderedWithOneAndWithTwoTendersAndTheChangeIsSaved()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);

            // 163 due; 200 in cash gives 37 change.
            var (screens, cash) = await PaymentCounter.PayAsync(till, ("Cash", "200"));
            Assert.Equal((37d, Resources.Change_to_Give), Assert.Single(screens));
            Assert.Equal(37, cash.Balance, 2);
            var tendered = Assert.Single(cash.Payments);
            Assert.Equal(("CASH", 163d, 200d, 37d), (tendered.Type, tendered.Amount, tendered.TotalAmountGiven, tendered.BalanceGiven));

            // 163 due; 100 by card leaves 63, then 70 in cash gives 7 change.
            var (splitScreens, split) = await PaymentCounter.PayAsync(till, ("Card", "100"), ("Cash", "70"));
            Assert.Equal(new[] { (63d, Resources.Remaining_Amount), (7d, Resources.Change_to_Give) }, splitScreens);
            Assert.Equal(7, split.Balance, 2);
            Assert.Equal(new[] { ("CREDIT CARD", 100d, 0d), ("CASH", 63d, 7d) }, split.Payments.Select(i => (i.Type, i.Amount, i.BalanceGiven)));
            Assert.Equal(new long[] { 1, 2 }, new[] { cash.InvoiceNo, split.InvoiceNo });
            await Poll.Until(() => till.Connection.Find<Sale>(split.ClientUID) != null);
            Assert.NotNull(till.Connection.Find<Sale>(split.ClientUID));
        }

        /// <summary>
        /// VAT lines of a category limited to 5 per invoice: two lines of 3 go 3 and 2 on the first
        /// invoice and the last 1 on the second.
        /// </summary>
        [Fact]
        public async Task VatLinesOfALimitedCategoryAreSplitAtTheLimitOfEachInvoice()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);
            till.Connection.Insert(new Category { Id = 5, Name = "Spirits", ItemCount = 2, MaximumQuantityInVolume = 5 });
            AppSettings.WebReporter.ConfigurationFactory.RestrictOrSplitInvoiceBasedOnLimit = "1";
            var (lines, cart) = await till.TwoLineBillAsync();
            var vm = PaymentCounter.Screen(till, cart, lines, new TaskCompletionSource<Sale>()).PaymentLibViewModel;

            lines.ToList().ForEach(i => { i.TaxType = "VAT"; i.CategoryId = 5; i.Quantity = 3; i.Volume = 1; });
            var invoices = vm.SplitBillItems(lines);

            Assert.Equal(new[] { new[] { 3d, 2d }, new[] { 1d } }, invoices.Select(i => i.Select(j => j.Quantity).ToArray()).ToArray());
        }
    }
}
