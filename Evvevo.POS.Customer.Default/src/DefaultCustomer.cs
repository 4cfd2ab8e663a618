using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.Customer.Default.Model
{
    using Customer = Evvevo.POS.CoreHelper.DataBase.Models.Customer;

    /// <summary>
    /// The customer being added or edited, with the pick lists the edit screen offers and the
    /// checks it runs on each field. This vertical has no Model part, so the class sits in the
    /// extension's own assembly.
    /// </summary>
    public class DefaultCustomer : CustomerBase
    {
        /// <summary>
        /// Fixed identifier of the default customer extension.
        /// </summary>
        public static readonly Guid DefaultExtensionUID = new Guid("bd83c3ef-8e37-60e7-7078-afe35b57ff29");

        /// <summary>
        /// The lookup lists arrive untyped from the host; anything that is not the expected list
        /// (the host may pass a bare object) is kept as null.
        /// </summary>
        public DefaultCustomer(object gstStateMasters, object customerAttributesVisibility, object customerCategories,
                               object customerRoutes, object customerPriceLevel, string id, string name)
            : this(DefaultExtensionUID, gstStateMasters, customerAttributesVisibility, customerCategories, customerRoutes, customerPriceLevel, id, name)
        {
        }

        protected DefaultCustomer(Guid typeUID, object gstStateMasters, object customerAttributesVisibility, object customerCategories,
                                  object customerRoutes, object customerPriceLevel, string id, string name)
            : base(typeUID, id, name)
        {
            GstStateMasters = gstStateMasters as IEnumerable<GstStateMaster>;
            CustomerAttributesVisibilties = customerAttributesVisibility as IEnumerable<CustomerAttributesVisibilty>;
            CustomerCategories = customerCategories as IEnumerable<CustomerCategories>;
            CustomerRoutes = customerRoutes as IEnumerable<CustomerRoute>;
            CustomerPriceLevel = customerPriceLevel as IEnumerable<PriceLevel>;
        }

        public Customer Customer { get; set; }

        public UnicodeCustomer UnicodeCustomer { get; set; }

        public IEnumerable<GstStateMaster> GstStateMasters { get; set; }

        public IEnumerable<CustomerAttributesVisibilty> CustomerAttributesVisibilties { get; set; }

        public IEnumerable<CustomerCategories> CustomerCategories { get; set; }

        public IEnumerable<CustomerRoute> CustomerRoutes { get; set; }

        public IEnumerable<PriceLevel> CustomerPriceLevel { get; set; }

        /// <summary>
        /// The rules the edit screen shows: a name, a valid mobile number that no other customer
        /// holds, and well-formed optional numbers.
        /// </summary>
        public override bool AreParametersOk()
        {
            return Customer != null && IsValidName(Customer.Name) && IsValidMobileNumber(Customer.Mobile)
                && !IsMobileNumberAlreadyExist(Customer.Id, Customer.Mobile) && IsValidGstNumber(Customer.GstNumber)
                && IsValidPanNumber(Customer.PanNumber) && IsValidAadharNumber(Customer.AadharNumber) && IsValidEmail(Customer.Email);
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Hands the customer and its Unicode counterpart to the host as an AddCustomer.
        /// </summary>
        public override OperationResult<object> OnAddCustomer()
        {
            return new OperationResult<object> { Result = new AddCustomer { Customer = Customer, UnicodeCustomer = UnicodeCustomer } };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string> { Result = "Your action was completed" };
        }

        public bool IsValidName(string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Valid means between the configured minimum length and 16 characters, matching the
        /// configured pattern, and numeric.
        /// </summary>
        public bool IsValidMobileNumber(string mobileNumber)
        {
            return !string.IsNullOrWhiteSpace(mobileNumber) && mobileNumber.Length <= 16
                && mobileNumber.Length >= AppSettings.WebReporter.AppType.ValidMobileNumberLength
                && Regex.IsMatch(mobileNumber, AppSettings.WebReporter.AppType.MobileNumberRegex) && mobileNumber.IsNumeric();
        }

        /// <summary>
        /// True when another customer (a different Id) in the local database has this mobile
        /// number. Without a sync engine nothing can be looked up, and false is returned.
        /// </summary>
        public bool IsMobileNumberAlreadyExist(long customerId, string mobileNumber)
        {
            var connection = (SyncEngine as SyncEngine)?.SQLiteConnection;
            return connection != null && !string.IsNullOrEmpty(mobileNumber)
                && connection.Table<Customer>().Where(p => p.Mobile == mobileNumber && p.Id != customerId).Count() > 0;
        }

        /// <summary>
        /// An empty GSTIN is allowed; otherwise it is 15 characters: the two-digit state code, the
        /// PAN, the entity number, "Z" and the check character, e.g. "27AAPFU0939F1ZV".
        /// </summary>
        public bool IsValidGstNumber(string gstNumber)
        {
            return string.IsNullOrEmpty(gstNumber) || Regex.IsMatch(gstNumber, "^[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z][1-9A-Z]Z[0-9A-Z]$");
        }

        /// <summary>
        /// An empty PAN is allowed; otherwise five letters, four digits and a letter.
        /// </summary>
        public bool IsValidPanNumber(string panNumber)
        {
            return string.IsNullOrEmpty(panNumber) || Regex.IsMatch(panNumber, "^[A-Z]{5}[0-9]{4}[A-Z]$");
        }

        /// <summary>
        /// An empty Aadhar number is allowed; otherwise twelve digits.
        /// </summary>
        public bool IsValidAadharNumber(string aadharNumber)
        {
            return string.IsNullOrEmpty(aadharNumber) || Regex.IsMatch(aadharNumber, "^[0-9]{12}$");
        }

        public bool IsValidEmail(string email)
        {
            return string.IsNullOrEmpty(email) || Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// With a GSTIN its first two digits must be the selected state's code; without one a
        /// state must be selected.
        /// </summary>
        public bool IsValidState(string gstNumber, int stateCode)
        {
            if (string.IsNullOrEmpty(gstNumber))
            {
                return stateCode > 0;
            }

            return gstNumber.Length >= 2 && int.TryParse(gstNumber.Substring(0, 2), NumberStyles.None, CultureInfo.InvariantCulture, out int gstState) && gstState == stateCode;
        }

        /// <summary>
        /// The dates come as DateTime.ToString() text. A birth date may not lie in the future.
        /// </summary>
        public bool IsValidSelectedBirthDate(string birthDate)
        {
            return DateTime.TryParse(birthDate, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime birth) && birth.Date <= DateTime.Now.Date;
        }

        /// <summary>
        /// An anniversary may lie neither in the future nor before the birth date.
        /// </summary>
        public bool IsValidSelectedAnniversaryDate(string anniversaryDate, string birthDate)
        {
            return DateTime.TryParse(anniversaryDate, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime anniversary) && anniversary.Date <= DateTime.Now.Date
                && (!DateTime.TryParse(birthDate, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime birth) || anniversary.Date >= birth.Date);
        }
    }
}
