/*
 * Holds one register's settings as a SQLite row that is also read from and written to JSON. These
 * cover identity and status, the invoice and order sequence counters with their digit counts,
 * location, warehouse and company ids, the device it is bound to, and the order prefix. Most
 * properties use the same name for the column and the JSON key. Where the names differ, it is
 * noted at the property, and the schema and the wire format have to be changed separately.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Register : IRegister
    {
        /// <summary>
        /// There is no AutoIncrement, so the id comes with the data and is not assigned by SQLite.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        [Column("invoiceSequence")]
        [JsonProperty("invoiceSequence")]
        public long InvoiceSequence { get; set; }

        /// <summary>
        /// The column is sequenceDigits while the JSON key is invoiceSequenceDigits, so renaming
        /// one does not rename the other.
        /// </summary>
        [Column("sequenceDigits")]
        [JsonProperty("invoiceSequenceDigits")]
        public int  InvoiceSequenceDigits { get; set; }

        [Column("orderSequenceDigits")]
        [JsonProperty("orderSequenceDigits")]
        public int  OrderSequenceDigits { get; set; }

        /// <summary>
        /// This property is stored and sent as orderSequence, whatever the property name says.
        /// </summary>
        [Column("orderSequence")]
        [JsonProperty("orderSequence")]
        public long SalesActAsOrderSequence { get; set; }

        [Column("isProductMapped")]
        [JsonProperty("isProductMapped")]
        public int IsProductMapped { get; set; }

        [Column("registerKey")]
        [JsonProperty("registerKey")]
        public string RegisterKey { get; set; }

        [Column("addonType")]
        [JsonProperty("addonType")]
        public int AddonType { get; set; }

        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("locationName")]
        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        /// <summary>
        /// The column uses an underscore, warehouse_id, while the JSON key is warehouseId.
        /// </summary>
        [Column("warehouse_id")]
        [JsonProperty("warehouseId")]
        public long WarehouseId { get; set; }

        [Column("locationCodes")]
        [JsonProperty("locationCodes")]
        public string LocationCodes { get; set; }

        [Column("companyId")]
        [JsonProperty("companyId")]
        public long CompanyId { get; set; }

        [Column("divisionId")]
        [JsonProperty("divisionId")]
        public int DivisionId { get; set; }

        /// <summary>
        /// This is separate from Id: it is the foreign key to a RegistrationData row that
        /// SQLiteNetExtensions uses to link the two.
        /// </summary>
        [ForeignKey(typeof(RegistrationData))]
        [Column("registerId")]
        [JsonProperty("registerId")]
        public int RegisterId { get; set; }

        [Column("sessionId")]
        [JsonProperty("sessionId")]
        public long SessionIdFromRegister { get; set; }

        [Column("deviceUUID")]
        [JsonProperty("deviceUUID")]
        public string DeviceId { get; set; }

        [Column("orderPrefix")]
        [JsonProperty("orderPrefix")]
        public string OrderPrefix { get; set; }
    }
}
