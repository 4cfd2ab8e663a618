/*
 * Builds the request body for generating an indent: a location id and a list of items, where only
 * itemCode and indent are written to JSON. The other IIndentList members carry Ignore for SQLite
 * and JsonIgnore for Newtonsoft. They hold names and stock figures in memory but are neither
 * stored as table columns nor sent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class GenerateIndent
    {
        [JsonProperty("location")]
        public long LocationId { get; set; }

        [JsonProperty("items")]
        public List<IndentGenerateItems> IndentItemList { get; set; }
    }

    public class IndentGenerateItems : IIndentList
    {
        [JsonProperty("itemCode")]
        public long ProductCode
        {
            get;
            set;
        }

        [Ignore]
        [JsonIgnore]
        public string ProductName { get; set; }

        [JsonProperty("indent")]
        public double IndentStock { get; set; }

        [Ignore]
        [JsonIgnore]
        public double AlreadyIndentstock { get; set; }

        [Ignore]
        [JsonIgnore]
        public double OrderedQty { get; set; }

        [Ignore]
        [JsonIgnore]
        public double MinStock { get; set; }

        [Ignore]
        [JsonIgnore]
        public double MaxStock { get; set; }

        [Ignore]
        [JsonIgnore]
        public double Stock { get; set; }
    }
}
