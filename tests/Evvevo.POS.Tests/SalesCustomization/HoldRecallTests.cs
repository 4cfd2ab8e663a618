using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SalesCustomization;
using Evvevo.POS.Platform.SalesCustomization.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.Payments;
using Evvevo.POS.Tests.Plugins;
using Evvevo.POS.WPF.Shared.ViewModel;
using Moq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.SalesCustomization
{
    /// <summary>
    /// Sales customization (Platform.SalesCustomization): Hold, as the screen's hold button and the client's hold key run
    /// it (SalesCustomizationLibraryAccess.PerformHoldBill), parks the sale's cart with its bill
    /// discount, other charges and salesman in the program's hold tables and opens a new sale; a
    /// recalled bill comes back with its discount. The client's bridges are mocks over the cart
    /// and its lines.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class HoldRecallTests : IDisposable
    {
        private readonly TillSettings settings = new TillSettings();
        // The hold tables as MasterTableOperations creates them.
        private readonly SyncEngine engine = Till.Database(typeof(Hold), typeof(HoldProduct), typeof(HoldOffers), typeof(HoldModifier),
            typeof(VerticlHoldObjetcts), typeof(DeliveryAddress), typeof(HomeDeliveryAttribute));
        private readonly Mock<ISalesCustomizationToClientBridge> client = new Mock<ISalesCustomizationToClientBridge> { DefaultValue = DefaultValue.Mock };
        private readonly List<Product> lines = new List<Product>
        {
            new Product { Id = 11, RowSeQ = 1, Quantity = 2, ProductType = "Standard", SelectedModifierOptions = new List<ModifierOption>() },
            new Product { Id = 12, RowSeQ = 2, Quantity = 1, ProductType = "Standard", SelectedModifierOptions = new List<ModifierOption>() }
        };

        public void Dispose()
        {
            engine.SQLiteConnection.Close();
            settings.Dispose();
        }

        /// <summary>
        /// The customization screen of a sale cart, its hold button pressed as the client presses
        /// it.
        /// </summary>
        private async Task HoldAsync(CartSegment cart, bool crashHold = false)
        {
            client.Setup(i => i.CartSegment).Returns(cart);
            client.Setup(i => i.IsProductAvailable).Returns(true);
            client.Setup(i => i.GetSyncEngine()).Returns(engine);
            client.Setup(i => i.PerformPasswordAuthentication("HOLDBILL", It.IsAny<CancellationToken>()))
                .ReturnsAsync(new OperationResult<PasswordAuthenticationResult> { Result = PasswordAuthenticationResult.ConfigurationDisabled });
            var items = new Mock<IBillGridModelItems>();
            items.Setup(i => i.ModelBillItem).Returns(lines);
            items.Setup(i => i.MultipleOfferList).Returns(new List<MultipleOffersResult>());
            var screen = new SalesCustomizationLibraryInstance(new ViewModelBase(), cart, true)
            {
                SalesCustomizationToClientBridge = client.Object,
                BillGridModelItems = items.Object
            };
            await screen.SalesCustomizationLibraryAccess.PerformHoldBill(crashHold);
        }

        [Fact]
        public async Task SaleWithDiscountChargesAndSalesmanIsHeldAndANewSaleOpened()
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

            await HoldAsync(cart);

            Hold held = (await new HoldRepositry().GeAllHoldsAsync(engine)).Result.Single();
            Assert.Equal(cart.CartId.ToString(), held.Id);
            Assert.Equal(CartType.Invoice.ToString(), held.SaleCartType);
            // An amount discount is kept as its share of the bill before the discount: 20 of 200.
            Assert.Equal(10, held.TotalBillDiscountPercentage);
            Assert.Equal(new[] { 25d, 5d, 2.5d, 0d }, new[] { held.DeliveryCharges, held.PackingCharges, held.MiscCharges, held.FreightCharges });
            Assert.Equal(7, held.SalesManId);
            Assert.Equal(new long[] { 11, 12 }, held.Products.OrderBy(p => p.RowNo).Select(p => p.ProductId));
            client.Verify(i => i.DeleteCartId(It.IsAny<CancellationToken>()));
            client.Verify(i => i.AssignNewSaleScreen(false));
        }

        /// <summary>
        /// A sale of two at 100 with a 10% bill discount (180), held with the hold button and
        /// recalled into the new sale with the recall button, the held bill taken in its dialog:
        /// the sales screen's grid (Platform.Sales) taxes and totals the recalled bill with its discount, as
        /// before the hold. The recall dialog is WPF, so the screens run on Windows' own WPF, in
        /// tests/Evvevo.POS.Tests.WindowsScreens under Wine, with the client's bridges as mocks
        /// that share its cart and bill discount.
        /// </summary>
        [Fact]
        public void RecalledBillComesBackWithItsBillDiscount()
        {
            string output = WindowsExport.RunProgram("Evvevo.POS.Tests.WindowsScreens", "Recall");

            var report = JObject.Parse(output.Split('\n').Single(i => i.StartsWith("REPORT ")).Substring("REPORT ".Length));
            Assert.Equal("HoldView", (string)Assert.Single(report["windows"])["content"]);
            Assert.Equal(180, (double)report["billed"], 2);
            Assert.Equal(20, (double)report["billDiscount"], 2);
            Assert.Equal(180, (double)report["recalled"], 2);
        }

        /// <summary>
        /// A bill of two lines, its conflicts cleared with Yes: each line is on the rebuilt bill
        /// once. The question is WPF, so this runs in tests/Evvevo.POS.Tests.WindowsScreens under
        /// Wine.
        /// </summary>
        [Fact]
        public void ClearingConflictsKeepsEachLineOnce()
        {
            string output = WindowsExport.RunProgram("Evvevo.POS.Tests.WindowsScreens", "ClearConflict");

            var report = JObject.Parse(output.Split('\n').Single(i => i.StartsWith("REPORT ")).Substring("REPORT ".Length));
            Assert.Equal(new long[] { 101, 102 }, report["lines"].ToObject<long[]>());
        }

        [Fact]
        public async Task CrashHoldIsTheOnlyOneOfferedAtStartupAndOpensNoNewSale()
        {
            await HoldAsync(new CartSegment(Guid.NewGuid()) { CartType = CartType.Invoice });
            var crashed = new CartSegment(Guid.NewGuid()) { CartType = CartType.Invoice };
            await HoldAsync(crashed, crashHold: true);

            var offered = await new HoldRepositry().GetCrashedHoldAsync(engine);

            Assert.Equal(crashed.CartId.ToString(), Assert.Single(offered.Result).Id);
            client.Verify(i => i.AssignNewSaleScreen(false), Times.Once());
        }
    }
}
