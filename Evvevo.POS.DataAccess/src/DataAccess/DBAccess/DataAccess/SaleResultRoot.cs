/*
 * Plain Newtonsoft.Json binding types for sale-related JSON payloads: a list of sales under
 * "sales", an is-paid reply and a sale-result reply each nested under "result", and an error reply
 * under "error". Each property's JsonProperty attribute fixes its JSON key, so the C# names can
 * differ from the names in the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class RootSales
    {
        [JsonProperty("sales")]
        public IEnumerable<CoreHelper.DataBase.Models.Sale> Sales { get; set; }
    }


    [JsonObject]
    public class IsPaidResultRoot
    {
        [JsonProperty("result")]
        public IsPaidResult Result { get; set; }
    }

    [JsonObject]
    public class IsPaidResult
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The JSON key "id" binds to IdValue here, unlike Result.Id below; a reply without the key
        /// leaves it 0.
        /// </summary>
        [JsonProperty("id")]
        public long IdValue { get; set; }

        [JsonProperty("data")]
        public IsPaidData Data { get; set; }
    }

    public class IsPaidData
    {
        [JsonProperty("isPaid")]
        public bool IsPaid { get; set; }

        [JsonProperty("adjustmentDtl")]
        public string AdjustmentDtl { get; set; }
    }

    public class SaleResultRoot
    {
        [JsonProperty("result")]
        public Result Result { get; set; }
    }

    public class Result
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("isInvoiceRestricted")]
        public bool IsInvoiceRestricted { get; set; }
    }

    public class SaleErrorResultRoot
    {
        [JsonProperty("error")]
        public Error Error { get; set; }
    }

    public class Error
    {
        [JsonProperty("postedClientIds")]
        public List<string> PostedClientIds { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
