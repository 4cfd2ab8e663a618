/*
 * Records one caught exception, with its message, stack trace, classification enums and a sync
 * flag, as a sqlite-net row that can also be serialized to JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Exceptions;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class ExceptionAnalytics : IExceptionAnalytics
    {
        /// <summary>
        /// This is the only AutoIncrement key among these models: SQLite assigns Id on insert, so
        /// new objects can leave it at 0.
        /// </summary>
        [Column("id")]
        [PrimaryKey]
        [AutoIncrement]
        [JsonProperty("id")]
        public int Id { get; set; }
        [Column("ExceptionDate")]
        [JsonProperty("exceptionDate")]
        public string ExceptionDate { get; set; }
        [Column("Message")]
        [JsonProperty("message")]
        public string Message { get; set; }
        [Column("Description")]
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// sqlite-net stores the three enum columns as integers, and Json.NET writes them as
        /// numbers by default. Reordering enum members therefore changes the meaning of rows and
        /// payloads already saved.
        /// </summary>
        [Column("ExceptionHandlerType")]
        [JsonProperty("exceptionHandlerType")]
        public InternalExceptionType ExceptionHandlerType { get; set; }
        [Column("ExceptionErrorCode")]
        [JsonProperty("exceptionErrorCode")]
        public ErrorCode ExceptionErrorCode { get; set; }
        [Column("ExceptionType")]
        [JsonProperty("exceptionType")]
        public ExceptionType ExceptionType { get; set; }
        [Column("IsSyncComplted")]
        [JsonProperty("isSyncComplted")]
        public bool IsSyncComplted { get; set; }
        [Column("StackTrace")]
        [JsonProperty("StackTrace")]
        public string StackTrace { get; set; }
    }
}
