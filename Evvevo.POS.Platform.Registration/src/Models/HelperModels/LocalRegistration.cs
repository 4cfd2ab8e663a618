/*
 * Holds the details of a local registration and derives a port and a URL path extension from the
 * Product string.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;

using Newtonsoft.Json;

using System;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	public class LocalRegistration : ILocalRegistration
	{
		[JsonProperty("customerId")]
		public string CustomerId { get; set; }
		[JsonProperty("mobileNumber")]
		public string MobileNumber { get; set; }

		[JsonProperty("emailId")]
		public string EmailId { get; set;}

		[JsonProperty("systemIp")]
		public string SystemIp { get; set; }

		[JsonProperty("product")]
		public string Product { get; set; }

		[JsonProperty("installationType")]
		public InstalledAsType InstallationType { get; set; }

		[JsonProperty("environment")]
		public string Environment { get; set; }

		[JsonProperty("counterName")]
		public string CounterName { get; set; }

		public string PortNumber
		{
			get
			{
				// This is an exact match: "RPOS7" gives "8482", "RPOS6" gives "8382" and "DE6"
				// gives "8282". Any other value, including null or "RPOS 7" with a space, falls
				// back to "80".
				switch (Product)
				{
					case "RPOS7":
						return "8482";
					case "RPOS6":
						return "8382";
					case "DE6":
						return "8282";
					default:
						return "80";
				}
			}
		}

		public string Extension
		{
			get
			{
				// Unlike PortNumber, spaces are stripped first and null becomes empty, so "TruePOS
				// SaaS 6" matches "TruePOSSaaS6" and yields "/TruePOS", and unmatched products get
				// an empty string.
				switch (Product?.Replace(" ",string.Empty) ?? string.Empty)
				{
					case "RPOS7":
					case "RPOS6":
					case "DE6":
						return "/WebReporter";

					case ("TruePOSSaaS6"):
					case ("TruePOSSaaS7"):
						return "/TruePOS";
					default:
						return string.Empty;
				}
			}
		}
	}
}
