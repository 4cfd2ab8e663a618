using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Customer.Doctor;
using Evvevo.POS.Customer.Doctor.Model;
using Xunit;

namespace Evvevo.POS.Tests.Plugins
{
    [Collection("AppSettings")]
    public class DoctorCustomerTests
    {
        [Fact]
        public void DoctorCreatedForTheBill_NeedsPracticeAndPrescriberNumbersUnderPharmacyValidation()
        {
            AppSettings.WebReporter.ConfigurationFactory = new ConfigurationFactory { PharmacyValidation = true };
            var doctor = (DefaultDoctor)new DoctorExtension().BuildNew(null, null, null, null, null);
            doctor.Doctor = new Doctor { Name = "Dr. Rao", Address1 = "Main Road" };

            Assert.Equal(DefaultDoctor.DoctorExtensionUID, doctor.ExtensionUID);
            Assert.False(doctor.AreParametersOk());

            doctor.Doctor.PracticeNumber = "PR-114";
            doctor.Doctor.PrescriberBhfNumber = "BHF-7";
            Assert.True(doctor.AreParametersOk());
            Assert.Same(doctor.Doctor, doctor.OnAddCustomer().Result);

            AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation = false;
            doctor.Doctor.PracticeNumber = " ";
            Assert.True(doctor.AreParametersOk());
        }
    }
}
