/*
 * Parses a release description from JSON: its status, version, release date, download url,
 * description, several compatible_ strings and a set of tool paths, plus a productDetails array
 * read into ProductDetail entries. Each ProductDetail pairs a product and pcode with compatible
 * and minimum versions, a force_upgrade flag and its own download path. Versions are kept as
 * strings, so an ordinal string comparison would not order them numerically; for example "10.0"
 * sorts before "9.0".
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Evvevo.POS.CoreHelper.HelperModels
{

    public class LatestVersionRoot
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("release_date")]
        public string ReleaseDate { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// Typed as object, so any JSON value, whether a string, a number or a nested object, is
        /// accepted without a type conversion error.
        /// </summary>
        [JsonProperty("file_hash_value")]
        public object FileHashValue { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("compatible_rpos7")]
        public string CompatibleRpos7
        {
            get;
            set;
        }

        [JsonProperty("compatible_rpos6")]
        public string CompatibleRpos6 { get; set; }

        [JsonProperty("compatible_de6")]
        public string CompatibleDe6
        {
            get;
            set;
        }

        [JsonProperty("compatible_hq3")]
        public string CompatibleHq3
        {
            get;
            set;
        }

        [JsonProperty("web_reporter_path")]
        public string WebReporterPath { get; set; }

        [JsonProperty("easy_print_path")]
        public string EasyPrintPath { get; set; }

        [JsonProperty("gobill_path")]
        public string GobillPath { get; set; }

        [JsonProperty("gcm_path")]
        public string GcmPath { get; set; }

        [JsonProperty("smi_wr_path")]
        public string SmiWrPath { get; set; }

        [JsonProperty("productDetails")]
        public List<ProductDetail> ProductDetails { get; set; }
    }

    public class ProductDetail
    {

        [JsonProperty("product")]
        public string Product { get; set; }

        [JsonProperty("pcode")]
        public string ProductCode { get; set; }

        [JsonProperty("compatible_version")]
        public string CompatibleVersion { get; set; }

        [JsonProperty("minimum_version")]
        public string MinimumVersion { get; set; }

        /// <summary>
        /// False when force_upgrade is absent.
        /// </summary>
        [JsonProperty("force_upgrade")]
        public bool ForceUpgrade { get; set; }

        [JsonProperty("download_path")]
        public string DownloadPath { get; set; }

        /// <summary>
        /// Handled the same untyped way as FileHashValue.
        /// </summary>
        [JsonProperty("file_hash")]
        public object FileHash { get; set; }
    }
}
