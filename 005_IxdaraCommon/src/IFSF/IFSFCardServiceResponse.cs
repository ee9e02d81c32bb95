using System.Xml;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// Card service response: the request's header with OverallResult, and optional TotalAmount,
    /// Authorisation, Terminal, CardValue and OriginalHeader (the header of the response being
    /// repeated, in a reply to RepeatLastMessage) children.
    /// </summary>
    public class IFSFCardServiceResponse : IFSFResponse
    {
        public IFSFCardServiceResponse(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFCardServiceResponse(XmlDocument document)
            : base(document)
        {
        }

        public IFSFCardServiceResponse(IFSFCardServiceRequest request, string overallResult)
            : base("CardServiceResponse", request, overallResult)
        {
        }

        /// <summary>
        /// Each of the part properties below reads null when its element is absent; setting one
        /// replaces its element, and setting null removes it.
        /// </summary>
        public AmountInfo AmountInfo
        {
            get
            {
                XmlElement element = doc_.DocumentElement["TotalAmount"];
                return (element != null) ? new AmountInfo(element) : null;
            }
            set { ReplaceElement("TotalAmount", (value != null) ? value.CreateElement(doc_) : null); }
        }

        public AuthorisationInfo AuthorisationInfo
        {
            get
            {
                XmlElement element = doc_.DocumentElement["Authorisation"];
                return (element != null) ? new AuthorisationInfo(element) : null;
            }
            set { ReplaceElement("Authorisation", (value != null) ? value.CreateElement(doc_) : null); }
        }

        public TerminalInfo TerminalInfo
        {
            get
            {
                XmlElement element = doc_.DocumentElement["Terminal"];
                return (element != null) ? new TerminalInfo(element) : null;
            }
            set { ReplaceElement("Terminal", (value != null) ? value.CreateElement(doc_) : null); }
        }

        public OriginalHeader OriginalHeader
        {
            get
            {
                XmlElement element = doc_.DocumentElement["OriginalHeader"];
                return (element != null) ? new OriginalHeader(element) : null;
            }
            set { ReplaceElement("OriginalHeader", (value != null) ? value.CreateElement(doc_) : null); }
        }

        /// <summary>
        /// The card's track 2 data, held as CardValue/Track2.
        /// </summary>
        public string CardValue
        {
            get
            {
                XmlNode track2 = doc_.DocumentElement.SelectSingleNode("CardValue/Track2");
                return (track2 != null) ? track2.InnerText : null;
            }
            set
            {
                XmlElement cardValue = null;
                if (value != null)
                {
                    cardValue = doc_.CreateElement("CardValue");
                    XmlElement track2 = doc_.CreateElement("Track2");
                    track2.InnerText = value;
                    cardValue.AppendChild(track2);
                }
                ReplaceElement("CardValue", cardValue);
            }
        }

        /// <summary>
        /// Like a service response, the reply must also be a CardServiceResponse.
        /// </summary>
        public override bool IsValidResponseTo(IFSFRequest request)
        {
            return base.IsValidResponseTo(request) &&
                MessageType == "CardServiceResponse";
        }

        public override string ToString()
        {
            return string.Format("CardServiceResponse({0},POS='{1}',ID='{2}',OverallResult='{3}')",
                RequestType, WorkstationID, RequestID, OverallResult);
        }

        private void ReplaceElement(string name, XmlElement newElement)
        {
            XmlElement existing = doc_.DocumentElement[name];
            if (existing != null)
            {
                doc_.DocumentElement.RemoveChild(existing);
            }
            if (newElement != null)
            {
                doc_.DocumentElement.AppendChild(newElement);
            }
        }
    }
}
