/*
 * Newtonsoft.Json models for cash drawer sequences. CashDrawerSequenceDetails holds the list found
 * under the "cashdrawersequence" key, and each CashDrawerSequence entry pairs a manufacturer and a
 * model with its sequence string.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class CashDrawerSequenceDetails: ICashDrawerSequenceDetails<CashDrawerSequence>
    {
        [JsonProperty("cashdrawersequence")]
        public List<CashDrawerSequence> SequenceList { get; set; }
    }

    [JsonObject]
    public class CashDrawerSequence: ICashDrawerSequence
    {
        [JsonProperty("Manufacturer")]
        public string Manufacturer { get; set; }
        
        [JsonProperty("Model")]
        public string Model { get; set; }

        [JsonProperty("Sequence")]
        public string Sequence { get; set; }
    }

}
