/*
 * Holds one function field of a print profile as a SQLite row and a JSON object, keyed by
 * functionalId and linked to PrintFieldDetail through Id.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class PrintFunctionField : IPrintFunctionField
    {
        [Column("id")]
        [ForeignKey(typeof(PrintFieldDetail))]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("profileCode")]
        [JsonProperty("profileCode")]
        public long ProfileCode { get; set; }

        [Column("functionalId")]
        [JsonProperty("functionalId")]
        [PrimaryKey]
        public int FunctionFieldId { get; set; }

        /// <summary>
        /// The column and JSON names are fixed strings, so renaming the property leaves stored data
        /// and payloads unchanged.
        /// </summary>
        [Column("arithmaticSymbol")]
        [JsonProperty("arithmaticSymbol")]
        public string ArithmeticSymbol { get; set; }

        [Column("fieldName")]
        [JsonProperty("fieldName")]
        public string FieldName { get; set; }
    }
}
