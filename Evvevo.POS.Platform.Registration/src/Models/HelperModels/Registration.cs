using Evvevo.POS.Core.Domain.Interfaces;

using Newtonsoft.Json;

using System.Collections.Generic;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	/// <summary>
	/// Registration response listing the customer's products and contact details.
	/// </summary>
	[JsonObject]
	public class Registration : IRegistration
	{
		/// <summary>
		/// Gets or sets the customer id
		/// </summary>
		[JsonProperty("customerId")]
		public string CustomerId { get; set; }

		/// <summary>
		/// Product code as text; no conversion happens here.
		/// </summary>
		[JsonProperty("productCode")]
		public string ProductCode { get; set; }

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
		/// Gets or sets the otp medium
		/// </summary>
		[JsonProperty("otpMedium")]
		public string OtpMedium { get; set; }

		/// <summary>
		/// Gets or sets the response message
		/// </summary>
		[JsonProperty("message")]
		public string Message { get; set; }

		/// <summary>
		/// Gets or sets the list of products
		/// </summary>
		[JsonProperty("productList")]
		public List<ProductList> ProductList { get; set; }

		/// <summary>
		/// Gets or sets the customer care number
		/// </summary>
		[JsonProperty("customerCareNo")]
		public string CustomerCareNo { get; set; }

		/// <summary>
		/// Maps the snake_case key "evaluation_user"; false when the key is absent.
		/// </summary>
		[JsonProperty("evaluation_user")]
		public bool IsEvaluationUser { get; set; }
	}
}
