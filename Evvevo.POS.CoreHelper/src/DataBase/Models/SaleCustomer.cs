/*
 * Stores the customer attached to a sale as a SQLite row, linked to its Sale through ClientUID,
 * and shapes the same object's JSON. Column attributes name the table columns and JsonProperty
 * names the JSON keys, and the two don't always agree: City is stored in "area", and
 * CustomerTypeCode is sent as "categoryId". Where a property carries both JsonIgnore and
 * JsonProperty, JsonIgnore wins, so that property is stored but left out of the JSON.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.CoreHelper.HelperModels;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject(Title = "customers")]
    public class SaleCustomer : SaleCustomerShippingAddress, ISaleCustomer
    {

        /// <summary>
        /// SQLiteNetExtensions uses this ForeignKey to tie the row to its Sale. JsonIgnore keeps
        /// the key local, so it is never sent.
        /// </summary>
        [JsonIgnore]
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        /// <summary>
        /// Stored in column "autoId" but separate from the Id primary key, and excluded from JSON.
        /// </summary>
        [JsonIgnore]
        [Column("autoId")]
        [JsonProperty("autoId")]
        public int AutoId { get; set; }

        [Column("customerId")]
        [JsonProperty("customerId")]
        public long CustomerId { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("address1")]
        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [Column("address2")]
        [JsonProperty("address2")]
        public string Address2 { get; set; }

        [Column("mobile")]
        [JsonProperty("mobile")]
        public string Mobile { get; set; }

        [Column("email")]
        [JsonProperty("email")]
        public string Email { get; set; }

        [Column("gstNumber")]
        [JsonProperty("gstNumber")]
        public string GstNumber { get; set; }

        [Column("nifNumber")]
        [JsonProperty("nifNumber")]
        public string NifNumber { get; set; }

        /// <summary>
        /// Without a Column attribute, sqlite-net stores this under its property name VatTin. It is
        /// also left out of JSON.
        /// </summary>
        [JsonIgnore]
        public string VatTin { get; set; }

        /// <summary>
        /// Stored but not serialized, because JsonIgnore overrides the "panNumber" key. StateName
        /// below works the same way.
        /// </summary>
        [Column("panNumber")]
        [JsonProperty("panNumber")]
        [JsonIgnore]
        public string PanNumber { get; set; }

        [Column("aadharNumber")]
        [JsonProperty("aadharNumber")]
        public string AadharNumber { get; set; }

        [Column("stateCode")]
        [JsonProperty("stateCode")]
        public int StateCode { get; set; }

        [Column("stateName")]
        [JsonProperty("stateName")]
        [JsonIgnore]
        public string StateName { get; set; }

        [Column("isGstExempted")]
        [JsonProperty("isGstExempted")]
        public bool IsGstExempted { get; set; }

        [Column("isCreditAllowed")]
        [JsonProperty("isCreditAllowed")]
        public bool IsCreditAllowed { get; set; }

        [Column("creditLimit")]
        [JsonProperty("creditLimit")]
        public double CreditLimit { get; set; }

        [Column("outstanding")]
        [JsonProperty("outstanding")]
        public double Outstanding { get; set; }

        [Column("creditDays")]
        [JsonProperty("creditDays")]
        public int CreditDays { get; set; }

        [Column("additionalCustAttribs")]
        [JsonProperty("additionalCustAttribs")]
        public string AdditionalCustAttribs { get; set; }

        [Column("unicodeName")]
        [JsonProperty("unicodeName")]
        public string UnicodeName { get; set; }

        [Column("unicodeAddress1")]
        [JsonProperty("unicodeAddress1")]
        public string UnicodeAddress1 { get; set; }

        [Column("unicodeAddress2")]
        [JsonProperty("unicodeAddress2")]
        public string UnicodeAddress2 { get; set; }

        [Column("isCustomerUpdate")]
        [JsonProperty("isCustomerUpdate")]
        public bool IsCustomerUpdate { get; set; }

        /// <summary>
        /// The local row key, which sqlite-net assigns on insert. It never goes out in JSON, where
        /// "customerId" identifies the customer instead.
        /// </summary>
        [JsonIgnore]
        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("exemptedCustomerRemark")]
        [JsonProperty("exemptedCustomerRemark")]
        public string ExemptedCustomerRemark { get; set; }

        /// <summary>
        /// [Ignore] keeps the list out of the table and JsonIgnore keeps it out of JSON, so it
        /// lives only in memory. The four loyalty totals below are stored but not serialized.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public List<LoyaltyPoint> LoyaltyPoints { get; set; }

        [JsonIgnore]
        [Column("loyaltyPointsValue")]
        public double LoyaltyPointsValue { get; set; }

        [JsonIgnore]
        [Column("loyaltyAmount")]
        public double LoyaltyAmount { get; set; }

        [JsonIgnore]
        [Column("currentLoyaltyPointsValue")]
        public double CurrentLoyaltyPointsValue { get; set; }

        [JsonIgnore]
        [Column("currentLoyaltyAmount")]
        public double CurrentLoyaltyAmount { get; set; }

        /// <summary>
        /// Starts as "UnRegistered" on a new object. A loaded row or an incoming payload that
        /// carries the field overwrites that value.
        /// </summary>
        [Column("customerGstType")]
        [JsonProperty("customerGstType")]
        public string CustomerGstType { get; set; } = "UnRegistered";

        /// <summary>
        /// The JSON key is "categoryId" but the column is "customerTypeCode", so SQL queries must
        /// use the column name.
        /// </summary>
        [JsonProperty("categoryId")]
        [Column("customerTypeCode")]
        public long CustomerTypeCode { get; set; }

        [JsonProperty("priceLevelId")]
        [Column("priceLevelId")]
        public long CustomerPriceLevelId { get; set; }

        [JsonProperty("areaCode")]
        [Column("areaCode")]
        public long AreaCode { get; set; }

        [JsonProperty("beatCode")]
        [Column("beatCode")]
        public long BeatCode { get; set; }

        [JsonProperty("marketCode")]
        [Column("marketCode")]
        public long MarketCode { get; set; }

        /// <summary>
        /// Key and column are both spelled "aniversaryDate", unlike QuickAddCustomer's
        /// "custMarriageDate". The date stays a string and is never parsed.
        /// </summary>
        [JsonProperty("aniversaryDate")]
        [Column("aniversaryDate")]
        public string AnniversaryDate { get; set; }

        [JsonProperty("birthDate")]
        [Column("birthDate")]

        public string BirthDate { get; set; }
        [JsonProperty("pincode")]
        [Column("pincode")]

        public string Pincode { get; set; }

        [JsonIgnore]
        [Column("district")]
        public string District { get; set; }

        [JsonIgnore]
        [Column("street")]
        public string Street { get; set; }

        [Column("address3")]
        [JsonIgnore]
        public string Address3 { get; set; }

        /// <summary>
        /// Stored in the "area" column and never serialized.
        /// </summary>
        [Column("area")]
        [JsonIgnore]
        public string City { get; set; }

        [Column("customerCode")]
        [JsonProperty("customerCode")]
        public string CustomerCode { get; set; }

        /// <summary>
        /// Stored in "contactPerson". The "customerContactPerson" key is never written, because
        /// JsonIgnore takes precedence.
        /// </summary>
        [Column("contactPerson")]
        [JsonProperty("customerContactPerson")]
        [JsonIgnore]
        public string ContactPerson { get; set; }

        [Column("cid")]
        [JsonIgnore]
        public string CID { get; set; }

        [Column("mediClaimId")]
        [JsonProperty("mediClaimId")]
        public string MediClaimId { get; set; }

        [Column("dependentSlNo")]
        [JsonProperty("dependentSlNo")]
        public int DependentSlNo { get; set; }

        [Column("mediscorPcnCode")]
        [JsonProperty("mediscorPcnCode")]
        public string MediscorPcnCode { get; set; }

        [Column("primaryHolder")]
        [JsonProperty("primaryHolder")]
        public string PrimaryHolder { get; set; }

        [Column("primaryHolderId")]
        [JsonProperty("primaryHolderId")]
        public long PrimaryHolderId { get; set; }

        [Column("billingId")]
        [JsonProperty("billingId")]
        public long BillingId { get; set; }

        /// <summary>
        /// LastName, DeliveryAddress and Country have no Column attribute, so sqlite-net stores
        /// them under their property names. None of them appears in JSON.
        /// </summary>
        [JsonIgnore]
        public string LastName { get; set; }
        [JsonIgnore]
        public string DeliveryAddress { get; set; }
        [JsonIgnore]
        public string Country { get; set; }
    }

}
