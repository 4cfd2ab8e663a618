using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Tests.DataAccess;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Tests.Sales
{
    /// <summary>
    /// What the till of the selling tests sells: rice at 612.40 inclusive of 5% GST, a
    /// flask at 849 inclusive of 18% and a hair dryer at 1250 with 12% on top, each with one batch
    /// in stock (40, 15 and 6) and discountable up to the user's limit. The till under Wine
    /// (tests/Evvevo.POS.Tests.WindowsSales) stocks it; the tests scan its barcodes.
    /// </summary>
    internal static class Shop
    {
        public const string Rice = "8901000000011";

        public const string Flask = "8901000000028";

        public const string Dryer = "8901000000035";

        public static async Task StockAsync(Till till)
        {
            AddTax(till, 2, 5);
            AddTax(till, 3, 12);
            AppSettings.WebReporter.TaxList = (await new TaxesRepositoryAccess().GetTaxList(till.SyncEngine, CancellationToken.None)).Result;
            AddProduct(till, 201, "Basmati rice 5kg", Rice, 612.4, 2, "Y", 40);
            AddProduct(till, 202, "Steel flask 1L", Flask, 849, 1, "Y", 15);
            AddProduct(till, 203, "Hair dryer", Dryer, 1250, 3, "N", 6);
        }

        /// <summary>
        /// GST at the rate, as CGST and SGST of half the rate each (the till's tax 1 is GST 18%).
        /// </summary>
        private static void AddTax(Till till, long id, double rate)
        {
            till.Connection.InsertOrReplaceWithChildren(new Tax { Id = id, Name = "GST " + rate, Type = "GST", Value = rate, Percentage = rate, TaxType = "GST", TaxGroups = new List<TaxGroup>
            {
                new TaxGroup { Name = "CGST", Type = "CGST", Value = rate / 2, TaxAlias = "CGST" },
                new TaxGroup { Name = "SGST", Type = "SGST", Value = rate / 2, TaxAlias = "SGST" }
            } }, true);
        }

        private static void AddProduct(Till till, long id, string name, string eanCode, double price, long taxId, string inclusiveTax, double stock)
        {
            till.AddProduct(id, name, eanCode, price, stock);
            var product = till.Connection.Find<Product>(id);
            product.TaxId = taxId;
            product.IsInclusiveTax = inclusiveTax;
            product.MaxItemDiscountPercentage = 100;
            till.Connection.Update(product);
            till.Connection.Insert(new SkuDetail
            {
                Id = id * 10, ItemId = id, SkuNo = "B" + id, Price = price, Mrp = price, StockQuantity = stock, LocationId = 11,
                PurchaseDate = DateTimeOffset.Now.AddMonths(-1), ExpiresAt = DateTimeOffset.Now.AddYears(1)
            });
        }
    }
}
