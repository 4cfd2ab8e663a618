/*
 * Backs a WPF customer add/edit form: the constructor loads lookup lists from the model, and loads
 * doctors and primary-holder customers through repositories. It then either copies an existing
 * customer into the form's properties (edit mode) or seeds the name or mobile from search text.
 * Every field setter filters its input and mirrors the accepted value into the model's Customer
 * (or UnicodeCustomer), so that one shared object collects the record being saved. Many setters
 * then rerun PerformValidation, which sets the mandatory markers and a single validation message
 * with its visibility. IsEditLoad suppresses that validation while the constructor fills fields,
 * and one full pass runs at the end. The registration type setter drives GSTIN and PAN visibility
 * through SetGstPanVisibility and CheckAndEnableGSTValidatedItems, and both depend on IsVATTaxType
 * being set first.
 */
namespace Evvevo.POS.Customer.Default.WPF.ViewModel
{
    using Core;
    using Core.Domain.Models;
    using Core.Exceptions;
    using Core.Extension;
    using Core.Helpers;
    using Core.Properties;
    using Core.Settings;
    using CoreHelper.DataBase.Models;
    using Customer.Default;
    using Customer.Default.Model;
    using DataAccess.DBAccess.DataAccess;
    using DomainHelper;
    using DomainHelper.DataEngine;
    using DomainHelper.DataEngine.DataAccess;
    using Platform.SyncEngine;
    using Platform.SyncEngine.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Evvevo.POS.WPF.Shared.ViewModel;

    /// <summary>
    /// The default customer view model class.
    /// </summary>
    public class DefaultCustomerViewModel : ViewModelBase<CustomerBase>
    {
        /// <summary>
        /// The name.
        /// </summary>
        private string name;

        /// <summary>
        /// The customer id.
        /// </summary>
        private long customerId;

        /// <summary>
        /// The mobile.
        /// </summary>
        private string mobile;

        /// <summary>
        /// The email.
        /// </summary>
        private string email;

        /// <summary>
        /// The address1.
        /// </summary>
        private string address1;

        /// <summary>
        /// The address2.
        /// </summary>
        private string address2;

        /// <summary>
        ///  Sets or gets the NIF number,
        /// </summary>
        private string nifNumber;

        /// <summary>The gst number.</summary>
        private string gstNumber;

        /// <summary>
        /// The pan number.
        /// </summary>
        private string panNumber;

        /// <summary>
        /// The vat tin.
        /// </summary>
        private string vatTin;

        /// <summary>
        /// The aadhar number.
        /// </summary>
        private string aadharNumber;

        /// <summary>
        /// The mediclaim id.
        /// </summary>
        private string mediclaimId;

        /// <summary>
        /// The mediscor pcn code.
        /// </summary>
        private string mediscorPcnCode;

        /// <summary>
        /// The dependent sl no.
        /// </summary>
        private int dependentSlNo;

        /// <summary>The gst state masters.</summary>
        private IEnumerable<GstStateMaster> gstStateMasters;

        /// <summary>The customer categories.</summary>
        private IEnumerable<CustomerCategories> customerCategories;

        /// <summary>
        /// The customer price level.
        /// </summary>
        private IEnumerable<PriceLevel> customerPriceLevel;

        /// <summary>
        /// The customer routes.
        /// </summary>
        private IEnumerable<CustomerRoute> customerRoutes;

        /// <summary>
        /// The customer area.
        /// </summary>
        private IEnumerable<CustomerRoute> customerArea;

        /// <summary>
        /// The customer beat.
        /// </summary>
        private IEnumerable<CustomerRoute> customerBeat;

        /// <summary>
        /// The customer market.
        /// </summary>
        private IEnumerable<CustomerRoute> customerMarket;

        /// <summary>
        /// The gender list.
        /// </summary>
        private IEnumerable<string> genderList;

        /// <summary>
        /// The yes no list.
        /// </summary>
        private IEnumerable<string> yesNoList;

        /// <summary>
        /// The doctors.
        /// </summary>
        private IEnumerable<Doctor> doctors;

        /// <summary>
        /// The customers.
        /// </summary>
        private IEnumerable<Customer> customers;

        /// <summary>
        /// The state code.
        /// </summary>
        private int stateCode;

        /// <summary>
        /// The primary holder id.
        /// </summary>
        private long primaryHolderId;

        /// <summary>
        /// The customer category code.
        /// </summary>
        private long customerCategoryCode;

        /// <summary>
        /// The customer area code.
        /// </summary>
        private long customerAreaCode;

        /// <summary>
        /// The customer beat code.
        /// </summary>
        private long customerBeatCode;

        /// <summary>
        /// The customer market code.
        /// </summary>
        private long customerMarketCode;

        /// <summary>
        /// The primary holder.
        /// </summary>
        private string primaryHolder;

        /// <summary>
        /// The customer price level code.
        /// </summary>
        private long customerPriceLevelCode;

        /// <summary>
        /// The validation message.
        /// </summary>
        private string validationMessage;

        /// <summary>
        /// The mandatory message.
        /// </summary>
        private string mandatoryMsg;

        /// <summary>
        /// The customer name is mandatory message.
        /// </summary>
        private string customerNameMandatoryMsg;

        /// <summary>
        /// The father husband name.
        /// </summary>
        private string fatherHusbandName;

        /// <summary>
        /// The selected reminder days.
        /// </summary>
        private string selectedReminderDays;

        /// <summary>
        /// The selected is primary holder.
        /// </summary>
        private string selectedIsPrimaryHolder;

        /// <summary>
        /// The ask reminder days.
        /// </summary>
        private bool askReminderDays;

        /// <summary>
        /// The gender.
        /// </summary>
        private string gender;

        /// <summary>
        /// The default doctor id.
        /// </summary>
        private int defaultDoctor;

        /// <summary>The selected primary id.</summary>
        private long selectedPrimaryId;

        /// <summary>
        /// The age.
        /// </summary>
        private string age;

        /// <summary>
        /// The doctor.
        /// </summary>
        private Doctor doctor;

        /// <summary>
        /// The customer.
        /// </summary>
        private Customer customer;

        /// <summary>The gst mandatory message.</summary>
        private string gstMandatoryMsg;

        /// <summary>
        /// The selected state.
        /// </summary>
        private GstStateMaster selectedState;

        /// <summary>
        /// The found primary holder.
        /// </summary>
        private Customer selectedPrimaryHolder;

        /// <summary>
        /// The selected categories.
        /// </summary>
        private CustomerCategories selectedCategories;

        /// <summary>
        /// The selected area.
        /// </summary>
        private CustomerRoute selectedArea;

        /// <summary>
        /// The selected market.
        /// </summary>
        private CustomerRoute selectedMarket;

        /// <summary>
        /// The selected beat.
        /// </summary>
        private CustomerRoute selectedBeat;

        /// <summary>
        /// The found price level.
        /// </summary>
        private PriceLevel selectedPriceLevel;

        /// <summary>
        /// The is vat tax type.
        /// </summary>
        private bool isVATTaxType;

        /// <summary>
        /// The unicode address 1.
        /// </summary>
        private string unicodeAddress1;

        /// <summary>
        /// The unicode address 2.
        /// </summary>
        private string unicodeAddress2;

        /// <summary>
        /// The uni code name.
        /// </summary>
        private string uniCodeName;

        /// <summary>
        /// The last name.
        /// </summary>
        private string lastName;

        /// <summary>
        /// set or gets the is unicode.
        /// </summary>
        private bool isUnicode;

        /// <summary>
        /// set or gets the caption for TIN
        /// </summary>
        private string tinNoCaption;

        /// <summary>
        /// The customer registration type.
        /// </summary>
        private IEnumerable<CustomerRegTypePath> customerRegTypes;

        /// <summary>
        /// The selected registration type.
        /// </summary>
        private CustomerRegTypePath selectedRegType;

        /// <summary>
        /// The customer gst number visibility.
        /// </summary>
        private bool showGSTIN;

        /// <summary>
        /// The customer pan number visiblity.
        /// </summary>
        private bool showPANNo;

        /// <summary>
        /// The is valid message.
        /// </summary>
        private Visibility isValidMessage;

        /// <summary>
        /// The primary holder id visibility.
        /// </summary>
        private Visibility primaryHolderIdVisibility;

        /// <summary>
        /// The dependent sl no visibility.
        /// </summary>
        private Visibility dependentSlNoVisibility;

        /// <summary>
        /// The pharmacy visibility.
        /// </summary>
        private Visibility pharmacyVisibility;

        /// <summary>
        /// The selected birth date.
        /// </summary>
        private DateTime selectedBirthDate;

        /// <summary>
        /// The selected anniversary date.
        /// </summary>
        private DateTime selectedAnniversaryDate;

        /// <summary>
        /// The current date.
        /// </summary>
        private DateTime currentDate;

        /// <summary>
        /// The start date.
        /// </summary>
        private DateTime startDate;

        /// <summary>
        /// The is nif assignment call.
        /// </summary>
        private bool isNifAssignmentCall;

        /// <summary>
        /// The edit.
        /// </summary>
        private bool edit;

        /// <summary>The gst stateMandatoryMessage.</summary>
        private string gstStateMandatoryMsg;

        /// <summary>
        /// The customer contact person.
        /// </summary>
        private string customerContactPerson;

