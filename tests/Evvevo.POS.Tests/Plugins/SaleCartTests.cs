using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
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
using Xunit;

namespace Evvevo.POS.Tests.Plugins
{
    /// <summary>
    /// The carts read the configured view when they are made, so these share the
    /// ConfigFileResolver collection. The WPF view models that show the lines need WPF controls
    /// at run time; the carts beneath them are tested here.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class SaleCartTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "evvevo-salecarts-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            ConfigFileResolver.ConfigInfo = null;
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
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
        public void EachVerticalCartExtensionIsFoundByTheUidOfItsCart()
        {
            var expected = new[]
            {
                (DefaultSaleCart.DefaultExtensionUID, "Default"), (DMSDefaultSaleCart.DMSDefaultExtensionUID, "DMSDefault"),
                (LubricantSaleCart.LubricantExtensionUID, "Lubricant"), (OpticalSaleCart.DefaultExtensionUID, "Optical"),
                (PharmacySaleCart.PharmacyExtensionUID, "Pharmacy"), (RestaurantSaleCart.RestaurantExtensionUID, "Restaurant")
            };
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "config.extension"),
                expected.Select(e => "ISaleCartExtension;Evvevo.POS.SaleCart." + e.Item2).Concat(new[] { "IPaymentExtension;Evvevo.POS.SaleCart.Default" }));

            var resolver = new ExtensionResolver<ISaleCartExtension>(folder);

            Assert.Equal(expected.Length, resolver.GetExtensions().Count());
            foreach (var (uid, name) in expected)
            {
                ISaleCartExtension extension = resolver.GetExtension(uid);
                Assert.Equal(name, extension.Name);
                Assert.Equal("SaleCarts", extension.CategoryName);
            }
        }
    }
}
