/*
 * Binds one page of a paged JSON listing of API resources: the rows arrive as ApiResourceTable
 * items, beside paging figures for count, total records, current page, page size, page count and a
 * more-pages flag. Each property maps to a fixed JSON key, so renaming a C# property leaves the
 * wire format unchanged.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class APIResources : IAPIResources<ApiResourceTable>
    {
        [JsonProperty(PropertyName = "apiResources")] 
        public List<ApiResourceTable> ApiResources { get; set; }

        [JsonProperty(PropertyName = "count")]
        public int Count { get; set; }

        [JsonProperty(PropertyName = "total_records")]
        public int TotalRecords { get; set; }

        [JsonProperty(PropertyName = "current_page")]
        public int CurrentPage { get; set; }

        [JsonProperty(PropertyName = "per_page")]
        public int PerPage { get; set; }

        [JsonProperty(PropertyName = "total_pages")]
        public int TotalPages { get; set; }

        [JsonProperty(PropertyName = "has_more_pages")]
        public bool HasMorePage { get; set; }
    }

    public class ApiResourceTable : IApiResource
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "resourceName")]
        public string ResourceName { get; set; }

        [JsonProperty(PropertyName = "iPadSyncOrder")]
        public int IPadSyncOrder { get; set; }

        /// <summary>
        /// Nullable, so an absent or null syncTS stays null instead of reading as 0.
        /// </summary>
        [JsonProperty(PropertyName = "syncTS")]
        public Int64? SyncTS { get; set; }
    }
}
