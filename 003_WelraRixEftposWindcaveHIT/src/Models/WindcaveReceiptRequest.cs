/*
 * Request serialized under an Scr root that adds DuplicateFlag and ReceiptType elements to the
 * shared base fields.
 */
using System.Xml.Serialization;

namespace WelraRix.Eftpos.WindcaveHIT.Models
{
	[XmlRoot(ElementName ="Scr")]
	public class WindcaveReceiptRequest: WindcaveRequest_Base
	{
		[XmlElement(ElementName = "DuplicateFlag")]
		public string DuplicateFlag { get; set; }

		[XmlElement(ElementName = "ReceiptType")]
		public string ReceiptType { get; set; }

	}
	}
