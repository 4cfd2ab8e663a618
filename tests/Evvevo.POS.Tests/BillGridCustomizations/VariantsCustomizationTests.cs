using System;
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.BillGridCustomizations.Variants.Model;
using Evvevo.POS.BillGridCustomizations.Variants.WPF;
using Evvevo.POS.BillGridCustomizations.Variants.WPF.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Variant pick: the editor offers the variants of the line's order type (read from an
    /// in-memory database) and the customization prices the line from the chosen variant and the
    /// checked modifiers. The editor's selection commands drive the line edit editor
    /// (HelpModel), which is not run here.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public sealed class VariantsCustomizationTests : IDisposable
    {
        private readonly SyncEngine syncEngine = Till.Database(typeof(OrderType));

        public VariantsCustomizationTests()
        {
            syncEngine.SQLiteConnection.Insert(new OrderType { AutoId = 5, Id = 1, Name = "Dine in" });
        }

        public void Dispose()
        {
            syncEngine.SQLiteConnection.Close();
        }

        private static Variant Variant(int id, long itemId, long orderTypeId, double selling, bool deleted = false)
        {
            return new Variant { Id = id, ItemId = itemId, OrderTypeId = orderTypeId, Selling = selling, IsDeleted = deleted };
        }

        [Fact]
        public void Editor_OffersTheLiveVariantsOfTheLinesOrderTypeAndPicksTheFirst()
        {
            using var settings = new TillSettings();
            var product = new Product
            {
                Id = 10,
                OrderTypeId = 1,
                Variants = new List<Variant> { Variant(1, 10, 5, 100), Variant(2, 10, 5, 90, deleted: true), Variant(3, 10, 6, 80), Variant(4, 11, 5, 70), Variant(5, 10, 5, 120) }
            };
            var extension = new VariantsCustomizationWPF();
            var customization = CustomizationFactory.Build<VariantsCustomization>(extension, product);
            customization.SyncEngine = syncEngine;

            var editor = Assert.IsType<VariantsConfigurationViewModel>(CustomizationFactory.Editor(extension, customization));

            Assert.Equal(new[] { 1, 5 }, editor.Variants.Select(i => i.Id));
            Assert.Same(product.Variants[0], product.SelectedVariant);
            Assert.True(product.Variants[0].CheckStatus);
        }

        [Fact]
        public void VariantPick_PricesTheLineFromTheVariantAndTheCheckedModifiers()
        {
            using var settings = new TillSettings();
            var chosen = Variant(5, 10, 5, 120);
            var product = new Product
            {
                SelectedVariant = chosen,
                ModifierOptions = new List<ModifierOption>
                {
                    new ModifierOption { Id = 1, Modifiers = new List<Modifier> { new Modifier { Name = "Cheese", Price = 15, CheckStatus = true }, new Modifier { Name = "Olives", Price = 7 } } },
                    new ModifierOption { Id = 2, Modifiers = new List<Modifier> { new Modifier { Name = "Chili", Price = 5, CheckStatus = true } } },
                    new ModifierOption { Id = 3, Modifiers = new List<Modifier> { new Modifier { Name = "Mint", Price = 3 } } }
                }
            };
            var customization = CustomizationFactory.Build<VariantsCustomization>(new VariantsCustomizationWPF(), product);

            var line = (Product)customization.OnCustomization(new Product { EditedPrice = 100 }).Result;

            Assert.Same(chosen, line.SelectedVariant);
            Assert.Equal(140, line.EditedPrice);
            Assert.Equal("$140.00", line.ShowcasePrice);
            Assert.True(line.IsPriceEditApplied);
            Assert.Equal(new[] { 1L, 2L }, line.SelectedModifierOptions.Select(i => i.Id));
            Assert.Equal(new[] { "Cheese", "Chili" }, line.AdditionalRowProducts.Select(i => i.Name));
        }
    }
}
