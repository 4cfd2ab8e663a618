/*
 * Holds one insurance company's claim settings, mapped to a SQLite table and to JSON under the
 * same camelCase names, so a deserialized object can be stored without conversion.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class Insurance : IInsurance
    {
        /// <summary>
        /// The company name is the primary key, so names must be unique, and a second row with an
        /// existing name clashes with the stored one.
        /// </summary>
        [JsonProperty("insCompanyName"), Column("insCompanyName"), PrimaryKey]
        public string InsuranceCompanyName { get; set; }

        [JsonProperty("practiceNumber"), Column("practiceNumber")]
        public string PracticeNumber { get; set; }

        [JsonProperty("coPayPerc"), Column("coPayPerc")]
        public double CoPayPerc { get; set; }

        [JsonProperty("icdCode"), Column("icdCode")]
        public string IcdCode { get; set; }

        [JsonProperty("bhnNumber"), Column("bhnNumber")]
        public string BhnNumber { get; set; }

        [JsonProperty("origin"), Column("origin")]
        public string Origin { get; set; }
        [JsonProperty("insCompanyMedicalId"), Column("insCompanyMedicalId")]
        public string InsCompanyMedicalId { get; set; }
    }
}
