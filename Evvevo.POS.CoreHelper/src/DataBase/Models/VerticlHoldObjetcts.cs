/*
 * Holds one key and vertical id for a hold, as a child row gathered into Hold.VerticalHoldObjects
 * through the HoldId foreign key. SQLite assigns Id on insert.
 */
using SQLite;
using Newtonsoft.Json;
using SQLiteNetExtensions.Attributes;
using Evvevo.POS.Core.Domain.Interfaces;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class VerticlHoldObjetcts : IVerticlHoldObjetcts
    {
        [Column("holdId"), JsonProperty("holdId"), ForeignKey(typeof(Hold))]
        public string HoldId { get; set; }

        [Column("key"), JsonProperty("key")]
        public string Key { get; set; }

        [Column("verticalId"), JsonProperty("verticalId")]
        public int VerticalId { get; set; }

        [Column("id"), JsonProperty("id")]
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }
}
