/*
 * Checks that a doctor built for the bill needs practice and prescriber numbers only while the
 * till's PharmacyValidation setting is on.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Customer.Doctor;
using Evvevo.POS.Customer.Doctor.Model;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.Plugins
{
    /// <summary>
    /// Sharing this xUnit collection keeps these tests from running in parallel with others that
    /// change shared configuration.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class DoctorCustomerTests
    {
        [Fact]
        public void DoctorCreatedForTheBill_NeedsPracticeAndPrescriberNumbersUnderPharmacyValidation()
        {
            using var settings = new TillSettings();
            settings.Factory.PharmacyValidation = true;
            var doctor = (DefaultDoctor)new DoctorExtension().BuildNew(null, null, null, null, null);
            doctor.Doctor = new Doctor { Name = "Dr. Rao", Address1 = "Main Road" };

            Assert.False(doctor.AreParametersOk());

            doctor.Doctor.PracticeNumber = "PR-114";
            doctor.Doctor.PrescriberBhfNumber = "BHF-7";
            Assert.True(doctor.AreParametersOk());
            Assert.Same(doctor.Doctor, doctor.OnAddCustomer().Result);

            // With validation off, a blank practice number passes.
            settings.Factory.PharmacyValidation = false;
            doctor.Doctor.PracticeNumber = " ";
            Assert.True(doctor.AreParametersOk());
        }
    }
}
