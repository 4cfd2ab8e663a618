/*
 * Describes a customer attached to a restaurant sale as one flat SQLite row, with contact, tax,
 * credit and address details side by side. Each property's Column and JsonProperty attributes give
 * the same name to the database column and the JSON key, so stored rows and JSON payloads use one
 * vocabulary. The local primary key and the link to the sale are left out of JSON, so only the
 * customer details appear in serialized form.
 */
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class RestaurantSaleCustomer
    {
        /// <summary>
        /// SQLite-net assigns this key on insert because of AutoIncrement. JsonIgnore takes
        /// precedence over the JsonProperty name, so the key is never written to or read from JSON.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        [Column("primaryKey")]
        [JsonProperty("primaryKey")]
        [JsonIgnore]
        public long PrimaryKey { get; set; }

        /// <summary>
        /// Links this row to a RestaurantSale for SQLiteNetExtensions relationship handling. Like
        /// PrimaryKey, it is excluded from JSON, so a payload cannot set it.
        /// </summary>
        [ForeignKey(typeof(RestaurantSale))]
        [Column("clientUID"), JsonProperty("clientUID"), JsonIgnore]
        public string ClientUID { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("firstName"), JsonProperty("firstName")]
        public string FirstName { get; set; }

        [Column("lastName"), JsonProperty("lastName")]
        public string LastName { get; set; }

        [Column("mobile"), JsonProperty("mobile")]
        public string Mobile { get; set; }

        [Column("email"), JsonProperty("email")]
        public string Email { get; set; }

        [Column("customerGroupId"), JsonProperty("customerGroupId")]
        public int CustomerGroupId { get; set; }

        [Column("gstNo"), JsonProperty("gstNo")]
        public string GstNo { get; set; }

        /// <summary>
        /// Dob and Anniversary are stored as plain strings, so their format is whatever the caller
        /// supplies.
        /// </summary>
        [Column("dob"), JsonProperty("dob")]
        public string Dob { get; set; }

        [Column("anniversary"), JsonProperty("anniversary")]
        public string Anniversary { get; set; }

        [Column("panNo"), JsonProperty("panNo")]
        public string PanNo { get; set; }

        [Column("aadharNo"), JsonProperty("aadharNo")]
        public string AadharNo { get; set; }

        [Column("exemptedType"), JsonProperty("exemptedType")]
        public string ExemptedType { get; set; }

        [Column("isExempted"), JsonProperty("isExempted")]
        public bool IsExempted { get; set; }

        [Column("notifySms"), JsonProperty("notifySms")]
        public bool NotifySms { get; set; }

        [Column("loyaltyApplicable"), JsonProperty("loyaltyApplicable")]
        public string LoyaltyApplicable { get; set; }

        [Column("paymentMode"), JsonProperty("paymentMode")]
        public string PaymentMode { get; set; }

        /// <summary>
        /// Credit limit and balance are doubles, so amounts carry binary floating-point rounding.
        /// </summary>
        [Column("creditLimit"), JsonProperty("creditLimit")]
        public double CreditLimit { get; set; }

        [Column("creditBalance"), JsonProperty("creditBalance")]
        public double CreditBalance { get; set; }

        [Column("creditDays"), JsonProperty("creditDays")]
        public int CreditDays { get; set; }

        [Column("tinNo"), JsonProperty("tinNo")]
        public string TinNo { get; set; }

        /// <summary>
        /// The delivery pincode and address are independent of the Address and Pincode columns
        /// below, and nothing here keeps the two sets in step.
        /// </summary>
        [Column("deliveryPincode"), JsonProperty("deliveryPincode")]
        public string DeliveryPincode { get; set; }

        [Column("deliveryAddress"), JsonProperty("deliveryAddress")]
        public string DeliveryAddress { get; set; }

        [Column("customerId"), JsonProperty("customerId")]
        public long CustomerId { get; set; }

        [Column("addressId"), JsonProperty("addressId")]
        public int AddressId { get; set; }

        [Column("address"), JsonProperty("address")]
        public string Address { get; set; }

        [Column("area"), JsonProperty("area")]
        public string Area { get; set; }

        [Column("landMark"), JsonProperty("landMark")]
        public string LandMark { get; set; }

        [Column("city"), JsonProperty("city")]
        public string City { get; set; }

        [Column("state"), JsonProperty("state")]
        public string State { get; set; }

        [Column("stateCode"), JsonProperty("stateCode")]
        public string StateCode { get; set; }

        [Column("pincode"), JsonProperty("pincode")]
        public string Pincode { get; set; }

        [Column("country"), JsonProperty("country")]
        public string Country { get; set; }

        [Column("isDefault"), JsonProperty("isDefault")]
        public bool IsDefault { get; set; }


    }
}
