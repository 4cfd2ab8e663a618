using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.SaleCart.Default.Model;
using Evvevo.POS.SaleCart.DMSDefault.Model;
using Evvevo.POS.SaleCart.Lubricant;
using Evvevo.POS.SaleCart.Lubricant.Model;
using Evvevo.POS.SaleCart.Optical;
using Evvevo.POS.SaleCart.Optical.Model;
using Evvevo.POS.SaleCart.Pharmacy;
using Evvevo.POS.SaleCart.Pharmacy.Model;
using Evvevo.POS.SaleCart.Restaurant;
using Evvevo.POS.SaleCart.Restaurant.Model;
using Evvevo.POS.Tests.Client;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Xunit;

namespace Evvevo.POS.Tests.Plugins
{
    /// <summary>
    /// The carts read the configured view when they are made, so these share the
    /// ConfigFileResolver collection. The WPF view models that show the lines need WPF controls
    /// at run time; the carts beneath them are tested here, and the shipped ones as the client's
    /// own build output holds them. Sales/SellingTests has the cart the sales screen builds.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class SaleCartTests : IDisposable
    {
        public void Dispose()
        {
            CoreConfiguration.Instance = null;
            ConfigFileResolver.ConfigInfo = null;
        }

        [Fact]
        public void EachVerticalCart_HoldsTheLinesAddedAndTheSelectedLine()
        {
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { View = View.Touch };
            var verticals = new (SaleCartExtensionBase, Product)[]
            {
                (new PharmacyExtension(), new Product { Name = "Amoxicillin 500", Quantity = 2, SkuDetail = new SkuDetail { ManufacturerBatch = "B-17", ExpiresAt = new DateTimeOffset(2027, 3, 31, 0, 0, 0, TimeSpan.Zero) } }),
                (new OpticalExtension(), new Product { Name = "Progressive lens", Quantity = 1, OpticalDetail = new OpticalDetail { Prescription = new OptPrescription { PrescriptionName = "Rx 2211" } } }),
                (new RestaurantExtension(), new Product { Name = "Masala dosa", Quantity = 3, OrderTypeId = 2, OrderItemId = 41 }),
                (new LubricantExtension(), new Product { Name = "Engine oil 20W-40", Meters = 3.5 })
            };

            foreach (var (extension, line) in verticals)
            {
                SaleCartBase cart = extension.BuildNew();
                var lines = new ObservableCollection<Product> { new Product { Name = "Carry bag", Quantity = 1 }, line };

                Assert.Equal(View.Touch, cart.CurrentView);
                Assert.True(cart.OnAddProduct(lines, line).Result);
                Assert.Same(lines, ((dynamic)cart).BillItem);
                Assert.Same(line, cart.GetSelectedProduct().Result);

                cart.OnSelectProduct(lines[0]);
                Assert.Same(lines[0], cart.GetSelectedProduct().Result);
                cart.OnSelectProduct("not a line");
                Assert.Null(cart.GetSelectedProduct().Result);
            }
        }

        [Fact]
        public void EachShippedCartIsBuiltByTheUidOfItsCart_AndDmsDefaultByNone()
        {
            // As the client's start makes the configuration, over the Extensions folder it ships.
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { View = View.Touch, ExtensionFolderPath = Path.Combine(ClientStartTests.ClientOutput, "Extensions") };
            CoreConfiguration.Instance = new RuntimeConfiguration<IPaymentWPFExtension, IProductSearchWPFExtension, IBillGridCustomizationWPFExtension, IExportWPFExtension,
                IProductInputWPFExtension, ISaleCartWPFExtension, ICustomerWPFExtension, IIntegrationWPFExtension>(null, null, null, null, null, null, null, null);
            var shipped = new[]
            {
                (DefaultSaleCart.DefaultExtensionUID, "Default"), (LubricantSaleCart.LubricantExtensionUID, "Lubricant"),
                (OpticalSaleCart.DefaultExtensionUID, "Optical"), (PharmacySaleCart.PharmacyExtensionUID, "Pharmacy"), (RestaurantSaleCart.RestaurantExtensionUID, "Restaurant")
            };

            foreach (var (uid, name) in shipped)
            {
                SaleCartBase cart = CoreConfiguration.Instance.BuildNewSaleCart(uid);
                Assert.Equal((name, uid), (cart.Name, cart.ExtensionUID));
                Assert.Equal("SaleCarts", CoreConfiguration.Instance.SaleCartFactory.GetExtension(uid).CategoryName);
            }
            Assert.Equal(shipped.Select(i => i.Item2).OrderBy(i => i), CoreConfiguration.Instance.SaleCartFactory.GetExtensions().Select(i => i.Name).OrderBy(i => i));
            // The cart of the distribution (Default) vertical has no WPF part: the client, which
            // finds sale carts as ISaleCartWPFExtension, has none to build.
            Assert.Null(CoreConfiguration.Instance.BuildNewSaleCart(DMSDefaultSaleCart.DMSDefaultExtensionUID));
        }
    }
}
