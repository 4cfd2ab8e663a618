using Evvevo.POS.BillGridCustomizations.Meter.Model;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    public class MeterCustomizationTests
    {
        [Theory]
        [InlineData(true, true, true)]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        public void Ok_NeedsBothAValidQuantityAndAValidMeter(bool quantityValid, bool meterValid, bool expected)
        {
            var meter = CustomizationFactory.Create<MeterCustomization>();
            meter.IsQuantityValidParameters = quantityValid;
            meter.IsMeterValidParameters = meterValid;

            Assert.Equal(expected, meter.AreParametersOk());
        }
    }
}
