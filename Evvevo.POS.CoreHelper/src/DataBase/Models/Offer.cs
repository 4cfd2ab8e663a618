/*
 * Defines a promotion record that is both read from JSON and stored in SQLite. Scalar settings are
 * columns of the offer's own table, while each list property is a one-to-many relation handled by
 * SQLiteNetExtensions. A child table points back to OfferId here through a foreign key, as the
 * condition, customer, sub-condition and sub-issue types show. Every relation cascades all
 * operations, so loading, inserting or deleting an offer with the extension's children-aware calls
 * carries its child lists along. A few members exist only at runtime and are skipped by the
 * database, by JSON or by both.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class Offer : IOffer<OfferBasedCondition, OfferIssue, Period, HappyDays,
        HappyHours, SubCondition, SubIssue, OfferCustomers, OfferCustomerType, OfferCustomerAttributes>
    {
        [Column("offerName")]
        [JsonProperty("offerName")]
        public string OfferName { get; set; }

        /// <summary>
        /// Supplied by the payload, not auto-incremented; child rows hold this value in their
        /// OfferId foreign key, so it must match what those children carry.
        /// </summary>
        [PrimaryKey]
        [Column("offerId")]
        [JsonProperty("offerId")]
        public int OfferId { get; set; }

        [Column("offerFamily")]
        [JsonProperty("offerFamily")]
        public string OfferFamily { get; set; }

        [Column("familyId")]
        [JsonProperty("familyId")]
        public string FamilyId { get; set; }

        [Column("getNotification")]
        [JsonProperty("getNotification")]
        public bool GetNotification { get; set; }

        [Column("allowMultipleOption")]
        [JsonProperty("allowMultipleOption")]
        public bool AllowMultipleOption { get; set; }

        [Column("offerStatus")]
        [JsonProperty("offerStatus")]
        public bool OfferStatus { get; set; }

        /// <summary>
        /// Not stored in the offer table: the relation fills the list from OfferBasedCondition rows
        /// whose OfferId equals this offer's, and the cascade also writes and deletes those rows
        /// with the offer.
        /// </summary>
        [Column("conditions")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("conditions")]
        public List<OfferBasedCondition> Conditions { get; set; }

        [Column("issues")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("issues")]
        public List<OfferIssue> Issues { get; set; }

        [Column("periodIsActive")]
        [JsonProperty("periodIsActive")]
        public bool PeriodIsActive { get; set; }

        [Column("happyDaysIsActive")]
        [JsonProperty("happyDaysIsActive")]
        public bool HappyDaysIsActive { get; set; }

        [Column("happyHoursIsActive")]
        [JsonProperty("happyHoursIsActive")]
        public bool HappyHoursIsActive { get; set; }

        [Column("firstNthCustomerIsActive")]
        [JsonProperty("firstNthCustomerIsActive")]
        public bool FirstNthCustomerIsActive { get; set; }

        /// <summary>
        /// Count used together with FirstNthCustomerIsActive; because it is a plain int, a value
        /// missing from JSON leaves it at 0.
        /// </summary>
        [Column("firstNthCustomer")]
        [JsonProperty("firstNthCustomer")]
        public int FirstNthCustomer { get; set; }

        [Column("everyNthCustomerIsActive")]
        [JsonProperty("everyNthCustomerIsActive")]
        public bool EveryNthCustomerIsActive { get; set; }

        [Column("everyNthCustomer")]
        [JsonProperty("everyNthCustomer")]
        public int EveryNthCustomer { get; set; }

        [Column("period")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("period")]
        public List<Period> Period { get; set; }

        [Column("happyDays")]
        [JsonProperty("happyDays")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<HappyDays> HappyDays { get; set; }

        [Column("happyHours")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("happyHours")]
        public List<HappyHours> HappyHours { get; set; }

        [Column("subConditions")]
        [JsonProperty("subConditions")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<SubCondition> SubConditions { get; set; }

        [Column("subIssues")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("subIssues")]
        public List<SubIssue> SubIssues { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("isBillOffer")]
        [JsonProperty("isBillOffer")]
        public bool IsBillOffer { get; set; }

        /// <summary>
        /// Ignore keeps this out of the table, yet it is still read and written in JSON, so its
        /// value lives only in memory and in payloads.
        /// </summary>
        [Ignore]
        [JsonProperty("checkStatus")]
        public bool CheckStatus { get; set; }

        [Column("isOfferOnEachItem")]
        [JsonProperty("isOfferOnEachItem")]
        public bool IsOfferOnEachItem { get; set; }

        [Column("isOfferBasedOnMRP")]
        [JsonProperty("isOfferBasedOnMRP")]
        public bool IsOfferBasedOnMRP { get; set; }

        [Column("isOfferOnLoyalty")]
        [JsonProperty("isOfferOnLoyalty")]
        public bool IsOfferOnLoyalty { get; set; }

        [Column("isOfferOnCustomerDiscount")]
        [JsonProperty("isOfferOnCustomerDiscount")]
        public bool IsOfferOnCustomerDiscount { get; set; }

        [Column("isOfferOnCustomer")]
        [JsonProperty("isOfferOnCustomer")]
        public bool IsOfferOnCustomer { get; set; }

        /// <summary>
        /// The property name differs from its JSON name customerConditions; the rows are
        /// OfferCustomers entries linked by OfferId.
        /// </summary>
        [Column("customerConditions")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("customerConditions")]
        public List<OfferCustomers> OfferCustomers { get; set; }

        [Column("customerTypes")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("customerTypes")]
        public List<OfferCustomerType> OfferCustomerType { get; set; }

        [Column("isOfferGlobal")]
        [JsonProperty("isOfferGlobal")]
        public bool IsOfferGlobal { get; set; }

        [Column("isCustomerCategoryOffer")]
        [JsonProperty("isCustomerCategoryOffer")]
        public bool IsCustomerCategoryOffer { get; set; }

        /// <summary>
        /// Filled from customerCategories in JSON, even though the property is named
        /// CustomerAttributes.
        /// </summary>
        [Column("customerCategories")]
        [JsonProperty("customerCategories")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<OfferCustomerAttributes> CustomerAttributes { get; set; }

        /// <summary>
        /// Computed from IsOfferGlobal on every read, has no setter, and is skipped by both SQLite
        /// and JSON.
        /// </summary>
        [JsonIgnore, Ignore]
        public string UIOfferType
        {
            get
            {
                // For example, IsOfferGlobal true gives "Scheme" and false gives "Special".
                return IsOfferGlobal ? "Scheme" : "Special";
            }
        }
    }
}
