using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	/// <summary>
	/// Login request body; ProductCode is a string here, unlike the long used in OTP requests.
	/// </summary>
	[JsonObject]
	public class LoginRegistration : ILoginRegistration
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
		/// Gets or sets the product code
		/// </summary>
		[JsonProperty("productCode")]
		public string ProductCode { get; set; }

		/// <summary>
		/// Gets or sets the key to check whether OTP needs to be GenerateOtp
		/// </summary>
		[JsonProperty("generateOtp")]
		public bool GenerateOtp { get; set; }

		/// <summary>
		/// Country and state chosen by the user, sent as free text.
		/// </summary>
		[JsonProperty("country")]
		public string Country { get; set; }

		[JsonProperty("stateName")]
		public string StateName { get; set; }

		/// <summary>
		/// Device operating system; unlike GenerateOtp, it is included in the JSON.
		/// </summary>
		[JsonProperty("mobileOs")]
		public string MobileOs { get; set; }
	}
}
