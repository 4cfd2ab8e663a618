/*
 * Each test enables ITMCONV, builds a conversion customization from a product made by Line(), and
 * checks which conversion OnCustomization puts on a line. It also checks when the editor is
 * withheld or the action hidden. A chosen mapping is set through the editor's SelectedConversion,
 * and its effect is then read from the Product that OnCustomization returns. Without mappings, or
 * on a sales order, no editor is returned and the customization reports itself not applicable or
 * disabled.
 */
using System.Collections.Generic;
using Evvevo.POS.BillGridCustomizations.Conversion.Model;
using Evvevo.POS.BillGridCustomizations.Conversion.WPF;
using Evvevo.POS.BillGridCustomizations.Conversion.WPF.ViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Unit conversion: ConversionConfigurationViewModel picks one of the product's conversion
    /// mappings (Id 0 meaning the base unit) and the customization puts it on the line.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class ConversionCustomizationTests
    {
        /// <summary>
        /// Two mappings: Id 0 "Piece" is the base unit and Id 5 "Box of 12" has factor 12.
        /// IsPriceEditApplied starts true so a test can see a conversion clear it.
        /// </summary>
        private static Product Line()
        {
            return new Product
            {
                ConversionApplicable = true,
                IsPriceEditApplied = true,
                ConversionMappings = new List<ConversionMapping> { new ConversionMapping { Id = 0, Name = "Piece" }, new ConversionMapping { Id = 5, Name = "Box of 12", ConversionFactor = 12 } }
            };
        }

        [Fact]
        public void ChosenConversion_IsPutOnTheLineAndTheBaseUnitClearsIt()
        {
            using var settings = new TillSettings().Config("ITMCONV", "1");
            var extension = new ConversionCustomizationWPF();
            var product = Line();
            var customization = CustomizationFactory.Build<ConversionCustomization>(extension, product);
            var editor = Assert.IsType<ConversionConfigurationViewModel>(CustomizationFactory.Editor(extension, customization));
            // This is read before any choice, to show that opening the editor leaves the product
            // with no conversion selected.
            var onOpen = product.SelectedConversion;

            // Index 1 is the box. The line passed in has IsPriceEditApplied set, which the
            // assertions expect to come back false.
            editor.SelectedConversion = product.ConversionMappings[1];
            var line = (Product)customization.OnCustomization(new Product { IsPriceEditApplied = true }).Result;
            // Index 0 is the base unit. The last assertion expects it to leave SelectedConversion
            // null on a fresh line.
            editor.SelectedConversion = product.ConversionMappings[0];

            Assert.Null(onOpen);
            Assert.Equal("Box of 12", line.SelectedConversion.Name);
            Assert.False(line.IsPriceEditApplied);
            Assert.Null(((Product)customization.OnCustomization(new Product()).Result).SelectedConversion);
        }

        [Fact]
        public void Conversion_NeedsMappingsAndTheCartTypesConversionSetting()
        {
            using var settings = new TillSettings().Config("ITMCONV", "1");
            var extension = new ConversionCustomizationWPF();
            // A product that allows conversion but has no mappings gets no editor and is marked
            // not applicable.
            var withoutMappings = CustomizationFactory.Build<ConversionCustomization>(extension, new Product { ConversionApplicable = true });
            var onInvoice = CustomizationFactory.Build<ConversionCustomization>(extension, Line());
            // The same two-mapping product on a SalesOrder cart is expected to be hidden, to get
            // no editor and to be disabled.
            var onOrder = CustomizationFactory.Build<ConversionCustomization>(extension, Line(), CartType.SalesOrder);

            Assert.Null(CustomizationFactory.Editor(extension, withoutMappings));
            Assert.True(withoutMappings.IsNotApplicableForProduct);
            Assert.True(onInvoice.OnShowBasedOnProduct(onInvoice.Product).Result);
            Assert.False(onOrder.OnShowBasedOnProduct(onOrder.Product).Result);
            Assert.Null(CustomizationFactory.Editor(extension, onOrder));
            Assert.True(onOrder.IsDisableConfiguration);
            // An empty Product has no mappings, so even the invoice customization hides the action
            // for it.
            Assert.False(onInvoice.OnShowBasedOnProduct(new Product()).Result);
        }
    }
}
