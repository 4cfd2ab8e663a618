/*
 * Maps a location JSON reply carrying status, country, region, city and IP onto strings; the
 * regionName key fills StateName.
 */
using Evvevo.POS.Core.Domain.Interfaces;

using Newtonsoft.Json;


namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	[JsonObject]
	public class LocationData : ILocationData
	{
		[JsonProperty("status")]
		public string Status { get; set; }
		[JsonProperty("countryCode")]
		public string CountryCode { get; set; }
		[JsonProperty("country")]
		public string Country { get; set; }
		[JsonProperty("regionName")]
		public string StateName { get; set; }
		[JsonProperty("city")]
		public string City { get; set; }
		[JsonProperty("ip")]
		public string Ip { get; set; }
	}
}
