/*
 * Describes a payment method and its supported add-ons as two SQLite-net tables linked by
 * SQLiteNetExtensions, each also shaped for Json.NET. AccountPayments owns a list of
 * AccountSupportedAddons through a one-to-many relation. Its cascades insert, read and delete the
 * children together with the parent when the extension's child-aware calls are used. Properties
 * marked both Ignore and JsonIgnore exist only in memory: they are neither stored in the table nor
 * read from or written to JSON.
 */
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{

    [JsonObject]
    public class AccountPayments : IPayment<AccountSupportedAddons>
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }
        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }
        [Column("typeId")]
        [JsonProperty("typeId")]
        public string TypeId { get; set; }
        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }
        [Column("syncTs")]
        [JsonProperty("syncTs")]
        public long SyncTs { get; set; }
        [Column("ledgerCode")]
        [JsonProperty("ledgerCode")]
        public long LedgerCode { get; set; }
        [Column("vendorCode")]
        [JsonProperty("vendorCode")]
        public int VendorCode { get; set; }

        /// <summary>
        /// The relation is resolved through the child's ForeignKey pointing at this type. Cascade
        /// read fills this list, cascade insert writes its items, and cascade delete removes them
        /// with the parent. These cascades apply only through SQLiteNetExtensions' WithChildren
        /// operations.
        /// </summary>
        [Column("supportedAddOns")]
        [OneToMany(CascadeOperations = CascadeOperation.CascadeInsert | CascadeOperation.CascadeDelete | 
        CascadeOperation.CascadeRead)]
        [JsonProperty("supportedAddOns")]
        public List<AccountSupportedAddons> SupportedAddons { get; set; }
        [Column("customerMandatory")]
        [JsonProperty("customerMandatory")]
        public bool IsCustomerMandatory { get; set; }
        [Column("displayOrder")]
        [JsonProperty("displayOrder")]
        public int DisplayOrder { get; set; }
        /// <summary>
        /// This and the next three properties are neither stored nor serialised, so a value set on
        /// them survives only on the in-memory object.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string PaymentProvider { get; set; }
        [Ignore]
        [JsonIgnore]
        public string ProcessingType { get; set; }
        [Ignore]
        [JsonIgnore]
        public string PaymentApiKey { get; set; }
        [Ignore]
        [JsonIgnore]
        public string AddonServiceUserId { get; set; }

        [Column("vendorName")]
        [JsonProperty("vendorName")]
        public string VendorName { get; set; } = null;

        [Column("addonPk")]
        [JsonProperty("addonPk")]
        public long AddonPk { get; set; }

        [Column("priority")]
        [JsonProperty("priority")]
        public int Priority { get; set; } = 0;
        
        [Column("imageUrl")]
        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; } = null;
        
        [Column("isFavorite")]
        [JsonProperty("isFavorite")]
        public bool IsFavorite { get; set; } = false;

        [Column("allowExcess")]
        [JsonProperty("allowExcess")]
        public bool AllowExcess { get; set; } = false;
        
        [Column("openCashDrawer")]
        [JsonProperty("openCashDrawer")]
        public bool OpenCashDrawer { get; set; } = false;
        
        [Column("showCouponList")]
        [JsonProperty("showCouponList")]
        public bool ShowCouponList { get; set; } = false;
        
        [Column("allowDenominations")]
        [JsonProperty("allowDenominations")]
        public bool AllowDenominations { get; set; } = false;
        
        [Column("showPosDenominations")]
        [JsonProperty("showPosDenominations")]
        public bool ShowPosDenominations { get; set; } = false;

        [Column("multiCurrencyId")]
        [JsonProperty("multiCurrencyId")]
        public long MultiCurrencyId { get; set; } = 0;
        
        /// <summary>
        /// Also in memory only, and null by default, so code must check it before iterating.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public List<AccountPayments> MultiCurrencyPayments { get; set; } = null;
    }

    [JsonObject]
    public class AccountSupportedAddons : ISupportedAddons
    {
        /// <summary>
        /// SQLiteNetExtensions fills and matches this foreign key with the parent's primary key Id,
        /// not with the parent's VendorCode property, even though the column is named vendorCode.
        /// </summary>
        [ForeignKey(typeof(AccountPayments))]
        [Column("vendorCode")]
        [JsonProperty("vendorCode")]
        public long VendorCode { get; set; }
        [Column("productCode")]
        [JsonProperty("productCode")]
        public int ProductCode { get; set; }
        /// <summary>
        /// SQLite assigns this value on insert, so new add-on rows can leave it at zero.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
