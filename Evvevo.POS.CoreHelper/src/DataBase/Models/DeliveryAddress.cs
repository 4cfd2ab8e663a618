/*
 * Holds a customer's delivery address as a sqlite-net row that also round-trips through Json.NET.
 * Read-only properties join the non-empty address parts into display strings. CustomerId and
 * HoldId tie the row to Customer and Hold through SQLiteNetExtensions foreign keys. HoldId,
 * IsEdited and IsAdded are stored but never serialized, while the computed strings and the last
 * three properties are neither stored nor serialized.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// A JsonObject attribute with no arguments keeps Json.NET's default opt-out behaviour, so
    /// every public property is serialized unless it is marked JsonIgnore.
    /// </summary>
    [JsonObject]
    public class DeliveryAddress : IDeliveryAddress
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }
        [Column("customerId")]
        [JsonProperty("customerId")]
        [ForeignKey(typeof(Customer))]
        public long CustomerId { get; set; }
        [Column("salesmanId")]
        [JsonProperty("salesmanId")]
        public long SalesmanId { get; set; }
        [Column("shippingName")]
        [JsonProperty("shippingName")]
        public string ShippingName { get; set; }
        [Column("doorNo")]
        [JsonProperty("doorNo")]
        public string DoorNo { get; set; }
        [Column("street")]
        [JsonProperty("street")]
        public string Street { get; set; }
        [Column("landMark")]
        [JsonProperty("landMark")]
        public string LandMark { get; set; }
        [Column("place")]
        [JsonProperty("place")]
        public string Place { get; set; }
        [Column("pinCode")]
        [JsonProperty("pinCode")]
        public string PinCode { get; set; }
        [Column("mobile")]
        [JsonProperty("mobile")]
        public string Mobile { get; set; }
        [Column("mailingAddress")]
        [JsonProperty("mailingAddress")]
        public string MailingAddress { get; set; }
        [Column("address")]
        [JsonProperty("address")]
        public string Address { get; set; }
        [Column("syncTs")]
        [JsonProperty("syncTs")]
        public long SyncTs { get; set; }
        [Column("companyCode")]
        [JsonProperty("companyCode")]
        public string CompanyCode { get; set; }
        [Column("address1")]
        [JsonProperty("address1")]
        public string Address1 { get; set; }
        [Column("email")]
        [JsonProperty("email")]
        public string Email { get; set; }
        [Column("countryCode")]
        [JsonProperty("countryCode")]
        public string Country { get; set; }
        [Column("stateCode")]
        [JsonProperty("stateCode")]
        public string State { get; set; }
        /// <summary>
        /// Type has no Column attribute, so sqlite-net still stores it, under the column name Type,
        /// while JSON uses type.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
        [Column("holdId")]
        [JsonIgnore]
        [ForeignKey(typeof(Hold))]
        public string HoldId { get; set; }
        [JsonIgnore]
        [Column("isEdited")]
        public bool IsEdited { get; set; }
        [JsonIgnore]
        [Column("isAdded")]
        public bool IsAdded { get; set; }
        [JsonIgnore]
        [Ignore]
        public string ShippingAndMailingAddress
        {
            get
            {
                // Mobile already carries the " | " prefix and Join adds another space, so a name N
                // and mobile M give "N  | M" with two spaces. With only a mobile the result starts
                // with " | ", and with neither it is empty.
                List<string> list = new List<string>();
                if (!string.IsNullOrEmpty(ShippingName))
                {
                    list.Add(ShippingName);
                }
                if (!string.IsNullOrEmpty(Mobile))
                {
                    list.Add(" | " + Mobile);
                }
                return string.Join(" ", list);
            }
        }
        [Ignore]
        [JsonIgnore]
        public string MainAddressDetails
        {
            get
            {
                // Parts are taken in the order DoorNo, Address, Street, Place, skipping null or
                // empty ones but not whitespace-only ones, and PinCode is appended after " - ".
                // For example, DoorNo "12", Place "Town" and PinCode "9" give "12, Town - 9", and
                // a PinCode alone gives " - 9".
                List<string> list = new List<string>();
                if (!string.IsNullOrEmpty(DoorNo))
                {
                    list.Add(DoorNo);
                }
                if (!string.IsNullOrEmpty(Address))
                {
                    list.Add(Address);
                }
                if (!string.IsNullOrEmpty(Street))
                {
                    list.Add(Street);
                }
                if (!string.IsNullOrEmpty(Place))
                {
                    list.Add(Place);
                }
                if (!string.IsNullOrEmpty(PinCode))
                {
                    return string.Join(", ", list) + " - " + PinCode;
                }
                return string.Join(", ", list);
            }
        }
        [Ignore]
        [JsonIgnore]
        public string FullAddress
        {
            get
            {
                // Same rules as MainAddressDetails with LandMark added between Street and Place,
                // so the two results differ only when LandMark is set.
                List<string> list = new List<string>();
                if (!string.IsNullOrEmpty(DoorNo))
                {
                    list.Add(DoorNo);
                }
                if (!string.IsNullOrEmpty(Address))
                {
                    list.Add(Address);
                }
                if (!string.IsNullOrEmpty(Street))
                {
                    list.Add(Street);
                }
                if (!string.IsNullOrEmpty(LandMark))
                {
                    list.Add(LandMark);
                }
                if (!string.IsNullOrEmpty(Place))
                {
                    list.Add(Place);
                }
                if (!string.IsNullOrEmpty(PinCode))
                {
                    return string.Join(", ", list) + " - " + PinCode;
                }
                return string.Join(", ", list);
            }
        }
        /// <summary>
        /// These three are in-memory only: sqlite-net and Json.NET both skip them, so they hold
        /// their defaults on any object read from the database or JSON. ShippingStateCode starts at
        /// 0, and the two strings start empty rather than null.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public long ShippingStateCode { get; set; }
        [Ignore]
        [JsonIgnore]
        public string OldShippingDetails { get; set; } = string.Empty;
        [Ignore]
        [JsonIgnore]
        public string ShippingCountryCode { get; set; } = string.Empty;
    }
}
