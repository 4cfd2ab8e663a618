/*
 * Maps one product category combination from JSON: an id, ten integer category slots read from the
 * uppercase keys CAT1 to CAT10, an optCategory string, an EAN code and a combination id string.
 * Newtonsoft falls back to a case-insensitive name match when deserializing, so lowercase cat1
 * keys would also bind. Each slot is an int, so an absent CAT key leaves that slot at 0, which
 * cannot be told apart from a category coded 0.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class ProductCatCombination : IProductCatCombination
    {
        [JsonProperty("id")]
        public long Id
        {
            get;
            set;
        }

        [JsonProperty("CAT1")]
        public int Cat1
        {
            get;
            set;
        }


        [JsonProperty("CAT2")]
        public int Cat2
        {
            get;
            set;
        }


        [JsonProperty("CAT3")]
        public int Cat3
        {
            get;
            set;
        }


        [JsonProperty("CAT4")]
        public int Cat4
        {
            get;
            set;
        }


        [JsonProperty("CAT5")]
        public int Cat5
        {
            get;
            set;
        }


        [JsonProperty("CAT6")]
        public int Cat6
        {
            get;
            set;
        }


        [JsonProperty("CAT7")]
        public int Cat7
        {
            get;
            set;
        }


        [JsonProperty("CAT8")]
        public int Cat8
        {
            get;
            set;
        }


        [JsonProperty("CAT9")]
        public int Cat9
        {
            get;
            set;
        }


        [JsonProperty("CAT10")]
        public int Cat10
        {
            get;
            set;
        }


        [JsonProperty("optCategory")]
        public string OptCategory
        {
            get;
            set;
        }


        /// <summary>
        /// A string keeps any leading zeros of the code.
        /// </summary>
        [JsonProperty("eancode")]
        public string Eancode
        {
            get;
            set;
        }


        [JsonProperty("combId")]
        public string CombId
        {
            get;
            set;
        }
    }
}
