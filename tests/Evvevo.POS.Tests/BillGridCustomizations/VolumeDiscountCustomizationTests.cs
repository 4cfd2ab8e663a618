using Evvevo.POS.BillGridCustomizations.DisctVolume.Model;
using Evvevo.POS.BillGridCustomizations.DistVolume.WPF;
using Evvevo.POS.BillGridCustomizations.MSplOffer.Model;
using Evvevo.POS.BillGridCustomizations.MSplOffer.WPF;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Per-volume discounts of the volumetric vertical: the volume discount (DiscountVolume) and the
    /// manual special offer (MSplOffer). Both editors are internal classes, so the tests type into
    /// them by name.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class VolumeDiscountCustomizationTests
    {
        private static Product Line()
        {
            return new Product { Total = 500, Quantity = 50, Volume = 1, EditedPrice = 10, MaxItemDiscountPercentage = 20, DiscountApplicable = true };
        }

        [Fact]
        public void VolumeDiscount_PerLitreIsCappedByTheDiscountLimitOnThePricePerLitre()
        {
            using var settings = new TillSettings().UserConfig("AIDISC", "1").UserConfig("MAXDISC", "30");
            var extension = new DiscountVolumeCustomizationWPF();
            var product = Line();
            var customization = CustomizationFactory.Build<DiscountVolumeCustomization>(extension, product);
            var editor = CustomizationFactory.Editor(extension, customization);

            CustomizationFactory.Type(editor, "UIDiscount", "2.5");
            var overCap = customization.AreParametersOk();
            CustomizationFactory.Type(editor, "UIDiscount", "1.5");
            var line = (Product)customization.OnCustomization(new Product { ItemDiscountAmount = 75 }).Result;
            product.ItemDiscountAmountPerLitre = 0;
            var withoutDiscount = (Product)customization.OnCustomization(new Product { ItemDiscountAmount = 75 }).Result;

            Assert.False(overCap);
            Assert.True(customization.AreParametersOk());
            Assert.Equal((1.5, "Amount", 75d), (line.ItemDiscountAmountPerLitre, line.DiscountMode, line.ItemDiscountAmount));
            Assert.Equal(0, withoutDiscount.ItemDiscountAmount);
        }

        [Fact]
        public void VolumeDiscount_IsOfferedOnlyInTheVolumetricVerticalWithoutItemWiseDiscount()
        {
            using var settings = new TillSettings().UserConfig("AIDISC", "1");
            var customization = CustomizationFactory.Build<DiscountVolumeCustomization>(new DiscountVolumeCustomizationWPF(), Line());

            var retail = customization.OnShowBasedOnProduct(Line()).Result;
            settings.Vertical.IsVolumetric = true;
            var volumetric = customization.OnShowBasedOnProduct(Line()).Result;
            settings.Factory.ItemWiseDiscountAllowed = true;

            Assert.False(retail);
            Assert.True(volumetric);
            Assert.False(customization.OnShowBasedOnProduct(Line()).Result);
        }

        [Fact]
        public void SpecialOffer_PerVolumeIsCappedAndAppliedOverTheLinesVolumeButNotOfferedOnOrders()
        {
            using var settings = new TillSettings().UserConfig("ORDER_MAXDISC", "10");
            var extension = new MSplOfferCustomizationWPF();
            var customization = CustomizationFactory.Build<MSplOfferCustomization>(extension, Line(), CartType.SalesOrder);
            var editor = CustomizationFactory.Editor(extension, customization);

            CustomizationFactory.Type(editor, "UIDiscount", "1.5");
            var overCap = customization.AreParametersOk();
            CustomizationFactory.Type(editor, "UIDiscount", "0.8");
            var line = (Product)customization.OnCustomization(new Product { Quantity = 4, Volume = 2.5, EditedPrice = 12 }).Result;
            settings.Factory.ItemWiseDiscountAllowed = true;
            var retail = customization.OnShowBasedOnProduct(null).Result;
            settings.Vertical.IsVolumetric = true;

            Assert.False(overCap);
            Assert.True(customization.AreParametersOk());
            Assert.True(line.IsManualSpecialOfferApplied);
            Assert.Equal((0.8, 12d, 8d), (line.SpecialOfferItemDiscountAmountPerVolume, line.OfferAppliedPrice, line.SpecialOfferItemDiscountAmount));
            Assert.False(retail);
            Assert.False(customization.OnShowBasedOnProduct(null).Result);
        }
    }
}
