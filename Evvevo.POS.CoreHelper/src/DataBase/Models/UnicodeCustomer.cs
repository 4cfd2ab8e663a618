/*
 * Holds a customer's name, address and area as Unicode text, keyed by customer id, in SQLite and
 * JSON. HasValue reports whether any of those four text fields is filled.
 */
using SQLite;

using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class UnicodeCustomer : Evvevo.POS.Core.Domain.Interfaces.IUnicodeCustomer
    {
        [Column("customerId"), PrimaryKey, JsonProperty("customerId")]
        public long CustomerId { get; set; }
        [Column("customerName"), JsonProperty("customerName")]
        public string CustomerUnicodeName { get; set; }

        [Column("customerAddress1"), JsonProperty("customerAddress1")]
        public string CustomerUnicodeAddress1 { get; set; }

        [Column("customerAddress2"), JsonProperty("customerAddress2")]
        public string CustomerUnicodeAddress2 { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("customerArea"), JsonProperty("customerArea")]
        public string CustomerUnicodeArea { get; set; }

        /// <summary>
        /// Having no setter, HasValue gets no SQLite column, but Json.NET still writes it out. The
        /// first clause is true when name, address1 or address2 is non-empty, and the second when
        /// area is. For example, if only area is "X", the first clause is false and the second
        /// true, so HasValue is true. If all four are null or empty, it is false.
        /// </summary>
        public bool HasValue
        { 
            get 
            {
                return !(string.IsNullOrEmpty(CustomerUnicodeName) && string.IsNullOrEmpty(CustomerUnicodeAddress1) && string.IsNullOrEmpty(CustomerUnicodeAddress2)) || 
                    !string.IsNullOrEmpty(CustomerUnicodeArea);
            } 
        }

    }
}
