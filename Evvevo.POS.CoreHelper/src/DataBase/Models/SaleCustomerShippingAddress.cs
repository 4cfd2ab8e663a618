/*
 * Holds a sale's customer shipping address for SQLite columns and JSON keys. Every string defaults
 * to empty, so a fresh instance serializes "" rather than null. No primary key or foreign key is
 * declared here.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using Evvevo.POS.Core.Domain.Interfaces;

    using Newtonsoft.Json;

    using SQLite;

    [JsonObject]
    public class SaleCustomerShippingAddress : ISaleCustomerShippingAddress
    {
        /// <summary>
        /// This starts false, and nothing in this class sets it when the address fields change.
        /// </summary>
        [Column("isShippingEdit")]
        [JsonProperty("isShippingEdit")]
        public bool IsShippingEdit { get; set; }

        /// <summary>
        /// This defaults to 0, the same value a long gets without an initializer.
        /// </summary>
        [Column("shippingId")]
        [JsonProperty("shippingId")]
        public long ShippingId { get; set; } = 0;

        [Column("shippingName")]
        [JsonProperty("shippingName")]
        public string ShippingName { get; set; } = string.Empty;

        [Column("shippingDoorNo")]
        [JsonProperty("shippingDoorNo")]
        public string ShippingDoorNo { get; set; } = string.Empty;

        [Column("shippingStreet")]
        [JsonProperty("shippingStreet")]
        public string ShippingStreet { get; set; } = string.Empty;

        [Column("shippingPlace")]
        [JsonProperty("shippingPlace")]
        public string ShippingPlace { get; set; } = string.Empty;

        [Column("shippingLandmark")]
        [JsonProperty("shippingLandmark")]
        public string ShippingLandmark { get; set; } = string.Empty;

        [Column("shippingPincode")]
        [JsonProperty("shippingPincode")]
        public string ShippingPincode { get; set; } = string.Empty;

        [Column("shippingMobile")]
        [JsonProperty("shippingMobile")]
        public string ShippingMobile { get; set; } = string.Empty;

        /// <summary>
        /// The property name differs from its column and JSON key "oldShippingId", and it is a
        /// string while ShippingId is a long.
        /// </summary>
        [Column("oldShippingId")]
        [JsonProperty("oldShippingId")]
        public string OldShippingDetails { get; set; } = string.Empty;

        /// <summary>
        /// Unlike the string fields, this has no initializer, so it defaults to 0.
        /// </summary>
        [Column("shippingStateCode")]
        [JsonProperty("shippingStateCode")]
        public int ShippingStateCode { get; set; }

        [Column("shippingCountryCode")]
        [JsonProperty("shippingCountryCode")]
        public string ShippingCountryCode { get; set; } = string.Empty;

        [Column("shippingAddress")]
        [JsonProperty("shippingAddress")]
        public string ShippingAddress { get; set; } = string.Empty;
    }
}
