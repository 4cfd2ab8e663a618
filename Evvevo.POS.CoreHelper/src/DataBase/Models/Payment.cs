/*
 * Defines the payment setup records. Each is read from JSON with Newtonsoft.Json and stored as a
 * SQLite table through sqlite-net, so every mapped property carries a matching Column and
 * JsonProperty name. Payment is the parent of a list of SupportedAddons rows, and each row's
 * VendorCode holds the owning Payment's Id. The cascade setting makes the SQLiteNetExtensions
 * WithChildren calls write, read and delete that list together with the payment. PaymentGroup and
 * PaymentVendor are standalone tables keyed by their own Id. Renaming a Column or JsonProperty
 * string changes the stored schema or the JSON shape, not just the C# side.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Id is the primary key and comes from the input, with no AutoIncrement. Two payments with the
    /// same Id collide on a plain insert, and InsertOrReplace keeps only the last one written.
    /// </summary>
    [JsonObject]
    public class Payment:IPayment<SupportedAddons>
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

        [Column("paymentProvider")]
        [JsonProperty("paymentProvider")]
        public string PaymentProvider { get; set; }

        [Column("processingType")]
        [JsonProperty("processingType")]
        public string ProcessingType { get; set; }

        /// <summary>
        /// This int is a separate field. It is not the value that links SupportedAddons rows, which
        /// match on Id.
        /// </summary>
        [Column("vendorCode")]
        [JsonProperty("vendorCode")]
        public int VendorCode { get; set; }

        [Column("vendorName")]
        [JsonProperty("vendorName")]
        public string VendorName { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        [Column("priority")]
        [JsonProperty("priority")]
        public int Priority { get; set; }

        [Column("ledgerCode")]
        [JsonProperty("ledgerCode")]
        public long LedgerCode { get; set; }

        [Column("imageUrl")]
        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [Column("isFavorite")]
        [JsonProperty("isFavorite")]
        public bool IsFavorite { get; set; }

        [Column("allowExcess")]
        [JsonProperty("allowExcess")]
        public bool AllowExcess { get; set; }

        [Column("openCashDrawer")]
        [JsonProperty("openCashDrawer")]
        public bool OpenCashDrawer { get; set; }

        [Column("showCouponList")]
        [JsonProperty("showCouponList")]
        public bool ShowCouponList { get; set; }

        [Column("allowDenominations")]
        [JsonProperty("allowDenominations")]
        public bool AllowDenominations { get; set; }

        [Column("showPosDenominations")]
        [JsonProperty("showPosDenominations")]
        public bool ShowPosDenominations { get; set; }

        [Column("customerMandatory")]
        [JsonProperty("customerMandatory")]
        public bool IsCustomerMandatory { get; set; }

        /// <summary>
        /// The OneToMany attribute from SQLiteNetExtensions also makes sqlite-net skip this
        /// property as a column, so the Column name adds nothing to the table. The list is filled
        /// from the database only through the WithChildren calls, and a plain Get or Query leaves
        /// it null. From JSON it is filled directly under supportedAddOns.
        /// </summary>
        [Column("supportedAddOns")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("supportedAddOns")]
        public List<SupportedAddons> SupportedAddons { get; set; }

        [Column("multiCurrencyId")]
        [JsonProperty("multiCurrencyId")]
        public long MultiCurrencyId { get; set; }

        /// <summary>
        /// Ignore and JsonIgnore keep this list out of both the table and the JSON. A Payment
        /// loaded from either source has it null until code assigns it in memory.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public List<Payment> MultiCurrencyPayments { get; set; }

        [Column("displayOrder")]
        [JsonProperty("displayOrder")]
        public int DisplayOrder { get; set; }

        [Column("addonPk")]
        [JsonProperty("addonPk")]
        public long AddonPk { get; set; }

        //InsurancePk
        [Column("insurancePk")]
        [JsonProperty("insurancePk")]
        public long InsurancePk { get; set; }

        [Column("serviceCharge")]
        [JsonProperty("serviceCharge")]
        public double ServiceCharge { get; set; }

    }

    [JsonObject]
    public class PaymentGroup : IPaymentGroup
    {
        [Column("id")]
        [JsonProperty("id")]
        [PrimaryKey]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        [Column("syncTs")]
        [JsonProperty("syncTs")]
        public long SyncTs { get; set; }

        [Column("invoicePrefix")]
        [JsonProperty("invoicePrefix")]
        public string InvoicePrefix { get; set; }

        /// <summary>
        /// The C# name differs from the stored name: both the column and the JSON key are
        /// orderPrefix.
        /// </summary>
        [Column("orderPrefix")]
        [JsonProperty("orderPrefix")]
        public string SalesActAsOrderPrefix { get; set; }
    }

    [JsonObject]
    public class PaymentVendor : IPaymentVendor
    {
        /// <summary>
        /// Id comes from the input, with no AutoIncrement.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        [PrimaryKey]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("packageName")]
        [JsonProperty("packageName")]
        public string PackageName { get; set; }

        [Column("intentFilterAction")]
        [JsonProperty("intentFilterAction")]
        public string IntentFilterAction { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Stored and serialized as skewCode, not under the property's own name.
        /// </summary>
        [Column("skewCode")]
        [JsonProperty("skewCode")]
        public int AddonProductCode { get; set; }

        //addonPassCode
        [Column("passCode")]
        [JsonProperty("passCode")]
        public string AddonPassCode { get; set; }

        //AddonServiceUserId
        [Column("serviceUserId")]
        [JsonProperty("serviceUserId")]
        public int AddonServiceUserId { get; set; }
    }

    [JsonObject]
    public class SupportedAddons : ISupportedAddons
    {
        /// <summary>
        /// As the foreign key to Payment, this holds the owning Payment's Id (a long), not
        /// Payment.VendorCode. For example, an addon with VendorCode 7 is loaded into the list of
        /// the payment whose Id is 7.
        /// </summary>
        [ForeignKey(typeof(Payment))]
        [Column("vendorCode")]
        [JsonProperty("vendorCode")]
        public long VendorCode { get; set; }

        [Column("productCode")]
        [JsonProperty("productCode")]
        public int ProductCode { get; set; }

        /// <summary>
        /// On a plain insert, sqlite-net leaves this AutoIncrement key to SQLite and writes the
        /// generated value back into Id.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }

    }
}
