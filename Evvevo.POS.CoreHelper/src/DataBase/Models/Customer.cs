/*
 * Defines the customer record that is kept in a local SQLite table and exchanged as JSON. Each
 * property carries both a Json.NET key and a sqlite-net column name, so one instance can be parsed
 * from a payload and inserted as a row without mapping code. Most fields appear in both forms.
 * Some have a column but JsonIgnore, so they stay on the local row only. A few carry both ignores
 * and live only on the in-memory object. DisplayName is not stored; it is computed from AliasName,
 * Name and an app-wide setting every time it is read.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Implements ICustomer with no constructor logic. A new instance therefore starts from the
    /// initializers below: ids, codes and counters are 0, flags are false, and AreaName,
    /// SalesManName and FullAddress are empty strings. The other strings and the LoyaltyPoints list
    /// start as null.
    /// </summary>
    public class Customer : ICustomer
    {
        /// <summary>
        /// Id is the primary key in both forms and stays at 0 until assigned. Because the attribute
        /// does not ask for auto-increment, every new row must be given a distinct id before
        /// insert, or sqlite-net rejects the duplicate key.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        [PrimaryKey, SQLite.Column("id")]
        public long Id { get; set; } = 0;


        [JsonProperty(PropertyName = "name")]
        [Column("name")]
        public string Name { get; set; }


        [JsonProperty(PropertyName = "mobile")]
        [Column("mobile")]
        public string Mobile { get; set; }


        [JsonProperty(PropertyName = "email")]
        [Column("email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "syncTS")]
        [Column("syncTS")]
        public long SyncTS { get; set; } = 0;

        [JsonProperty(PropertyName = "address1")]
        [Column("address1")]
        public string Address1 { get; set; }

        [JsonProperty(PropertyName = "address2")]
        [Column("address2")]
        public string Address2 { get; set; }

        [JsonProperty(PropertyName = "gstNumber")]
        [Column("gstNumber")]
        public string GstNumber { get; set; }

        [JsonProperty(PropertyName = "billingId")]
        [Column("billingId")]
        public long BillingId { get; set; }

        /// <summary>
        /// The property NifNumber is read from and written to the key and column nif.
        /// NifNumberEdited further down is a separate in-memory flag, and nothing in this class
        /// links the two.
        /// </summary>
        [JsonProperty(PropertyName = "nif")]
        [Column("nif")]
        public string NifNumber { get; set; }

        /// <summary>
        /// VatTin travels under the key and column tinNo, so searches of the table or payload must
        /// use that name.
        /// </summary>
        [JsonProperty(PropertyName = "tinNo")]
        [Column("tinNo")]
        public string VatTin { get; set; }

        [JsonProperty(PropertyName = "panNumber")]
        [Column("panNumber")]
        public string PanNumber { get; set; }

        [JsonProperty(PropertyName = "aadharNumber")]
        [Column("aadharNumber")]
        public string AadharNumber { get; set; }

        [JsonProperty(PropertyName = "stateCode")]
        [Column("stateCode")]
        public int StateCode { get; set; }

        [JsonProperty(PropertyName = "isGstExempted")]
        [Column("isGstExempted")]
        public bool IsGstExempted { get; set; }

        [JsonProperty(PropertyName = "custPaymentMode")]
        [Column("custPaymentMode")]
        public string CustPaymentMode { get; set; }

        [JsonProperty(PropertyName = "isCreditAllowed")]
        [Column("isCreditAllowed")]
        public bool IsCreditAllowed { get; set; }

        /// <summary>
        /// IsCreditAllowed, CreditLimit and Outstanding are independent values here. This class
        /// does no comparison of Outstanding against CreditLimit.
        /// </summary>
        [JsonProperty(PropertyName = "creditLimit")]
        [Column("creditLimit")]
        public double CreditLimit { get; set; }

        [JsonProperty(PropertyName = "minmarginctrl")]
        [Column("minmarginctrl")]
        public double MinimumMarginControl { get; set; }

        [JsonProperty(PropertyName = "outstanding")]
        [Column("outstanding")]
        public double Outstanding { get; set; }

        [JsonProperty(PropertyName = "creditDays")]
        [Column("creditDays")]
        public int CreditDays { get; set; }

        /// <summary>
        /// CreditDaysLeft has a column but is excluded from JSON, so parsing a payload never sets
        /// it. Every deserialized customer starts at 0 until local code fills it.
        /// </summary>
        [JsonIgnore]
        [Column("creditDaysLeft")]
        public int CreditDaysLeft { get; set; } = 0;

        [JsonProperty(PropertyName = "duedays")]
        [Column("duedays")]
        public int DueDays { get; set; }

        [JsonProperty(PropertyName = "priceLevelId")]
        [Column("priceLevelId")]
        public long PriceLevelId { get; set; }

        [JsonProperty(PropertyName = "isDynamicCustomerMaster")]
        [Column("isDynamicCustomerMaster")]
        public bool IsDynamicCustomerMaster { get; set; } = false;

        [JsonProperty(PropertyName = "customerMasterReferenceId")]
        [Column("customerMasterReferenceId")]
        public int CustomerMasterReferenceId { get; set; } = 0;

        [JsonProperty(PropertyName = "defaultDoctor")]
        [Column("defaultDoctor")]
        public int DefaultDoctor { get; set; }

        [JsonProperty(PropertyName = "gender")]
        [Column("gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "age")]
        [Column("age")]
        public int Age { get; set; } = 0;

        [JsonProperty(PropertyName = "fatherHusbandName")]
        [Column("fatherHusbandName")]
        public string FatherHusbandName { get; set; }

        [JsonProperty(PropertyName = "askReminderDays")]
        [Column("askReminderDays")]
        public bool AskReminderDays { get; set; } = false;

        /// <summary>
        /// IsCustomerEdit is stored under the different column name isCustomerUpdate. Like
        /// CreditDaysLeft it survives a save and reload, but it is never sent or read in JSON.
        /// </summary>
        [Column("isCustomerUpdate")]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsCustomerEdit { get; set; } = false;

        [JsonProperty(PropertyName = "gstType")]
        [Column("gstType")]
        public string GstType { get; set; }

        /// <summary>
        /// IsSavedInHold is local-only as well: it persists in the table, is absent from payloads,
        /// and starts false.
        /// </summary>
        [Column("isSavedInHold")]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsSavedInHold { get; set; } = false;

        [JsonProperty(PropertyName = "invoiceType")]
        [Column("invoiceType")]
        public string InvoiceType { get; set; }

        [JsonProperty(PropertyName = "custLocationType")]
        [Column("custLocationType")]
        public string CustomerLocation { get; set; }

        [JsonProperty(PropertyName = "customerCode")]
        [Column("customerCode")]
        public string CustomerCode { get; set; }

        [JsonProperty(PropertyName = "exemptedCustomerRemark")]
        [Column("exemptedCustomerRemark")]
        public string ExemptedCustomerRemark { get; set; }

        [JsonProperty(PropertyName = "status")]
        [Column("status")]
        public string Status { get; set; }

        /// <summary>
        /// IsTreatAsConsumer is neither stored nor serialized, so it resets to false whenever a
        /// customer is loaded from the table or parsed from JSON.
        /// </summary>
        [JsonIgnore]
        [SQLite.Ignore]
        public bool IsTreatAsConsumer { get; set; } = false;

        [JsonProperty(PropertyName = "defaultCustomer")]
        [Column("defaultCustomer")]
        public bool DefaultCustomer { get; set; }

        /// <summary>
        /// LoyaltyPoints exists only in memory. The JSON key loyaltyPoints binds to the numeric
        /// LoyaltyPointsValue below, not to this list, so parsing JSON leaves the list null.
        /// </summary>
        [JsonIgnore]
        [SQLite.Ignore]
        public List<LoyaltyPoint> LoyaltyPoints { get; set; } 

        [JsonProperty(PropertyName = "loyaltyPoints")]
        [Column("loyaltyPoints")]
        public double LoyaltyPointsValue { get; set; }

        [JsonProperty(PropertyName = "loyaltyAmount")]
        [Column("loyaltyAmount")]
        public double LoyaltyAmount { get; set; }

        /// <summary>
        /// CurrentLoyaltyPointsValue and the field after it are local columns only. They are kept
        /// apart from the JSON-mapped loyaltyPoints and loyaltyAmount values above.
        /// </summary>
        [Column("currentLoyaltyPointsValue")]
        [Newtonsoft.Json.JsonIgnore]
        public double CurrentLoyaltyPointsValue { get; set; }

        [Column("currentLoyaltyAmount")]
        [Newtonsoft.Json.JsonIgnore]
        public double CurrentLoyaltyAmount { get; set; }

        [JsonProperty(PropertyName = "isLoyaltyApplicable")]
        [Column("isLoyaltyApplicable")]
        public bool IsLoyaltyApplicable { get; set; }

        [JsonProperty(PropertyName = "allowBilling")]
        [Column("allowBilling")]
        public bool AllowBilling { get; set; }

        /// <summary>
        /// The JSON key cat maps to the column customerTypeCode, so raw-JSON handling and table
        /// queries must use different names for the same value.
        /// </summary>
        [JsonProperty(PropertyName = "cat")]
        [Column("customerTypeCode")]
        public long CustomerTypeCode { get; set; } = 0;

        [JsonProperty(PropertyName = "salesmanCode")]
        [Column("salesManCode")]
        public int SalesManCode { get; set; } = 0;

        [JsonProperty(PropertyName = "customerAlias")]
        [Column("customerAlias")]
        public string AliasName { get; set; }

        [JsonProperty(PropertyName = "areaCode")]
        [Column("areaCode")]
        public long AreaCode { get; set; } = 0;

        [JsonProperty(PropertyName = "beatCode")]
        [Column("beatCode")]
        public long BeatCode { get; set; } = 0;

        [JsonProperty(PropertyName = "marketCode")]
        [Column("marketCode")]
        public long MarketCode { get; set; } = 0;

        /// <summary>
        /// The birth, marriage and DL dates are plain strings in both forms, and this class does no
        /// parsing or format checking on them.
        /// </summary>
        [JsonProperty(PropertyName = "custBirthdate")]
        [Column("custBirthdate")]
        public string BirthDate { get; set; }

        [JsonProperty(PropertyName = "custMarriageDate")]
        [Column("custMarriageDate")]
        public string AnniversaryDate { get; set; }

        [JsonProperty(PropertyName = "dlDate")]
        [Column("dlDate")]
        public string DlExpiryDate { get; set; }


        [JsonProperty(PropertyName = "mobile1")]
        [Column("mobile1")]
        public string Mobile1 { get; set; }

     
        [JsonProperty(PropertyName = "mobile2")]
        [Column("mobile2")]
        public string Mobile2 { get; set; }

        [JsonProperty(PropertyName = "mobile3")]
        [Column("mobile3")]
        public string Mobile3 { get; set; }

        /// <summary>
        /// RrnAmount is in memory only; it is 0 on every customer that comes from the table or from
        /// JSON.
        /// </summary>
        [JsonIgnore]
        [SQLite.Ignore]
        public double RrnAmount { get; set; } = 0;

        [JsonProperty(PropertyName = "pincode")]
        [Column("pincode")]
        public string Pincode { get; set; }

        [JsonProperty(PropertyName = "address3")]
        [Column("address3")]
        public string Address3 { get; set; }


        /// <summary>
        /// City is exchanged under the key and column area. The local-only AreaName column further
        /// down is a separate field.
        /// </summary>
        [JsonProperty(PropertyName = "area")]
        [Column("area")]
        public string City { get; set; }

        [JsonProperty(PropertyName = "district")]
        [Column("district")]
        public string DistrictName { get; set; }

        [JsonProperty(PropertyName = "street")]
        [Column("street")]
        public string StreetName { get; set; }

        [JsonProperty(PropertyName = "contactName")]
        [Column("contactName")]
        public string ContactName { get; set; }

        [JsonProperty(PropertyName = "cid")]
        [Column("cid")]
        public string CID { get; set; }

        [JsonProperty(PropertyName = "offerControl")]
        [Column("offerControl")]
        public OfferControl OfferControl { get; set; }

       
        [JsonProperty(PropertyName = "discountPercentage")]
        [Column("discountPercentage")]
        public double DiscountPercentage { get; set; } = 0;

        [JsonProperty(PropertyName = "mediClaimId")]
        [Column("mediClaimId")]
        public string MediClaimId { get; set; }

        [JsonProperty(PropertyName = "dependentSlNo")]
        [Column("dependentSlNo")]
        public int DependentSlNo { get; set; } = 0;

        [JsonProperty(PropertyName = "primaryHolder")]
        [Column("primaryHolder")]
        public string PrimaryHolder { get; set; }

        [JsonProperty(PropertyName = "primaryHolderId")]
        [Column("primaryHolderId")]
        public long PrimaryHolderId { get; set; } = 0;

        [JsonProperty(PropertyName = "mediscorPcnCode")]
        [Column("mediscorPcnCode")]
        public string MediscorPcnCode { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [JsonProperty(PropertyName = "providerBHFNumber")]
        [Column("providerBHFNumber")]
        public string ProviderBHFNumber { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [JsonProperty(PropertyName = "patientRefNumber")]
        [Column("patientRefNumber")]
        public string PatientRefNumber { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [JsonProperty(PropertyName = "memberNumber")]
        [Column("memberNumber")]
        public string MemberNumber { get; set; }

        [JsonProperty(PropertyName = "patientSurname")]
        [Column("patientSurname")]
        public string PatientSurname { get; set; }

        [JsonProperty(PropertyName = "origin")]
        [Column("origin")]
        public string Origin { get; set; }

        [JsonProperty(PropertyName = "title")]
        [Column("title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "lastName")]
        [Column("lastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "discountAmount")]
        [Column("discountAmount")]
        public double DiscountAmount { get; set; }

    
        /// <summary>
        /// DisplayName is read-only and has no backing field. It is recomputed on each access and
        /// is excluded from both the table and JSON.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public string DisplayName
        {
            get
            {
                // The alias form is used only when the configuration object exists,
                // CustomerAliasSearch is on, and AliasName is non-empty; in every other case Name
                // alone is returned, even if Name is null. Example: with AliasName "Raj" and Name
                // "Rajesh Kumar" the result is "Raj - Rajesh Kumar". With an empty alias, or the
                // setting off, the result is "Rajesh Kumar".
                return AppSettings.WebReporter.ConfigurationFactory != null && 
                    AppSettings.WebReporter.ConfigurationFactory.CustomerAliasSearch && !string.IsNullOrEmpty(this.AliasName) ? $"{this.AliasName} - {this.Name}" : this.Name ;
            }
        }

        /// <summary>
        /// NifNumberEdited is an in-memory flag only and is false on every loaded or parsed
        /// customer.
        /// </summary>
        [JsonIgnore]
        [SQLite.Ignore]
        public bool NifNumberEdited { get; set; } = false;


        /// <summary>
        /// AreaName, SalesManName and FullAddress are local columns excluded from JSON. They start
        /// as empty strings rather than null, so a fresh instance can be concatenated or compared
        /// without a null check until something assigns null.
        /// </summary>
        [JsonIgnore]
        [Column("areaName")]
        public string AreaName { get; set; } = string.Empty;


        [JsonIgnore]
        [Column("salesManName")]
        public string SalesManName { get; set; } = string.Empty;

        [JsonIgnore]
        [Column("fullAddress")]
        public string FullAddress { get; set; } = string.Empty;

    }
}
