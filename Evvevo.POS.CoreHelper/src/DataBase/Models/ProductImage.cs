/*
 * Caches one product image, as raw bytes and as a URL, keyed by the product id.
 */
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ProductImage
    {
        [Column("productId")]
        [JsonProperty("productId")]
        [PrimaryKey]
        public long ProductId { get; set; }

        /// <summary>
        /// BLOB in SQLite, base64 text in JSON under Json.NET defaults.
        /// </summary>
        [Column("imageByte")]
        [JsonProperty("imageByte")]
        public byte[] ImageByte { get; set; }

        [Column("imageURL")]
        [JsonProperty("imageURL")]
        public string ImageURL { get; set; }

    }
}
