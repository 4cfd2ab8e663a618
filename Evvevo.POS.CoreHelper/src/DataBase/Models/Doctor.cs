/*
 * Holds a doctor's record as a sqlite-net row that Json.NET fills using the same names as the
 * column attributes; there is no logic, only mapping.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class Doctor : IDoctor
    {
        /// <summary>
        /// Id is not AutoIncrement, so it must arrive with the data, and two records with the same
        /// Id cannot both be inserted.
        /// </summary>
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public int Id { get; set; }
        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }
        [Column("mobile")]
        [JsonProperty("mobile")]
        public string Mobile { get; set; }
        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }
        [Column("address1")]
        [JsonProperty("address1")]
        public string Address1 { get; set; }
        [Column("address2")]
        [JsonProperty("address2")]
        public string Address2 { get; set; }
        [Column("gender")]
        [JsonProperty("gender")]
        public string Gender { get; set; }
        /// <summary>
        /// DefaultDoctor and Status are free strings; nothing here limits them to fixed values or
        /// converts them to bool.
        /// </summary>
        [Column("defaultDoctor")]
        [JsonProperty("defaultDoctor")]
        public string DefaultDoctor { get; set; }
        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }
        [Column("registrationNo")]
        [JsonProperty("registrationNo")]
        public string RegistrationNo { get; set; }
        [Column("prescriberBhfNumber")]
        [JsonProperty("prescriberBhfNumber")]
        public string PrescriberBhfNumber { get; set; }
        [Column("practiceNumber")]
        [JsonProperty("practiceNumber")]
        public string PracticeNumber { get; set; }
    }
}
