/*
 * Json.NET shape of sync metadata. It holds a database name, URL extension, time difference, UTC
 * flag, fetch limit and attribute names, plus one API resource entry and a list of per-table
 * entries. Each TablesSync pairs a table and class name with an endpoint and with a full-sync and
 * an incremental-sync query, each query with its own replacement-variables string. Flags on each
 * entry mark whether company or accounts context is required and whether data is fetched at login.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class SyncMeta : ISyncMeta<ApiResourceSync, TablesSync>
    {
        [JsonProperty("databaseName")]
        public string DatabaseName { get; set; }
        [JsonProperty("baseUrlExtension")]
        public string BaseUrlExtension { get; set; }
        [JsonProperty("timeDifference")]
        public int TimeDifference { get; set; }
        [JsonProperty("isUTCDateToPost")]
        public bool IsUTCDateToPost { get; set; }
        [JsonProperty("fetchLimit")]
        public int FetchLimit { get; set; }
        [JsonProperty("syncTSAttribute")]
        public string SyncTSAttribute { get; set; }
        [JsonProperty("apiEndpointAttribute")]
        public string ApiEndpointAttribute { get; set; }
        [JsonProperty("apiResourceSync")]
        public ApiResourceSync ApiResourceSync { get; set; }
        [JsonProperty("tablesSync")]
        public List<TablesSync> TablesSync { get; set; }
    }

    [JsonObject]
    public class ApiResourceSync : IApiResourceSync
    {
        [JsonProperty("apiEndpoint")]
        public string ApiEndpoint { get; set; }
        [JsonProperty("primaryKey")]
        public string PrimaryKey { get; set; }
    }

    [JsonObject]
    public class TablesSync : ITablesSync
    {
        [JsonProperty("orderId")]
        public int OrderId { get; set; }
        [JsonProperty("tableName")]
        public string TableName { get; set; }
        [JsonProperty("className")]
        public string ClassName { get; set; }
        [JsonProperty("apiEndpoint")]
        public string ApiEndpoint { get; set; }
        [JsonProperty("fullSyncQuery")]
        public string FullSyncQuery { get; set; }
        [JsonProperty("fullSyncReplacementVariables")]
        public string FullSyncReplacementVariables { get; set; }
        [JsonProperty("incrementalSyncQuery")]
        public string IncrementalSyncQuery { get; set; }
        [JsonProperty("incrementalSyncReplacementVariables")]
        public string IncrementalSyncReplacementVariables { get; set; }
        [JsonProperty("primaryKey")]
        public string PrimaryKey { get; set; }
        /// <summary>
        /// Nullable, so a missing shouldFetchData key stays null rather than false, which lets
        /// readers tell an absent flag from a false one.
        /// </summary>
        [JsonProperty("shouldFetchData")]
        public bool? ShouldFetchData { get; set; }
        /// <summary>
        /// These property names gain an Is prefix, but the JSON keys stay
        /// companyDataContextRequired and accountsContext.
        /// </summary>
        [JsonProperty("companyDataContextRequired")]
        public bool IsCompanyDataContextRequired { get; set; }
        [JsonProperty("accountsContext")]
        public bool IsAccountContext { get; set; }
        /// <summary>
        /// Defaults to an empty string, so a missing alias reads as empty rather than null, though
        /// an explicit null in the JSON still sets null.
        /// </summary>
        [JsonProperty("alias")]
        public string Alias { get; set; } = string.Empty;
        [JsonProperty("shouldLoginFetchData")]
        public bool ShouldLoginFetchData { get; set; }
    }
}
