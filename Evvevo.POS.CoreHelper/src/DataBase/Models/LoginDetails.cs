/*
 * Holds one user's sign-in record: name, password, auth token, mail id, picture and external ids.
 * The row is keyed by Id and mapped to JSON with matching key names, except UserId, which lives
 * only in the database.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class LoginDetails : ILoginDetails
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// JsonIgnore keeps it out of JSON in both directions, so an object freshly deserialized
        /// from JSON has 0 here until the code sets it.
        /// </summary>
        [Column("userId")]
        [JsonIgnore]
        public long UserId { get; set; }

        [Column("userName")]
        [JsonProperty("userName")]
        public string UserName { get; set; }

        [Column("password")]
        [JsonProperty("password")]
        public string Password { get; set; }

        [Column("authToken")]
        [JsonProperty("authToken")]
        public string AuthToken { get; set; }

        [Column("mailId")]
        [JsonProperty("mailId")]
        public string MailId { get; set; }

        /// <summary>
        /// Stored as a BLOB column; Json.NET writes a byte array as a base64 string.
        /// </summary>
        [Column("userImage")]
        [JsonProperty("userImage")]
        public byte[] UserImage { get; set; }

        [Column("thirdPartyUserId")]
        [JsonProperty("thirdPartyUserId")]
        public string ThirdPartyUserId { get; set; }

        /// <summary>
        /// Property name differs from its column and JSON key, registrationNo; code that queries by
        /// column name must use the key.
        /// </summary>
        [Column("registrationNo")]
        [JsonProperty("registrationNo")]
        public string UserRegistrationNumber { get; set; }
    }
}
