/*
 * Salesman record kept in SQLite, keyed by UserId, and read from or written to JSON under the
 * camel-case names given on each property.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SalesMan : ISalesMan
    {
        [Column("userId"), PrimaryKey, JsonProperty("userId")]
        public long UserId { get; set; }
        /// <summary>
        /// Name is stored and serialized as repName, not name.
        /// </summary>
        [Column("repName"), JsonProperty("repName")]
        public string Name { get; set; }
        [Column("repCommision"), JsonProperty("repCommision")]
        public double RepCommision { get; set; }
        /// <summary>
        /// This has no JsonProperty, so Newtonsoft uses the property name Version as the JSON key
        /// while the column stays version.
        /// </summary>
        [Column("version")]
        public string Version { get; set; }
        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }
        [Column("status"), JsonProperty("status")]
        public string Status { get; set; }
        /// <summary>
        /// Email, CommissionType, Password and MobileNumber start as null until they are set.
        /// </summary>
        [Column("email"), JsonProperty("email")]
        public string Email { get; set; } = null;
        [Column("companyId"), JsonProperty("companyId")]
        public int CompanyId { get; set; }
        [Column("commissionType"), JsonProperty("commissionType")]
        public string CommissionType { get; set; } = null;
        [Column("password"), JsonProperty("password")]
        public string Password { get; set; } = null;
        [Column("mobileNumber"), JsonProperty("mobileNumber")]
        public string MobileNumber { get; set; } = null;
    }
}
