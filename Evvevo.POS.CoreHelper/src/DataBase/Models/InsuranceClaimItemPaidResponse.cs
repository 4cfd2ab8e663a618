/*
 * Holds the outcome of one claim item that was paid, as deserialized from JSON, with every amount
 * and status kept as a string. It parallels the rejected-item response class: the two share
 * ItemNumber, ResponseStatus, RxClaimNumber, DURResponseData and AuthNumber, and both carry DUR
 * translations.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class InsuranceClaimItemPaidResponse : IInsuranceClaimItemPaidResponse<InsuranceClaimDURTranslation>
    {

        [JsonProperty("ItemNumber")] public string ItemNumber { get; set; }
        [JsonProperty("ResponseStatus")] public string ResponseStatus { get; set; }

        [JsonProperty("RxClaimNumber")] public string RxClaimNumber { get; set; }

        [JsonProperty("PatientPayAmount")] public string PatientPayAmount { get; set; }

        [JsonProperty("OverchargedAmount")] public string OverchargedAmount { get; set; }

        [JsonProperty("FinalSchemeCost")] public string FinalSchemeCost { get; set; }

        [JsonProperty("Proffee")] public string Proffee { get; set; }

        [JsonProperty("TotalVAT")] public string TotalVAT { get; set; }

        [JsonProperty("TotalAmountPaid")] public string TotalAmountPaid { get; set; }

        [JsonProperty("CoPayAmount")] public string CoPayAmount { get; set; }

        [JsonProperty("ReferencePriceAmountPaid")] public string ReferencePriceAmountPaid { get; set; }

        [JsonProperty("OtherAmountPaid")] public string OtherAmountPaid { get; set; }
        [JsonProperty("SavingsAmountPaid")] public string SavingsAmountPaid { get; set; }
        [JsonProperty("BenefitsExceeded")] public string BenefitsExceeded { get; set; }
        [JsonProperty("MessageInformation")] public string MessageInformation { get; set; }
        /// <summary>
        /// The DUR data is kept here as raw text, separate from the structured DURTranslation
        /// object below.
        /// </summary>
        [JsonProperty("DURResponseData")]
        public string DURResponseData { get; set; }

        [JsonProperty("AuthNumber")] public string AuthNumber { get; set; }

        /// <summary>
        /// Unlike the rejected response, which keeps a list, a paid item carries a single
        /// translation object; the cascade setting asks SQLiteNetExtensions to read, write and
        /// delete it together with its parent.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("DURTranslation")]
        public InsuranceClaimDURTranslation DURTranslation { get; set; }

    }
}
