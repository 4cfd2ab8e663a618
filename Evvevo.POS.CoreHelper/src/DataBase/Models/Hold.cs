/*
 * Holds a held sale as one object that is both a SQLite row and a JSON payload. Each property
 * carries a column name and, unless marked JsonIgnore, a JSON key, mostly the same camelCase text.
 * The line lists and the two single related objects are not columns. SQLiteNetExtensions keeps
 * them in their own tables, joined through each child's HoldId. With CascadeOperation.All, its
 * WithChildren calls insert, read and delete them together with the hold. JsonIgnore properties
 * are stored locally but never written to or read from JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Implements IHold over the concrete child types of this namespace, so code written against
    /// the interface works on these same table-backed objects.
    /// </summary>
    public class Hold : IHold<HoldProduct, VerticlHoldObjetcts, HoldOffers, HomeDeliveryAttribute, DeliveryAddress>
    {
        /// <summary>
        /// Text primary key with no AutoIncrement, so the caller must set it before inserting. A
        /// second plain Insert with the same Id fails on the key constraint, while InsertOrReplace
        /// overwrites the earlier hold.
        /// </summary>
        [Column("id"), PrimaryKey, JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Relationship attributes make SQLite-net skip this property as a column, so its Column
        /// name has no effect. Example: InsertWithChildren on hold "H1" with two products writes
        /// one Hold row and two HoldProduct rows, sets each HoldId to "H1" and gives each its next
        /// AutoIncrement Id. A plain Insert writes only the hold row.
        /// </summary>
        [Column("products"), JsonProperty("products"), OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<HoldProduct> Products { get; set; }

        /// <summary>
        /// Saved and loaded with the hold through the cascade, but JsonIgnore keeps modifiers out
        /// of every JSON payload, so they exist only in the local database.
        /// </summary>
        [Column("holdModifiers"), JsonIgnore, OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<HoldModifier> HoldModifiers { get; set; }

        [Column("offerList"), JsonProperty("offerList"), OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<HoldOffers> OfferList { get; set; }

        [Column("customerMobile"), JsonProperty("customerMobile")]
        public string CustomerMobile { get; set; }

        [Column("customerName"), JsonProperty("customerName")]
        public string CustomerName { get; set; }

        [Column("isTreatAsConsumer"), JsonProperty("isTreatAsConsumer")]
        public bool IsTreatAsConsumer { get; set; }

        [Column("customerId"), JsonProperty("customerId")]
        public long CustomerId { get; set; }

        [Column("salesManId"), JsonProperty("salesManId")]
        public long SalesManId { get; set; }

        /// <summary>
        /// Stored as text, unlike the other money fields, so any sum or comparison has to parse it
        /// first.
        /// </summary>
        [Column("totalAmount"), JsonProperty("totalAmount")]
        public string TotalAmount { get; set; }

        [Column("totalQuantity"), JsonProperty("totalQuantity")]
        public double TotalQuantity { get; set; }

        [Column("totalProducts"), JsonIgnore]
        public double TotalProducts { get; set; }

        /// <summary>
        /// HoldDate is a string while BillDate below is a DateTime; nothing in this class keeps the
        /// two in step.
        /// </summary>
        [Column("holdDate"), JsonProperty("holdDate")]
        public string HoldDate { get; set; }

        [Column("verticalJSON"), JsonProperty("verticalJSON")]
        public string VerticalJSON { get; set; }

        [Column("priceLevelId"), JsonProperty("priceLevelId")]
        public long PriceLevelId { get; set; }

        [Column("priceLevelName"), JsonIgnore]
        public string PriceLevelName { get; set; }

        [Column("priceLevelType"), JsonProperty("priceLevelType")]
        public string PriceLevelType { get; set; }

        /// <summary>
        /// The property name and the JSON key are spelled differently. Stored rows and payloads
        /// depend on the key and column text, so renaming the property is harmless but changing the
        /// key breaks reading existing JSON.
        /// </summary>
        [Column("verticlHoldObjetcts"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("verticlHoldObjetcts")]
        public List<VerticlHoldObjetcts> VerticalHoldObjects { get; set; }

        [Column("billDiscountMode"), JsonProperty("billDiscountMode")]
        public string BillDiscountMode { get; set; }

        [Column("saleCartType"), JsonProperty("saleCartType")]
        public string SaleCartType { get; set; }

        /// <summary>
        /// The OneToOne cascade loads and saves this object with the hold; the JSON key is singular
        /// while the property name is plural.
        /// </summary>
        [Column("homeDeliveryAttribute"), JsonProperty("homeDeliveryAttribute"), OneToOne(CascadeOperations = CascadeOperation.All)]
        public HomeDeliveryAttribute HomeDeliveryAttributes { get; set; }

        [Column("billType"), JsonProperty("billType")]
        public string BillType { get; set; }

        [Column("offerCode"), JsonProperty("offerCode")]
        public int OfferCode { get; set; }

        [Column("isCrashedHold"), JsonProperty("isCrashedHold")]
        public bool IsCrashedHold { get; set; }

        [Column("billDate"), JsonProperty("billDate")]
        public DateTime BillDate { get; set; }

        [Column("schemeBillDiscountAmount"), JsonProperty("schemeBillDiscountAmount")]
        public double SchemeBillDiscountAmount { get; set; }

        [Column("schemeBillDiscountPercentage"), JsonProperty("schemeBillDiscountPercentage")]
        public double SchemeBillDiscountPercentage { get; set; }

        [Column("schemeBillDiscountOfferCode"), JsonProperty("schemeBillDiscountOfferCode")]
        public int SchemeBillDiscountOfferCode { get; set; }

        [Column("totalBillDiscountAmount"), JsonProperty("totalBillDiscountAmount")]
        public double TotalBillDiscountAmount { get; set; }

        [Column("totalBillDiscountPercentage"), JsonProperty("totalBillDiscountPercentage")]
        public double TotalBillDiscountPercentage { get; set; }

        [Column("totalItemDiscountAmount"), JsonProperty("totalItemDiscountAmount")]
        public double TotalItemDiscountAmount { get; set; }

        [Column("billOfferPercentage"), JsonProperty("billOfferPercentage")]
        public double BillOfferPercentage { get; set; }

        [Column("billOfferAmount"), JsonProperty("billOfferAmount")]
        public double BillOfferAmount { get; set; }

        [Column("billOfferTotalAmount"), JsonProperty("billOfferTotalAmount")]
        public double BillOfferTotalAmount { get; set; }

        [Column("offerAmount"), JsonProperty("offerAmount")]
        public double OfferAmount { get; set; }

        [Column("salesOrderNumber"), JsonProperty("salesOrderNumber")]
        public long SalesOrderNumber { get; set; }

        [Column("salesOrderNumberWithPrefix"), JsonProperty("salesOrderNumberWithPrefix")]
        public string SalesOrderNumberWithPrefix { get; set; }

        [Column("billRemarks"), JsonProperty("billRemarks")]
        public string BillRemarks { get; set; }
 
        /// <summary>
        /// Persisted under the column holdOrderType but excluded from JSON, so a hold rebuilt from
        /// JSON has 0 here until it is set.
        /// </summary>
        [Column("holdOrderType"),JsonIgnore]
        public long HoldOrderTypeId { get; set; }

        [Column("doNumber"), JsonProperty("doNumber")]
        public string DoNumber { get; set; }

        [Column("deliveryAddress"), JsonProperty("deliveryAddress"), OneToOne(CascadeOperations = CascadeOperation.All)]
        public DeliveryAddress DeliveryAddress { get; set; }

        [Column("userPrescriptionid"), JsonProperty("userPrescriptionid")]
        public string UserPrescriptionid { get; set; }

        [Column("deliveryCharges"), JsonProperty("deliveryCharges")]
        public double DeliveryCharges { get; set; }

        [Column("packingCharges"), JsonProperty("packingCharges")]
        public double PackingCharges { get; set; }

        [Column("miscCharges"), JsonProperty("miscCharges")]
        public double MiscCharges { get; set; }

        [Column("freightCharges"), JsonProperty("freightCharges")]
        public double FreightCharges { get; set; }

        /// <summary>
        /// Local only, like AdvanceAmount below; a hold deserialized from JSON starts with both at
        /// 0.
        /// </summary>
        [Column("totalNetLoanAmount"), JsonIgnore]
        public double TotalNetLoanAmount { get; set; }

        [Column("advanceAmount"), JsonIgnore]
        public double AdvanceAmount { get; set; }
    }
}
