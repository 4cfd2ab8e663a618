/*
 * Checks two customer extensions on the models they build. The default extension validates the
 * customer's fields and whether a GST number agrees with a state code. The pharmacy extension
 * checks a mobile number against customers already stored in the database given through
 * SyncEngine.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Customer.Default;
using Evvevo.POS.Customer.Default.Model;
using Evvevo.POS.Customer.Pharmacy;
using Evvevo.POS.Customer.Pharmacy.Model;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.Plugins
{
    using Customer = Evvevo.POS.CoreHelper.DataBase.Models.Customer;

    /// <summary>
    /// Being in this collection keeps these tests, which change static settings through
    /// TillSettings, from running in parallel with the other tests in it.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CustomerTests
    {
        [Fact]
        public void DefaultCustomerCreatedForTheBill_IsHandedBackWhenItsFieldsAreValid()
        {
            using var settings = new TillSettings();
            var states = new List<GstStateMaster> { new GstStateMaster { Code = 27, Name = "Maharashtra" } };
            var customer = (DefaultCustomer)new DefaultExtension().BuildNew(states, null, new object(), null, null);
            customer.Customer = new Customer { Name = "Asha", Mobile = "98450012", Email = "asha@shop.test", GstNumber = "27AAPFU0939F1ZV", PanNumber = "AAPFU0939F" };

            Assert.True(customer.AreParametersOk());
            // The GST number starts with 27, so it agrees with state 27 and not with 29. An empty
            // number with state 0 is refused.
            Assert.True(customer.IsValidState(customer.Customer.GstNumber, 27));
            Assert.False(customer.IsValidState(customer.Customer.GstNumber, 29));
            Assert.False(customer.IsValidState(string.Empty, 0));
            Assert.Same(customer.Customer, ((AddCustomer)customer.OnAddCustomer().Result).Customer);

            // Dropping the last character leaves a 14-character GST number, which must be refused.
            // The GST number is then cleared, so the hyphenated mobile is the only field at fault.
            customer.Customer.GstNumber = "27AAPFU0939F1Z";
            Assert.False(customer.AreParametersOk());
            customer.Customer.GstNumber = null;
            customer.Customer.Mobile = "9845-0012";
            Assert.False(customer.AreParametersOk());
        }

        [Fact]
        public void PharmacyCustomer_IsRefusedAMobileNumberThatAnotherCustomerHolds()
        {
            using var settings = new TillSettings();
            var engine = Till.Database(typeof(Customer));
            // Customer 5 already holds this number in the database the extension is given.
            engine.SQLiteConnection.Insert(new Customer { Id = 5, Name = "Ravi", Mobile = "98450012" });
            var customer = (PharmacyCustomer)new PharmacyExtension().BuildNew(null, null, null, null, null);
            customer.SyncEngine = engine;
            customer.Customer = new Customer { Id = 9, Name = "Asha", Mobile = "98450012" };

            Assert.True(customer.IsMobileNumberAlreadyExist(9, "98450012"));
            Assert.False(customer.AreParametersOk());
            // Asked for customer 5 itself, the same number is not counted, so a customer's own row
            // does not clash with its own number.
            Assert.False(customer.IsMobileNumberAlreadyExist(5, "98450012"));

            customer.Customer.Mobile = "98450013";
            Assert.True(customer.AreParametersOk());
            engine.SQLiteConnection.Close();
        }
    }
}
