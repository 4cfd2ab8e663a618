/*
 * Records whether a named customer attribute is turned on, in SQLite and JSON.
 */
using SQLite;

using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class CustomerAttributesVisibilty : Evvevo.POS.Core.Domain.Interfaces.ICustomerAttributesVisibilty
    {
        /// <summary>
        /// Code is both the primary key and the value carried under the key id.
        /// </summary>
        [Column("id"), JsonProperty("id"), PrimaryKey]
        public int Code { get; set; }

        [Column("attributeName"), JsonProperty("attributeName")]
        public string Name { get; set; }

        [Column("enableState"), JsonProperty("enableState")]
        public bool ActiveStatus { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }
    }
}
