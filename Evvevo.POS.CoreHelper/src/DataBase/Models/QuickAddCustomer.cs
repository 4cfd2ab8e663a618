/*
 * Holds one customer record as read from or written to JSON by Newtonsoft.Json, with each property
 * bound to a fixed camelCase key. It has no SQLite table attributes, so it only shapes the JSON
 * payload and nothing here stores it. Several keys differ from their property names, so code that
 * reads the raw JSON must look for the key, not the property name.
 */
using Evvevo.POS.CoreHelper.HelperModels;
using SQLite;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject(Title = "customers")]
    public class QuickAddCustomer
    {
        /// <summary>
        /// The key "id" carries the customer's id here, while SaleCustomer sends the same kind of
        /// value as "customerId" and keeps "id" for a local row key that is never serialized.
        /// </summary>
        [JsonProperty("id")]
        public long CustomerId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("address2")]
        public string Address2 { get; set; }

        [JsonProperty("mobile")]
        public string Mobile { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("gstNumber")]
        public string GstNumber { get; set; }

        [JsonProperty("panNumber")]
        public string PanNumber { get; set; }

        [JsonProperty("aadharNumber")]
        public string AadharNumber { get; set; }

        /// <summary>
        /// Value-type properties such as StateCode, the flags and the credit figures fall back to
        /// 0, false or 0.0 when their key is missing from the JSON.
        /// </summary>
        [JsonProperty("stateCode")]
        public int StateCode { get; set; }

        [JsonProperty("isGstExempted")]
        public bool IsGstExempted { get; set; }

        [JsonProperty("isCreditAllowed")]
        public bool IsCreditAllowed { get; set; }

        [JsonProperty("creditLimit")]
        public double CreditLimit { get; set; }

        [JsonProperty("outstanding")]
        public double Outstanding { get; set; }

        [JsonProperty("creditDays")]
        public int CreditDays { get; set; }

        [JsonProperty("additionalCustAttribs")]
        public string AdditionalCustAttribs { get; set; }

        [JsonProperty("priceLevelId")]
        public long CustomerPriceLevelId { get; set; }

        [JsonProperty("areaCode")]
        public long AreaCode { get; set; }

        [JsonProperty("beatCode")]
        public long BeatCode { get; set; }

        [JsonProperty("marketCode")]
        public long MarketCode { get; set; }

        /// <summary>
        /// Dates stay plain strings, so no date parsing or format check happens on read. The key
        /// "custMarriageDate" differs from SaleCustomer's "aniversaryDate", so JSON written by one
        /// type does not fill this property in the other.
        /// </summary>
        [JsonProperty("custMarriageDate")]
        public string AnniversaryDate { get; set; }

        [JsonProperty("custBirthdate")]

        public string BirthDate { get; set; }

        [JsonProperty("askReminderDays")]

        public bool AskReminderDays { get; set; }

        /// <summary>
        /// Bound to the short key "cat". SaleCustomer uses the key "categoryId" for its
        /// CustomerTypeCode instead.
        /// </summary>
        [JsonProperty("cat")]
        public long CategoryId { get; set; }

        [JsonProperty("contactName")]

        public string ContactName { get; set; }

        [JsonProperty("nif")]
        public string NifNumber { get; set; }

        [JsonProperty("stateName")]

        public string StateName { get; set; }

        [JsonProperty("unicodeName")]

        public string UnicodeName { get; set; }

        [JsonProperty("unicodeAddress1")]

        public string UnicodeAddress1 { get; set; }

        [JsonProperty("unicodeAddress2")]

        public string UnicodeAddress2 { get; set; }

        [JsonProperty("userId")]

        public string UserId { get; set; }

        [JsonProperty("sessionId")]

        public long SessionId { get; set; }

        [JsonProperty("deviceId")]

        public string DeviceId { get; set; }

        [JsonProperty("registerName")]

        public string RegisterName { get; set; }

        [JsonProperty("locationTypeCode")]

        public string LocationTypeCode { get; set; }

        [JsonProperty("pincode")]

        public string Pincode { get; set; }

        /// <summary>
        /// A new object starts as "UnRegistered", and a payload without "gstType" keeps that value.
        /// An explicit null in the JSON replaces it with null, because Newtonsoft includes null
        /// values by default.
        /// </summary>
        [JsonProperty("gstType")]
        public string CustomerGstType { get; set; } = "UnRegistered";

    }
}
