/*
 * Maps a disease record to both a SQLite table and JSON under identical camelCase names, so one
 * object serves as the API payload and as the stored row.
 */
using Evvevo.POS.Core.Domain.Interfaces.InsuranceClaim;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class DiseaseMaster : IDiseaseMaster
    {
        [Column("diseaseName"), JsonProperty("diseaseName")]
        public string DiseaseName { get; set; }

        [Column("diseaseId"), JsonProperty("diseaseId")]
        public string DiseaseId { get; set; }

        [PrimaryKey]
        [Column("diseasePk"), JsonProperty("diseasePk")]
        public long DiseasePk { get; set; }
    }
}
