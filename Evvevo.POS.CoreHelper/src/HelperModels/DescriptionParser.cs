/*
 * Reads a JSON object whose errorInfos array lists items with quantity, available stock and
 * description, all kept as strings.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class DescriptionParser : IDescriptionParser<ErrorInfo>
    {
        /// <summary>
        /// This property maps to errorInfos, not description, so a payload without that key leaves
        /// the list null.
        /// </summary>
        [JsonProperty("errorInfos")]
        public List<ErrorInfo> Description { get; set; }
    }

    public class ErrorInfo : IErrorInfo
    {
        [JsonProperty("quantity")]
        public string Quantity { get; set; }
        [JsonProperty("availableStock")]
        public string AvailableStock { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
