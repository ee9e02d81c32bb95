/*
 * Describes Windcave's XML reply for XmlSerializer: an Scr root with status fields, a receipt,
 * display lines, an optional Result block and two button elements. Every value stays a string, and
 * any missing element leaves its property null. IbisResponse does all the interpretation,
 * comparing the flags with "1".
 */
using System.Xml.Serialization;

namespace WelraRix.Eftpos.WindcaveHIT.Models
{
	[XmlRoot(ElementName = "Scr")]
	public class WindcaveHITResponse
	{
		[XmlElement(ElementName = "TxnType")]
		public string TxnType { get; set; }

		[XmlElement(ElementName = "TxnRef")]
		public string TxnRef { get; set; }

		[XmlElement(ElementName = "StatusId")]
		public string StatusId { get; set; }

		[XmlElement(ElementName = "TxnStatusId")]
		public string TxnStatusId { get; set; }

		/// <summary>
		/// "1" marks a finished reply; IbisResponse also sets it itself when it records an error.
		/// </summary>
		[XmlElement(ElementName = "Complete")]
		public string Complete { get; set; }

		/// <summary>
		/// Receipt width in characters, kept as text; IbisResponse parses it and raises anything
		/// under 30 to 30.
		/// </summary>
		[XmlElement(ElementName = "RcptW")]
		public string RcptW { get; set; }

		[XmlElement(ElementName = "Rcpt")]
		public string Rcpt { get; set; }

		/// <summary>
		/// Null when the reply has no Result element, in which case IbisResponse shows only the
		/// display lines.
		/// </summary>
		[XmlElement(ElementName = "Result")]
		public Result Result { get; set; }

		[XmlElement(ElementName = "ReCo")]
		public string ReCo { get; set; }

		[XmlElement(ElementName = "Tmo")]
		public string Tmo { get; set; }

		[XmlElement(ElementName = "DL1")]
		public string DL1 { get; set; }

		[XmlElement(ElementName = "DL2")]
		public string DL2 { get; set; }

		[XmlElement(ElementName = "B1")]
		public B1 B1 { get; set; }

		[XmlElement(ElementName = "B2")]
		public B2 B2 { get; set; }

		/// <summary>
		/// Bound to the element named Success, which differs from the property name.
		/// </summary>
		[XmlElement(ElementName = "Success")]
		public string ButtonResponse { get; set; }
	}

	[XmlRoot(ElementName = "Result")]
	public class Result
	{
		[XmlElement(ElementName = "AC")]
		public string AC { get; set; }

		/// <summary>
		/// Only "1" counts as approved.
		/// </summary>
		[XmlElement(ElementName = "AP")]
		public string AP { get; set; }

		[XmlElement(ElementName = "CN")]
		public string CN { get; set; }

		[XmlElement(ElementName = "CT")]
		public string CT { get; set; }

		[XmlElement(ElementName = "CH")]
		public string CH { get; set; }

		[XmlElement(ElementName = "DT")]
		public string DT { get; set; }

		[XmlElement(ElementName = "DT_TZ")]
		public string DT_TZ { get; set; }

		[XmlElement(ElementName = "DS")]
		public string DS { get; set; }

		[XmlElement(ElementName = "DS_TZ")]
		public string DS_TZ { get; set; }

		[XmlElement(ElementName = "PIX")]
		public string PIX { get; set; }

		[XmlElement(ElementName = "RID")]
		public string RID { get; set; }

		[XmlElement(ElementName = "RRN")]
		public string RRN { get; set; }

		[XmlElement(ElementName = "ST")]
		public string ST { get; set; }

		[XmlElement(ElementName = "TR")]
		public string TR { get; set; }

		[XmlElement(ElementName = "DBID")]
		public string DBID { get; set; }

		/// <summary>
		/// Looked up in ResponseCodeDictionary; "PC" marks a transaction already in progress.
		/// </summary>
		[XmlElement(ElementName = "RC")]
		public string RC { get; set; }

		/// <summary>
		/// Used as the fallback text that is combined with the code's message.
		/// </summary>
		[XmlElement(ElementName = "RT")]
		public string RT { get; set; }

		[XmlElement(ElementName = "RTT")]
		public string RTT { get; set; }

		[XmlElement(ElementName = "AmtA")]
		public string AmtA { get; set; }

		[XmlElement(ElementName = "AmtS")]
		public string AmtS { get; set; }

		[XmlElement(ElementName = "AmtT")]
		public string AmtT { get; set; }

		[XmlElement(ElementName = "AmtC")]
		public string AmtC { get; set; }

		[XmlElement(ElementName = "MID")]
		public string MID { get; set; }

		[XmlElement(ElementName = "TID")]
		public string TID { get; set; }

		[XmlElement(ElementName = "AutoSig")]
		public string AutoSig { get; set; }

		[XmlElement(ElementName = "CaStan")]
		public string CaStan { get; set; }
	}

	[XmlRoot(ElementName = "B1")]
	public class B1
	{
		/// <summary>
		/// A button counts as enabled only when this attribute is "1".
		/// </summary>
		[XmlAttribute(AttributeName = "en")]
		public string En { get; set; }

		/// <summary>
		/// Takes the element's text content as the button label.
		/// </summary>
		[XmlText]
		public string Text { get; set; }
	}

	/// <summary>
	/// Same shape as B1, but bound to the B2 element.
	/// </summary>
	[XmlRoot(ElementName = "B2")]
	public class B2
	{
		[XmlAttribute(AttributeName = "en")]
		public string En { get; set; }

		[XmlText]
		public string Text { get; set; }
	}
}
