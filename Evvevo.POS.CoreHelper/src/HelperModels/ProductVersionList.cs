/*
 * Json.NET shape of a product version response. It holds top-level version and flag fields plus
 * one entry per add-on giving its product, SKU code, version and unsupported verticals.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class ProductVersionList
    {
        [JsonProperty("addOnVersions")]
        public List<AddOnVersion> AddOnVersions { get; set; }

        [JsonProperty("autoLoginAllowed")]
        public bool AutoLoginAllowed { get; set; }

        [JsonProperty("baseProductName")]
        public string BaseProductName { get; set; }

        [JsonProperty("baseProductVersion")]
        public string BaseProductVersion { get; set; }

        [JsonProperty("ecommerceServiceVersion")]
        public string EcommerceServiceVersion { get; set; }

        [JsonProperty("newBaseProductName")]
        public string NewBaseProductName { get; set; }

        [JsonProperty("webReporterBuildDate")]
        public string WebReporterBuildDate { get; set; }

        /// <summary>
        /// This version is a number while the other versions are strings, and the build date is
        /// kept as unparsed text.
        /// </summary>
        [JsonProperty("webReporterVersion")]
        public long WebReporterVersion { get; set; }

        /// <summary>
        /// The JSON key is masterCleanupTS, so search by that key when matching payloads.
        /// </summary>
        [JsonProperty("masterCleanupTS")]
        public long MasterCleanupTimestamp { get; set; }
    }

    public class AddOnVersion
    {
        /// <summary>
        /// Elements are typed as object, so Json.NET leaves each one as a boxed primitive or a JSON
        /// token such as JObject.
        /// </summary>
        [JsonProperty("notSupportedVerticals")]
        public List<object> NotSupportedVerticals { get; set; }

        [JsonProperty("product")]
        public string Product { get; set; }

        [JsonProperty("skuCode")]
        public long SkuCode { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
