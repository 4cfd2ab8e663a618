/*
 * Request body for reserving stock for one cart row. It carries the client and register, the
 * product and quantity, an order id, and lists of selected batch details and matrix category
 * details. SelectedBatchDetails holds label, value and column-name triples, and
 * ReserveMatrixDetail holds ten numbered category values. All keys are fixed by JsonProperty
 * attributes, so property names can change without changing the payload.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    /// <summary>
    /// Title only sets schema metadata; it does not wrap the object under a reserveStocks key when
    /// the object is serialised.
    /// </summary>
    [JsonObject(Title = "reserveStocks")]
    public class ReserveStock : IReserveStock<SelectedBatchDetails, ReserveMatrixDetail>
    {
        [JsonProperty("clientUuid")]
        public string ClientUuid { get; set; }
        [JsonProperty("registerName")]
        public string RegisterName { get; set; }
        [JsonProperty("productId")]
        public long ProductId { get; set; }
        [JsonProperty("quantity")]
        public double Quantity { get; set; }
        [JsonProperty("cartRowNumber")]
        public int CartRowNumber { get; set; }
        [JsonProperty("selectedBatchDetails")]
        public List<SelectedBatchDetails> SelectedBatchDetails { get; set; }
        [JsonProperty("matrixDetails")]
        public List<ReserveMatrixDetail> MatrixDetails { get; set; }
        /// <summary>
        /// Serialisation writes the key exactly as serialAId, with a capital I, so code that builds
        /// this JSON by hand must match that casing.
        /// </summary>
        [JsonProperty("serialAId")]
        public long SerialAid { get; set; }
        [JsonProperty("batchNo")]
        public int BatchNo { get; set; }
        [JsonProperty("orderId")]
        public long OrderId { get; set; }
    }

    public class ReserveMatrixDetail : IReserveMatrixDetail
    {
        /// <summary>
        /// Category1 through Category10 are ints, so any key absent from the JSON leaves its
        /// property at 0.
        /// </summary>
        [JsonProperty("category1")]
        public int Category1 { get; set; }
        [JsonProperty("category2")]
        public int Category2 { get; set; }
        [JsonProperty("category3")]
        public int Category3 { get; set; }
        [JsonProperty("category4")]
        public int Category4 { get; set; }
        [JsonProperty("category5")]
        public int Category5 { get; set; }
        [JsonProperty("category6")]
        public int Category6 { get; set; }
        [JsonProperty("category7")]
        public int Category7 { get; set; }
        [JsonProperty("category8")]
        public int Category8 { get; set; }
        [JsonProperty("category9")]
        public int Category9 { get; set; }
        [JsonProperty("category10")]
        public int Category10 { get; set; }
    }

    public class SelectedBatchDetails : ISelectedBatchDetails
    {
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
        [JsonProperty("columnName")]
        public string ColumnName { get; set; }
    }
}
