using Evvevo.POS.Core.Domain.Interfaces;

using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	/// <summary>
	/// Request body for sending a one-time password to a mobile number or email.
	/// </summary>
	[JsonObject]
	public class GenerateOtp : IGenerateOtp
	{
		[JsonProperty("mobile_no")]
		public string MobileNumber { get; set; }
		[JsonProperty("email_id")]
		public string EmailId { get; set; }
		/// <summary>
		/// Numeric product code here, while LoginRegistration carries it as a string.
		/// </summary>
		[JsonProperty("product_code")]
		public long ProductCode { get; set; }
		[JsonProperty("device_id")]
		public string DeviceId { get; set; }
		[JsonProperty("request_from")]
		public long RequestFrom { get; set; }
		/// <summary>
		/// Excluded from the JSON body, so it is never sent with this request.
		/// </summary>
		[JsonIgnore]
		public string MobileOs { get; set; }
	}

	/// <summary>
	/// Represents the result that returned from the GenerateOtp Service
	/// </summary>
	[JsonObject]
	public class GenerateOtpResponse : IGenerateOtpResponse
	{
		/// <summary>
		/// Gets or sets the otp medium
		/// </summary>
		[JsonProperty("otp_medium")]
		public string OtpMedium { get; set; }

		/// <summary>
		/// Gets or sets the success or failure message
		/// </summary>
		[JsonProperty("message")]
		public string Message { get; set; }

		/// <summary>
		/// Boolean here, while other responses give status as a string.
		/// </summary>
		[JsonProperty("status")]
		public bool Status { get; set; }
	}
}
