/*
 * Tests the item-wise price-list customization against a database that each test instance fills in
 * its constructor and closes in Dispose. Because xUnit creates a new instance for every test, each
 * test starts from the same four price lists. The SyncEngine must be set on the customization
 * before Editor is called, because the editor's list of price lists comes from that database.
 * OnCustomization then writes the chosen list, or -1 for none, to the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.BillGridCustomizations.PriceLevel.Model;
using Evvevo.POS.BillGridCustomizations.PriceLevel.WPF;
using Evvevo.POS.BillGridCustomizations.PriceLevel.WPF.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.Payments;
using SQLiteNetExtensions.Extensions;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Item-wise price list: PriceLevelConfigurationViewModel lists the active price lists that
    /// apply to the item (read from an in-memory database) and the customization puts the chosen
    /// one on the line.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public sealed class PriceLevelCustomizationTests : IDisposable
    {
        /// <summary>
        /// Till.Database creates tables for the three listed types. The same engine is handed to
        /// each customization through its SyncEngine property.
        /// </summary>
        private readonly SyncEngine syncEngine = Till.Database(typeof(PriceLevel), typeof(PriceLevelDetail), typeof(PriceSlabs));

        public PriceLevelCustomizationTests()
        {
            // With true, the price lists are written recursively together with their
            // PriceLevelDetail children.
            syncEngine.SQLiteConnection.InsertOrReplaceAllWithChildren(new[]
            {
                new PriceLevel { Id = 3, Name = "Wholesale", Status = "A", ItemListType = "All" },
                new PriceLevel { Id = 7, Name = "Festive", Status = "A", ItemListType = "Specific", PriceLevelDetail = new List<PriceLevelDetail> { new PriceLevelDetail { Id = 100, PriceLevelId = 7 } } },
                new PriceLevel { Id = 8, Name = "Other items", Status = "A", ItemListType = "Specific", PriceLevelDetail = new List<PriceLevelDetail> { new PriceLevelDetail { Id = 200, PriceLevelId = 8 } } },
                new PriceLevel { Id = 9, Name = "Old", Status = "I", ItemListType = "All" }
            }, true);
        }

        /// <summary>
        /// Closing the connection ends this test instance's database.
        /// </summary>
        public void Dispose()
        {
            syncEngine.SQLiteConnection.Close();
        }

        /// <summary>
        /// Turns on the user's ALPL right and three store and app switches. The third test clears
        /// the user config to show that the right is needed.
        /// </summary>
        private static TillSettings PriceListsOn()
        {
            var settings = new TillSettings().UserConfig("ALPL", "1");
            settings.Factory.EnablePriceLevels = true;
            settings.Factory.AllowItemWisePriceLevel = true;
            settings.AppType.ShowItemWisePriceLevel = true;
            return settings;
        }

        [Fact]
        public void PriceList_IsChosenFromTheItemsActiveListsAndPutOnTheLine()
        {
            using var settings = PriceListsOn();
            var extension = new PriceLevelCustomizationWPF();
            var customization = CustomizationFactory.Build<PriceLevelCustomization>(extension, new Product { Id = 100 });
            // The engine is set before Editor is called, and the editor reads its lists from it.
            customization.SyncEngine = syncEngine;
            var editor = Assert.IsType<PriceLevelConfigurationViewModel>(CustomizationFactory.Editor(extension, customization));

            editor.SelectedPriceLevel = editor.PriceLevels.Single(i => i.Name == "Festive");
            // Choosing Festive gives the line PriceLevelId 7 and the item-wise flag, and clears
            // IsTaxCalculated.
            var line = (Product)customization.OnCustomization(new Product { IsTaxCalculated = true }).Result;
            // Resetting removes the choice. The next OnCustomization writes PriceLevelId -1 and
            // still marks the line as item-wise.
            editor.ResetPriceLevelCommand.Execute(null);
            var removed = (Product)customization.OnCustomization(new Product()).Result;

            // The list opens with "None", then Wholesale and Festive. The inactive list and the
            // list for another item are left out.
            Assert.Equal(new[] { "None", "Wholesale", "Festive" }, editor.PriceLevels.Select(i => i.Name));
            Assert.True(customization.AreParametersOk());
            Assert.Equal((7L, true, false), (line.PriceLevelId, line.IsItemWisePriceLevelApplied, line.IsTaxCalculated));
            Assert.Equal((-1L, true), (removed.PriceLevelId, removed.IsItemWisePriceLevelApplied));
            Assert.True(customization.OnShowBasedOnProduct(null).Result);
        }

        [Fact]
        public void StoredPriceList_NoLongerOfferedForTheItem_OpensWithNothingChosen()
        {
            using var settings = PriceListsOn();
            var extension = new PriceLevelCustomizationWPF();
            // The stored PriceLevelId 8 belongs to a list that covers only item 200.
            var customization = CustomizationFactory.Build<PriceLevelCustomization>(extension, new Product { Id = 100, PriceLevelId = 8 });
            customization.SyncEngine = syncEngine;

            var editor = Assert.IsType<PriceLevelConfigurationViewModel>(CustomizationFactory.Editor(extension, customization));

            // Nothing is selected, and the stored 8 is left on the product.
            Assert.Null(editor.SelectedPriceLevel);
            Assert.Equal(8L, ((Product)customization.Product).PriceLevelId);
        }

        [Fact]
        public void PriceList_IsWithheldAfterAPriceEditOrWithoutTheUsersRight()
        {
            using var settings = PriceListsOn();
            var extension = new PriceLevelCustomizationWPF();
            // A product whose price was already edited gets no price-list editor and is marked not
            // applicable.
            var priceEdited = CustomizationFactory.Build<PriceLevelCustomization>(extension, new Product { Id = 100, IsPriceEditApplied = true });
            var withoutRight = CustomizationFactory.Build<PriceLevelCustomization>(extension, new Product { Id = 100 });

            var afterPriceEdit = CustomizationFactory.Editor(extension, priceEdited);
            // Clearing the user config removes the ALPL right for every call after this one.
            // withoutRight was built earlier, yet it still gets no editor and is disabled, because
            // the right is checked at the time of the call.
            settings.Factory.UserConfiguration.Clear();

            Assert.Null(afterPriceEdit);
            Assert.True(priceEdited.IsNotApplicableForProduct);
            Assert.Null(CustomizationFactory.Editor(extension, withoutRight));
            Assert.True(withoutRight.IsDisableConfiguration);
            Assert.False(withoutRight.OnShowBasedOnProduct(null).Result);
        }
    }
}
