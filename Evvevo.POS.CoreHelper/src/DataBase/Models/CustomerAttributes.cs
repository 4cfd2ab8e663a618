/*
 * Records that a customer belongs to a category of a given type, in SQLite and JSON.
 */
using SQLite;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class CustomerAttributes : Evvevo.POS.Core.Domain.Interfaces.ICustomerAttributes
    {
        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTs { get; set; }

        /// <summary>
        /// CustomerCode is stored and sent under the key customerId.
        /// </summary>
        [Column("customerId"), JsonProperty("customerId")]
        public long CustomerCode { get; set; }

        [Column("catName"), JsonProperty("catName")]
        public string CategoryName { get; set; }

        [Column("catTypeName"), JsonProperty("catTypeName")]
        public string CategoryTypeName { get; set; }

        [Column("catTypeId"), JsonProperty("catTypeId")]
        public long CategoryTypeId { get; set; }

        [Column("catId"), JsonProperty("catId")]
        public long CategoryId { get; set; }

        /// <summary>
        /// AutoIncrement makes SQLite assign Id when a row is inserted with Id 0, and the new value
        /// is written back onto the object.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("id"), JsonProperty("id")]
        public long Id { get; set; }
    }
}
