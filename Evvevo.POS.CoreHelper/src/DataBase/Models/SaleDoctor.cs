/*
 * Stores a sale's doctor details as a SQLite row tied to a Sale through ClientUID, and serializes
 * part of them to JSON with Newtonsoft. A property marked JsonIgnore keeps its Column mapping, so
 * it is written to the table but left out of the JSON; JsonIgnore overrides the JsonProperty name
 * beside it.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SaleDoctor : ISaleDoctor
    {
        /// <summary>
        /// ClientUID links the row to its Sale for SQLiteNetExtensions relationships, but it never
        /// appears in JSON.
        /// </summary>
        [JsonIgnore]
        [Column("clientUID"), JsonProperty("clientUID"), ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        [Column("doctorId"), JsonProperty("doctorId")]
        public int DoctorId { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("address1"), JsonProperty("address1")]
        public string Address1 { get; set; }

        [Column("address2"), JsonProperty("address2")]
        public string Address2 { get; set; }

        [Column("prescriberBhfNumber"), JsonProperty("prescriberBhfNumber")]
        public string PrescriberBhfNumber { get; set; }

        [Column("practiceNumber"), JsonProperty("practiceNumber")]
        public string PracticeNumber { get; set; }

        [JsonIgnore]
        [Column("mobile"), JsonProperty("mobile")]
        public string Mobile { get; set; }

        [JsonIgnore]
        [Column("defaultDoctor"), JsonProperty("defaultDoctor")]
        public string DefaultDoctor { get; set; }

        [JsonIgnore]
        [Column("gender"), JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonIgnore]
        [Column("status"), JsonProperty("status")]
        public string Status { get; set; }

        [JsonIgnore]
        [Column("registrationNo"), JsonProperty("registrationNo")]
        public string RegistrationNo { get; set; }

        /// <summary>
        /// SQLite assigns Id on insert, and it stays out of JSON, where DoctorId is the doctor's
        /// identity.
        /// </summary>
        [JsonIgnore]
        [PrimaryKey, AutoIncrement]
        [Column("id"), JsonProperty("id")]
        public int Id { get; set; }
    }
}
