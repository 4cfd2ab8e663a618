/*
 * Maps a customer's optical prescriptions from JSON, pairing the custCode integer with its
 * prescriptionDtls rows through IOptPrescription.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class OpticalPrescription : IOptPrescription<OptPrescriptionDtl>
    {
        [JsonProperty("custCode")]
        public int CustCode { get; set; }

        [JsonProperty("prescriptionDtls")]
        public List<OptPrescriptionDtl> PrescriptionDtls { get; set; }
    }
}
