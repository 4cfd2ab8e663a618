/*
 * Parses a collection entry reply shaped as a result object that holds a status string and an ids
 * array, with each element read into a SuccessId.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class CollectionEntryResultRoot
    {
        [JsonProperty("result")]
        public CollectionEntryResult Result { get; set; }
    }

    [JsonObject]
    public class CollectionEntryResult: ICollectionEntryResult<SuccessId>
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The list property is named Id but holds every entry of the ids array.
        /// </summary>
        [JsonProperty("ids")]
        public List<SuccessId> Id { get; set; }
    }

    public class  SuccessId : ISuccessId
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }

}
