/*
 * Describes one customer category, stored in SQLite and carried in JSON under matching names.
 */
using SQLite;

using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class CustomerCategories : Evvevo.POS.Core.Domain.Interfaces.ICustomerCategories
    {
        /// <summary>
        /// Id is a primary key supplied with the data, not generated.
        /// </summary>
        [Column("id"), PrimaryKey, JsonProperty("id")]
        public long Id { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("status"), JsonProperty("status")]
        public string Status { get; set; }

        [Column("companyCode"), JsonProperty("companyCode")]
        public string CompanyCode { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }
    }
}
