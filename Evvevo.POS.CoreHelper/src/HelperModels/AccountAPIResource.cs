/*
 * Deserialization target for one page of account API resources. The rows come from the
 * accountsApiResources array, while the integers and the flag carry paging state from the same
 * JSON object. It implements IAPIResources over AccountApiResourceTable, so code written against
 * that interface can read the rows and paging fields without this concrete type.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class AccountAPIResource : IAPIResources<AccountApiResourceTable>
    {
        [JsonProperty("accountsApiResources")]
        public List<AccountApiResourceTable> ApiResources
        {
            get;
            set;
        }

        [JsonProperty("count")]
        public int Count
        {
            get;
            set;
        }

        [JsonProperty("total_records")]
        public int TotalRecords
        {
            get;
            set;
        }

        [JsonProperty("current_page")]
        public int CurrentPage
        {
            get;
            set;
        }

        [JsonProperty("per_page")]
        public int PerPage
        {
            get;
            set;
        }

        [JsonProperty("total_pages")]
        public int TotalPages
        {
            get;
            set;
        }

        /// <summary>
        /// Bound to has_more_pages; a response without that key leaves it false.
        /// </summary>
        [JsonProperty("has_more_pages")]
        public bool HasMorePage
        {
            get;
            set;
        }
    }

}
