/*
 * Base for device responses, built as a DeviceResponse from a request and an overall result or
 * parsed from XML. Parse chooses the concrete class from RequestType and, for Output, from the
 * first Output element's target, mirroring IFSFDeviceRequest.Parse.
 */
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class IFSFDeviceResponse : IFSFResponse
    {
        public IFSFDeviceResponse(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFDeviceResponse(XmlDocument document)
            : base(document)
        {
        }

        public IFSFDeviceResponse(IFSFDeviceRequest request, string overallResult)
            : base("DeviceResponse", request, overallResult)
        {
        }

        public static IFSFDeviceResponse Parse(XmlDocument message)
        {
            IFSFDeviceResponse result = null;
            // There is no AbortInput branch here, so a response with that RequestType, like any
            // other unlisted type, returns null.
            string requestType = message.DocumentElement.Attributes["RequestType"].Value;
            if (requestType == "Input")
            {
                result = new IFSFDeviceInputResponse(message);
            }
            else if (requestType == "Output")
            {
                // A POSFile target on the first Output marks a file-upload response; every other
                // target maps to a plain output response.
                XmlNode outputNode = message.DocumentElement["Output"];
                string target = outputNode.Attributes["OutDeviceTarget"].Value;

                if (target == "POSFile")
                {
                    result = new IFSFFileUploadResponse(message);
                }
                else
                {
                    // For all other types of output:
                    result = new IFSFDeviceOutputResponse(message);
                }
            }
            else if (requestType == "Event")
            {
                result = new IFSFDeviceEventResponse(message);
            }
            return result;
        }
        public override string ToString()
        {
            return string.Format("DeviceResponse({0},POS='{1}',ID='{2}',OverallResult='{3}')",
                RequestType, WorkstationID, SequenceID, OverallResult);
        }
    }
}
