/*
 * An audit record for a transaction, serialised by Json.NET with its line items nested under the
 * details key.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class ClientAudit : IClientAudit<AuditDetail>
    {
        /// <summary>
        /// JsonIgnore overrides the id mapping, so this key stays local and is never sent or read.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("userName")]
        public string UserName { get; set; }
        [JsonProperty("registerName")]
        public string RegisterName { get; set; }
        /// <summary>
        /// TranDate and InvoiceDate are plain strings, so their format is whatever the caller
        /// writes.
        /// </summary>
        [JsonProperty("tranDate")]
        public string TranDate { get; set; }
        [JsonProperty("invoiceDate")]
        public string InvoiceDate { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("customerId")]
        public long CustomerId { get; set; }
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }
        [JsonProperty("details")]
        public List<AuditDetail> Details { get; set; }
    }
}
