/*
 * Groups a claim reply into its header plus separate lists of rejected and paid items, so a single
 * reply can report both kinds of items.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class InsuranceClaimResponse : IInsuranceClaimResponse<InsuranceClaimResponseHeader, InsuranceClaimItemRejectedResponse, InsuranceClaimItemPaidResponse>
    {
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("ResponseHeader")]
        public InsuranceClaimResponseHeader ResponseHeader { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("ItemRejectedResponse")]
        public List<InsuranceClaimItemRejectedResponse> ItemRejectedResponse { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("ItemPaidResponse")]
        public List<InsuranceClaimItemPaidResponse> ItemPaidResponse { get; set; }

        /// <summary>
        /// Left out of JSON in both directions, so deserialization never fills it and it must be
        /// set by the code that links the reply to a payment.
        /// </summary>
        [JsonIgnore]
        public long PaymentID { get; set; }
    }
}
