/*
 * Transaction request serialized under an Scr root, adding amount, cash amount, currency, device,
 * POS identity and merchant reference elements to the base fields.
 */
using System.Xml.Serialization;

namespace WelraRix.Eftpos.WindcaveHIT.Models
{
	[XmlRoot(ElementName = "Scr")]
	public class WindcaveTransactionRequest : WindcaveRequest_Base
	{
		/// <summary>
		/// Amounts are strings, so the caller decides their format; a null property is left out of
		/// the XML.
		/// </summary>
		[XmlElement(ElementName = "Amount")]
		public string Amount { get; set; }

		[XmlElement(ElementName = "AmountCash")]
		public string AmountCash { get; set; }

		[XmlElement(ElementName = "Cur")]
		public string Cur { get; set; }

		[XmlElement(ElementName = "DeviceId")]
		public string DeviceId { get; set; }

		[XmlElement(ElementName = "PosName")]
		public string PosName { get; set; }

		[XmlElement(ElementName = "PosVersion")]
		public string PosVersion { get; set; }

		[XmlElement(ElementName = "VendorId")]
		public string VendorId { get; set; }

		[XmlElement(ElementName = "MRef")]
		public string MRef { get; set; }

	}
}
