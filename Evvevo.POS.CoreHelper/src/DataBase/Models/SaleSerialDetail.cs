/*
 * Records one serial number for a sale row, stored in SQLite and linked to its Sale through
 * ClientUID. The JSON form carries row number, AId, location and serial. ClientUID and Id are
 * stored but not serialized.
 */
using Newtonsoft.Json;
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SaleSerialDetail : ISaleSerialDetail
    {
        [Column("clientUID")]
        [JsonIgnore]
        [ForeignKey(typeof(Sale))]
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }

        [Column("rowNo")]
        [JsonProperty("rowNo")]
        public long RowNo { get; set; }

        [Column("aId")]
        [JsonProperty("aId")]
        public long AId { get; set; }

        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("serialNumber")]
        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// This is an auto-increment local key, so rows with the same serial number still stay
        /// distinct.
        /// </summary>
        [AutoIncrement]
        [Column("id")]
        [PrimaryKey]
        [JsonIgnore]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
