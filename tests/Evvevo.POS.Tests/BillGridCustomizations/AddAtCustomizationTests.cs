/*
 * Each test builds an add-at customization from a seed product through CustomizationFactory, opens
 * its editor, types into it, and then reads back AreParametersOk, OnCustomization or
 * OnShowBasedOnProduct. TillSettings holds the configuration the customization reads for the
 * length of each test. The ConfigFileResolver collection keeps these tests from running in
 * parallel with others that share that configuration.
 */
using Evvevo.POS.BillGridCustomizations.AddAt.Model;
using Evvevo.POS.BillGridCustomizations.AddAt.WPF;
using Evvevo.POS.BillGridCustomizations.AddAt.WPF.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Add-at (meter and salesman of a line): AddAtConfigurationViewModel takes the meters and,
    /// when item-wise salesmen are on (ITEMSM), needs a salesman. No SyncEngine is given, so no
    /// salesmen are listed.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class AddAtCustomizationTests
    {
        [Fact]
        public void MetersAndSalesman_AreCopiedToTheLine()
        {
            using var settings = new TillSettings();
            var extension = new AddAtCustomizationWPF();
            // The later assertion finds RepCode 4 and RepCommision 1.5 on an empty Product passed
            // to OnCustomization, so those values come from this seed.
            var customization = CustomizationFactory.Build<AddAtCustomization>(extension, new Product { AllowUnit = "Y", RepCode = 4, RepCommision = 1.5 });
            var editor = Assert.IsType<AddAtConfigurationViewModel>(CustomizationFactory.Editor(extension, customization));

            // Zero meters is checked first and its result kept, so the final AreParametersOk call
            // only sees 7.5.
            editor.UIMeter = "0";
            var zeroMeter = customization.AreParametersOk();
            editor.UIMeter = "7.5";
            var line = (Product)customization.OnCustomization(new Product()).Result;

            Assert.False(zeroMeter);
            Assert.True(customization.AreParametersOk());
            // 4L matches the RepCode element of the tuple, so Assert.Equal compares one tuple
            // type.
            Assert.Equal((7.5, 4L, 1.5), (line.Meters, line.RepCode, line.RepCommision));
        }

        [Fact]
        public void ItemWiseSalesman_IsRequiredAndMakesTheActionShowForEveryProduct()
        {
            using var settings = new TillSettings().Config("ITEMSM", "1");
            var extension = new AddAtCustomizationWPF();
            var customization = CustomizationFactory.Build<AddAtCustomization>(extension, new Product { AllowUnit = "N" });

            // The editor is opened only so the customization is in its edited state; its view
            // model is not used.
            CustomizationFactory.Editor(extension, customization);

            Assert.False(customization.AreParametersOk());
            Assert.True(customization.OnShowBasedOnProduct(new Product { AllowUnit = "N" }).Result);
            // Clearing the configuration removes ITEMSM, and the same AllowUnit "N" product no
            // longer shows the action.
            settings.Factory.Configuration.Clear();
            Assert.False(customization.OnShowBasedOnProduct(new Product { AllowUnit = "N" }).Result);
        }
    }
}
