/*
 * Carries one item's amount plus a discount amount and percentage for each of four groups: item,
 * scheme offer, flat offer and special offer. The values travel as JSON under camelCase keys, and
 * the class has no SQLite column or key attributes.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class BusinessFormulaItem
    {
        /// <summary>
        /// Any key missing from the JSON leaves its value at the default of 0. That reads the same
        /// as an explicit zero amount or zero discount.
        /// </summary>
        [JsonProperty("itemAmount")]
        public double ItemAmount { get; set; }
        [JsonProperty("itemDiscountAmount")]
        public double ItemDiscountAmount { get; set; }
        [JsonProperty("itemDiscountPercentage")]
        public double ItemDiscountPercentage { get; set; }
        [JsonProperty("schemeOfferItemDiscountAmount")]
        public double SchemeOfferItemDiscountAmount { get; set; }
        [JsonProperty("schemeOfferItemDiscountPercentage")]
        public double SchemeOfferItemDiscountPercentage { get; set; }
        [JsonProperty("flatOfferItemDiscountAmount")]
        public double FlatOfferItemDiscountAmount { get; set; }
        [JsonProperty("flatOfferItemDiscountPercentage")]
        public double FlatOfferItemDiscountPercentage { get; set; }
        [JsonProperty("specialOfferItemDiscountPercentage")]
        public double SpecialOfferItemDiscountPercentage { get; set; }
        [JsonProperty("specialOfferItemDiscountAmount")]
        public double SpecialOfferItemDiscountAmount { get; set; }
    }
}
