using Evvevo.POS.Core.Domain.Interfaces;

using Newtonsoft.Json;


namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	/// <summary>
	/// Device and location details sent with sign-up; the JSON names differ from some property
	/// names, such as "deviceUdId" for DeviceId.
	/// </summary>
	[JsonObject]
	public class LocationDetail : ILocationDetail
	{
		/// <summary>
		/// Gets or sets the mobile number of the user
		/// </summary>
		[JsonProperty("mobileNumber")]
		public string MobileNumber { get; set; }

		/// <summary>
		/// Gets or sets the email id of the user
		/// </summary>
		[JsonProperty("emailId")]
		public string EmailId { get; set; }

		/// <summary>
		/// Gets or sets the productCode
		/// </summary>
		[JsonProperty("productCode")]
		public long ProductCode { get; set; }

		/// <summary>
		/// Gets or sets the device unique id
		/// </summary>
		[JsonProperty("deviceUdId")]
		public string DeviceId { get; set; }

		/// <summary>
		/// Gets or sets the country name
		/// </summary>
		[JsonProperty("country")]
		public string Country { get; set; }

		/// <summary>
		/// Gets or sets the state name
		/// </summary>
		[JsonProperty("stateName")]
		public string StateName { get; set; }

		/// <summary>
		/// Gets or sets the city
		/// </summary>
		[JsonProperty("city")]
		public string City { get; set; }

		/// <summary>
		/// Gets or sets the vertical
		/// </summary>
		[JsonProperty("vertical")]
		public string Vertical { get; set; }

		/// <summary>
		/// Gets or sets the app version
		/// </summary>
		[JsonProperty("appVersion")]
		public string AppVersion { get; set; }

		/// <summary>
		/// Operating system name of the device sending the request.
		/// </summary>
		[JsonProperty("mobileOs")]
		public string MobileOs { get; set; }

		/// <summary>
		/// Contact of whoever installed the product, sent as given.
		/// </summary>
		[JsonProperty("installedByContact")]
		public string InstalledByContact { get; set; }

		/// <summary>
		/// Sent as a string here, though LoginRegistration sends a bool under the same key.
		/// </summary>
		[JsonProperty("generateOtp")]
		public string GenerateOtp { get; set; }
	}
}
