/*
 * Request serialized under an Scr root that adds UiType, Name and Val elements to the base
 * request's attributes and elements.
 */
using System.Xml.Serialization;


namespace WelraRix.Eftpos.WindcaveHIT.Models
{
	[XmlRoot(ElementName = "Scr")]
	public class WindcaveButtonRequest: WindcaveRequest_Base
	{
		[XmlElement(ElementName = "UiType")]
		public string UiType { get; set; }

		[XmlElement(ElementName = "Name")]
		public string Name { get; set; }

		[XmlElement(ElementName = "Val")]
		public string Val { get; set; }
	}
}
