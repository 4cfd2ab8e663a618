/*
 * Describes one customer route, in SQLite and JSON.
 */
using SQLite;

using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class CustomerRoute : Evvevo.POS.Core.Domain.Interfaces.ICustomerRoute
    {
        /// <summary>
        /// Id is not the key here, so several rows may share the same Id.
        /// </summary>
        [Column("id"), JsonProperty("id")]
        public long Id { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("type"), JsonProperty("type")]
        public string Type { get; set; }

        [Column("companyCode"), JsonProperty("companyCode")]
        public string CompanyCode { get; set; }

        /// <summary>
        /// TsId is the primary key, so two records with the same TsId replace or clash with each
        /// other.
        /// </summary>
        [Column("tsId"), JsonProperty("tsId"), PrimaryKey]
        public long TsId { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }
    }
}
