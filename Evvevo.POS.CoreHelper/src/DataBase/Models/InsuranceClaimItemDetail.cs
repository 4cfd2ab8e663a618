/*
 * Carries one line item of an outgoing insurance claim for JSON transfer only; it has no SQLite
 * table or column attributes, and every field, amounts and counts included, is kept as a string
 * exactly as sent.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class InsuranceClaimItemDetail : IInsuranceClaimItemDetail
    {
        [JsonProperty("CompoundCode")] public string CompoundCode { get; set; }

        [JsonProperty("RefillCode")] public string RefillCode { get; set; }

        [JsonProperty("DaysSupply")] public string DaysSupply { get; set; }

        /// <summary>
        /// Amounts are strings, so any arithmetic on them needs parsing by the caller; the
        /// attributes pin each JSON key to the property's own PascalCase name.
        /// </summary>
        [JsonProperty("SubmittedCost")] public string SubmittedCost { get; set; }

        [JsonProperty("ItemNumber")] public string ItemNumber { get; set; }

        [JsonProperty("BureauSwitchID")] public string BureauSwitchID { get; set; }

        [JsonProperty("NDCCode")] public string NDCCode { get; set; }

        [JsonProperty("Proffee")] public string Proffee { get; set; }

        [JsonProperty("TotalVAT")] public string TotalVAT { get; set; }

        [JsonProperty("NbrOfRefillsAuthed")] public string NbrOfRefillsAuthed { get; set; }

        [JsonProperty("GrossAmountDue")] public string GrossAmountDue { get; set; }

        [JsonProperty("QuantityDispensed")] public string QuantityDispensed { get; set; }

        [JsonProperty("PrimaryICD10Code")] public string PrimaryICD10Code { get; set; }
        [JsonProperty("PrescriberBhfNumber")] public string PrescriberBhfNumber { get; set; }
    }
}
