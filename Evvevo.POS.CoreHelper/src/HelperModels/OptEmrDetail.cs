/*
 * Groups an mrno string with the linked Customer and that record's optical prescription detail
 * rows, all read from one JSON object.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class OptEmrDetail
    {
        [JsonProperty("mrno")]
        public string EmrNumber { get; set; }
        [JsonProperty("customer")]
        public Customer Customer { get; set; }
        [JsonProperty("prescriptionDtls")]
        public List<OptPrescriptionDtl> PrescriptionDtls { get; set; }
    }

}
