/*
 * Each test sets per-user settings through TillSettings.UserConfig, builds a discount
 * customization on a line of total 250 whose product allows at most 10%, and types a discount into
 * the editor. The tests then check three things: whether AreParametersOk accepts the discount,
 * what the validation message reports as the cap, and which of ItemDiscountPercentage,
 * ItemDiscountAmount and DiscountMode end up set. Invoice carts use AIDISC and MAXDISC, while the
 * SalesOrder test uses the ORDER_ settings. Without the discount right, or for a non-discountable
 * product, no editor is returned and the action is disabled or hidden.
 */
using Evvevo.POS.BillGridCustomizations.Discount.Model;
using Evvevo.POS.BillGridCustomizations.Discount.WPF;
using Evvevo.POS.BillGridCustomizations.Discount.WPF.ViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Item discount: DiscountConfigurationViewModel checks the typed discount against the smaller
    /// of the user's MAXDISC and the product's maximum, and the customization copies it to the line.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class DiscountCustomizationTests
    {
        private static Product Line(bool discountApplicable = true)
        {
            // A line total of 250 is what an amount cap is taken from; MaxItemDiscountPercentage
            // 10 is the product's own limit.
            return new Product { Total = 250, Quantity = 1, DiscountApplicable = discountApplicable, MaxItemDiscountPercentage = 10 };
        }

        [Fact]
        public void Discount_IsCappedByTheSmallerOfMaxdiscAndTheProductsMaximum()
        {
            // AIDISC "1" grants the right. MAXDISC 15 is above the product's 10, so the cap is
            // min(15, 10) = 10: a discount of 12 fails and 8 passes.
            using var settings = new TillSettings().UserConfig("AIDISC", "1").UserConfig("MAXDISC", "15");
            var extension = new DiscountCustomizationWPF();
            var customization = CustomizationFactory.Build<DiscountCustomization>(extension, Line());
            var editor = Assert.IsType<DiscountConfigurationViewModel>(CustomizationFactory.Editor(extension, customization));

            editor.UIDiscount = "12";
            var overCap = customization.AreParametersOk();
            var message = editor.ValidationMessage;
            editor.UIDiscount = "8";
            // The line starts with an amount of 5. The assertions expect 0 afterwards, so a
            // percentage discount replaces an earlier amount.
            var line = (Product)customization.OnCustomization(new Product { ItemDiscountAmount = 5 }).Result;

            Assert.False(overCap);
            // The message ends with the cap taken, 10%, not the user's 15.
            Assert.EndsWith(": 10%", message);
            Assert.True(customization.AreParametersOk());
            Assert.Equal(8, line.ItemDiscountPercentage);
            Assert.Equal(0, line.ItemDiscountAmount);
            Assert.Equal("Percentage", line.DiscountMode);
        }

        [Fact]
        public void OrderAmountDiscount_IsCappedByOrderMaxdiscOnTheLineTotal()
        {
            // ORDER_MAXDISC 5 on the 250 total caps the amount at 5% × 250 = 12.50, so 13 fails
            // and 12.5 passes. MAXDISC 1 would allow only 2.50, and since 12.5 passes, it does not
            // limit this order.
            using var settings = new TillSettings().UserConfig("ORDER_AIDISC", "1").UserConfig("ORDER_MAXDISC", "5").UserConfig("MAXDISC", "1");
            var extension = new DiscountCustomizationWPF();
            var customization = CustomizationFactory.Build<DiscountCustomization>(extension, Line(), CartType.SalesOrder);
            var editor = (DiscountConfigurationViewModel)CustomizationFactory.Editor(extension, customization);

            ((IBillGridCustomizationViewModel)editor).ShortcutCommand.Execute("Amount");
            // After the Amount shortcut, typed values are amounts rather than percentages.
            editor.UIDiscount = "13";
            var overCap = customization.AreParametersOk();
            var message = editor.ValidationMessage;
            editor.UIDiscount = "12.5";

            Assert.False(overCap);
            Assert.EndsWith(": $12.50", message);
            Assert.True(customization.AreParametersOk());
            // No OnCustomization call is made here; the editor has already written the amount, the
            // zeroed percentage and the mode onto the edited product.
            var product = (Product)customization.Product;
            Assert.Equal(12.5, product.ItemDiscountAmount);
            Assert.Equal(0, product.ItemDiscountPercentage);
            Assert.Equal("Amount", product.DiscountMode);
        }

        [Fact]
        public void Editor_IsWithheldWithoutTheUsersDiscountRightOrForANonDiscountableProduct()
        {
            // AIDISC "0" withholds the discount right, so no editor is returned and the action is
            // hidden.
            using var settings = new TillSettings().UserConfig("AIDISC", "0");
            var extension = new DiscountCustomizationWPF();
            var noRight = CustomizationFactory.Build<DiscountCustomization>(extension, Line());
            var editorWithoutRight = CustomizationFactory.Editor(extension, noRight);
            var shownWithoutRight = noRight.OnShowBasedOnProduct(noRight.Product).Result;
            // User settings are cleared before AIDISC "2" is set, so the earlier "0" cannot
            // remain. With "2" the action shows again, as shownWithRight expects.
            settings.Factory.UserConfiguration.Clear();
            settings.UserConfig("AIDISC", "2");
            // Even with the right, a product with DiscountApplicable false gets no editor and is
            // disabled.
            var notDiscountable = CustomizationFactory.Build<DiscountCustomization>(extension, Line(discountApplicable: false));
            var shownWithRight = noRight.OnShowBasedOnProduct(noRight.Product).Result;
            // With IsVolumetric set, the customization that just showed is expected to hide.
            settings.Vertical.IsVolumetric = true;

            Assert.Null(editorWithoutRight);
            Assert.True(noRight.IsDisableConfiguration);
            Assert.False(shownWithoutRight);
            Assert.Null(CustomizationFactory.Editor(extension, notDiscountable));
            Assert.True(notDiscountable.IsDisableConfiguration);
            Assert.True(shownWithRight);
            Assert.False(noRight.OnShowBasedOnProduct(noRight.Product).Result);
        }
    }
}
