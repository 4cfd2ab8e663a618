/*
 * Shapes an outgoing claim: till and operator identity, one header and the list of item details,
 * serialized with Newtonsoft under the exact property names.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class InsuranceClaimRequest : IInsuranceClaimRequest<InsuranceClaimHeader, InsuranceClaimItemDetail>
    {
        [JsonProperty("UserId")] public string UserId { get; set; }

        [JsonProperty("OutletId")] public string OutletId { get; set; }

        [JsonProperty("SkewCode")] public string SkewCode { get; set; }

        [JsonProperty("TillId")] public string TillId { get; set; }

        [JsonProperty("OperatorName")] public string OperatorName { get; set; }

        /// <summary>
        /// Cascade attributes let SQLiteNetExtensions save or load the header and item details
        /// together with this request in one call.
        /// </summary>
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("ClaimHeader")]
        public InsuranceClaimHeader ClaimHeader { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("ItemDetail")]
        public List<InsuranceClaimItemDetail> ItemDetail { get; set; }
    }
}
