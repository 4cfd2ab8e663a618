/*
 * One row of the account API resource list, mapping id, resourceName, iPadSyncOrder and syncTS
 * from JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class AccountApiResourceTable : IApiResource
    {
        [JsonProperty("id")]
        public int Id
        {
            get;
            set;
        }

        [JsonProperty("resourceName")]
        public string ResourceName
        {
            get;
            set;
        }

        [JsonProperty("iPadSyncOrder")]
        public int IPadSyncOrder
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable, so a missing or null syncTS stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("syncTS")]
        public long? SyncTS { get; set; }

    }
}
