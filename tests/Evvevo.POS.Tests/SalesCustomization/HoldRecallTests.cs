using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SalesCustomization;
using Evvevo.POS.Platform.SalesCustomization.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.Payments;
using Evvevo.POS.Tests.Sales;
using Evvevo.POS.WPF.Shared.ViewModel;
using Moq;
using Xunit;

namespace Evvevo.POS.Tests.SalesCustomization
{
    /// <summary>
    /// Sales customization (146): Hold, as the screen's hold button and the client's hold key run
    /// it (SalesCustomizationLibraryAccess.PerformHoldBill), parks the sale's cart with its bill
    /// discount, other charges and salesman in the program's hold tables and opens a new sale; a
    /// recalled bill comes back with its discount. The client's bridges are mocks over the cart
    /// and its lines.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class HoldRecallTests : IDisposable
    {
        private readonly TillSettings settings = new TillSettings();
        // The hold tables as 022 MasterTableOperations creates them.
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
        /// A sale of two at 100 with a 10% bill discount and a delivery charge of 25, held through
        /// the hold button, and recalled into the new sale that the hold opened: the recalled bill
        /// is taxed and totalled by the sales screen's grid (018) with its discount, as before the
        /// hold. The recall button shows the held bills in a dialog, which can't open here; the
        /// test runs what the dialog's OK runs, the recall of the chosen bill (ReCallAsync) and its
        /// refresh (RecallAsyncSuccess).
        /// </summary>
        [Fact]
        public async Task RecalledBillComesBackWithItsBillDiscount()
        {
            using var till = await Till.OpenAsync();
            AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula = false;
            till.AddProduct(101, "Rice 5kg", "8900000000001", 100, 10);
            using var sales = new SalesScreen(till, CartType.Invoice);
            // The sales screen and the customization screen share the client's cart and bill
            // discount, as 022's bridges do.
            var cart = new[] { sales.Cart };
            sales.Client.Setup(i => i.CartSegment).Returns(() => cart[0]);
            sales.Client.SetupProperty(i => i.BillDiscount);
            sales.Client.SetupProperty(i => i.BillDiscountMode);
            client.Setup(i => i.CartSegment).Returns(() => cart[0]);
            client.SetupSet(i => i.CartSegment = It.IsAny<CartSegment>()).Callback<CartSegment>(c => cart[0] = c);
            client.SetupSet(i => i.BillDiscount = It.IsAny<double>()).Callback<double>(v => sales.Client.Object.BillDiscount = v);
            client.SetupSet(i => i.BillDiscountMode = It.IsAny<DiscountMode>()).Callback<DiscountMode>(v => sales.Client.Object.BillDiscountMode = v);
            client.Setup(i => i.IsProductAvailable).Returns(true);
            client.Setup(i => i.GetSyncEngine()).Returns(till.SyncEngine);
            client.Setup(i => i.PerformPasswordAuthentication("HOLDBILL", It.IsAny<CancellationToken>()))
                .ReturnsAsync(new OperationResult<PasswordAuthenticationResult> { Result = PasswordAuthenticationResult.ConfigurationDisabled });
            var items = DispatchProxy.Create<IBillGridModelItems, SalesScreen.GridItems>();
            ((SalesScreen.GridItems)(object)items).Grid = sales.Grid;
            var screen = new SalesCustomizationLibraryInstance(new ViewModelBase(), sales.Cart, true)
            {
                SalesCustomizationToClientBridge = client.Object,
                CommonClientBridge = new Mock<ICommonClientBridge>().Object,
                BillGridModelItems = items
            };
            screen.AssignSalesCustomizationElements();
            sales.Grid.BillItem = new List<Product> { await till.CartLineAsync("8900000000001", 2) };
            // What the bill discount dialog's OK sets: 10 percent on the bill.
            sales.Client.Object.BillDiscount = 10;
            sales.Client.Object.BillDiscountMode = DiscountMode.Percentage;
            sales.Cart.BillDiscountMode = DiscountMode.Percentage;
            sales.Cart.BillDiscountPercentage = 10;
            sales.Grid.UpdateProductItem();
            double billed = sales.Sales.TotalViewModel.TotalAmount;

            await screen.SalesCustomizationLibraryAccess.PerformHoldBill();
            // The new sale the hold opened.
            sales.Client.Object.BillDiscount = 0;
            sales.Grid.BillItem = new List<Product>();
            sales.Grid.UpdateProductItem();
            var holds = new HoldViewModel(screen.SalesCustomizationViewModel)
            {
                SelectedHoldItem = (await new HoldRepositry().GeAllHoldsAsync(till.SyncEngine)).Result.Single()
            };
            screen.SalesCustomizationViewModel.RecallAsyncSuccess(await screen.SalesCustomizationViewModel.ReCallAsync(holds));
            await Poll.Until(() => sales.Grid.ModelBillItem?.Count == 1);

            Assert.Equal(180, billed, 2);
            Assert.Equal(20, sales.Sales.TotalViewModel.TotalBillDiscountAmount, 2);
            Assert.Equal(billed, sales.Sales.TotalViewModel.TotalAmount, 2);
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
