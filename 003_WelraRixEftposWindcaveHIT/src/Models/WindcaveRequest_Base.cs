/*
 * Holds the fields every request shares: action, user and key become attributes on the root
 * element, while Station, TxnRef and TxnType become child elements. Derived classes give the root
 * its Scr name.
 */
using System.Xml.Serialization;

namespace WelraRix.Eftpos.WindcaveHIT.Models
{
	public class WindcaveRequest_Base
	{
		[XmlAttribute(AttributeName = "action")]
		public string Action { get; set; }

		[XmlAttribute(AttributeName = "user")]
		public string User { get; set; }

		[XmlAttribute(AttributeName = "key")]
		public string Key { get; set; }

		[XmlElement(ElementName = "Station")]
		public string Station { get; set; }

		[XmlElement(ElementName = "TxnRef")]
		public string TxnRef { get; set; }

		[XmlElement(ElementName = "TxnType")]
		public string TxnType { get; set; }
	}
}
