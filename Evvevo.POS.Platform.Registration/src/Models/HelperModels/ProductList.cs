using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.CoreHelper.DataBase.Models;

using Newtonsoft.Json;

using System.Collections.Generic;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	/// <summary>
	/// One product offered to the customer with its store links and demo link.
	/// </summary>
	[JsonObject]
	public class ProductList : IProductList<DemoUrl, StoreUrl>
	{
		/// <summary>
		/// Gets or sets the product name
		/// </summary>
		[JsonProperty("name")]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the base product code
		/// </summary>
		[JsonProperty("baseProductCode")]
		public string BaseProductCode { get; set; }

		/// <summary>
		/// Gets or sets whether sign-up is available for the product
		/// </summary>
		[JsonProperty("isSignupAvailable")]
		public bool IsSignupAvailable { get; set; }

		/// <summary>
		/// Gets or sets the store urls of the product
		/// </summary>
		[JsonProperty("storeUrl")]
		public List<StoreUrl> StoreUrl { get; set; }

		/// <summary>
		/// A single demo link, whereas StoreUrl holds a list.
		/// </summary>
		[JsonProperty("demoUrl")]
		public DemoUrl DemoUrl { get; set; }

		/// <summary>
		/// Path suffix appended to the product address.
		/// </summary>
		[JsonProperty("urlExtension")]
		public string UrlExtension { get; set; }
	}
}
