/*
 * XML model for a LICENSE_RESPONSE element that reads only its MOBILE_NO and EMAIL child elements
 * into two strings.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using System.Xml.Serialization;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	#region Previous Implementation

	[XmlRoot(ElementName = "LICENSE_RESPONSE")]

	public class CustomerDetails
	{
		[XmlElement(ElementName = "MOBILE_NO")]
		public string MobileNumber { get; set; }
		[XmlElement(ElementName = "EMAIL")]
		public string EmailId { get; set; }
	}
	#endregion
}
