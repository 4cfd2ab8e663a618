/*
 * Holds one add-on service's account credentials and payment settings in a single sqlite-net table
 * row that is also the Newtonsoft JSON shape. Each column name equals its JSON key, so a
 * deserialized payload can be stored without any mapping step.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class AddonSaasConfig : IAddonSaasConfig
    {
        /// <summary>
        /// Id is the table's primary key. A plain insert of a second row with an existing Id is
        /// rejected, while insert-or-replace overwrites the stored row.
        /// </summary>
        [SQLite.Column("id"), Newtonsoft.Json.JsonProperty("id")]
        [PrimaryKey]
        public long Id { get; set; }
        [SQLite.Column("serviceUserId"), Newtonsoft.Json.JsonProperty("serviceUserId")]
        public long ServiceUserId { get; set; }
        [SQLite.Column("passCode"), Newtonsoft.Json.JsonProperty("passCode")]
        public string PassCode { get; set; }
        [SQLite.Column("apiKey"), Newtonsoft.Json.JsonProperty("apiKey")]
        public string ApiKey { get; set; }
        [SQLite.Column("paymentType"), Newtonsoft.Json.JsonProperty("paymentType")]
        public string PaymentType { get; set; }
        [SQLite.Column("paymentProvider"), Newtonsoft.Json.JsonProperty("paymentProvider")]
        public string PaymentProvider { get; set; }
    }
}
