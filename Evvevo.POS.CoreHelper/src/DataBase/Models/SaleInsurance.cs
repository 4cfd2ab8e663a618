/*
 * Holds the insurance claim details of a Sale for both SQLite and JSON, linked to the sale through
 * Insclientuid. The local auto-incremented Id and PaymentId are excluded from JSON, so the
 * serialized form carries only claim, amount and indicator fields. Most dates, indicators and
 * codes are kept as strings.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using Evvevo.POS.Core.Domain.Interfaces;

    using Newtonsoft.Json;

    using SQLite;

    using SQLiteNetExtensions.Attributes;
    [JsonObject]
    public class SaleInsurance : ISaleInsurance
    {
        [JsonProperty("itemNumber")]
        [Column("itemNumber")]
        public long ItemNumber { get; set; }

        [JsonProperty("rxClaimNumber")]
        [Column("rxClaimNumber")]
        public string RxClaimNumber { get; set; }

        [JsonProperty("patientPayAmount")]
        [Column("patientPayAmount")]
        public double PatientPayAmount { get; set; }

        [JsonProperty("overchargedAmount")]
        [Column("overchargedAmount")]
        public double OverchargedAmount { get; set; }

        [JsonProperty("finalSchemeCost")]
        [Column("finalSchemeCost")]
        public double FinalSchemeCost { get; set; }

        /// <summary>
        /// Proffee is text, unlike the double amount fields around it.
        /// </summary>
        [JsonProperty("proffee")]
        [Column("proffee")]
        public string Proffee { get; set; }

        [JsonProperty("totalVAT")]
        [Column("totalVAT")]
        public double TotalVAT { get; set; }
        
        [JsonProperty("totalAmountPaid")]
        [Column("totalAmountPaid")]
        public double TotalAmountPaid { get; set; }

        [JsonProperty("coPayAmount")]
        [Column("coPayAmount")]
        public double CoPayAmount { get; set; }

        [JsonProperty("referencePriceAmountPaid")]
        [Column("referencePriceAmountPaid")]
        public double ReferencePriceAmountPaid { get; set; }

        [JsonProperty("otherAmountPaid")]
        [Column("otherAmountPaid")]
        public double OtherAmountPaid { get; set; }

        [JsonProperty("savingsAmountPaid")]
        [Column("savingsAmountPaid")]
        public double SavingsAmountPaid { get; set; }

        [JsonProperty("benefitsExceeded")]
        [Column("benefitsExceeded")]
        public string BenefitsExceeded { get; set; }

        [JsonProperty("messageInformation")]
        [Column("messageInformation")]
        public string MessageInformation { get; set; }

        [JsonProperty("authNumber")]
        [Column("authNumber")]
        public string AuthNumber { get; set; }

        /// <summary>
        /// Property names here use irregular casing, but what reaches storage and the wire are the
        /// column names and JSON keys above each one.
        /// </summary>
        [JsonProperty("durConflictReason")]
        [Column("durConflictReason")]
        public string Durconflictreason { get; set; }

        [JsonProperty("clinicalSignificanceCode")]
        [Column("clinicalSignificanceCode")]
        public string Clinicalsignificancecode { get; set; }

        /// <summary>
        /// The JSON key and column are all lowercase, unlike the camelCase keys elsewhere;
        /// Newtonsoft.Json writes the key exactly as given.
        /// </summary>
        [JsonProperty("otherpharmacyindicator")]
        [Column("otherpharmacyindicator")]
        public string Otherpharmacyindicator { get; set; }

        /// <summary>
        /// This is stored as a string, so no date parsing or validation happens in this class.
        /// </summary>
        [JsonProperty("previousDateOfFill")]
        [Column("previousDateOfFill")]
        public string Previousdateoffill { get; set; }

        [JsonProperty("quantityOfPreviousFill")]
        [Column("quantityOfPreviousFill")]
        public string Quantityofpreviousfill { get; set; }

        [JsonProperty("databaseIndicator")]
        [Column("databaseIndicator")]
        public string Databaseindicator { get; set; }

        [JsonProperty("otherPrescriberIndicator")]
        [Column("otherPrescriberIndicator")]
        public string Otherprescriberindicator { get; set; }

        /// <summary>
        /// The property is named Feetext but maps to the "freeText" column and key.
        /// </summary>
        [JsonProperty("freeText")]
        [Column("freeText")]
        public string Feetext { get; set; }

        /// <summary>
        /// Slno is a plain stored and serialized number, distinct from the auto-incremented Id
        /// below.
        /// </summary>
        [JsonProperty("slNo")]
        [Column("slNo")]
        public long Slno { get; set; }
        
        /// <summary>
        /// This is the foreign key to Sale for SQLite-Net Extensions, using column "insClientUid"
        /// rather than "clientUID"; unlike the other sale detail links, it is included in JSON.
        /// </summary>
        [JsonProperty("insClientUid")]
        [Column("insClientUid")]
        [ForeignKey(typeof(Sale))]
        public string Insclientuid { get; set; }

        /// <summary>
        /// SQLite assigns this on insert, and it is kept out of JSON.
        /// </summary>
        [JsonProperty("id")]
        [Column("id")]
        [JsonIgnore]
        [PrimaryKey]
        [AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// This is stored locally but excluded from JSON by JsonIgnore.
        /// </summary>
        [JsonProperty("paymentId")]
        [Column("paymentId")]
        [JsonIgnore]
        public long PaymentId { get; set; }
    }
}
