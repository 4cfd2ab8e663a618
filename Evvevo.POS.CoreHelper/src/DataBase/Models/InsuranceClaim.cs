/*
 * Defines two JSON-only shapes for insurance claim data: a claim header describing the patient,
 * member and provider, and a DUR translation record. Neither carries SQLite column or key
 * attributes. Their JSON names repeat the PascalCase property names rather than the camelCase keys
 * used by the stored models.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Interfaces.InsuranceClaim;
using Newtonsoft.Json;
using SQLite;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Every field is a string, including dates and quantities, so values pass through exactly as
    /// received with no parsing or range checks; a missing JSON key leaves the property null.
    /// </summary>
    [JsonObject]
    public class InsuranceClaimDURTranslation : IInsuranceClaimDURTranslation
    {
        [JsonProperty("DURConflictReason")]
        public string DURConflictReason { get; set; }

        [JsonProperty("ClinicalSignificanceCode")]
        public string ClinicalSignificanceCode { get; set; }

        [JsonProperty("OtherPharmacyIndicator")]
        public string OtherPharmacyIndicator { get; set; }

        [JsonProperty("PreviousDateOfFill")]
        public string PreviousDateOfFill { get; set; }

        [JsonProperty("QuantityOfPreviousFill")]
        public string QuantityOfPreviousFill { get; set; }

        [JsonProperty("DatabaseIndicator")]
        public string DatabaseIndicator { get; set; }

        [JsonProperty("OtherPrescriberIndicator")]
        public string OtherPrescriberIndicator { get; set; }

        [JsonProperty("FreeText")]
        public string FreeText { get; set; }        
    }

    /// <summary>
    /// ItemCount, SequenceNumber and DateOfService are strings as well, so any arithmetic or date
    /// comparison has to parse them first and deal with text that is not a number or date.
    /// </summary>
    [JsonObject]
    public class InsuranceClaimHeader : IInsuranceClaimHeader
    {
        [JsonProperty("SequenceNumber")]
        public string SequenceNumber { get; set; }

        [JsonProperty("ItemCount")]
        public string ItemCount { get; set; }

        [JsonProperty("MediscorPCNCode")]
        public string MediscorPCNCode { get; set; }

        [JsonProperty("ProviderBHFNumber")]
        public string ProviderBHFNumber { get; set; }

        [JsonProperty("PatientRefNumber")]
        public string PatientRefNumber { get; set; }

        [JsonProperty("DateOfService")]
        public string DateOfService { get; set; }

        [JsonProperty("DependantCode")]
        public string DependantCode { get; set; }

        [JsonProperty("DateOfBirth")]
        public string DateOfBirth { get; set; }

        [JsonProperty("PatientGender")]
        public string PatientGender { get; set; }

        [JsonProperty("MemberNumber")]
        public string MemberNumber { get; set; }

        [JsonProperty("PatientFirstName")]
        public string PatientFirstName { get; set; }

        [JsonProperty("PatientSurname")]
        public string PatientSurname { get; set; }

        [JsonProperty("Origin")]
        public string Origin { get; set; }
    }
}
