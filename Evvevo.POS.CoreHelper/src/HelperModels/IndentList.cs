/*
 * Receives an indent listing for a location from JSON. IndentItemList implements the same
 * IIndentList interface as IndentGenerateItems but maps every field: the item name,
 * already-indented and ordered quantities, min and max stock, current stock, last purchase and
 * sales dates, average sold quantity and priority. Both classes share the interface, but only
 * IndentGenerateItems drops everything except itemCode and indent when serialized.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class IndentList
    {
        [JsonProperty("location")]
        public long LocationId { get; set; }

        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        [JsonProperty("items")]
        public List<IndentItemList> IndentItemList { get; set; }
    }

    public class IndentItemList : IIndentList
    {
        [JsonProperty("itemCode")]
        public long ProductCode { get; set; }

        [JsonProperty("itemName")]
        public string ProductName { get; set; }

        [JsonProperty("indent")]
        public double IndentStock { get; set; }

        [JsonProperty("alreadyIndent")]
        public double AlreadyIndentstock { get; set; }

        [JsonProperty("ordered")]
        public double OrderedQty { get; set; }

        [JsonProperty("min")]
        public double MinStock { get; set; }

        [JsonProperty("max")]
        public double MaxStock { get; set; }

        [JsonProperty("stock")]
        public double Stock { get; set; }

        /// <summary>
        /// Both dates stay as raw strings; this model parses neither.
        /// </summary>
        [JsonProperty("lastPurchaseDate")]
        public string LastPurchaseDate { get; set; }

        [JsonProperty("lastSalesDate")]
        public string LastSalesDate { get; set; }

        [JsonProperty("averageSoldQty")]
        public double AverageSoldQty { get; set; }

        [JsonProperty("priority")]
        public int Priority { get; set; }
    }
}
