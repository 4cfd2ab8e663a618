/*
 * One stored store endpoint record, kept as a SQLite row and exchanged as JSON under the same
 * property names for both. Only ShopNameWithLocation is excluded from both, since it is built from
 * the stored ShopName and ShopLocation each time it is read.
 */
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class StoreUrl : IStoreUrl
    {
        [Column("customerId"), JsonProperty("customerId")]
        public string CustomerId { get; set; }

        /// <summary>
        /// SQLite assigns this key when the row is inserted, so a new record can leave it at zero
        /// before saving.
        /// </summary>
        [Column("id"), JsonProperty("id"), PrimaryKey, AutoIncrement]
        public int Id { get; set; }


        [Column("userName"), JsonProperty("userName")]
        public string UserName { get; set; }

        [Column("userType"), JsonProperty("userType")]
        public string UserType { get; set; }

        [Column("shopName"), JsonProperty("shopName")]
        public string ShopName { get; set; }

        [Column("shopLocation"), JsonProperty("shopLocation")]
        public string ShopLocation { get; set; }

        [Column("internetUrl"), JsonProperty("internetUrl")]
        public string InternetUrl { get; set; }

        [Column("intranetUrl"), JsonProperty("intranetUrl")]
        public string IntranetUrl { get; set; }

        [Column("serverName"), JsonProperty("serverName")]
        public string ServerName { get; set; }

        [Column("systemIp"), JsonProperty("systemIp")]
        public string SystemIp { get; set; }

        [Column("verticalType"), JsonProperty("verticalType")]
        public string VerticalType { get; set; }

        [Column("isLive"), JsonProperty("isLive")]
        public bool IsLive { get; set; }

        [Column("welcomeMessage"), JsonProperty("welcomeMessage")]
        public string WelcomeMessage { get; set; }

        [Column("installId"), JsonProperty("installId")]
        public string InstallId { get; set; }

        [Column("appExpiryDate"), JsonProperty("appExpiryDate")]
        public string AppExpiryDate { get; set; }

        [Column("appLicenseType"), JsonProperty("appLicenseType")]
        public string AppLicenseType { get; set; }


        /// <summary>
        /// Auto generation of Register is not working now, we have manually created Register and stored in RegistrationData table.
        /// For time being we will take the Id of Register data and store it here.
        /// </summary>
        [ForeignKey(typeof(RegistrationData))]
        [Column("registerId"), JsonProperty("registerId")]
        public int RegisterId { get; set; }

        /// <summary>
        /// Marked Ignore and JsonIgnore, so it has no column and is never written to JSON.
        /// </summary>
        [Ignore, JsonIgnore]
        public string ShopNameWithLocation
        {
            get
            {
                // The location suffix is added only when both parts are non-empty. For example,
                // "Main" with "North" gives "Main - North", and "Main" with an empty location
                // gives "Main". An empty or null ShopName drops the location entirely and returns
                // an empty string.
                string locationSuffix = !(string.IsNullOrEmpty(ShopLocation) || string.IsNullOrEmpty(ShopName)) ? " - " + ShopLocation : string.Empty;
                return ShopName + locationSuffix;
            }
           
        }

    }
}
