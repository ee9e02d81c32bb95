using System.Xml;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// Card service request of type AbortRequest, asking the terminal to abandon the card service
    /// request named by OriginalTransaction's RequestID; it has an ID of its own.
    /// </summary>
    public class IFSFCardServiceAbortRequest : IFSFCardServiceRequest
    {
        public const string AbortRequestType = "AbortRequest";

        public IFSFCardServiceAbortRequest(string workstationID, string requestID, string originalRequestID)
            : base(AbortRequestType, workstationID, requestID, null, null)
        {
            XmlElement original = doc_.CreateElement("OriginalTransaction");
            original.SetAttribute("RequestID", originalRequestID);
            doc_.DocumentElement.AppendChild(original);
        }

        public IFSFCardServiceAbortRequest(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFCardServiceAbortRequest(XmlDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// The RequestID of the request to abort, or null when it is missing.
        /// </summary>
        public string OriginalRequestID
        {
            get
            {
                XmlElement element = doc_.DocumentElement["OriginalTransaction"];
                return (element != null && element.HasAttribute("RequestID")) ? element.GetAttribute("RequestID") : null;
            }
        }
    }
}
