/*
 * Stores one cart identifier string as both the table's primary key and its JSON key.
 */
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
	[JsonObject]
	public class CartId
	{
        [Column("cartUUIDId"), PrimaryKey]
        [JsonProperty("cartUUIDId")]
        public string CartUUIDId { get; set; }
    }
}
