/*
 * Holds the outcome of one claim item the scheme rejected, deserialized from JSON with every field
 * kept as a string.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class InsuranceClaimItemRejectedResponse : IInsuranceClaimItemRejectedResponse<InsuranceClaimDURTranslation>
    {

        [JsonProperty("ItemNumber")] public string ItemNumber { get; set; }
        [JsonProperty("ResponseStatus")] public string ResponseStatus { get; set; }
        [JsonProperty("RxClaimNumber")] public string RxClaimNumber { get; set; }
        [JsonProperty("DURResponseData")] public string DURResponseData { get; set; }

        [JsonProperty("AuthNumber")] public string AuthNumber { get; set; }

        /// <summary>
        /// RejectCount is text, and only one code slot, RejectCode01, is mapped, so any other
        /// reject code members in the payload are skipped by Newtonsoft's default handling of
        /// unknown members.
        /// </summary>
        [JsonProperty("RejectCount")] public string RejectCount { get; set; }

        [JsonProperty("RejectCode01")] public string RejectCode01 { get; set; }

        [JsonProperty("SchemeRejectMessage")] public string SchemeRejectMessage { get; set; }

        /// <summary>
        /// A list here, so a rejected item may carry several DUR translations; cascade makes them
        /// load and save with the parent.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("DURTranslation")]
        public List<InsuranceClaimDURTranslation> DURTranslation { get; set; }

    }
}
