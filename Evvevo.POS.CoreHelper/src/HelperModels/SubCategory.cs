/*
 * Maps one analytics detail record whose JSON keys are snake_case, several with a gobill_ prefix,
 * onto C# properties named differently. Every value, bill counts and totals included, is a string,
 * so nothing numeric is parsed on read.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class SubCategory : ISubCategory
    {
        [JsonProperty(PropertyName = "total_no_of_bills")]
        public string TotalNoOfBills { get; set; }

        [JsonProperty(PropertyName = "total_bill_value")]
        public string TotalBillValue { get; set; }

        [JsonProperty(PropertyName = "login_time")]
        public string LoginTime { get; set; }

        [JsonProperty(PropertyName = "gobill_type")]
        public string GoBillType { get; set; }

        /// <summary>
        /// The wire key is gobill_version while the property is AppVersion: renaming the property
        /// leaves the JSON as it is, and editing PropertyName changes it.
        /// </summary>
        [JsonProperty(PropertyName = "gobill_version")]
        public string AppVersion { get; set; }

        [JsonProperty(PropertyName = "gobill_view")]
        public string View { get; set; }

        [JsonProperty(PropertyName = "gobill_ctr_name")]
        public string CounterName { get; set; }

        [JsonProperty(PropertyName = "gobill_base_product")]
        public string BaseProductName { get; set; }

        [JsonProperty(PropertyName = "gobill_os_name")]
        public string OperatingSystem { get; set; }

        [JsonProperty(PropertyName = "gobill_ram")]
        public string MachineRam { get; set; }

        [JsonProperty(PropertyName = "gobill_architecture")]
        public string MachineArchitecture { get; set; }

    }
}
