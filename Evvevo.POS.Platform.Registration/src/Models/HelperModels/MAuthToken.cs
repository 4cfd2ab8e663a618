/*
 * JSON model of an auth token reply that holds the status, the token, the customer id, expiry
 * details and shop name and location.
 */
using Evvevo.POS.Core.Domain.Interfaces;

using Newtonsoft.Json;


namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	[JsonObject]
	public class MAuthToken : IMAuthToken
	{
		[JsonProperty("status")]
		public string Status { get; set; }
		[JsonProperty("expiredIn")]
		public int ExpiredIn { get;set; }
		[JsonProperty("expiryMessage")]
		public string ExpiryMessage { get; set; }
		/// <summary>
		/// The key X-Auth-Token contains hyphens, so this explicit mapping is what fills Token.
		/// </summary>
		[JsonProperty("X-Auth-Token")]
		public string Token { get; set; }
		[JsonProperty("customerId")]
		public string CustomerId { get; set; }
		[JsonProperty("expiryDate")]
		public string ExpiryDate { get; set; }
		[JsonProperty("shopName")]
		public string ShopName { get; set; }
		[JsonProperty("shopLocation")]
		public string ShopLocation { get; set; }
	}
}
