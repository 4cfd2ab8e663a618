using Evvevo.POS.Core.Domain.Interfaces;

using Newtonsoft.Json;

using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	/// <summary>
	/// Represents the result that returned from the CountryDetails Service
	/// </summary>
	[JsonObject]
	public class CountryDetails : ICountryDetails<Country>
	{
		/// <summary>
		/// Gets or sets the list of Country from the result of the CountryDetails service
		/// </summary>
		[JsonProperty("countries")]
		public List<Country> CountryList { get; set; }
	}

	/// <summary>
	/// Represents the Country details fetched from the CountryDetails service
	/// </summary>
	[JsonObject]
	public class Country : ICountry
	{

		/// <summary>
		/// Display name of the country.
		/// </summary>
		[JsonProperty("name")]
		public string Name { get; set; }
		/// <summary>
		/// Country code; the JSON key order is independent of property order.
		/// </summary>
		[JsonProperty("code")]
		public string Code { get; set; }
	}
}
