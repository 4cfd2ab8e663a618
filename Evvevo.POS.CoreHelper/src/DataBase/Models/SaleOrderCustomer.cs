/*
 * Extends SaleCustomer with two more columns for a sale order and inherits all of its column and
 * JSON mappings.
 */
using Evvevo.POS.CoreHelper.HelperModels;
using SQLite;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject(Title = "customers")]
    public class SaleOrderCustomer : SaleCustomer
    {
        /// <summary>
        /// EmrNumber is bound to the column and key "custRefNumber", so queries and payloads must
        /// use that name.
        /// </summary>
        [Column("custRefNumber")]
        [JsonProperty("custRefNumber")]
        public string EmrNumber { get; set; }

        [Column("telNumber")]
        [JsonProperty("telNumber")]
        public string TelephoneNumber { get; set; }

    }
}
