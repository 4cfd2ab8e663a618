using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SalesCustomization.BusinessAccess;
using Evvevo.POS.Platform.SalesCustomization.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.SalesCustomization
{
    /// <summary>
    /// Sales customization (146): a bill with a bill discount, other charges and a salesman is held
    /// through HoldBuilder and HoldRepositry into the program's hold tables, then recalled and
    /// removed as the recall does. The screens around it (SalesCustomizationViewModel) are WPF.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class HoldRecallTests : IDisposable
    {
        private readonly TillSettings settings = new TillSettings();
        // The hold tables as 022 MasterTableOperations creates them.
        private readonly SyncEngine engine = Till.Database(typeof(Hold), typeof(HoldProduct), typeof(HoldOffers), typeof(HoldModifier),
            typeof(VerticlHoldObjetcts), typeof(DeliveryAddress), typeof(HomeDeliveryAttribute));

        public void Dispose()
        {
            engine.SQLiteConnection.Close();
            settings.Dispose();
        }

        [Fact]
        public async Task BillWithDiscountChargesAndSalesmanIsHeldRecalledAndRemoved()
        {
            var cart = new CartSegment(Guid.NewGuid())
            {
                CartType = CartType.Invoice,
                TotalAmount = 180,
                TotalBillDiscountAmount = 20,
                BillDiscountMode = DiscountMode.Amount,
                DeliveryCharge = 25,
                PackingCharge = 5,
                MiscCharges = 2.5,
                SalesMan = new SalesMan { UserId = 7, Name = "Ravi" },
                BillRemarks = "call before delivery"
            };
            var lines = new List<Product>
            {
                new Product { Id = 11, RowSeQ = 1, Quantity = 2, ProductType = "Standard", SelectedModifierOptions = new List<ModifierOption>() },
                new Product { Id = 12, RowSeQ = 2, Quantity = 1, ProductType = "Standard", SelectedModifierOptions = new List<ModifierOption>() }
            };
            var holds = new HoldRepositry();

            var built = await new HoldBuilder().GetHoldBuilderAsync(cart, null, lines, new List<MultipleOffersResult>(), false, CancellationToken.None);
            var added = await holds.AddHoldAsync(built.Result, engine);
            int heldCount = (await holds.GetHoldBillCountAsync(engine)).Result;
            Hold recalled = (await holds.GeAllHoldsAsync(engine)).Result.Single();
            var removed = await holds.RemoveHoldAsync(recalled, engine);

            Assert.True(added.Result, added.InternalException?.Message);
            Assert.Equal(1, heldCount);
            Assert.Equal(cart.CartId.ToString(), recalled.Id);
            // An amount discount is kept as its share of the bill before the discount: 20 of 200.
            Assert.Equal(10, recalled.TotalBillDiscountPercentage);
            Assert.Equal(DiscountMode.Amount.ToString(), recalled.BillDiscountMode);
            Assert.Equal(new[] { 25d, 5d, 2.5d, 0d }, new[] { recalled.DeliveryCharges, recalled.PackingCharges, recalled.MiscCharges, recalled.FreightCharges });
            Assert.Equal(7, recalled.SalesManId);
            Assert.Equal("Walk-in Customer", recalled.CustomerName);
            Assert.Equal(new long[] { 11, 12 }, recalled.Products.OrderBy(p => p.RowNo).Select(p => p.ProductId));
            Assert.True(removed.Result);
            Assert.Equal(0, (await holds.GetHoldBillCountAsync(engine)).Result);
            Assert.Empty(engine.SQLiteConnection.Table<HoldProduct>().ToList());
        }

        [Fact]
        public async Task OnlyACrashHoldIsOfferedForRecallAtStartup()
        {
            var holds = new HoldRepositry();
            var parked = await new HoldBuilder().GetHoldBuilderAsync(new CartSegment(Guid.NewGuid()), null, new List<Product>(), new List<MultipleOffersResult>(), false, CancellationToken.None);
            var crashed = await new HoldBuilder().GetHoldBuilderAsync(new CartSegment(Guid.NewGuid()), null, new List<Product>(), new List<MultipleOffersResult>(), true, CancellationToken.None);
            await holds.AddHoldAsync(parked.Result, engine);
            await holds.AddHoldAsync(crashed.Result, engine);

            var offered = await holds.GetCrashedHoldAsync(engine);

            Assert.Equal(crashed.Result.Id, Assert.Single(offered.Result).Id);
        }
    }
}
