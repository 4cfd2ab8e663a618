/*
 * Holds the header of a claim reply, with counts, statuses and totals all kept as strings as
 * received from JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class InsuranceClaimResponseHeader : IInsuranceClaimResponseHeader
    {
        [JsonProperty("SequenceNumber")] public string SequenceNumber { get; set; }
        [JsonProperty("TransactionCode")] public string TransactionCode { get; set; }
        /// <summary>
        /// ItemCount is text, so comparing it with the item lists needs parsing, and an empty or
        /// non-numeric value must be handled by the caller.
        /// </summary>
        [JsonProperty("ItemCount")] public string ItemCount { get; set; }

        [JsonProperty("HeaderResponseStatus")] public string HeaderResponseStatus { get; set; }

        [JsonProperty("PatientRefNumber")] public string PatientRefNumber { get; set; }

        [JsonProperty("PlanCode")] public string PlanCode { get; set; }

        [JsonProperty("TotalClaimedAmount")] public string TotalClaimedAmount { get; set; }

        [JsonProperty("TotalAmountToBePaid")] public string TotalAmountToBePaid { get; set; }
    }
}
