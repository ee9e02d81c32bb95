/*
 * Holds four header attributes of a message and converts them to and from an OriginalHeader
 * element. Both directions use the same attribute names, so an element written by CreateElement
 * reads back into the same field values.
 */
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class OriginalHeader
    {
        public string RequestType;
        public string RequestID;
        public string WorkstationID;
        public string OverallResult;

        public OriginalHeader(string requestType, string requestID, string workstationID, string overallResult)
        {
            RequestType = requestType;
            RequestID = requestID;
            WorkstationID = workstationID;
            OverallResult = overallResult;
        }

        public OriginalHeader(XmlElement originalHeaderElement)
        {
            // All four attributes are required here; a missing one makes its .Value access throw.
            this.RequestType = originalHeaderElement.Attributes["RequestType"].Value;
            this.RequestID = originalHeaderElement.Attributes["RequestID"].Value;
            this.WorkstationID = originalHeaderElement.Attributes["WorkstationID"].Value;
            this.OverallResult = originalHeaderElement.Attributes["OverallResult"].Value;
        }

        public XmlElement CreateElement(XmlDocument document)
        {
            // The element is created by the given document but not attached; the caller decides
            // where to append it.
            XmlElement originalHeaderElement = document.CreateElement("OriginalHeader");
            originalHeaderElement.SetAttribute("RequestType", RequestType);
            originalHeaderElement.SetAttribute("RequestID", RequestID);
            originalHeaderElement.SetAttribute("WorkstationID", WorkstationID);
            originalHeaderElement.SetAttribute("OverallResult", OverallResult);

            return originalHeaderElement;
        }
    }
}