        /// <summary>
        /// the customer code.
        /// </summary>
        private string customerCode;

        /// <summary>
        /// The pincode.
        /// </summary>
        private string pincode;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultCustomerViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public DefaultCustomerViewModel(DefaultCustomer model = null)
            : base(model)
        {
            // IsEditLoad is raised first so that PerformValidation, which many setters below call,
            // returns at once during construction. It is lowered just before the single validation
            // pass at the end. The null-conditional test makes a missing model count as not
            // editing.
            this.IsEditLoad = model?.IsEdit == true;

            // The registration types must exist before any SelectedRegType assignment below,
            // because those assignments search CustomerRegTypes and are skipped when the list is
            // null.
            this.ConfigRegType();

            // When a customer object is supplied, it becomes both LocalCustomer and the model's
            // Customer, so every setter below writes into that same loaded instance. Otherwise a
            // blank Customer is the target.
            if (model.CustomerObject != null)
            {
                this.LocalCustomer = (model.CustomerObject as AddCustomer).Customer as Customer;
                this.LocalUnicodeCustomer = (model.CustomerObject as AddCustomer)?.UnicodeCustomer as UnicodeCustomer;
                (this.Model as DefaultCustomer).Customer = this.LocalCustomer;
                (this.Model as DefaultCustomer).UnicodeCustomer = this.LocalUnicodeCustomer;
            }
            else
            {
                (this.Model as DefaultCustomer).Customer = new Customer();
            }

            (this.Model as DefaultCustomer).UnicodeCustomer = new UnicodeCustomer();
            // The lookup lists are taken from the model as they are. Each assignment raises change
            // notification so bound lists refresh.
            this.GstStateMasters = (this.Model as DefaultCustomer).GstStateMasters;
            this.CustomerCategories = (this.Model as DefaultCustomer).CustomerCategories;
            this.CustomerPriceLevel = (this.Model as DefaultCustomer).CustomerPriceLevel;
            // Area, beat and market are all split out of the one CustomerRoutes list by Type,
            // compared ignoring case. Where is deferred, so each enumeration filters again. A null
            // route list leaves all three null, which skips their defaulting and makes their
            // lookups below yield null.
            this.CustomerArea = (this.Model as DefaultCustomer).CustomerRoutes?.Where(i => i.Type.Equals("AREA", StringComparison.OrdinalIgnoreCase));
            this.CustomerBeat = (this.Model as DefaultCustomer).CustomerRoutes?.Where(i => i.Type.Equals("BEAT", StringComparison.OrdinalIgnoreCase));
            this.CustomerMarket = (this.Model as DefaultCustomer).CustomerRoutes?.Where(i => i.Type.Equals("MARKET", StringComparison.OrdinalIgnoreCase));
            // These strings are the display values. The Gender setter stores "TRANSGENDER" on the
            // customer as "TWINS", and the edit branch maps "TWINS" and "NOT SPECIFIED" back to
            // these entries.
            this.GenderList = new List<string> { "MALE", "FEMALE", "TRANSGENDER", "Not Specified" };
            // SelectedReminderDays and SelectedIsPrimaryHolder compare against these exact
            // strings, so changing their spelling changes which choices count as yes.
            this.YesNoList = new List<string> { "Yes", "No" };
            // Both lists are awaited synchronously through Result, so the defaults and the edit
            // branch below can match ids against them. Each loader falls back to an empty list
            // when the repository reports an error or throws.
            this.Doctors = this.GetDoctorsListAsync().Result;
            this.Customers = this.GetCustomersListAsync().Result;

            // A new customer starts with both dates at today. Through the SelectedBirthDate setter
            // this also sets Age to "0", because the year difference is zero and today is not
            // after today.
            if (model?.IsEdit != true)
            {
                this.SelectedAnniversaryDate = DateTime.Now.Date;
                this.SelectedBirthDate = DateTime.Now.Date;
            }

            // StartDate is a fixed lower bound and CurrentDate is today without time. Both are
            // plain notifying values that are not checked anywhere in this class.
            this.StartDate = new DateTime(1900, 1, 1);
            this.CurrentDate = DateTime.Now.Date;

            // Defaults apply only to a new customer; in edit mode the stored codes choose the
            // selections instead. The state default needs a non-empty state list.
            if (this.GstStateMasters != null && this.GstStateMasters.Count() > 0 && model?.IsEdit != true)
            {
                // State defaulted to configured StateCode else the organization.
                var stateCode = AppSettings.WebReporter.ConfigurationFactory?.LocationDetails != null && AppSettings.WebReporter.ConfigurationFactory.LocationDetails.StateCode != 0 ? AppSettings.WebReporter.ConfigurationFactory.LocationDetails.StateCode : AppSettings.WebReporter.ConfigurationFactory?.Organization?.StateCode ?? 0;
                // With AssignStateBasedOnOrgStateCode off, the first state is chosen. With it on,
                // the state whose Code equals stateCode is chosen: the location's code when
                // nonzero, otherwise the organization's, otherwise 0. No match gives null, and the
                // SelectedState setter then records StateCode 0.
                this.SelectedState = !AppSettings.WebReporter.AppType.AssignStateBasedOnOrgStateCode
                    ? this.GstStateMasters?.FirstOrDefault()
                    : this.GstStateMasters.FirstOrDefault(i => i.Code == stateCode);
            }

            // Each default below picks the first entry of its list. The Selected setters write
            // that entry's Id into the matching code property and from there into the model's
            // Customer, so an empty list yields a null selection and a code of 0.
            if (this.CustomerCategories != null && model?.IsEdit != true)
            {
                this.SelectedCategories = this.CustomerCategories?.FirstOrDefault();
            }

            if (this.CustomerArea != null && model?.IsEdit != true)
            {
                this.SelectedArea = this.CustomerArea?.FirstOrDefault();
            }

            if (this.CustomerBeat != null && model?.IsEdit != true)
            {
                this.SelectedBeat = this.CustomerBeat?.FirstOrDefault();
            }

            if (this.CustomerMarket != null && model?.IsEdit != true)
            {
                this.SelectedMarket = this.CustomerMarket?.FirstOrDefault();
            }

            if (this.CustomerPriceLevel != null && model?.IsEdit != true)
            {
                this.SelectedPriceLevel = this.CustomerPriceLevel?.FirstOrDefault();
            }

            // Customers holds only primary holders ("Y"), so the default here is a holder.
            if (this.Customers != null && this.Customers.Count() > 0 && model?.IsEdit != true)
            {
                this.SelectedPrimaryHolder = this.Customers?.FirstOrDefault();
            }

            // The tax type is set before the registration type default. The SelectedRegType setter
            // decides GSTIN and PAN visibility through CheckAndEnableGSTValidatedItems, which
            // reads this flag; both visibility flags start as the inverse of VAT mode.
            this.IsVATTaxType = AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType;
            this.ShowGSTIN = !this.IsVATTaxType;
            this.ShowPANNo = !this.IsVATTaxType;
            if (this.CustomerRegTypes != null && model?.IsEdit != true)
            {
                // The default registration type is the entry whose Name equals the configured
                // DefaultCustomerRegType. Its setter writes GstType into the model's Customer,
                // which PerformValidation later parses to decide whether a GST number is
                // mandatory.
                this.SelectedRegType = this.CustomerRegTypes?.FirstOrDefault(i => i.Name == AppSettings.WebReporter.AppType.DefaultCustomerRegType);
            }

            // Edit mode copies each stored field through its property setter, so the value is
            // filtered and mirrored back into the model's Customer. Setters that filter input,
            // such as Name, Mobile, Age, GstNumber, Address1 and Pincode, leave the property unset
            // when a stored value fails their check.
            if (model?.IsEdit == true)
            {
                this.Edit = true;
                this.CustomerId = this.LocalCustomer.Id;
                string customerName = this.LocalCustomer.Name;
                // When ThirdPartyLoginAccess is off and the whole stored name does not match
                // CustomerNameRegex, the substrings matching that pattern are removed with
                // Regex.Replace before assignment. The Name setter accepts only values that match
                // the same pattern.
                if (!string.IsNullOrEmpty(customerName) && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !Regex.IsMatch(customerName, AppSettings.WebReporter.AppType.CustomerNameRegex))
                {
                    customerName = Regex.Replace(customerName, AppSettings.WebReporter.AppType.CustomerNameRegex, string.Empty);
                }

              
                this.Name = customerName;
                this.LastName = this.LocalCustomer.LastName;
                this.Mobile = this.LocalCustomer.Mobile;
                // Missing text fields become empty strings, which every filtering setter accepts,
                // so a null in storage never reaches the string checks.
                this.Email = this.LocalCustomer.Email ?? string.Empty;
                this.Address1 = this.LocalCustomer.Address1 ?? string.Empty;
                this.Address2 = this.LocalCustomer.Address2 ?? string.Empty;
                this.AadharNumber = this.LocalCustomer.AadharNumber ?? string.Empty;
                this.GstNumber = this.LocalCustomer.GstNumber ?? string.Empty;
                this.PanNumber = this.LocalCustomer.PanNumber ?? string.Empty;
                this.StateCode = this.LocalCustomer?.StateCode ?? 0;
                // RegType is parsed from the stored GstType text and falls back to the configured
                // default when parsing fails. It is used only to pick SelectedRegType further
                // down.
                this.RegType = EnumHelper.TryParseEnum(this.LocalCustomer?.GstType, AppSettings.WebReporter.AppType.DefaultCustomerRegType);
                this.CustomerCategoryCode = this.LocalCustomer?.CustomerTypeCode ?? 0;
                this.CustomerPriceLevelCode = this.LocalCustomer?.PriceLevelId ?? 0;
                this.CustomerAreaCode = this.LocalCustomer?.AreaCode ?? 0;
                this.CustomerBeatCode = this.LocalCustomer?.BeatCode ?? 0;
                this.CustomerMarketCode = this.LocalCustomer?.MarketCode ?? 0;
                // isNifAssignmentCall is true only around this one assignment, so the NifNumber
                // setter does not set NifNumberEdited while loading. Any later accepted change
                // does set it.
                this.isNifAssignmentCall = true;
                this.NifNumber = this.LocalCustomer?.NifNumber ?? string.Empty;
                this.isNifAssignmentCall = false;
                this.CustomerCode = this.LocalCustomer?.CustomerCode ?? string.Empty;
                this.CustomerContactPerson = this.LocalCustomer?.ContactName ?? string.Empty;
                this.MediclaimId = this.LocalCustomer?.MediClaimId ?? string.Empty;
                this.MediscorPcnCode = this.LocalCustomer?.MediscorPcnCode ?? string.Empty;
                // The raw stored flag is assigned here first. The SelectedIsPrimaryHolder setter
                // treats "Y" the same as "Yes", and further down the value is replaced with the
                // display form "Yes" or "No".
                this.SelectedIsPrimaryHolder = this.LocalCustomer?.PrimaryHolder ?? string.Empty;
                this.DependentSlNo = this.LocalCustomer?.DependentSlNo ?? 0;
                this.PrimaryHolderId = this.LocalCustomer?.PrimaryHolderId ?? 0;
                // Stored gender codes are mapped to display entries: "NOT SPECIFIED" becomes "Not
                // Specified" and "TWINS" becomes "TRANSGENDER". Any other value passes through
                // unchanged and is written back as it was.
                this.Gender = this.LocalCustomer.Gender == "NOT SPECIFIED" ? this.GenderList.FirstOrDefault(i => i == "Not Specified") : this.LocalCustomer.Gender == "TWINS" ? this.GenderList.FirstOrDefault(i => i == "TRANSGENDER") : this.LocalCustomer.Gender;
                // The stored bool is shown as "Yes" or "No", and the SelectedReminderDays setter
                // then sets AskReminderDays back to the same bool.
                this.SelectedReminderDays = this.LocalCustomer.AskReminderDays ? this.YesNoList.FirstOrDefault(i => i == "Yes") : this.YesNoList.FirstOrDefault(i => i == "No");
                // Age is passed as text, so the Age setter's rules apply: only digits below 123
                // are kept. The birth date assignment further down recomputes Age and replaces
                // this value.
                this.Age = this.LocalCustomer.Age.ToString();
                this.Pincode = this.LocalCustomer.Pincode ?? string.Empty;

                // Editing stays on only for a saved customer whose NIF is set and has not been edited.
                if (!(this.CustomerId > 0 && !string.IsNullOrEmpty(this.NifNumber)) || (this.CustomerId > 0 && (this.Model as DefaultCustomer).Customer.NifNumberEdited))
                {
                    // For example, a saved customer with id 12 and a NIF set, but with
                    // NifNumberEdited already true on the model, ends with Edit false. A customer
                    // with id 0 always ends with Edit false.
                    this.Edit = false;
                }

                // Anniversary Date
                if (!string.IsNullOrEmpty(this.LocalCustomer.AnniversaryDate))
                {
                    // An empty stored date skips the assignment and leaves the field at
                    // default(DateTime), because the today defaults are not applied in edit mode.
                    // Text that does not parse makes TryParse return DateTime.MinValue, and that
                    // value is still assigned.
                    DateTime.TryParse(this.LocalCustomer.AnniversaryDate, out DateTime anniversaryDate);
                    this.SelectedAnniversaryDate = anniversaryDate;
                }

                // Birthday Date
                if (!string.IsNullOrEmpty(this.LocalCustomer.BirthDate))
                {
                    // The birth date follows the same rule. Assigning it recomputes Age from the
                    // date and writes that age straight to the model, overriding the stored Age
                    // loaded above.
                    DateTime.TryParse(this.LocalCustomer.BirthDate, out DateTime birthDate);
                    this.SelectedBirthDate = birthDate;
                }

                if (this.IsVATTaxType)
                {
                    // In VAT mode the VAT/TIN field falls back to the stored GST number when the
                    // VAT value is empty or whitespace. The VatTin setter writes the chosen value
                    // into both GstNumber and VatTin on the model.
                    this.VatTin = string.IsNullOrEmpty(this.LocalCustomer.VatTin) || string.IsNullOrWhiteSpace(this.LocalCustomer.VatTin?.Trim())
                       ? this.LocalCustomer.GstNumber ?? string.Empty
                       : this.LocalCustomer.VatTin;
                }

                // State, registration type, category and price level are looked up by their stored
                // values. A value with no matching entry gives null, and the selection setters
                // then store 0 (an empty state gives StateCode 0) in the model.
                if (this.StateCode >= 0)
                {
                    this.SelectedState = this.GstStateMasters?.FirstOrDefault(i => i.Code == this.StateCode);
                }

                if (this.CustomerRegTypes != null)
                {
                    this.SelectedRegType = this.CustomerRegTypes?.FirstOrDefault(i => i.Name == this.RegType);
                }

                if (this.CustomerCategoryCode >= 0)
                {
                    this.SelectedCategories = this.CustomerCategories?.FirstOrDefault(i => i.Id == this.CustomerCategoryCode);
                }

                if (this.CustomerPriceLevelCode >= 0)
                {
                    this.SelectedPriceLevel = this.CustomerPriceLevel?.FirstOrDefault(i => i.Id == this.CustomerPriceLevelCode);
                }

                // For area, beat and market, a negative stored code selects the first entry;
                // otherwise the entry with that Id is selected. For example, AreaCode 7 with no
                // area of Id 7 leaves SelectedArea null and resets the model's AreaCode to 0.
                if (this.CustomerAreaCode >= 0)
                {
                    this.SelectedArea = this.CustomerArea?.FirstOrDefault(i => i.Id == this.CustomerAreaCode);
                }
                else
                {
                    this.SelectedArea = this.CustomerArea?.FirstOrDefault();
                }

                if (this.CustomerBeatCode >= 0)
                {
                    this.SelectedBeat = this.CustomerBeat?.FirstOrDefault(i => i.Id == this.CustomerBeatCode);
                }
                else
                {
                    this.SelectedBeat = this.CustomerBeat?.FirstOrDefault();
                }

                if (this.CustomerMarketCode >= 0)
                {
                    this.SelectedMarket = this.CustomerMarket?.FirstOrDefault(i => i.Id == this.CustomerMarketCode);
                }
                else
                {
                    this.SelectedMarket = this.CustomerMarket?.FirstOrDefault();
                }

                // The stored PrimaryHolderId picks from Customers, which holds only primary
                // holders. No match sets SelectedPrimaryHolder to null, and its setter writes
                // PrimaryHolderId 0 back to the model.
                if (this.PrimaryHolderId >= 0)
                {
                    this.SelectedPrimaryHolder = this.Customers?.FirstOrDefault(i => i.Id == this.PrimaryHolderId);
                }

                // A doctor is matched only when an id above zero is stored and doctors were
                // loaded. The DefaultDoctor setter ignores null, so an id missing from the list
                // leaves the model's stored DefaultDoctor as it was.
                if (this.LocalCustomer.DefaultDoctor > 0 && this.Doctors.Count() > 0)
                {
                    this.DefaultDoctor = this.Doctors.Where(i => i.Id == this.LocalCustomer.DefaultDoctor).FirstOrDefault();
                }

                // The SelectedPrimaryId setter reads value.Id, so it is set only when the stored
                // holder id is in Customers.
                if (this.LocalCustomer.PrimaryHolderId != 0 && this.Customers.Count() > 1 && this.Customers.Any(i => i.Id == this.LocalCustomer.PrimaryHolderId))
                {
                    this.SelectedPrimaryId = this.Customers.Where(i => i.Id == this.LocalCustomer.PrimaryHolderId).FirstOrDefault();
                }

                // The stored flag is converted to the YesNoList display form. Any value other than
                // "Y" or "N" keeps the raw string assigned earlier.
                if (this.LocalCustomer.PrimaryHolder == "Y")
                {
                    this.SelectedIsPrimaryHolder = "Yes";
                }
                else if (this.LocalCustomer.PrimaryHolder == "N")
                {
                    this.SelectedIsPrimaryHolder = "No";
                }

                (this.Model as DefaultCustomer).Customer.Id = this.LocalCustomer.Id;

                // The model's UnicodeCustomer was replaced by a new object near the start of the
                // constructor, so the loaded unicode values are copied across from
                // LocalUnicodeCustomer through these setters.
                this.UnicodeName = this.LocalUnicodeCustomer?.CustomerUnicodeName ?? string.Empty;
                this.UnicodeAddress1 = this.LocalUnicodeCustomer?.CustomerUnicodeAddress1 ?? string.Empty;
                this.UnicodeAddress2 = this.LocalUnicodeCustomer?.CustomerUnicodeAddress2 ?? string.Empty;
            }
            else if (!string.IsNullOrEmpty((model as CustomerBase)?.SearchText))
            {
                // A new customer opened from a search is seeded from the search text. Digit-only
                // text is taken as a mobile number and cut to 15 characters; anything else is
                // taken as the name and cut to 50. For example, "98765" goes to Mobile and "abc12"
                // goes to Name.
                string searchText = (model as CustomerBase).SearchText;

                try
                {
                    if (Regex.IsMatch((model as CustomerBase).SearchText, "^\\d+$"))
                    {
                        if (searchText.Length > 15)
                        {
                            searchText = searchText.Substring(0, 15);
                        }

                        // The Mobile setter still applies MobileNumberRegex, so digits that fail
                        // that pattern leave Mobile unset.
                        this.Mobile = searchText;
                    }
                    else
                    {
                        if (searchText.Length > 50)
                        {
                            searchText = searchText.Substring(0, 50);
                        }

                        this.Name = searchText;
                    }
                }
                catch (Exception)
                {
                    // If the digit check throws, the text falls back to the name path with the
                    // same 50-character cut.
                    if (searchText.Length > 50)
                    {
                        searchText = searchText.Substring(0, 50);
                    }

                    this.Name = searchText;
                }
            }

            (this.Model as DefaultCustomer).Customer.IsCustomerEdit = model?.IsEdit ?? false;

            // IsUnicode and the TIN caption come straight from configuration and are not changed
            // anywhere else in this class.
            this.IsUnicode = AppSettings.WebReporter.ConfigurationFactory.IsUnicode;
            this.TinNoCaption = AppSettings.WebReporter.CountrySpecific.TINNumberCation;

            // Validation was suppressed while the fields were filled. This single pass sets every
            // mandatory marker and the message from the final values.
            this.IsEditLoad = false;
            this.PerformValidation(this.CustomerId, this.Name, this.Mobile, this.Email, this.GstNumber, this.PanNumber, this.AadharNumber, this.SelectedAnniversaryDate, this.SelectedBirthDate);
        }

