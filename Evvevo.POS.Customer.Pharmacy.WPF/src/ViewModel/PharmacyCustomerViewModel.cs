/*
 * Backs a WPF form that adds or edits a pharmacy customer. It exposes bindable properties, filters
 * typed input and writes each accepted value straight through to Model.Customer or
 * Model.UnicodeCustomer. The constructor builds the registration-type list and attaches the
 * incoming customer or a new one. It then fills the lookup lists and either picks first-item
 * defaults for a new record or reselects stored codes in edit mode. Doctors and primary-holder
 * customers are loaded from repositories and waited on synchronously. Most text setters call
 * PerformValidation, which rewrites the shared message properties; IsEditLoad mutes it until the
 * constructor's closing pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Customer.Pharmacy.Model;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Customer.Pharmacy.WPF.ViewModel
{
    using Customer = Evvevo.POS.CoreHelper.DataBase.Models.Customer;

    /// <summary>
    /// Each Selected* setter turns the chosen list item into an id or code and stores it through a
    /// code property that also writes the model, so the model holds ids rather than list objects.
    /// Model.Customer has to exist before any setter runs, because most setters write to it.
    /// </summary>
    public class PharmacyCustomerViewModel : ViewModelBase<CustomerBase>
    {
        #region Private fields
        /// <summary>
        /// Backing fields for the text boxes; their property setters may refuse a value and leave
        /// the field as it was.
        /// </summary>
        private string name;
        private long customerId;
        private string mobile;
        private string email;
        private string address1;
        private string address2;
        private string nifNumber;
        private string gstNumber;
        private string panNumber;
        private string vatTin;
        private string aadharNumber;
        private string mediclaimId;
        private string mediscorPcnCode;
        /// <summary>
        /// Kept non-negative by the DependentSlNo setter, which refuses negative numbers.
        /// </summary>
        private int dependentSlNo;

        /// <summary>
        /// Filled only in edit mode, by parsing the stored GstType, and used to find the matching
        /// entry in CustomerRegTypes.
        /// </summary>
        public CustomerRegType RegType
        {
            get;
            set;
        }

        /// <summary>
        /// Taken from model.IsEdit at construction and forced to false before the constructor's
        /// last validation pass, so afterwards it stays false unless set from outside.
        /// </summary>
        public bool IsEditLoad { get; set; } = false;
        private IEnumerable<GstStateMaster> gstStateMasters;
        private IEnumerable<CustomerCategories> customerCategories;
        private IEnumerable<PriceLevel> customerPriceLevel;
        private IEnumerable<CustomerRoute> customerRoutes;
        /// <summary>
        /// Area, beat and market lists are filtered views over the same Model.CustomerRoutes, split
        /// by each route's Type text.
        /// </summary>
        private IEnumerable<CustomerRoute> customerArea;
        private IEnumerable<CustomerRoute> customerBeat;
        private IEnumerable<CustomerRoute> customerMarket;
        private IEnumerable<string> genderList;
        private IEnumerable<string> yesNoList;
        private IEnumerable<Doctor> doctors;
        /// <summary>
        /// Holds only customers flagged as primary holders, as filtered by GetCustomersListAsync.
        /// </summary>
        private IEnumerable<Customer> customers;
        /// <summary>
        /// Mirrors Model.Customer.StateCode; 0 means no state is selected.
        /// </summary>
        private int stateCode;
        private long primaryHolderId;
        private long customerCategoryCode;
        private long customerAreaCode;
        private long customerBeatCode;
        private long customerMarketCode;
        private string primaryHolder;
        private long customerPriceLevelCode;
        /// <summary>
        /// Holds one message at a time; later writers in PerformValidation and the SelectedState
        /// setter replace earlier ones.
        /// </summary>
        private string validationMessage;
        /// <summary>
        /// PerformValidation writes a single space, not an empty string, to clear the mandatory
        /// messages.
        /// </summary>
        private string mandatoryMsg;
        private string customerNameMandatoryMsg;
        private string fatherHusbandName;
        private string selectedReminderDays;
        private string selectedIsPrimaryHolder;
        private bool askReminderDays;
        private string gender;
        private int defaultDoctor;
        private long selectedPrimaryId;
        private string age;
        /// <summary>
        /// Backing field for DefaultDoctor; the defaultDoctor field beside it keeps just the id.
        /// </summary>
        private Doctor doctor;
        /// <summary>
        /// Backing field for SelectedPrimaryId, not the customer being edited; that one is
        /// LocalCustomer.
        /// </summary>
        private Customer customer;
        private string gstMandatoryMsg;

        private GstStateMaster selectedState;
        /// <summary>
        /// Copied from ConfigurationFactory.IsUnicode near the end of the constructor.
        /// </summary>
        public bool IsUnicode
        {
            get
            {
                return isUnicode;
            }
            set
            {
                isUnicode = value;
                OnPropertyChanged(nameof(IsUnicode));
            }
        }

        /// <summary>
        /// The setter raises no PropertyChanged, so a later assignment does not reach a bound
        /// control.
        /// </summary>
        public string TinNoCaption
        {
            get
            {
                return tinNoCaption;
            }
            set
            {
                tinNoCaption = value;
            }
        }
        private Customer selectedPrimaryHolder;
        private CustomerCategories selectedCategories;
        private CustomerRoute selectedArea;
        private CustomerRoute selectedMarket;
        private CustomerRoute selectedBeat;
        private PriceLevel selectedPriceLevel;

        /// <summary>
        /// The customer handed in through CustomerObject; it stays null for a new customer. The
        /// date defaults check for null, but the edit-mode branch assumes it is set.
        /// </summary>
        public Customer LocalCustomer { get; set; }
        /// <summary>
        /// Read only in edit mode to prefill the unicode name and addresses; the model itself
        /// always gets a fresh UnicodeCustomer.
        /// </summary>
        public UnicodeCustomer LocalUnicodeCustomer { get; set; }
        private bool isVATTaxType;

        /// <summary>
        /// Switches the form between VAT and GST rules: under VAT the GSTIN and PAN fields are
        /// hidden and the GST error checks are skipped.
        /// </summary>
        public bool IsVATTaxType
        {
            get
            {
                return isVATTaxType;
            }
            set
            {
                isVATTaxType = value;
                OnPropertyChanged(nameof(IsVATTaxType));
            }
        }
        private string unicodeAddress1;
        private string unicodeAddress2;
        private string uniCodeName;
        private string lastName;

        private bool showGSTIN;
        private bool showPANNo;
        private bool isUnicode;
        private Visibility isValidMessage;
        private string tinNoCaption;

        /// <summary>
        /// Recomputed each time SelectedRegType changes; the constructor only seeds it from the tax
        /// type.
        /// </summary>
        public bool ShowGSTIN
        {
            get { return showGSTIN; }
            set
            {
                showGSTIN = value;
                OnPropertyChanged(nameof(ShowGSTIN));
            }
        }
        public bool ShowPANNo
        {
            get { return showPANNo; }
            set
            {
                showPANNo = value;
                OnPropertyChanged(nameof(ShowPANNo));
            }
        }
        /// <summary>
        /// Shows or hides the shared ValidationMessage line; whichever check wrote it last decides
        /// its state.
        /// </summary>
        public Visibility IsValidMessage
        {
            get
            {
                return isValidMessage;
            }
            set
            {
                isValidMessage = value;
                OnPropertyChanged(nameof(IsValidMessage));
            }
        }
        /// <summary>
        /// Visibility's default value is Visible, so both the primary-holder picker and the
        /// dependent serial number show until SelectedIsPrimaryHolder is set.
        /// </summary>
        private Visibility primaryHolderIdVisibility;
        private Visibility dependentSlNoVisibility;

        public Visibility PrimaryHolderIdVisibility
        {
            get
            {
                return primaryHolderIdVisibility;
            }
            set
            {
                primaryHolderIdVisibility = value;
                OnPropertyChanged(nameof(PrimaryHolderIdVisibility));
            }
        }
        public Visibility DependentSlNoVisibility
        {
            get
            {
                return dependentSlNoVisibility;
            }
            set
            {
                dependentSlNoVisibility = value;
                OnPropertyChanged(nameof(DependentSlNoVisibility));
            }
        }
        /// <summary>
        /// Built once by ConfigRegType from every value in CustomerRegTypeList.
        /// </summary>
        private IEnumerable<CustomerRegTypePath> customerRegTypes;
        private CustomerRegTypePath selectedRegType;
        private Visibility pharmacyVisibility;

        /// <summary>
        /// Assigned only at the end of the constructor; otherwise it keeps the default Visible.
        /// </summary>
        public Visibility PharmacyVisibility
        {
            get
            {
                return pharmacyVisibility;
            }
            set
            {
                pharmacyVisibility = value;
                OnPropertyChanged(nameof(PharmacyVisibility));
            }
        }
        /// <summary>
        /// The date pickers bind to these; each setter also writes the date as text to the model.
        /// </summary>
        private DateTime selectedBirthDate;
        private DateTime selectedAnniversaryDate;
        private DateTime currentDate;
        private DateTime startDate;
        private string pincode;
        #endregion
        #region Constructor

        /// <summary>
        /// model.IsEdit selects edit mode, model.CustomerObject supplies the stored customer and
        /// model.SearchText prefills a new one. The order of steps matters: Model.Customer must
        /// exist before the first setter, and the lists must be assigned before the edit-mode
        /// lookups that search them.
        /// </summary>
        public PharmacyCustomerViewModel(PharmacyCustomer model = null)
          : base(model)
        {
            // Set before any setter runs so that, in edit mode, the many field assignments below
            // skip validation.
            IsEditLoad = model?.IsEdit ?? false;
            // Runs first so CustomerRegTypes is ready for both the default pick and the edit-mode
            // lookup of SelectedRegType.
            ConfigRegType();

            // model is dereferenced here without a null check, so the constructor needs a model
            // even though the parameter defaults to null.
            if (model.CustomerObject != null)
            {
                // CustomerObject is expected to be an AddCustomer; this line dereferences the
                // as-cast without a null check, while the next line uses the ?. operator.
                LocalCustomer = (model.CustomerObject as AddCustomer).Customer as Customer;
                LocalUnicodeCustomer = (model.CustomerObject as AddCustomer)?.UnicodeCustomer as UnicodeCustomer;

                // Setters write to Model.Customer, so it is attached here before any of them run.
                Model.Customer = LocalCustomer;
                Model.UnicodeCustomer = LocalUnicodeCustomer;
            }
            else
            {
                // A new customer starts empty and is filled field by field by the setters.
                Model.Customer = new Customer();
            }

            // This runs on both paths, so the unicode customer assigned just above is replaced by
            // an empty one; the unicode fields filled later in edit mode write into this new
            // object.
            Model.UnicodeCustomer = new UnicodeCustomer();
            // Every later SelectedState lookup searches this list, including the one
            // PerformValidation makes from a GST number's prefix.
            GstStateMasters = Model.GstStateMasters;

            // Defaults (first state, first category, and so on) are only chosen for a new
            // customer; in edit mode the stored codes select the items further down.
            if (GstStateMasters != null && GstStateMasters.Count() > 0 && model?.IsEdit == false)
            {
                if (!AppSettings.WebReporter.AppType.AssignStateBasedOnOrgStateCode)
                {
                    SelectedState = GstStateMasters?.FirstOrDefault();
                }
                else
                {
                    // When no state matches the organisation's code SelectedState becomes null and
                    // StateCode 0.
                    SelectedState = GstStateMasters.FirstOrDefault(i => i.Code == AppSettings.WebReporter.ConfigurationFactory?.Organization?.StateCode);
                }

            }
            // Customers is still null at this point because it is loaded further down, so this
            // default is not applied here.
            if (Customers != null && Customers.Count() > 0 && model?.IsEdit == false)
            {
                SelectedPrimaryHolder = Customers?.FirstOrDefault();
            }

            // Assigned before the defaults further down, which read these lists.
            CustomerCategories = Model.CustomerCategories;
            CustomerPriceLevel = Model.CustomerPriceLevel;
            // Route types are matched without regard to case, so a Type of "area" or "Area" lands
            // in CustomerArea; other types appear in none of the three lists.
            CustomerArea = Model.CustomerRoutes?.Where(i => i.Type.Equals("AREA", StringComparison.OrdinalIgnoreCase));
            CustomerBeat = Model.CustomerRoutes?.Where(i => i.Type.Equals("BEAT", StringComparison.OrdinalIgnoreCase));
            CustomerMarket = Model.CustomerRoutes?.Where(i => i.Type.Equals("MARKET", StringComparison.OrdinalIgnoreCase));

            // A null LocalCustomer gives today's date; otherwise the stored string is parsed. In
            // edit mode these values are set again from the stored strings below.
            SelectedAnniversaryDate = (LocalCustomer == null) ? DateTime.Now.Date
                : (object.Equals(LocalCustomer.AnniversaryDate, DateTime.Now.Date)) ? DateTime.Now.Date :
                DateHelper.ToDate(LocalCustomer.AnniversaryDate,"");
            SelectedBirthDate = (LocalCustomer == null) ? DateTime.Now.Date
                : (object.Equals(LocalCustomer.BirthDate, DateTime.Now.Date)) ? DateTime.Now.Date : DateHelper.ToDate(LocalCustomer.BirthDate,"");
            // StartDate and CurrentDate bound the date pickers: from 1 January 1900 up to today.
            StartDate = new DateTime(1900, 1, 1);
            CurrentDate = DateTime.Now.Date;
            // ShowGSTIN and ShowPANNo start from the tax type; choosing a registration type below
            // recomputes them.
            IsVATTaxType = AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType;
            ShowGSTIN = !IsVATTaxType;
            ShowPANNo = !IsVATTaxType;

            // The SelectedRegType setter reads value.Name, so the configured default type has to
            // be present in CustomerRegTypes. Setting it also runs its GST/PAN clearing and, for a
            // new customer, a validation pass.
            if (CustomerRegTypes != null && model?.IsEdit == false)
            {
                SelectedRegType = CustomerRegTypes?.FirstOrDefault(i => i.Name == AppSettings.WebReporter.AppType.DefaultCustomerRegType);
            }

            // Each default goes through its setter, which writes the item's Id to the matching
            // model code; an empty list yields null and a code of 0.
            if (CustomerCategories != null && model?.IsEdit == false)
            {
                SelectedCategories = CustomerCategories?.FirstOrDefault();
            }
            if (CustomerArea != null && model?.IsEdit == false)
            {
                SelectedArea = CustomerArea?.FirstOrDefault();
            }
            if (CustomerBeat != null && model?.IsEdit == false)
            {
                SelectedBeat = CustomerBeat?.FirstOrDefault();
            }
            if (CustomerMarket != null && model?.IsEdit == false)
            {
                SelectedMarket = CustomerMarket?.FirstOrDefault();
            }
            if (CustomerPriceLevel != null && model?.IsEdit == false)
            {
                SelectedPriceLevel = CustomerPriceLevel?.FirstOrDefault();
            }

            GenderList = new List<string>() { "MALE", "FEMALE", "TRANSGENDER", "Not Specified" };
            // Fixed choices for the combo boxes; the reminder and primary-holder setters compare
            // against these exact strings.
            YesNoList = new List<string>() { "Yes", "No" };
            // .Result blocks the UI thread until the repository call finishes; both loaders catch
            // and log their own errors and return an empty list on failure.
            Doctors = GetDoctorsListAsync().Result;
            Customers = GetCustomersListAsync().Result;

            // Outside edit mode, a supplied customer flagged "Y" preselects Yes, which shows the
            // dependent serial number field.
            if (YesNoList != null && model?.IsEdit == false && LocalCustomer != null && LocalCustomer.PrimaryHolder == "Y")
            {
                SelectedIsPrimaryHolder = "Yes";
            }

            if (model?.IsEdit == true)
            {
                // CustomerId is passed into every PerformValidation call and on to
                // IsMobileNumberAlreadyExist together with the mobile number.
                CustomerId = LocalCustomer.Id;
                string custName = LocalCustomer.Name;
                // When third-party login is off and the stored name does not match
                // CustomerNameRegex, characters matching the pattern are removed before
                // assignment, because the Name setter silently rejects a non-matching value.
                if (!(string.IsNullOrEmpty(custName) || AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || Regex.IsMatch(custName, AppSettings.WebReporter.AppType.CustomerNameRegex)))
                {
                    custName = Regex.Replace(custName, AppSettings.WebReporter.AppType.CustomerNameRegex, string.Empty);
                }
                Name = custName;
                LastName = LocalCustomer.LastName;
                Mobile = LocalCustomer.Mobile;
                Email = LocalCustomer.Email ?? string.Empty;
                // The ?? string.Empty matters for GstNumber, PanNumber and AadharNumber, whose
                // setters call value.Equals and would throw on null.
                Address1 = LocalCustomer.Address1 ?? string.Empty;
                Address2 = LocalCustomer.Address2 ?? string.Empty;
                AadharNumber = LocalCustomer.AadharNumber ?? string.Empty;
                GstNumber = LocalCustomer.GstNumber ?? string.Empty;
                PanNumber = LocalCustomer.PanNumber ?? string.Empty;
                // Set directly here and again when SelectedState is looked up further down.
                StateCode = LocalCustomer?.StateCode ?? 0;
                // An empty or unparsable GstType falls back to the configured default type.
                RegType = EnumHelper.TryParseEnum<CustomerRegType>(LocalCustomer?.GstType, AppSettings.WebReporter.AppType.DefaultCustomerRegType);
                // These codes are provisional: the Selected* lookups below store the found item's
                // Id, so a stored code with no matching item ends as 0. For example, AreaCode 7
                // with no area of Id 7 gives SelectedArea null and AreaCode 0 on the model.
                CustomerCategoryCode = LocalCustomer?.CustomerTypeCode ?? 0;
                CustomerPriceLevelCode = LocalCustomer?.PriceLevelId ?? 0;
                CustomerAreaCode = LocalCustomer?.AreaCode ?? 0;
                CustomerBeatCode = LocalCustomer?.BeatCode ?? 0;
                CustomerMarketCode = LocalCustomer?.MarketCode ?? 0;
                MediclaimId = LocalCustomer?.MediClaimId ?? string.Empty;
                MediscorPcnCode = LocalCustomer?.MediscorPcnCode ?? string.Empty;
                // Stored flags "Y" and "N" are accepted here; further down they are replaced by
                // "Yes" and "No" so the combo box shows a list entry.
                SelectedIsPrimaryHolder = LocalCustomer?.PrimaryHolder ?? string.Empty;
                // A negative stored number is refused by the setter, which leaves the field at 0.
                DependentSlNo = LocalCustomer?.DependentSlNo ?? 0;
                // Set directly, then overwritten through SelectedPrimaryHolder below.
                PrimaryHolderId = LocalCustomer?.PrimaryHolderId ?? 0;
                // The model stores "TWINS" for the list entry "TRANSGENDER" and "NOT SPECIFIED"
                // for "Not Specified"; these map stored values back to the list entries. The
                // Gender setter performs the reverse mapping.
                Gender = (LocalCustomer.Gender == "NOT SPECIFIED")?GenderList.FirstOrDefault(i => i == "Not Specified"): (LocalCustomer.Gender == "TWINS") ? GenderList.FirstOrDefault(i => i == "TRANSGENDER"): LocalCustomer.Gender;
                // A stored true shows "Yes" and false shows "No"; the setter turns this back into
                // AskReminderDays.
                SelectedReminderDays = LocalCustomer.AskReminderDays ? YesNoList.FirstOrDefault(i => i == "Yes") : YesNoList.FirstOrDefault(i => i == "No");
                // The Age setter refuses ages of 123 or more, so for those the field stays unset.
                Age = LocalCustomer.Age.ToString();
                Pincode = LocalCustomer.Pincode ?? string.Empty;
                if (!string.IsNullOrEmpty(LocalCustomer.AnniversaryDate))
                {
                    // An unparsable stored date leaves DateTime.MinValue here, which is then
                    // written back to the model through the setter.
                    DateTime.TryParse(LocalCustomer.AnniversaryDate, out DateTime anniversaryDate);
                    SelectedAnniversaryDate = anniversaryDate;
                }

                if (!string.IsNullOrEmpty(LocalCustomer.BirthDate))
                {
                    DateTime.TryParse(LocalCustomer.BirthDate, out DateTime dob);
                    SelectedBirthDate = dob;
                }

                // Under VAT the GST number field holds the VAT TIN, and Gender and reminder values
                // are set again unmapped; SelectedReminderDays accepts both "YES" and "Yes".
                if (IsVATTaxType)
                {
                    // Also writes the same text into the model's GstNumber, which GstNumber above
                    // has already set.
                    VatTin = LocalCustomer.GstNumber ?? string.Empty;
                    Model.Customer.Id = LocalCustomer.Id;
                    Gender = LocalCustomer.Gender;
                    SelectedReminderDays = LocalCustomer.AskReminderDays ? "YES" : "NO";
                    Age = LocalCustomer.Age.ToString();
                }
                // StateCode is never negative after the ?? 0 default, so this lookup always runs;
                // a code with no match leaves SelectedState null.
                if (StateCode >= 0)
                {
                    SelectedState = GstStateMasters?.FirstOrDefault(i => i.Code == StateCode);
                }

                // With PrimaryHolderId 0, no customer matches unless one has Id 0, so
                // SelectedPrimaryHolder becomes null and writes 0 back.
                if (PrimaryHolderId >= 0)
                {
                    SelectedPrimaryHolder = Customers?.FirstOrDefault(i => i.Id == PrimaryHolderId);
                }
                // A stored doctor id with no match gives null, which the DefaultDoctor setter
                // ignores.
                if (LocalCustomer.DefaultDoctor > 0 && Doctors.Count() > 0)
                {
                    DefaultDoctor = Doctors.Where(i => i.Id == LocalCustomer.DefaultDoctor).FirstOrDefault();
                }
                // This only sets SelectedPrimaryId when more than one customer is loaded and the
                // stored primary holder is among them; Customers holds only primary holders.
                if (LocalCustomer.PrimaryHolderId != 0 && Customers.Count() > 1 && Customers.Any(i => i.Id == LocalCustomer.PrimaryHolderId))
                {
                    SelectedPrimaryId =
                       Customers.Where(i => i.Id == LocalCustomer.PrimaryHolderId).FirstOrDefault();
                }
                if (CustomerRegTypes != null)
                {
                    // RegType has to match an entry, because the setter dereferences its value.
                    // GstNumber and PanNumber are already assigned, so the setter's clearing rules
                    // apply on load. A stored GST number that fails the check is emptied, and so
                    // is any number on an UnRegistered or UnRegisteredComp customer. An invalid
                    // PAN is emptied too. The setter's PerformValidation call does nothing while
                    // IsEditLoad is true.
                    SelectedRegType = CustomerRegTypes?.FirstOrDefault(i => i.Name == RegType);
                }
                if (CustomerCategoryCode >= 0)
                {
                    SelectedCategories = CustomerCategories?.FirstOrDefault(i => i.Id == CustomerCategoryCode);
                }
                if (CustomerPriceLevelCode >= 0)
                {
                    SelectedPriceLevel = CustomerPriceLevel?.FirstOrDefault(i => i.Id == CustomerPriceLevelCode);
                }
                // The else branches pick the first item only for a negative stored code; a code of
                // 0 looks for an item with Id 0.
                if (CustomerAreaCode >= 0)
                {
                    SelectedArea = CustomerArea?.FirstOrDefault(i => i.Id == CustomerAreaCode);
                }
                else
                {
                    SelectedArea = CustomerArea?.FirstOrDefault();
                }
                if (CustomerBeatCode >= 0)
                {
                    SelectedBeat = CustomerBeat?.FirstOrDefault(i => i.Id == CustomerBeatCode);
                }
                else
                {
                    SelectedBeat = CustomerBeat?.FirstOrDefault();
                }
                if (CustomerMarketCode >= 0)
                {
                    SelectedMarket = CustomerMarket?.FirstOrDefault(i => i.Id == CustomerMarketCode);
                }
                else
                {
                    SelectedMarket = CustomerMarket?.FirstOrDefault();
                }
                if (LocalCustomer.PrimaryHolder == "Y")
                {
                    SelectedIsPrimaryHolder = "Yes";
                }
                else if (LocalCustomer.PrimaryHolder == "N")
                {
                    SelectedIsPrimaryHolder = "No";
                }
                // Keeps the edited record's Id on the model so saving updates it instead of
                // inserting a new customer.
                Model.Customer.Id = LocalCustomer.Id;
                FatherHusbandName = LocalCustomer.FatherHusbandName;
                // These write into the fresh UnicodeCustomer created for the model, copying the
                // stored unicode values into it.
                UnicodeName = LocalUnicodeCustomer?.CustomerUnicodeName ?? string.Empty;
                UnicodeAddress1 = LocalUnicodeCustomer?.CustomerUnicodeAddress1 ?? string.Empty;
                UnicodeAddress2 = LocalUnicodeCustomer?.CustomerUnicodeAddress2 ?? string.Empty;
            }
            else if (!string.IsNullOrEmpty(model?.SearchText))
            {
                // A search text of digits only prefills Mobile, cut to 15 characters; anything
                // else prefills Name, cut to 50. The catch falls back to Name if the regex or
                // mobile path throws.
                string searchText = model.SearchText;
                try
                {
                    // Example: "98765432101234567" is all digits, so it is cut to
                    // "987654321012345" and offered to Mobile, whose own regex may still refuse
                    // it.
                    if (Regex.IsMatch(model.SearchText, "^\\d+$"))
                    {
                        if (searchText.Length > 15)
                        {
                            searchText = searchText.Substring(0, 15);
                        }

                        Mobile = searchText;
                    }
                    else
                    {
                        if (searchText.Length > 50)
                        {
                            searchText = searchText.Substring(0, 50);
                        }

                        Name = searchText;
                    }
                }
                catch (Exception)
                {
                    if (searchText.Length > 50)
                    {
                        searchText = searchText.Substring(0, 50);
                    }

                    Name = searchText;
                }
            }
            // Copies the edit flag onto the customer record itself; model must not be null here.
            Model.Customer.IsCustomerEdit = model.IsEdit;
            // Read from configuration; the unicode properties write to the model whether or not
            // this flag is on.
            IsUnicode = AppSettings.WebReporter.ConfigurationFactory.IsUnicode;
            TinNoCaption = AppSettings.WebReporter.CountrySpecific.TINNumberCation;
            // Validation is switched back on before the first full pass so the initial messages
            // reflect the loaded or prefilled values.
            IsEditLoad = false;
            // For a new customer CustomerId is still 0 at this point, so the mobile duplicate
            // check runs with id 0.
            PerformValidation(CustomerId, Name, Mobile, Email, GstNumber, PanNumber, AadharNumber);
            // Without pharmacy validation the pharmacy-only fields stay hidden regardless of what
            // SelectedIsPrimaryHolder set earlier.
            if(!AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation)
            {
                PharmacyVisibility = Visibility.Collapsed;
                DependentSlNoVisibility = Visibility.Collapsed;
                PrimaryHolderIdVisibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Public Properties
        public string Pincode
        {
            get
            {
                return pincode;
            }

            set
            {
                // Empty input is accepted; otherwise the value must not contain ^, ' or ". A
                // rejected value leaves the field unchanged but still raises PropertyChanged so
                // the box reverts. A whitespace-only value is rejected.
                if (string.IsNullOrEmpty(value) ||
              (!(string.IsNullOrWhiteSpace(value)) &&
              Regex.IsMatch(value, "^[^^'\"]*$")))
                {
                    pincode = value;
                    Model.Customer.Pincode = value;
                }

                OnPropertyChanged(nameof(Pincode));
            }
        }

        /// <summary>
        /// Changing the type can hide GSTIN or PAN, erase GstNumber or PanNumber and rerun
        /// validation, all before the new selection is announced.
        /// </summary>
        public CustomerRegTypePath SelectedRegType
        {
            get { return selectedRegType; }
            set
            {
                // value must not be null; Name is read before the field is stored.
                Model.Customer.GstType = value.Name.ToString();
                selectedRegType = value;
                // GSTValidations chooses between the two-way rule here and the per-type table in
                // SetGstPanVisibility.
                if (!AppSettings.WebReporter.AppType.GSTValidations)
                {
                    var visibility = CheckAndEnableGSTValidatedItems();
                    ShowPANNo = visibility;
                    // Without GST validations PAN follows the tax type, and GSTIN is shown only
                    // for GST-registered and composite-scheme types.
                    ShowGSTIN = value.Name == CustomerRegType.Regular || value.Name == CustomerRegType.Composite ? visibility : false;
                }
                else
                {
                    SetGstPanVisibility(value.Name);
                }

                // Clears the GST number when it fails the check, when the type is unregistered, or
                // for UnRegisteredComp even with a valid number. A PAN that fails its check is
                // also cleared.
                if (!(Model.IsValidGstNumber(gstNumber) && value.Name != CustomerRegType.UnRegistered) || value.Name == CustomerRegType.UnRegisteredComp)
                {
                    // Going through the GstNumber setter also writes the empty value to the model
                    // and reruns validation.
                    GstNumber = string.Empty;
                    this.OnPropertyChanged(nameof(SelectedRegType));
                }
                if (!Model.IsValidPanNumber(panNumber))
                {
                    PanNumber = string.Empty;
                    this.OnPropertyChanged(nameof(SelectedRegType));
                }
                // Runs with the new GstType already on the model, so the GST mandatory check
                // follows the new type.
                PerformValidation(CustomerId, Name, Mobile, Email, GstNumber, PanNumber, AadharNumber);
                this.OnPropertyChanged(nameof(SelectedRegType));
            }
        }
        public PharmacyCustomer PharmacyCustomer { get; set; }

        /// <summary>
        /// The edited customer as the PharmacyCustomer that holds the fields this view reads and
        /// writes; the base keeps it as a CustomerBase.
        /// </summary>
        public new PharmacyCustomer Model => base.Model as PharmacyCustomer;

        /// <summary>
        /// Does not call PerformValidation, so setting it from inside PerformValidation does not
        /// recurse.
        /// </summary>
        public GstStateMaster SelectedState
        {
            get { return selectedState; }
            set
            {
                selectedState = value;
                // Example: choosing a state with Code 29 stores 29 in StateCode and on the model;
                // a null selection stores 0.
                StateCode = value?.Code ?? 0;
                // Flags a GST number whose state prefix disagrees with the chosen state; never
                // checked under VAT.
                if (!IsVATTaxType && Model.IsValidState(gstNumber, StateCode) == false)
                {
                    IsValidMessage = Visibility.Visible;
                    ValidationMessage = Resources.CustomerAddOnExtension_GST_Number_differs_from_selected_state;
                }
                else
                {
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = string.Empty;
                }

                OnPropertyChanged(nameof(SelectedState));
            }
        }

        /// <summary>
        /// Writing the Id through PrimaryHolderId also sets Model.Customer.PrimaryHolderId.
        /// SelectedPrimaryId writes the same model field, so whichever of the two is set last wins.
        /// </summary>
        public Customer SelectedPrimaryHolder
        {
            get { return selectedPrimaryHolder; }
            set
            {
                selectedPrimaryHolder = value;
                PrimaryHolderId = value?.Id ?? 0;
                OnPropertyChanged(nameof(SelectedPrimaryHolder));
            }
        }

        /// <summary>
        /// Category, area, beat, market and price level follow one pattern: the item's Id, or 0 for
        /// null, goes to the code property and from there to the model.
        /// </summary>
        public CustomerCategories SelectedCategories
        {
            get { return selectedCategories; }
            set
            {
                selectedCategories = value;
                CustomerCategoryCode = value?.Id ?? 0;
                OnPropertyChanged(nameof(SelectedCategories));
            }
        }
        public CustomerRoute SelectedArea
        {
            get { return selectedArea; }
            set
            {
                selectedArea = value;
                CustomerAreaCode = value?.Id ?? 0;
                OnPropertyChanged(nameof(SelectedArea));
            }
        }
        public CustomerRoute SelectedBeat
        {
            get { return selectedBeat; }
            set
            {
                selectedBeat = value;
                CustomerBeatCode = value?.Id ?? 0;
                OnPropertyChanged(nameof(SelectedBeat));
            }
        }
        public CustomerRoute SelectedMarket
        {
            get { return selectedMarket; }
            set
            {
                selectedMarket = value;
                CustomerMarketCode = value?.Id ?? 0;
                OnPropertyChanged(nameof(SelectedMarket));
            }
        }

        public PriceLevel SelectedPriceLevel
        {
            get
            {
                return selectedPriceLevel;
            }
            set
            {
                selectedPriceLevel = value;
                CustomerPriceLevelCode = value?.Id ?? 0;
                OnPropertyChanged(nameof(SelectedPriceLevel));
            }
        }

        /// <summary>
        /// PerformValidation sets this to Resources.Mandatory when the mobile number is empty and
        /// to a single space otherwise.
        /// </summary>
        public string MandatoryMsg
        {
            get
            {
                return mandatoryMsg;
            }
            set
            {
                mandatoryMsg = value;
                OnPropertyChanged(nameof(MandatoryMsg));
            }
        }
        /// <summary>
        /// Set from Model.IsValidName on each validation pass.
        /// </summary>
        public string CustomerNameMandatoryMsg
        {
            get
            {
                return customerNameMandatoryMsg;
            }
            set
            {
                customerNameMandatoryMsg = value;
                OnPropertyChanged(nameof(CustomerNameMandatoryMsg));
            }
        }

        /// <summary>
        /// Only "YES" and "Yes" turn reminders on; "yes", "No" or null all give false.
        /// </summary>
        public string SelectedReminderDays
        {
            get
            {
                return selectedReminderDays;
            }
            set
            {
                selectedReminderDays = value;
                switch (value)
                {
                    case "YES":
                    case "Yes":
                        AskReminderDays = true;
                        break;
                    default:
                        AskReminderDays = false;
                        break;
                }

                OnPropertyChanged(nameof(SelectedReminderDays));
            }
        }

        public string SelectedIsPrimaryHolder
        {
            get
            {
                return selectedIsPrimaryHolder;
            }
            set
            {
                selectedIsPrimaryHolder = value;
                // Accepts both list text ("Yes"/"No") and stored flags ("Y"/"N"). A primary holder
                // shows the dependent serial number; a dependent shows the primary-holder picker.
                // Any other value hides both and leaves the model flag untouched.
                if (value == "Yes" || value == "Y")
                {
                    Model.Customer.PrimaryHolder = "Y";
                    PrimaryHolderIdVisibility = Visibility.Collapsed;
                    DependentSlNoVisibility = Visibility.Visible;
                }
                else if (value == "No" || value == "N")
                {
                    Model.Customer.PrimaryHolder = "N";
                    PrimaryHolderIdVisibility = Visibility.Visible;
                    DependentSlNoVisibility = Visibility.Collapsed;
                }
                else
                {
                    PrimaryHolderIdVisibility = Visibility.Collapsed;
                    DependentSlNoVisibility = Visibility.Collapsed;
                }

                OnPropertyChanged(nameof(SelectedIsPrimaryHolder));
            }
        }

        public string ValidationMessage
        {
            get
            {
                return validationMessage;
            }
            set
            {
                validationMessage = value;
                OnPropertyChanged(nameof(ValidationMessage));
            }
        }
        /// <summary>
        /// PerformValidation sets this to Resources.Mandatory only under GST rules, for a Regular
        /// or Composite type with an empty GST number.
        /// </summary>
        public string GstMandatoryMsg
        {
            get
            {
                return gstMandatoryMsg;
            }
            set
            {
                gstMandatoryMsg = value;
                OnPropertyChanged(nameof(GstMandatoryMsg));
            }
        }

        public IEnumerable<GstStateMaster> GstStateMasters
        {
            get
            {
                return gstStateMasters;
            }
            set
            {
                gstStateMasters = value;
                OnPropertyChanged(nameof(GstStateMasters));
            }
        }

        public IEnumerable<string> GenderList
        {
            get
            {
                return genderList;
            }
            set
            {
                genderList = value;
                OnPropertyChanged(nameof(GenderList));
            }
        }

        public IEnumerable<string> YesNoList
        {
            get
            {
                return yesNoList;
            }
            set
            {
                yesNoList = value;
                OnPropertyChanged(nameof(YesNoList));
            }
        }

        /// <summary>
        /// Assigned once in the constructor from GetDoctorsListAsync.
        /// </summary>
        public IEnumerable<Doctor> Doctors
        {
            get
            {
                return doctors;
            }
            set
            {
                doctors = value;
                OnPropertyChanged(nameof(Doctors));
            }
        }

        public IEnumerable<Customer> Customers
        {
            get
            {
                return customers;
            }
            set
            {
                customers = value;
                OnPropertyChanged(nameof(Customers));
            }
        }

        /// <summary>
        /// Not written to the model; the edit branch sets Model.Customer.Id separately.
        /// </summary>
        public long CustomerId
        {
            get
            {
                return customerId;
            }
            set
            {
                customerId = value;
                OnPropertyChanged(nameof(CustomerId));
            }
        }

        /// <summary>
        /// null and "" are accepted and written to the model, while whitespace-only text is refused
        /// even if the regex would allow it. PropertyChanged fires either way, so the view rereads
        /// the kept value.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (string.IsNullOrEmpty(value) ||
              (!(string.IsNullOrWhiteSpace(value)) &&
              Regex.IsMatch(value, AppSettings.WebReporter.AppType.CustomerNameRegex)))
                {
                    // Values over 50 characters are cut to 50 before storing; values failing
                    // CustomerNameRegex are dropped without changing name.
                    if (!string.IsNullOrEmpty(value) && value.Length > 50)
                    {
                        value = value.Substring(0, 50);
                    }

                    name = value;
                    // Validation sees the value after truncation and runs before the model write.
                    PerformValidation(CustomerId, value, Mobile, Email, GstNumber, PanNumber, AadharNumber);
                    Model.Customer.Name = value;
                }

                OnPropertyChanged(nameof(Name));
            }
        }
        /// <summary>
        /// Same acceptance and 50-character rule as Name, but it runs no validation.
        /// </summary>
        public string LastName
        {
            get
            {
                return lastName;
            }
            set
            {
                if (string.IsNullOrEmpty(value) ||
              (!(string.IsNullOrWhiteSpace(value)) &&
              Regex.IsMatch(value, AppSettings.WebReporter.AppType.CustomerNameRegex)))
                {
                    if (!string.IsNullOrEmpty(value) && value.Length > 50)
                    {
                        value = value.Substring(0, 50);
                    }

                    lastName = value;
                    Model.Customer.LastName = value;
                }

                OnPropertyChanged(nameof(LastName));
            }
        }

        /// <summary>
        /// Taken as given with no filtering, as MediscorPcnCode is as well.
        /// </summary>
        public string MediclaimId
        {
            get
            {
                return mediclaimId;
            }
            set
            {
                mediclaimId = value;
                Model.Customer.MediClaimId = value;
                OnPropertyChanged(nameof(MediclaimId));
            }
        }

        public string MediscorPcnCode
        {
            get
            {
                return mediscorPcnCode;
            }
            set
            {
                mediscorPcnCode = value;
                Model.Customer.MediscorPcnCode = value;
                OnPropertyChanged(nameof(MediscorPcnCode));
            }
        }

        public long PrimaryHolderId
        {
            get
            {
                return primaryHolderId;
            }
            set
            {
                primaryHolderId = value;
                Model.Customer.PrimaryHolderId = value;
                OnPropertyChanged(nameof(PrimaryHolderId));
            }
        }
        public int DependentSlNo
        {
            get
            {
                return dependentSlNo;
            }
            set
            {
                // value.ToString() of an int is never empty and only non-digit for negatives, so
                // negative numbers are rejected and no PropertyChanged is raised for them.
                if (string.IsNullOrEmpty(value.ToString()) ||
              (!(string.IsNullOrWhiteSpace(value.ToString())) &&
              new Regex("^[0-9]*$", RegexOptions.IgnoreCase).IsMatch(value.ToString())))
                {
                    dependentSlNo = value;
                    Model.Customer.DependentSlNo = value;
                    OnPropertyChanged(nameof(DependentSlNo));
                }
            }
        }

        public string Mobile
        {
            get
            {
                return mobile;
            }
            set
            {
                // Input equal to the watermark text " Mobile Number" (any case) or empty is
                // accepted; other text must match MobileNumberRegex. A null value throws on the
                // Equals call. Rejected input raises no PropertyChanged.
                if ((value.Equals(" Mobile Number", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(value)) ||
                (!value.Equals(" Mobile Number", StringComparison.OrdinalIgnoreCase) &&
                Regex.IsMatch(value, AppSettings.WebReporter.AppType.MobileNumberRegex)))
                {
                    mobile = value;
                    // Validation runs with the new number before the model is updated.
                    PerformValidation(CustomerId, Name, value, Email, GstNumber, PanNumber, AadharNumber);
                    Model.Customer.Mobile = value;

                    OnPropertyChanged(nameof(Mobile));
                }
            }
        }

        /// <summary>
        /// Any text, including null, is stored; only PerformValidation judges it, through
        /// Model.IsValidEmail.
        /// </summary>
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                PerformValidation(CustomerId, Name, Mobile, value, GstNumber, PanNumber, AadharNumber);

                Model.Customer.Email = value;

                OnPropertyChanged(nameof(Email));
            }
        }

        /// <summary>
        /// Same filter as Pincode: text containing an apostrophe, a double quote or ^ is refused
        /// and the old value stays, while PropertyChanged still fires.
        /// </summary>
        public string Address1
        {
            get
            {
                return address1;
            }
            set
            {
                if (string.IsNullOrEmpty(value) ||
              (!(string.IsNullOrWhiteSpace(value)) &&
             Regex.IsMatch(value, "^[^^'\"]*$")))
                {
                    address1 = value;

                    Model.Customer.Address1 = value;
                }

                OnPropertyChanged(nameof(Address1));
            }
        }

        public string Address2
        {
            get
            {
                return address2;
            }
            set
            {
                if (string.IsNullOrEmpty(value) ||
              (!(string.IsNullOrWhiteSpace(value)) &&
              Regex.IsMatch(value, "^[^^'\"]*$")))
                {
                    address2 = value;

                    Model.Customer.Address2 = value;
                }

                OnPropertyChanged(nameof(Address2));
            }
        }

        /// <summary>
        /// Same filter again; the constructor never sets it, so it starts null.
        /// </summary>
        public string NifNumber
        {
            get
            {
                return nifNumber;
            }
            set
            {
                if (string.IsNullOrEmpty(value) ||
              (!(string.IsNullOrWhiteSpace(value)) &&
              Regex.IsMatch(value, "^[^^'\"]*$")))
                {
                    nifNumber = value;

                    Model.Customer.NifNumber = value;
                }

                OnPropertyChanged(nameof(NifNumber));
            }
        }

        /// <summary>
        /// Has no change notification; ConfigRegType fills it in the constructor.
        /// </summary>
        public IEnumerable<CustomerRegTypePath> CustomerRegTypes
        {
            get { return customerRegTypes; }
            set
            { customerRegTypes = value; }
        }

        public string GstNumber
        {
            get
            {
                return gstNumber;
            }
            set
            {
                // Only letters and digits are accepted, plus the " GST Number" watermark or empty;
                // a null value throws.
                if ((value.Equals(" GST Number", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(value)) ||
               (!value.Equals(" GST Number", StringComparison.OrdinalIgnoreCase) &&
               Regex.IsMatch(value, "^[a-zA-Z0-9]+$")))
                {
                    // The watermark text itself is accepted and stored, so the model can hold "
                    // GST Number".
                    gstNumber = value;
                    PerformValidation(CustomerId, Name, Mobile, Email, value, PanNumber, AadharNumber);

                    Model.Customer.GstNumber = value;
                    OnPropertyChanged(nameof(GstNumber));
                }
            }
        }

        public IEnumerable<CustomerCategories> CustomerCategories
        {
            get
            {
                return customerCategories;
            }
            set
            {
                customerCategories = value;
                OnPropertyChanged(nameof(CustomerCategories));
            }
        }

        public IEnumerable<PriceLevel> CustomerPriceLevel
        {
            get
            {
                return customerPriceLevel;
            }
            set
            {
                customerPriceLevel = value;
                OnPropertyChanged(nameof(CustomerPriceLevel));
            }
        }

        public IEnumerable<CustomerRoute> CustomerArea
        {
            get
            {
                return customerArea;
            }
            set
            {
                customerArea = value;
                OnPropertyChanged(nameof(CustomerArea));
            }
        }

        public IEnumerable<CustomerRoute> CustomerBeat
        {
            get
            {
                return customerBeat;
            }
            set
            {
                customerBeat = value;
                OnPropertyChanged(nameof(CustomerBeat));
            }
        }

        public IEnumerable<CustomerRoute> CustomerMarket
        {
            get
            {
                return customerMarket;
            }
            set
            {
                customerMarket = value;
                OnPropertyChanged(nameof(CustomerMarket));
            }
        }

        /// <summary>
        /// Accepts any value, including null, and calls no validation. It writes
        /// Model.Customer.GstNumber without touching the gstNumber field, so under VAT the
        /// GstNumber property and the model's value can differ.
        /// </summary>
        public string VatTin
        {
            get
            {
                return vatTin;
            }
            set
            {
                vatTin = value;
                // The VAT TIN is written into both GstNumber and VatTin on the model.
                Model.Customer.GstNumber = value;
                Model.Customer.VatTin = value;
                OnPropertyChanged(nameof(VatTin));
            }
        }

        public string PanNumber
        {
            get
            {
                return panNumber;
            }
            set
            {
                // Only letters and digits are accepted, plus the " PAN Number" watermark or empty;
                // a null value throws.
                if ((value.Equals(" PAN Number", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(value)) ||
                (!value.Equals(" PAN Number", StringComparison.OrdinalIgnoreCase) &&
                Regex.IsMatch(value, "^[a-zA-Z0-9]+$")))
                {
                    // This filter only limits the characters; whether the PAN is valid is judged
                    // in PerformValidation by Model.IsValidPanNumber.
                    panNumber = value;
                    PerformValidation(CustomerId, Name, Mobile, Email, GstNumber, value, AadharNumber);

                    Model.Customer.PanNumber = value;
                    OnPropertyChanged(nameof(PanNumber));
                }
            }
        }

        public string AadharNumber
        {
            get
            {
                return aadharNumber;
            }
            set
            {
                // Only digits are accepted, plus the " Aadhar Number" watermark or empty; a null
                // value throws.
                if ((value.Equals(" Aadhar Number", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(value)) ||
                (!value.Equals(" Aadhar Number", StringComparison.OrdinalIgnoreCase)  &&
                Regex.IsMatch(value, "^\\d+$")))
                {
                    aadharNumber = value;
                    PerformValidation(CustomerId, Name, Mobile, Email, GstNumber, PanNumber, value);

                    Model.Customer.AadharNumber = value;
                    OnPropertyChanged(nameof(AadharNumber));
                }
            }
        }

        /// <summary>
        /// Plain pass-through to the model; it usually changes through SelectedState.
        /// </summary>
        public int StateCode
        {
            get
            {
                return stateCode;
            }
            set
            {
                stateCode = value;
                Model.Customer.StateCode = value;
                OnPropertyChanged(nameof(StateCode));
            }
        }

        public long CustomerCategoryCode
        {
            get
            {
                return customerCategoryCode;
            }
            set
            {
                customerCategoryCode = value;
                Model.Customer.CustomerTypeCode = value;
                OnPropertyChanged(nameof(CustomerCategoryCode));
            }
        }

        public long CustomerPriceLevelCode
        {
            get
            {
                return customerPriceLevelCode;
            }
            set
            {
                customerPriceLevelCode = value;
                Model.Customer.PriceLevelId = value;
                OnPropertyChanged(nameof(CustomerPriceLevelCode));
            }
        }

        public long CustomerAreaCode
        {
            get
            {
                return customerAreaCode;
            }
            set
            {
                customerAreaCode = value;
                Model.Customer.AreaCode = value;
                OnPropertyChanged(nameof(CustomerAreaCode));
            }
        }

        public long CustomerBeatCode
        {
            get
            {
                return customerBeatCode;
            }
            set
            {
                customerBeatCode = value;
                Model.Customer.BeatCode = value;
                OnPropertyChanged(nameof(CustomerBeatCode));
            }
        }

        public long CustomerMarketCode
        {
            get
            {
                return customerMarketCode;
            }
            set
            {
                customerMarketCode = value;
                Model.Customer.MarketCode = value;
                OnPropertyChanged(nameof(CustomerMarketCode));
            }
        }

        /// <summary>
        /// Writes the same model flag as SelectedIsPrimaryHolder; the constructor never sets it.
        /// </summary>
        public string PrimaryHolder
        {
            get
            {
                return primaryHolder;
            }
            set
            {
                primaryHolder = value;
                Model.Customer.PrimaryHolder = value;
                OnPropertyChanged(nameof(PrimaryHolder));
            }
        }

        /// <summary>
        /// No filtering; in edit mode it is copied from the stored customer.
        /// </summary>
        public string FatherHusbandName
        {
            get
            {
                return fatherHusbandName;
            }
            set
            {
                fatherHusbandName = value;
                Model.Customer.FatherHusbandName = value;
                OnPropertyChanged(nameof(FatherHusbandName));
            }
        }

        public string Age
        {
            get
            {
                return age;
            }
            set
            {
                // Empty or watermark text is shown but not written to the model. Digit strings are
                // parsed and kept only below 123, so "123" is ignored; a digit string too long for
                // int makes int.Parse throw.
                if((value.Equals(" Age", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(value)) ||
                 (!value.Equals(" Age", StringComparison.OrdinalIgnoreCase) &&
                Regex.IsMatch(value, "^\\d+$")))
                {
                    if (value.Equals(" Age", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(value))
                    {
                        // The model's Age is not touched here, so it keeps its previous number.
                        age = value;
                        OnPropertyChanged(nameof(Age));
                    }
                    else
                    {
                        int age = int.Parse(value, CultureInfo.InvariantCulture);
                        if (age < 123)
                        {
                            // Example: "45" stores 45 on the model, while "130" passes the digit
                            // check but is dropped with no PropertyChanged.
                            this.age = value;
                            Model.Customer.Age = age;
                            OnPropertyChanged("Age");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any text other than "TRANSGENDER", including null, is stored as given; the field keeps
        /// the list text even when the model holds the mapped value.
        /// </summary>
        public string Gender
        {
            get
            {
                return gender;
            }
            set
            {
                gender = value;
                // "TRANSGENDER" is stored in the model as "TWINS"; other values pass through
                // unchanged.
                Model.Customer.Gender = (value == "TRANSGENDER") ? "TWINS" : value;
                OnPropertyChanged(nameof(Gender));
            }
        }

        /// <summary>
        /// Raises no PropertyChanged; it is normally set through SelectedReminderDays.
        /// </summary>
        public bool AskReminderDays
        {
            get
            {
                return askReminderDays;
            }
            set
            {
                askReminderDays = value;
                Model.Customer.AskReminderDays = value;
            }
        }

        /// <summary>
        /// Returns the Doctor object, while the model keeps only its Id.
        /// </summary>
        public Doctor DefaultDoctor
        {
            get
            {
                return doctor;
            }
            set
            {
                // A null selection leaves the previous doctor in place.
                if (value != null)
                {
                    doctor = value;
                    defaultDoctor = value.Id;

                    Model.Customer.DefaultDoctor = value.Id;
                }

                OnPropertyChanged(nameof(DefaultDoctor));
            }
        }
        /// <summary>
        /// In the constructor it is set only in edit mode; it writes the same model field as
        /// PrimaryHolderId.
        /// </summary>
        public Customer SelectedPrimaryId
        {
            get
            {
                return customer;
            }
            set
            {
                customer = value;
                // value must not be null.
                selectedPrimaryId = value.Id;

                Model.Customer.PrimaryHolderId = value.Id;
                OnPropertyChanged(nameof(SelectedPrimaryId));
            }
        }

        /// <summary>
        /// Writes into Model.UnicodeCustomer, which the constructor always replaces with a new
        /// object before these setters run.
        /// </summary>
        public string UnicodeName
        {
            get
            {
                return uniCodeName;
            }
            set
            {
                uniCodeName = value;
                Model.UnicodeCustomer.CustomerUnicodeName = value;

                OnPropertyChanged(nameof(UnicodeName));
            }
        }
        public string UnicodeAddress1
        {
            get { return unicodeAddress1; }
            set
            {
                unicodeAddress1 = value;
                Model.UnicodeCustomer.CustomerUnicodeAddress1 = value;

                OnPropertyChanged(nameof(UnicodeAddress1));
            }
        }

        public string UnicodeAddress2
        {
            get
            {
                return unicodeAddress2;
            }
            set
            {
                unicodeAddress2 = value;
                Model.UnicodeCustomer.CustomerUnicodeAddress2 = value;

                OnPropertyChanged(nameof(UnicodeAddress2));
            }
        }

        public DateTime StartDate
        {
            get
            {
                return startDate;
            }
            set
            {
                startDate = value;

                OnPropertyChanged(nameof(StartDate));
            }
        }

        public DateTime CurrentDate
        {
            get
            {
                return currentDate;
            }
            set
            {
                currentDate = value;

                OnPropertyChanged(nameof(CurrentDate));
            }
        }
        public DateTime SelectedAnniversaryDate
        {
            get { return selectedAnniversaryDate; }
            set
            {
                selectedAnniversaryDate = value;
                // Dates are stored as text in the form "yyyy-MM-dd 00:00:00", e.g. 5 March 2020
                // becomes "2020-03-05 00:00:00".
                Model.Customer.AnniversaryDate = value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";

                OnPropertyChanged(nameof(SelectedAnniversaryDate));
            }
        }
        public DateTime SelectedBirthDate
        {
            get { return selectedBirthDate; }
            set
            {
                selectedBirthDate = value;
                Model.Customer.BirthDate = value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                OnPropertyChanged(nameof(SelectedBirthDate));
            }
        }
        #endregion

        /// <summary>
        /// Used only when GST validations are on. GSTIN is shown for registered-style types and PAN
        /// for unregistered ones; both hidden for UnRegisterHospital; under VAT
        /// CheckAndEnableGSTValidatedItems returns false, which hides them.
        /// </summary>
        private void SetGstPanVisibility(CustomerRegType name)
        {
            switch (name)
            {
                case CustomerRegType.Regular:
                case CustomerRegType.Composite:
                case CustomerRegType.ExemptedRegister:
                case CustomerRegType.SpecialEconomicZone:
                case CustomerRegType.SEZDeveloper:
                case CustomerRegType.TourisTempVisitor:
                    ShowGSTIN = CheckAndEnableGSTValidatedItems();
                    ShowPANNo = false;
                    break;
                case CustomerRegType.UnRegistered:
                case CustomerRegType.UnRegisteredComp:
                    ShowGSTIN = false;
                    ShowPANNo = CheckAndEnableGSTValidatedItems();
                    break;
                case CustomerRegType.UnRegisterHospital:
                    ShowGSTIN = false;
                    ShowPANNo = false;
                    break;
                // Any type not listed shows both fields under GST and hides both under VAT.
                default:
                    ShowGSTIN = CheckAndEnableGSTValidatedItems();
                    ShowPANNo = CheckAndEnableGSTValidatedItems();
                    break;
            }
        }

        /// <summary>
        /// Recomputes every message from scratch on each call; later checks overwrite
        /// ValidationMessage and IsValidMessage set by earlier ones, so the order of the blocks
        /// decides which message wins. PAN beats Aadhar, Aadhar beats e-mail, and all three beat
        /// the mobile and GST messages set above them.
        /// </summary>
        public void PerformValidation(long customerId, string name, string mobileNumber, string email, string gstNumber, string pannumber, string aadharNumber)
        {
            var custRegType = EnumHelper.TryParseEnum<CustomerRegType>(Model.Customer?.GstType, AppSettings.WebReporter.AppType.DefaultCustomerRegType);
            // The custRegType lookup runs before this early return, but nothing else does; while
            // IsEditLoad is true (the constructor filling fields one by one), every setter's call
            // here is a no-op and the single call at the end of the constructor does the real
            // pass.
            if (IsEditLoad)
            {
                return;
            }

            //Name
            if (Model.IsValidName(name))
            {
                CustomerNameMandatoryMsg = " ";
            }
            else
            {
                CustomerNameMandatoryMsg = Resources.Mandatory;
            }

            //Mobile Number
            if (string.IsNullOrEmpty(mobileNumber))
            {
                MandatoryMsg = Resources.Mandatory;
                IsValidMessage = Visibility.Collapsed;
                ValidationMessage = " ";
            }
            else
            {
                MandatoryMsg = " ";
            }

            //Gst Number
            if (string.IsNullOrEmpty(gstNumber) && !IsVATTaxType && (custRegType == CustomerRegType.Regular || custRegType == CustomerRegType.Composite))
            {
                GstMandatoryMsg = Resources.Mandatory;
                IsValidMessage = Visibility.Collapsed;
                ValidationMessage = " ";
            }
            else
            {
                GstMandatoryMsg = " ";
            }
            // Reads the isVATTaxType field directly, which holds the same value as IsVATTaxType.
            if (!isVATTaxType && Model.IsValidGstNumber(gstNumber))
            {
                ValidationMessage = " ";
                IsValidMessage = Visibility.Collapsed;

                if (!string.IsNullOrEmpty(gstNumber))
                {
                    // The first two characters of a valid GST number are read as the state code
                    // and the state combo box follows them, e.g. "27..." selects the state whose
                    // Code is 27. Setting SelectedState here runs its own state check, which may
                    // overwrite the message just cleared.
                    var gstState = (int.Parse(gstNumber.Substring(0, 2), CultureInfo.CurrentCulture));

                    // If no state has that code SelectedState becomes null and StateCode falls to
                    // 0.
                    SelectedState = GstStateMasters?.Where(i => i.Code == gstState)?.FirstOrDefault();
                }
            }

            // A filled mobile number always resets the mandatory marker. A bad format is reported
            // ahead of a duplicate, and the duplicate check runs only for a well-formed number.
            if (!string.IsNullOrEmpty(mobileNumber))
            {
                if (!Model.IsValidMobileNumber(mobileNumber))
                {
                    MandatoryMsg = " ";
                    IsValidMessage = Visibility.Visible;
                    ValidationMessage = Resources.CustomerAddOnExtension_Enter_a_valid_mobile_number;
                }
                else if (Model.IsMobileNumberAlreadyExist(customerId, mobileNumber))
                {
                    MandatoryMsg = " ";
                    IsValidMessage = Visibility.Visible;
                    ValidationMessage = Resources.CustomerAddOnExtension_MobileNumber_AlreadyExist;
                }
                else
                {
                    MandatoryMsg = " ";
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = " ";
                }
            }

            // A non-empty GST number that fails the check clears the mandatory marker, because the
            // field is filled; the error text only shows when GST rules apply, not under VAT.
            if (!string.IsNullOrEmpty(gstNumber) && Model.IsValidGstNumber(gstNumber) == false)
            {
                GstMandatoryMsg = " ";
                if (!isVATTaxType)
                {
                    IsValidMessage = Visibility.Visible;
                    ValidationMessage = Resources.CustomerAddOnExtension_Enter_valid_GST_number;
                }
                else
                {
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = string.Empty;
                }
            }

            // The final chain reports at most one of PAN, Aadhar and e-mail. When all three pass,
            // the message is cleared only if the mobile number is valid and unused and the GST
            // number is valid; otherwise the message from earlier blocks stays.
            if (!Model.IsValidPanNumber(pannumber))
            {
                IsValidMessage = Visibility.Visible;
                ValidationMessage = Resources.CustomerAddOnExtension_Enter_valid_pan_number;
            }
            else if (!Model.IsValidAadharNumber(aadharNumber))
            {
                IsValidMessage = Visibility.Visible;
                ValidationMessage = Resources.CustomerAddOnExtension_Enter_valid_Aadhar_Number;
            }
            else if (!Model.IsValidEmail(email))
            {
                IsValidMessage = Visibility.Visible;
                ValidationMessage = Resources.CustomerAddOnExtension_Enter_valid_Email_Id;
            }
            else if (Model.IsValidMobileNumber(mobileNumber) && !Model.IsMobileNumberAlreadyExist(customerId, mobileNumber) && Model.IsValidGstNumber(gstNumber))
            {
                IsValidMessage = Visibility.Collapsed;
                ValidationMessage = " ";
            }
        }

        /// <summary>
        /// Fetches the doctor list through the model's sync engine. A result with HasError, or any
        /// exception, leaves the empty list in place and the error is only logged.
        /// </summary>
        public async Task<List<Doctor>> GetDoctorsListAsync()
        {
            List<Doctor> doctors = new List<Doctor>();
            try
            {
                DoctorRepositryAccess doctor = new DoctorRepositryAccess();
                // CancellationToken.None means the call cannot be cancelled from here.
                OperationResult<List<Doctor>> resultUnit = await doctor.GetDoctorList(Model.SyncEngine as Platform.SyncEngine.Helpers.SyncEngine, System.Threading.CancellationToken.None);

                if (!resultUnit.HasError)
                {
                    doctors = resultUnit.Result;
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.NoError, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
            }
            return doctors;
        }

        /// <summary>
        /// On failure it returns an empty list and logs the error, the same way GetDoctorsListAsync
        /// does.
        /// </summary>
        public async Task<List<Customer>> GetCustomersListAsync()
        {
            List<Customer> customers = new List<Customer>();
            try
            {
                CustomerRepositryAccess customer = new CustomerRepositryAccess();
                // A single-space search term is passed; only customers whose PrimaryHolder is
                // "Y" are kept.
                OperationResult<IEnumerable<Customer>> resultUnit = await customer.GetCustomerBySearchAsync(" ", Model.SyncEngine as Platform.SyncEngine.Helpers.SyncEngine, System.Threading.CancellationToken.None, false);
                // HasError leaves the empty list; otherwise the filter keeps exact "Y" flags only,
                // so "y" or null are dropped.
                if (!resultUnit.HasError)
                    customers = resultUnit.Result.Where(i => i.PrimaryHolder == "Y").ToList<Customer>();
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.NoError, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
            }
            return customers;
        }
        public void MouseWheelChanged(object sender, MouseWheelEventArgs e)
        {
            // Stops the mouse wheel from changing a closed combo box's selection; the sender must
            // be a ComboBox or the cast throws.
            if (sender != null && !((System.Windows.Controls.ComboBox)sender).IsDropDownOpen)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Builds one CustomerRegTypePath per value in CustomerRegTypeList, pairing the enum's
        /// description with a visibility taken from configuration.
        /// </summary>
        private void ConfigRegType()
        {
            var localRegTypes = new List<CustomerRegTypePath>();
            var customerRegs = CustomerRegTypeList.Values;
            foreach (var customerRegType in customerRegs)
            {
                // RegTypeConfigurations decides, per type, what goes into the entry's Visibility.
                var visibility = AppSettings.WebReporter.AppType.RegTypeConfigurations(customerRegType);

                CustomerRegTypePath pathTypes = new CustomerRegTypePath()
                {
                    Name = customerRegType,
                    Description = EnumHelper.GetDescription<CustomerRegType>(customerRegType),
                    Visibility = visibility
                };

                // OrderBy returns a deferred LINQ query over this list, so CustomerRegTypes is
                // sorted again each time it is enumerated.
                localRegTypes.Add(pathTypes);
            }
            // Reg types are sorted by enum name text; each entry's Visibility comes from the
            // app-type configuration.
            CustomerRegTypes = localRegTypes.OrderBy(i => i.Name.ToString());
        }

        /// <summary>
        /// True under GST and false under VAT; it reads the field, not the property.
        /// </summary>
        private bool CheckAndEnableGSTValidatedItems()
        {
            return !isVATTaxType;
        }
    }
}
