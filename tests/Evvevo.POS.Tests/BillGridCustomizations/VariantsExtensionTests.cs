using Evvevo.POS.BillGridCustomizations.Variants;
using Evvevo.POS.BillGridCustomizations.Variants.Model;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    public class VariantsExtensionTests
    {
        [Fact]
        public void BuildNew_GivesEachLineItsOwnCustomizationUnderTheExtensionUid()
        {
            var extension = new VariantsExtension();

            var first = extension.BuildNew(null);
            var second = extension.BuildNew(null);

            Assert.IsType<VariantsCustomization>(first);
            Assert.Equal(extension.UID, first.ExtensionUID);
            Assert.Equal("Variants", first.Name);
            Assert.NotEqual(first.Id, second.Id);
            Assert.True(first.AreParametersOk());
        }
    }
}