        /// <summary>Gets or sets the reg type.</summary>
        public CustomerRegType RegType { get; set; }

        /// <summary>Gets or sets a value indicating whether is edit load.</summary>
        public bool IsEditLoad { get; set; } = false;

        /// <summary>
        /// Gets or sets the tin no caption VAT or TIN.
        /// </summary>
        public string TinNoCaption
        {
            // TinNoCaption raises no change notification, and its only assignment in this class is
            // in the constructor.
            get
            {
                return this.tinNoCaption;
            }

            set
            {
                this.tinNoCaption = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether unicode entry is enabled.
        /// </summary>
        public bool IsUnicode
        {
            get
            {
                return this.isUnicode;
            }

            set
            {
                this.isUnicode = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the local customer.
        /// </summary>
        public Customer LocalCustomer { get; set; }

        /// <summary>
        /// Gets or sets the local unicode customer.
        /// </summary>
        public UnicodeCustomer LocalUnicodeCustomer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is vat tax type.
        /// </summary>
        public bool IsVATTaxType
        {
            get
            {
                return this.isVATTaxType;
            }

            set
            {
                this.isVATTaxType = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show gst number.
        /// </summary>
        public bool ShowGSTIN
        {
            get
            {
                return this.showGSTIN;
            }

            set
            {
                this.showGSTIN = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show pan no.
        /// </summary>
        public bool ShowPANNo
        {
            get
            {
                return this.showPANNo;
            }

            set
            {
                this.showPANNo = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether edit.
        /// </summary>
        public bool Edit
        {
            get
            {
                return this.edit;
            }

            set
            {
                this.edit = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>Gets or sets the is valid message.</summary>
        public Visibility IsValidMessage
        {
            get
            {
                return this.isValidMessage;
            }

            set
            {
                this.isValidMessage = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected reg type.
        /// </summary>
        public CustomerRegTypePath SelectedRegType
        {
            get
            {
                return this.selectedRegType;
            }

            // The registration type is written to the model's Customer.GstType before anything
            // else. PerformValidation at the end of this setter parses GstType, not
            // SelectedRegType, to decide whether a GST number is mandatory.
            set
            {
                (this.Model as DefaultCustomer).Customer.GstType = value.Name.ToString();
                this.selectedRegType = value;
                // With GSTValidations off, PAN is shown whenever the tax type is not VAT, and
                // GSTIN only for Regular or Composite. With it on, SetGstPanVisibility applies its
                // per-type table.
                if (!AppSettings.WebReporter.AppType.GSTValidations)
                {
                    var gstVisibility = this.CheckAndEnableGSTValidatedItems();
                    this.ShowPANNo = gstVisibility;
                    this.ShowGSTIN = (value.Name == CustomerRegType.Regular || value.Name == CustomerRegType.Composite) ? gstVisibility : false;
                }
                else
                {
                    this.SetGstPanVisibility(value.Name);
                }

                // The GST number is cleared when it fails IsValidGstNumber or when the type is
                // PARTIALLY_REGISTERED or JK. Clearing goes through the GstNumber setter, so the
                // model is updated and validated too.
                if (!((this.Model as DefaultCustomer).IsValidGstNumber(this.gstNumber) && value.Name != CustomerRegType.PARTIALLY_REGISTERED) || value.Name == CustomerRegType.JK)
                {
                    this.GstNumber = string.Empty;               
                    this.OnPropertyChanged(nameof(this.SelectedRegType));
                }

                // An invalid PAN number is cleared in the same way whatever the type, through the
                // PanNumber setter.
                if (!(this.Model as DefaultCustomer).IsValidPanNumber(this.panNumber))
                {
                    this.PanNumber = string.Empty;
                    this.OnPropertyChanged(nameof(this.SelectedRegType));
                }

                // Revalidates with the new type in place. During construction IsEditLoad makes
                // this call return at once.
                this.PerformValidation(this.CustomerId, this.Name, this.Mobile, this.Email, this.GstNumber, this.PanNumber, this.AadharNumber, this.SelectedAnniversaryDate, this.SelectedBirthDate);
                this.OnPropertyChanged(nameof(this.SelectedRegType));
            }
        }

        /// <summary>
        /// Gets or sets the customer object.
        /// </summary>
        public DefaultCustomer DefaultCustomer { get; set; }

        /// <summary>
        /// Gets or sets the selected state.
        /// </summary>
        public GstStateMaster SelectedState
        {
            get
            {
                return this.selectedState;
            }

            set
            {
                // The selection always sets StateCode, using 0 for null. Outside VAT mode,
                // IsValidState checks the current GST number against that code. On failure the
                // message asks for a state, or, when a GST number is present, reports that the
                // number differs from the chosen state. Unlike PerformValidation, this setter does
                // not check IsEditLoad.
                this.selectedState = value;
                this.StateCode = value?.Code ?? 0;
                if (!this.IsVATTaxType && !(this.Model as DefaultCustomer).IsValidState(this.gstNumber, this.StateCode))
                {
                    this.IsValidMessage = Visibility.Visible;
                    this.GstStateMandatoryMsg = Resources.Mandatory;
                    this.ValidationMessage = Resources.Customer_State_Selection;
                    if (!string.IsNullOrEmpty(this.gstNumber))
                    {
                        this.ValidationMessage = Resources.CustomerAddOnExtension_GST_Number_differs_from_selected_state;
                    }
                }
                else
                {
                    // A single space blanks the mandatory marker; the same convention is used by
                    // the other markers.
                    this.GstStateMandatoryMsg = " ";
                    this.IsValidMessage = Visibility.Collapsed;
                    this.ValidationMessage = string.Empty;
                }

                this.OnPropertyChanged(nameof(this.SelectedState));
            }
        }

        /// <summary>
        /// Gets or sets the selected primary holder.
        /// </summary>
        public Customer SelectedPrimaryHolder
        {
            get
            {
                return this.selectedPrimaryHolder;
            }

            // Each selection setter from here down writes the chosen item's Id, or 0 for null,
            // into its code property. That property copies it into the model's Customer, which is
            // how list choices reach the saved record.
            set
            {
                this.selectedPrimaryHolder = value;
                this.PrimaryHolderId = value?.Id ?? 0;
                this.OnPropertyChanged(nameof(this.SelectedPrimaryHolder));
            }
        }

        /// <summary>
        /// Gets or sets the selected category.
        /// </summary>
        public CustomerCategories SelectedCategories
        {
            get
            {
                return this.selectedCategories;
            }

            set
            {
                this.selectedCategories = value;
                this.CustomerCategoryCode = value?.Id ?? 0;
                this.OnPropertyChanged(nameof(this.SelectedCategories));
            }
        }

        /// <summary>
        /// Gets or sets the selected area.
        /// </summary>
        public CustomerRoute SelectedArea
        {
            get
            {
                return this.selectedArea;
            }

            set
            {
                this.selectedArea = value;
                this.CustomerAreaCode = value?.Id ?? 0;
                this.OnPropertyChanged(nameof(this.SelectedArea));
            }
        }

        /// <summary>
        /// Gets or sets the selected beat.
        /// </summary>
        public CustomerRoute SelectedBeat
        {
            get
            {
                return this.selectedBeat;
            }

            set
            {
                this.selectedBeat = value;
                this.CustomerBeatCode = value?.Id ?? 0;
                this.OnPropertyChanged(nameof(this.SelectedBeat));
            }
        }

        /// <summary>
        /// Gets or sets the selected market.
        /// </summary>
        public CustomerRoute SelectedMarket
        {
            get
            {
                return this.selectedMarket;
            }

            set
            {
                this.selectedMarket = value;
                this.CustomerMarketCode = value?.Id ?? 0;
                this.OnPropertyChanged(nameof(this.SelectedMarket));
            }
        }

        /// <summary>
        /// Gets or sets the selected price level.
        /// </summary>
        public PriceLevel SelectedPriceLevel
        {
            get
            {
                return this.selectedPriceLevel;
            }

            set
            {
                this.selectedPriceLevel = value;
                this.CustomerPriceLevelCode = value?.Id ?? 0;
                this.OnPropertyChanged(nameof(this.SelectedPriceLevel));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is primary holder id visibility.
        /// </summary>
        public Visibility PrimaryHolderIdVisibility
        {
            get
            {
                return this.primaryHolderIdVisibility;
            }

            set
            {
                this.primaryHolderIdVisibility = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is dependent sl no visibility.
        /// </summary>
        public Visibility DependentSlNoVisibility
        {
            get
            {
                return this.dependentSlNoVisibility;
            }

            set
            {
                this.dependentSlNoVisibility = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is pharmacy visibility.
        /// </summary>
        public Visibility PharmacyVisibility
        {
            get
            {
                return this.pharmacyVisibility;
            }

            set
            {
                this.pharmacyVisibility = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the validation message.
        /// </summary>
        public string ValidationMessage
        {
            get
            {
                return this.validationMessage;
            }

            set
            {
                this.validationMessage = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected reminder days.
        /// </summary>
        public string SelectedReminderDays
        {
            get
            {
                return this.selectedReminderDays;
            }

            set
            {
                this.selectedReminderDays = value;
                // Only "YES" and "Yes" turn reminders on. Any other text, including null or "yes",
                // turns them off.
                switch (value)
                {
                    case "YES":
                        this.AskReminderDays = true;
                        break;

                    case "Yes":
                        this.AskReminderDays = true;
                        break;

                    default:
                        this.AskReminderDays = false;
                        break;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected is primary holder.
        /// </summary>
        public string SelectedIsPrimaryHolder
        {
            get
            {
                return this.selectedIsPrimaryHolder;
            }

            set
            {
                // "Yes" or "Y" marks a primary holder, stored as "Y"; anything else, including
                // null, is stored as "N". With PharmacyValidation on, a primary holder shows the
                // dependent serial number and hides the holder id, and a non-holder gets the
                // reverse. With it off, visibility is left unchanged.
                this.selectedIsPrimaryHolder = value;

                if (value == "Yes" || value == "Y")
                {
                    (this.Model as DefaultCustomer).Customer.PrimaryHolder = "Y";
                    if (AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation)
                    {
                        this.PrimaryHolderIdVisibility = Visibility.Collapsed;
                        this.DependentSlNoVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    (this.Model as DefaultCustomer).Customer.PrimaryHolder = "N";
                    if (AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation)
                    {
                        this.PrimaryHolderIdVisibility = Visibility.Visible;
                        this.DependentSlNoVisibility = Visibility.Collapsed;
                    }
                }

                this.OnPropertyChanged(nameof(this.SelectedIsPrimaryHolder));
            }
        }

        /// <summary>Gets or sets the mandatory Mobile No. message.</summary>
        public string MandatoryMsg
        {
            get
            {
                return this.mandatoryMsg;
            }

            set
            {
                this.mandatoryMsg = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer mandatory name message.
        /// </summary>
        public string CustomerNameMandatoryMsg
        {
            get
            {
                return this.customerNameMandatoryMsg;
            }

            set
            {
                this.customerNameMandatoryMsg = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>Gets or sets the gst mandatory message.</summary>
        public string GstMandatoryMsg
        {
            get
            {
                return this.gstMandatoryMsg;
            }

            set
            {
                this.gstMandatoryMsg = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the gst state mandatory Msg.
        /// </summary>
        public string GstStateMandatoryMsg
        {
            get
            {
                return this.gstStateMandatoryMsg;
            }

            set
            {
                this.gstStateMandatoryMsg = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the gst state masters.
        /// </summary>
        public IEnumerable<GstStateMaster> GstStateMasters
        {
            get
            {
                return this.gstStateMasters;
            }

            set
            {
                this.gstStateMasters = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer categories.
        /// </summary>
        public IEnumerable<CustomerCategories> CustomerCategories
        {
            get
            {
                return this.customerCategories;
            }

            set
            {
                this.customerCategories = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer price level.
        /// </summary>
        public IEnumerable<PriceLevel> CustomerPriceLevel
        {
            get
            {
                return this.customerPriceLevel;
            }

            set
            {
                this.customerPriceLevel = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer area.
        /// </summary>
        public IEnumerable<CustomerRoute> CustomerArea
        {
            get
            {
                return this.customerArea;
            }

            set
            {
                this.customerArea = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer beat.
        /// </summary>
        public IEnumerable<CustomerRoute> CustomerBeat
        {
            get
            {
                return this.customerBeat;
            }

            set
            {
                this.customerBeat = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer market.
        /// </summary>
        public IEnumerable<CustomerRoute> CustomerMarket
        {
            get
            {
                return this.customerMarket;
            }

            set
            {
                this.customerMarket = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the gender list.
        /// </summary>
        public IEnumerable<string> GenderList
        {
            get
            {
                return this.genderList;
            }

            set
            {
                this.genderList = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the yes no list.
        /// </summary>
        public IEnumerable<string> YesNoList
        {
            get
            {
                return this.yesNoList;
            }

            set
            {
                this.yesNoList = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the doctors.
        /// </summary>
        public IEnumerable<Doctor> Doctors
        {
            get
            {
                return this.doctors;
            }

            set
            {
                this.doctors = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customers.
        /// </summary>
        public IEnumerable<Customer> Customers
        {
            get
            {
                return this.customers;
            }

            set
            {
                this.customers = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the mediclaim id.
        /// </summary>
        public string MediclaimId
        {
            get
            {
                return this.mediclaimId;
            }

            set
            {
                this.mediclaimId = value;
                (this.Model as DefaultCustomer).Customer.MediClaimId = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the mediscor pcn code.
        /// </summary>
        public string MediscorPcnCode
        {
            get
            {
                return this.mediscorPcnCode;
            }

            set
            {
                this.mediscorPcnCode = value;
                (this.Model as DefaultCustomer).Customer.MediscorPcnCode = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the primary holder id.
        /// </summary>
        public long PrimaryHolderId
        {
            get
            {
                return this.primaryHolderId;
            }

            set
            {
                this.primaryHolderId = value;
                (this.Model as DefaultCustomer).Customer.PrimaryHolderId = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the dependent sl no.
        /// </summary>
        public int DependentSlNo
        {
            get
            {
                return this.dependentSlNo;
            }

            set
            {
                // An int's text is never empty, so this test accepts a value only when its text is
                // all digits. A negative number, whose text starts with '-', is ignored and leaves
                // both the field and the model unchanged, with no notification.
                if (string.IsNullOrEmpty(value.ToString()) || (!string.IsNullOrWhiteSpace(value.ToString()) && new Regex("^[0-9]*$", RegexOptions.IgnoreCase).IsMatch(value.ToString())))
                {
                    this.dependentSlNo = value;
                    (this.Model as DefaultCustomer).Customer.DependentSlNo = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the primary holder.
        /// </summary>
        public string PrimaryHolder
        {
            get
            {
                return this.primaryHolder;
            }

            set
            {
                this.primaryHolder = value;
                (this.Model as DefaultCustomer).Customer.PrimaryHolder = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the father husband name.
        /// </summary>
        public string FatherHusbandName
        {
            get
            {
                return this.fatherHusbandName;
            }

            set
            {
                this.fatherHusbandName = value;
                (this.Model as DefaultCustomer).Customer.FatherHusbandName = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the age.
        /// </summary>
        public string Age
        {
            get
            {
                return this.age;
            }

            set
            {
                // Only the " Age" placeholder (compared ignoring case), empty text, or all-digit
                // text is accepted. Anything else returns early without notification, keeping the
                // last accepted age.
                if ((!value.Equals(" Age", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value)) && !Regex.IsMatch(value, "^\\d+$"))
                {
                    return;
                }

                // The placeholder and empty text are shown but not written to the model, which
                // keeps its previous Age.
                if (value.Equals(" Age", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(value))
                {
                    this.age = value;
                    this.OnPropertyChanged();
                }
                else
                {
                    int number = int.Parse(value, CultureInfo.InvariantCulture);
                    // Only ages below 123 are stored, both as text and as the model's int Age. For
                    // example, "45" is stored as 45, while "130" is ignored without notification.
                    if (number < 123)
                    {
                        this.age = value;
                        (this.Model as DefaultCustomer).Customer.Age = number;
                        this.OnPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the gender.
        /// </summary>
        public string Gender
        {
            get
            {
                return this.gender;
            }

            set
            {
                // The display value is kept as chosen, but "TRANSGENDER" is written to the model
                // as "TWINS"; the constructor maps it back in edit mode.
                this.gender = value;
                (this.Model as DefaultCustomer).Customer.Gender = value == "TRANSGENDER" ? "TWINS" : value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ask reminder days.
        /// </summary>
        public bool AskReminderDays
        {
            get
            {
                return this.askReminderDays;
            }

            // No change notification is raised here. In this class the value is set only through
            // SelectedReminderDays, which notifies for itself.
            set
            {
                this.askReminderDays = value;
                (this.Model as DefaultCustomer).Customer.AskReminderDays = value;
            }
        }

        /// <summary>
        /// Gets or sets the default doctor.
        /// </summary>
        public Doctor DefaultDoctor
        {
            get
            {
                return this.doctor;
            }

            set
            {
                // A null doctor is ignored, so the previous doctor and id stay. A notification is
                // still raised so bindings read the kept doctor again.
                if (value != null)
                {
                    this.doctor = value;
                    this.defaultDoctor = value.Id;
                    (this.Model as DefaultCustomer).Customer.DefaultDoctor = value.Id;
                }

                this.OnPropertyChanged(nameof(this.DefaultDoctor));
            }
        }

        /// <summary>
        /// Gets or sets the selected primary id.
        /// </summary>
        public Customer SelectedPrimaryId
        {
            get
            {
                return this.customer;
            }

            // The model's PrimaryHolderId is written directly rather than through the
            // PrimaryHolderId property, so the primaryHolderId field and SelectedPrimaryHolder
            // keep their own values.
            set
            {
                this.customer = value;
                this.selectedPrimaryId = value.Id;
                (this.Model as DefaultCustomer).Customer.PrimaryHolderId = value.Id;
                this.OnPropertyChanged(nameof(this.SelectedPrimaryId));
            }
        }

        /// <summary>
        /// Gets or sets the customer id.
        /// </summary>
        public long CustomerId
        {
            get
            {
                return this.customerId;
            }

            set
            {
                this.customerId = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Null, empty, or text matching CustomerNameRegex is accepted; whitespace-only
                // text is refused. Accepted text is cut to 50 characters before it is stored,
                // validated and copied to the model, so a 60-character name keeps its first 50.
                if (string.IsNullOrEmpty(value) || (!string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value, AppSettings.WebReporter.AppType.CustomerNameRegex)))
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (value.Length > 50)
                        {
                            value = value.Substring(0, 50);
                        }
                    }
                   
                    this.name = value;
                    this.PerformValidation(this.CustomerId, value, this.Mobile, this.Email, this.GstNumber, this.PanNumber, this.AadharNumber, this.SelectedAnniversaryDate, this.SelectedBirthDate);
                    (this.Model as DefaultCustomer).Customer.Name = value;
                }

                // The notification is raised even when the value is refused, so bindings read back
                // the name that was kept.
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        public string LastName
        {
            get
            {
                return this.lastName;
            }

            set
            {
                // LastName follows the same acceptance and 50-character rule as Name, but it does
                // not trigger validation.
                if (string.IsNullOrEmpty(value) || (!string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value, AppSettings.WebReporter.AppType.CustomerNameRegex)))
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (value.Length > 50)
                        {
                            value = value.Substring(0, 50);
                        }
                    }
                    
                    this.lastName = value;
                    (this.Model as DefaultCustomer).Customer.LastName = value;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the contact person.
        /// </summary>
        public string CustomerContactPerson
        {
            get
            {
                return this.customerContactPerson;
            }

            set
            {
                this.customerContactPerson = value;
                (this.Model as DefaultCustomer).Customer.ContactName = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer code.
        /// </summary>
        public string CustomerCode
        {
            get
            {
                return this.customerCode;
            }

            set
            {
                this.customerCode = value;
                (this.Model as DefaultCustomer).Customer.CustomerCode = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the pincode.
        /// </summary>
        public string Pincode
        {
            get
            {
                return this.pincode;
            }

            set
            {
                // The pattern accepts any text without a caret, apostrophe or double quote.
                // Whitespace-only text is refused, and null or empty text clears the pincode.
                if (string.IsNullOrEmpty(value) || (!string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value, "^[^^'\"]*$")))
                {
                    this.pincode = value;
                    (this.Model as DefaultCustomer).Customer.Pincode = value;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the Mobile.
        /// </summary>
        public string Mobile
        {
            get
            {
                return this.mobile;
            }

            set
            {
                // The " Mobile Number" placeholder (compared ignoring case), empty text, or text
                // matching MobileNumberRegex is accepted. Unlike Name, a refused value raises no
                // notification.
                if (value.Equals(" Mobile Number", StringComparison.OrdinalIgnoreCase)
                || string.IsNullOrEmpty(value)
                || Regex.IsMatch(value, AppSettings.WebReporter.AppType.MobileNumberRegex))
                {
                    this.mobile = value;
                    this.PerformValidation(this.CustomerId, this.Name, value, this.Email, this.GstNumber, this.PanNumber, this.AadharNumber, this.SelectedAnniversaryDate, this.SelectedBirthDate);
                    (this.Model as DefaultCustomer).Customer.Mobile = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        public string Email
        {
            get
            {
                return this.email;
            }

            set
            {
                // The email is not filtered; any text is stored, and only PerformValidation's
                // IsValidEmail check judges it.
                this.email = value;
                this.PerformValidation(this.CustomerId, this.Name, this.Mobile, value, this.GstNumber, this.PanNumber, this.AadharNumber, this.SelectedAnniversaryDate, this.SelectedBirthDate);
                (this.Model as DefaultCustomer).Customer.Email = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the address1.
        /// </summary>
        public string Address1
        {
            get
            {
                return this.address1;
            }

            set
            {
                // Besides empty text, only text made entirely of ASCII letters, digits, whitespace
                // and the listed punctuation is accepted; whitespace-only text is refused. A
                // refused value keeps the previous address but still notifies.
                if (string.IsNullOrEmpty(value) || (!string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value, "^[0-9a-zA-Z_%\\~\\\\{\\}\\|\\&quot;\\*\\^\\#\\-\\=\\;\\.\\$@\\?\\,\\&amp;\\+\\(\\)\\[\\]\\:'\\`\\/\\!\\s]+$")))
                {
                    this.address1 = value;
                    (this.Model as DefaultCustomer).Customer.Address1 = value;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the address2.
        /// </summary>
        public string Address2
        {
            get
            {
                return this.address2;
            }

            set
            {
                // Address2 uses the same character rule as Address1.
                if (string.IsNullOrEmpty(value) || (!string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value, "^[0-9a-zA-Z_%\\~\\\\{\\}\\|\\&quot;\\*\\^\\#\\-\\=\\;\\.\\$@\\?\\,\\&amp;\\+\\(\\)\\[\\]\\:'\\`\\/\\!\\s]+$")))
                {
                    this.address2 = value;
                    (this.Model as DefaultCustomer).Customer.Address2 = value;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        ///  Gets or sets the NIF number,
        /// </summary>
        public string NifNumber
        {
            get
            {
                return this.nifNumber;
            }

            set
            {
                // The NIF uses the same character rule as Pincode. Any accepted change made
                // outside the constructor's loading step sets NifNumberEdited on the model, which
                // the constructor reads when deciding whether Edit stays on.
                if (string.IsNullOrEmpty(value) || (!string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value, "^[^^'\"]*$")))
                {
                    this.nifNumber = value;
                    (this.Model as DefaultCustomer).Customer.NifNumber = value;
                    if (!this.isNifAssignmentCall)
                    {
                        // THIS IS TO CONFIRM THE CUSTOMER NIF BUT BEFORE SAVING WE ARE CHECKING THE NIF VALIDATION.
                        (this.Model as DefaultCustomer).Customer.NifNumberEdited = true;
                    }
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer registration types.
        /// </summary>
        public IEnumerable<CustomerRegTypePath> CustomerRegTypes
        {
            get
            {
                return this.customerRegTypes;
            }

            set
            {
                // No notification is raised; ConfigRegType sets this list once during
                // construction.
                this.customerRegTypes = value;
            }
        }


        /// <summary>The gstn.</summary>
        public string GstNumber
        {
            get
            {
                return this.gstNumber;
            }

            set
            {
                // The " GST Number" placeholder, empty text, or ASCII letters and digits only are
                // accepted. Anything else is dropped without notification, so the field keeps its
                // last accepted value.
                if ((!value.Equals(" GST Number", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value)) && !Regex.IsMatch(value, "^[a-zA-Z0-9]+$"))
                {
                    return;
                }

                this.gstNumber = value;

                // Validation can change SelectedState. Outside VAT mode, a valid number's first
                // two characters select the state.
                this.PerformValidation(this.CustomerId, this.Name, this.Mobile, this.Email, value, this.PanNumber, this.AadharNumber, this.SelectedAnniversaryDate, this.SelectedBirthDate);
                (this.Model as DefaultCustomer).Customer.GstNumber = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the vat tin.
        /// </summary>
        public string VatTin
        {
            get
            {
                return this.vatTin;
            }

            set
            {
                // The same text is written into both GstNumber and VatTin on the model, but the
                // GstNumber property is bypassed, so the gstNumber field, its filter and
                // validation are left untouched.
                this.vatTin = value;
                (this.Model as DefaultCustomer).Customer.GstNumber = value;
                (this.Model as DefaultCustomer).Customer.VatTin = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>The pan number.</summary>
        public string PanNumber
        {
            get
            {
                return this.panNumber;
            }

            set
            {
                // PAN input follows the GstNumber rule, with " PAN Number" as the accepted
                // placeholder.
                if ((!value.Equals(" PAN Number", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value)) && !Regex.IsMatch(value, "^[a-zA-Z0-9]+$"))
                {
                    return;
                }

                this.panNumber = value;

                this.PerformValidation(this.CustomerId, this.Name, this.Mobile, this.Email, this.GstNumber, value, this.AadharNumber, this.SelectedAnniversaryDate, this.SelectedBirthDate);

                (this.Model as DefaultCustomer).Customer.PanNumber = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>The aadhar number.</summary>
        public string AadharNumber
        {
            get
            {
                return this.aadharNumber;
            }

            set
            {
                // Aadhar input accepts digits only, empty text, or the " Aadhar Number"
                // placeholder; anything else is dropped without notification.
                if ((!value.Equals(" Aadhar Number", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value)) && !Regex.IsMatch(value, "^\\d+$"))
                {
                    return;
                }

                this.aadharNumber = value;
                this.PerformValidation(this.CustomerId, this.Name, this.Mobile, this.Email, this.GstNumber, this.PanNumber, value, this.SelectedAnniversaryDate, this.SelectedBirthDate);

                (this.Model as DefaultCustomer).Customer.AadharNumber = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the state code.
        /// </summary>
        public int StateCode
        {
            get
            {
                return this.stateCode;
            }

            set
            {
                // This and the code properties below store a value and copy it to the model's
                // Customer without checks. The selection setters are their usual source.
                this.stateCode = value;
                (this.Model as DefaultCustomer).Customer.StateCode = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer category code.
        /// </summary>
        public long CustomerCategoryCode
        {
            get
            {
                return this.customerCategoryCode;
            }

            set
            {
                this.customerCategoryCode = value;
                (this.Model as DefaultCustomer).Customer.CustomerTypeCode = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer price level code.
        /// </summary>
        public long CustomerPriceLevelCode
        {
            get
            {
                return this.customerPriceLevelCode;
            }

            set
            {
                this.customerPriceLevelCode = value;
                (this.Model as DefaultCustomer).Customer.PriceLevelId = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer area code.
        /// </summary>
        public long CustomerAreaCode
        {
            get
            {
                return this.customerAreaCode;
            }

            set
            {
                this.customerAreaCode = value;
                (this.Model as DefaultCustomer).Customer.AreaCode = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer beat code.
        /// </summary>
        public long CustomerBeatCode
        {
            get
            {
                return this.customerBeatCode;
            }

            set
            {
                this.customerBeatCode = value;
                (this.Model as DefaultCustomer).Customer.BeatCode = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the customer market code.
        /// </summary>
        public long CustomerMarketCode
        {
            get
            {
                return this.customerMarketCode;
            }

            set
            {
                this.customerMarketCode = value;
                (this.Model as DefaultCustomer).Customer.MarketCode = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the unicode name.
        /// </summary>
        public string UnicodeName
        {
            get
            {
                return this.uniCodeName;
            }

            set
            {
                // The three unicode properties write into the model's UnicodeCustomer. The
                // constructor replaces that object before any of them runs, so values land in the
                // new object.
                this.uniCodeName = value;
                (this.Model as DefaultCustomer).UnicodeCustomer.CustomerUnicodeName = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the unicode address 1.
        /// </summary>
        public string UnicodeAddress1
        {
            get
            {
                return this.unicodeAddress1;
            }

            set
            {
                this.unicodeAddress1 = value;
                (this.Model as DefaultCustomer).UnicodeCustomer.CustomerUnicodeAddress1 = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the unicode address 2.
        /// </summary>
        public string UnicodeAddress2
        {
            get
            {
                return this.unicodeAddress2;
            }

            set
            {
                this.unicodeAddress2 = value;
                (this.Model as DefaultCustomer).UnicodeCustomer.CustomerUnicodeAddress2 = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return this.startDate;
            }

            set
            {
                this.startDate = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the current date.
        /// </summary>
        public DateTime CurrentDate
        {
            get
            {
                return this.currentDate;
            }

            set
            {
                this.currentDate = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected anniversary date.
        /// </summary>
        public DateTime SelectedAnniversaryDate
        {
            get
            {
                return this.selectedAnniversaryDate;
            }

            set
            {
                // The date is validated against the current birth date, then stored on the model
                // in yyyy-MM-dd form followed by " 00:00:00", so any time of day is dropped.
                this.selectedAnniversaryDate = value;
                this.PerformValidation(this.CustomerId, this.Name, this.Mobile, this.Email, this.GstNumber, this.PanNumber, this.AadharNumber, value, this.SelectedBirthDate);

                (this.Model as DefaultCustomer).Customer.AnniversaryDate = value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected birth date.
        /// </summary>
        public DateTime SelectedBirthDate
        {
            get
            {
                return this.selectedBirthDate;
            }

            set
            {
                this.selectedBirthDate = value;
                // Age is the difference in years, less one if this year's birthday is still ahead.
                // For example, a 30-year difference with the birthday later this year gives 29.
                // The model's Age is written directly afterwards, so it is set even when the Age
                // setter refuses the text, such as 123 or more.
                var age = DateTime.Today.Year - this.selectedBirthDate.Year;
                if (this.selectedBirthDate.Date > DateTime.Today.AddYears(-age)) age--;

                this.Age = age.ToString();
                (this.Model as DefaultCustomer).Customer.Age = age;
                // The new date is passed as an argument, while the anniversary date comes from its
                // property, so the anniversary check compares against this new birth date.
                this.PerformValidation(this.CustomerId, this.Name, this.Mobile, this.Email, this.GstNumber, this.PanNumber, this.AadharNumber, this.SelectedAnniversaryDate, value);

                (this.Model as DefaultCustomer).Customer.BirthDate = value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                this.OnPropertyChanged();
            }
        }

        /// <summary>The set gst pan visibility.</summary>
        /// <param name="name">The name.</param>
        private void SetGstPanVisibility(CustomerRegType name)
        {
            // Regular, Composite, Overseas, BANGLADESH, NEPAL and BHUTAN show GSTIN only.
            // PARTIALLY_REGISTERED and JK show PAN only, UnRegistered shows neither, and any other
            // type shows both. Every shown field also requires a non-VAT tax type through
            // CheckAndEnableGSTValidatedItems.
            switch (name)
            {
                case CustomerRegType.Regular:
                case CustomerRegType.Composite:
                case CustomerRegType.Overseas:
                case CustomerRegType.BANGLADESH:
                case CustomerRegType.NEPAL:
                case CustomerRegType.BHUTAN:
                    this.ShowGSTIN = this.CheckAndEnableGSTValidatedItems(); 
                    this.ShowPANNo = false;

                    break;
                case CustomerRegType.PARTIALLY_REGISTERED:
                case CustomerRegType.JK:
                    this.ShowGSTIN = false;
                    this.ShowPANNo = this.CheckAndEnableGSTValidatedItems();
                    break;
                case CustomerRegType.UnRegistered:
                    this.ShowGSTIN = false;
                    this.ShowPANNo = false;
                    break;

                default:
                    this.ShowGSTIN = this.CheckAndEnableGSTValidatedItems();
                    this.ShowPANNo = this.CheckAndEnableGSTValidatedItems();
                    break;
            }
        }

        /// <summary>
        /// Validating data in front end
        /// </summary>
        /// <param name="customerId">
        /// The customer id.
        /// </param>
        /// <param name="name">
        /// The customer name.
        /// </param>
        /// <param name="mobileNumber">
        /// The mobile number.
        /// </param>
        /// <param name="email">
        /// The customer email.
        /// </param>
        /// <param name="gstNumber">
        /// The gst number.
        /// </param>
        /// <param name="pannumber">
        /// The customer pan number.
        /// </param>
        /// <param name="aadharNumber">
        /// The customer aadhar number.
        /// </param>
        /// <param name="selectedAnniversaryDate">
        /// The customer selectedAnniversaryDate.
        /// </param>
        /// <param name="selectedBirthDate">
        /// The customer selectedBirthDate.
        /// </param>
        public void PerformValidation(long customerId, string name, string mobileNumber, string email, string gstNumber, string pannumber, string aadharNumber, DateTime selectedAnniversaryDate, DateTime selectedBirthDate)
        {
            // The registration type comes from the model's Customer.GstType, which is why
            // SelectedRegType writes that value before validating. It is parsed before the
            // IsEditLoad check, so the early return skips only the marker and message updates.
            CustomerRegType gstRegType = EnumHelper.TryParseEnum((this.Model as DefaultCustomer).Customer?.GstType, AppSettings.WebReporter.AppType.DefaultCustomerRegType);
            if (this.IsEditLoad)
            {
                return;
            }

            // IsValidName decides the name marker: a valid name blanks it, and an invalid one
            // shows the mandatory text.
            if ((this.Model as DefaultCustomer).IsValidName(name))
            {
                this.CustomerNameMandatoryMsg = " ";
            }
            else
            {
                this.CustomerNameMandatoryMsg = Resources.Mandatory;
            }

            // A missing mobile shows its mandatory marker and hides the message, because an empty
            // number is not checked further. Later checks can still show a message for other
            // fields.
            if (string.IsNullOrEmpty(mobileNumber))
            {
                this.MandatoryMsg = Resources.Mandatory;
                this.IsValidMessage = Visibility.Collapsed;
                this.ValidationMessage = " ";
            }
            else
            {
                this.MandatoryMsg = " ";
            }


            // A GST number is mandatory only outside VAT mode, and only for Regular or Composite
            // registration.
            if (string.IsNullOrEmpty(gstNumber) && !this.IsVATTaxType && (gstRegType == CustomerRegType.Regular || gstRegType == CustomerRegType.Composite))
            {
                this.GstMandatoryMsg = Resources.Mandatory;
                this.IsValidMessage = Visibility.Collapsed;
                this.ValidationMessage = " ";
            }
            else
            {
                this.GstMandatoryMsg = " ";
            }

            // Outside VAT mode a valid GST number clears the message. When the number is present,
            // its first two characters are parsed as a number and select the matching state. For
            // example, a number starting "27" selects the state with Code 27, or null if there is
            // none, and the SelectedState setter then runs its own state check.
            if (!isVATTaxType && (this.Model as DefaultCustomer).IsValidGstNumber(gstNumber))
            {
                this.ValidationMessage = " ";
                this.IsValidMessage = Visibility.Collapsed;
                if (!string.IsNullOrEmpty(gstNumber))
                {
                    int gstState = int.Parse(gstNumber.Substring(0, 2), CultureInfo.CurrentCulture);
                    this.SelectedState = this.GstStateMasters?.Where(i => i.Code == gstState).FirstOrDefault();
                }
            }

            // A non-empty mobile is checked for format first, then with IsMobileNumberAlreadyExist
            // for the given customerId. Either failure shows its message, and passing both clears
            // it.
            if (!string.IsNullOrEmpty(mobileNumber))
            {
                if (!(this.Model as DefaultCustomer).IsValidMobileNumber(mobileNumber))
                {
                    this.MandatoryMsg = " ";
                    this.IsValidMessage = Visibility.Visible;
                    this.ValidationMessage = Resources.CustomerAddOnExtension_Enter_a_valid_mobile_number;
                }
                else
                {
                    if ((this.Model as DefaultCustomer).IsMobileNumberAlreadyExist(customerId, mobileNumber))
                    {
                        this.MandatoryMsg = " ";
                        this.IsValidMessage = Visibility.Visible;
                        this.ValidationMessage = Resources.CustomerAddOnExtension_MobileNumber_AlreadyExist;
                    }
                    else
                    {
                        this.MandatoryMsg = " ";
                        this.IsValidMessage = Visibility.Collapsed;
                        this.ValidationMessage = " ";
                    }
                }
            }

            // An invalid non-empty GST number shows its message outside VAT mode, or clears the
            // message in VAT mode, replacing any mobile message set above.
            if (!string.IsNullOrEmpty(gstNumber) && !(this.Model as DefaultCustomer).IsValidGstNumber(gstNumber))
            {
                this.GstMandatoryMsg = " ";
                if (!this.isVATTaxType)
                {
                    this.IsValidMessage = Visibility.Visible;
                    this.ValidationMessage = Resources.CustomerAddOnExtension_Enter_valid_GST_number;
                }
                else
                {
                    this.IsValidMessage = Visibility.Collapsed;
                    this.ValidationMessage = string.Empty;
                }
            }

            // From here only the first failing check among PAN, Aadhar, email, anniversary date
            // and birth date sets the message, and it overwrites anything set earlier. The dates
            // are passed as text produced by ToString with the current culture.
            if (!(this.Model as DefaultCustomer).IsValidPanNumber(pannumber))
            {
                this.IsValidMessage = Visibility.Visible;
                this.ValidationMessage = Resources.CustomerAddOnExtension_Enter_valid_pan_number;
            }
            else if (!(this.Model as DefaultCustomer).IsValidAadharNumber(aadharNumber))
            {
                this.IsValidMessage = Visibility.Visible;
                this.ValidationMessage = Resources.CustomerAddOnExtension_Enter_valid_Aadhar_Number;
            }
            else if (!(this.Model as DefaultCustomer).IsValidEmail(email))
            {
                this.IsValidMessage = Visibility.Visible;
                this.ValidationMessage = Resources.CustomerAddOnExtension_Enter_valid_Email_Id;
            }
            else if (!(this.Model as DefaultCustomer).IsValidSelectedAnniversaryDate(selectedAnniversaryDate.ToString(), selectedBirthDate.ToString()))
            {
                this.IsValidMessage = Visibility.Visible;
                this.ValidationMessage = Resources.Anniversary_Date;
            }
            else if (!(this.Model as DefaultCustomer).IsValidSelectedBirthDate(selectedBirthDate.ToString()))
            {
                this.IsValidMessage = Visibility.Visible;
                this.ValidationMessage = Resources.Birthday_Date;
            }
            else if ((this.Model as DefaultCustomer).IsValidMobileNumber(mobileNumber) &&
                !(this.Model as DefaultCustomer).IsMobileNumberAlreadyExist(customerId, mobileNumber) &&
                  (this.Model as DefaultCustomer).IsValidGstNumber(gstNumber) &&
                  (this.Model as DefaultCustomer).IsValidSelectedAnniversaryDate(selectedAnniversaryDate.ToString(), selectedBirthDate.ToString()) &&
                (this.Model as DefaultCustomer).IsValidSelectedBirthDate(selectedBirthDate.ToString()))
            {
                // The message is cleared only when the mobile, GST and both date checks all pass
                // again. If the mobile fails, for instance because it is empty, the message set
                // earlier stays as it was.
                this.IsValidMessage = Visibility.Collapsed;
                this.ValidationMessage = " ";
            }
        }

        /// <summary>
        /// Get Doctors List
        /// </summary>
        /// <returns>List of Doctors</returns>
        public async Task<List<Doctor>> GetDoctorsListAsync()
        {
            // Starts with an empty list, which the repository result replaces only when the call
            // reports no error. An exception is logged and the empty list is returned, so the
            // constructor's synchronous wait does not throw from here.
            List<Doctor> doctors = new List<Doctor>();
            try
            {
                var doctorRepositry = new DoctorRepositryAccess();
                var operationResult = await doctorRepositry.GetDoctorList(this.Model.SyncEngine as SyncEngine, CancellationToken.None);
                if (!operationResult.HasError)
                {
                    doctors = operationResult.Result;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.DataBase, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }

            return doctors;
        }

        /// <summary>Gets the customers list async.</summary>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task<List<Customer>> GetCustomersListAsync()
        {
            List<Customer> customers = new List<Customer>();
            try
            {
                var customerRepositry = new CustomerRepositryAccess();
                // A single-space search is sent to fetch customers. Only primary holders ("Y") are
                // kept from the result.
                var operationResult = await customerRepositry.GetCustomerBySearchAsync(" ", this.Model.SyncEngine as SyncEngine, CancellationToken.None, false);

                // Errors and exceptions leave the empty list, as in GetDoctorsListAsync, so the
                // primary-holder defaults and lookups simply find nothing.
                if (!operationResult.HasError)
                {
                    customers = operationResult.Result.Where(i => i.PrimaryHolder == "Y").ToList();
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.DataBase, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }

            return customers;
        }

        /// <summary>
        /// The mouse wheel changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        public void MouseWheelChanged(object sender, MouseWheelEventArgs e)
        {
            // Marks the wheel event handled while the combo box's list is closed, so turning the
            // wheel over a closed box does not reach it. With the list open, the event proceeds
            // normally.
            if (sender != null && ((ComboBox)sender).IsDropDownOpen == false)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Iterating the customer registration types list to map the settings and adding it to the dropdown
        /// </summary>
        private void ConfigRegType()
        {
            // Builds one entry per value in CustomerRegTypeList.Values. Each entry takes its
            // Visibility from RegTypeConfigurations for that type and its Description from the
            // enum's description. The list is sorted by the enum's name as text, so the order is
            // alphabetical rather than by numeric value.
            var regTypePaths = new List<CustomerRegTypePath>();
            var regTypes = CustomerRegTypeList.Values;
            foreach (var regType in regTypes)
            {
                var isVisible = AppSettings.WebReporter.AppType.RegTypeConfigurations(regType);
                var regPath = new CustomerRegTypePath
                {
                    Name = regType,
                    Description = regType.GetDescription(),
                    Visibility = isVisible
                };

                regTypePaths.Add(regPath);
            }

            this.CustomerRegTypes = regTypePaths.OrderBy(i => i.Name.ToString());
        }
        /// <summary>
        /// Returns true exactly when the tax type is not VAT. It reads the field directly, so
        /// IsVATTaxType must be set before any registration type is selected, as the constructor
        /// does.
        /// </summary>
        private bool CheckAndEnableGSTValidatedItems()
        {
            return !this.isVATTaxType;
        }
    }
}
