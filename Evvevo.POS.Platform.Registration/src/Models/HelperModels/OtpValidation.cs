/*
 * Pairs the JSON request that submits a code for verification with its reply. ConfirmCode and
 * ProductCode are longs, so a code with leading zeros such as 012345 is sent as 12345.
 */
using Evvevo.POS.Core.Domain.Interfaces;

using Newtonsoft.Json;


namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	[JsonObject]
	public class OtpValidation : IOtpValidation
	{
		/// <summary>
		/// Gets or sets the code that needs to be verified
		/// </summary>
		[JsonProperty("confirmCode")]
		public long ConfirmCode { get; set; }
		[JsonProperty("mobileNumber")]
		public string MobileNumber { get; set; }
		[JsonProperty("emailId")]
		public string EmailId { get; set; }
		[JsonProperty("productCode")]
		public long ProductCode { get; set; }
		[JsonProperty("deviceId")]
		public string DeviceId { get; set; }
		[JsonProperty("requiredAuthToken")]
		public bool RequiredAuthToken { get; set; }
		[JsonProperty("verifyFrom")]
		public string VerifyFrom { get; set; }
	}

	[JsonObject]
	public class OtpValidationResponse : IOtpValidationResponse
	{
		/// <summary>
		/// OtpMedium is filled from the otpTimestamp key, not from otp_medium as in
		/// GenerateOtpResponse.
		/// </summary>
		[JsonProperty("otpTimestamp")]
		public string OtpMedium { get; set; }

		[JsonProperty("otp")]
		public string Otp { get; set; }

		/// <summary>
		/// Status is a string here, whereas GenerateOtpResponse reads its status as a bool.
		/// </summary>
		[JsonProperty("status")]
		public string Status { get; set; }

		/// <summary>
		/// The two token keys are snake_case while the request keys are camelCase, so each needs
		/// its own exact key string.
		/// </summary>
		[JsonProperty("user_auth_token")]
		public string Userauthtoken { get; set; }

		[JsonProperty("sam_auth_token")]
		public string Samauthtoken { get; set; }

		[JsonProperty("message")]
		public string ErrorMessage { get; set; }
	}
}
