/*
 * Describes one demo record that is stored as a SQLite row and read from and written to JSON under
 * the same names. It holds a web address, a demo customer id, and the welcome message, shop name
 * and shop location that go with it. It links to a RegistrationData row.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class DemoUrl : IDemoUrl
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign the id on insert.
        /// </summary>
        [Column("id")]
        [PrimaryKey]
        [AutoIncrement]
        [JsonProperty("id")]
        public int Id { set; get; }

        [ForeignKey(typeof(RegistrationData))]
        [Column("registerId")]
        [JsonProperty("registerId")]
        public int RegisterId { set; get; }

        [Column("internetUrl")]
        [JsonProperty("internetUrl")]
        public string InternetUrl { set; get; }

        [Column("demoCustomerId")]
        [JsonProperty("demoCustomerId")]
        public string DemoCustomerId { set; get; }
        [Column("welcomeMessage")]
        [JsonProperty("welcomeMessage")]
        public string WelcomeMessage { get; set; }

        [Column("shopName")]
        [JsonProperty("shopName")]
        public string ShopName { get; set; }

        [Column("shopLocation")]
        [JsonProperty("shopLocation")]
        public string ShopLocation { get; set; }
    }
}
