/*
 * Holds one function field of an accounts print profile as a SQLite row that also reads and writes
 * as JSON under the same names.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class AccountsPrintFunctionField : IPrintFunctionField
    {
        /// <summary>
        /// Id only points at AccountsPrintFieldDetail; it is not this row's key.
        /// </summary>
        [Column("id")]
        [ForeignKey(typeof(AccountsPrintFieldDetail))]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("profileCode")]
        [JsonProperty("profileCode")]
        public long ProfileCode { get; set; }

        /// <summary>
        /// functionalId is the key, so each value may appear only once in the whole table, whatever
        /// its Id or profile code.
        /// </summary>
        [Column("functionalId")]
        [JsonProperty("functionalId")]
        [PrimaryKey]
        public int FunctionFieldId { get; set; }

        [Column("arithmaticSymbol")]
        [JsonProperty("arithmaticSymbol")]
        public string ArithmeticSymbol { get; set; }

        [Column("fieldName")]
        [JsonProperty("fieldName")]
        public string FieldName { get; set; }
    }
}
