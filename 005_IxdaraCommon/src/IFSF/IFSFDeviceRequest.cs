/*
 * Base for device requests: it creates the DeviceRequest root with its header attributes, and
 * Parse chooses the concrete request class for a received message from RequestType and, for
 * Output, from the first Output element's target. GenerateResponse returns a plain device
 * response, and subclasses such as the file upload request override it to return their own
 * response type.
 */
using System;
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class IFSFDeviceRequest : IFSFRequest
    {
        public IFSFDeviceRequest()
        {
        }

        public IFSFDeviceRequest(string requestType, string workstationID, string requestID, string sequenceID)
        {
            // Values are placed into single-quoted attributes by string formatting, so each must
            // be free of characters such as a quote or an ampersand, or LoadXml throws.
            string devRequest = String.Format("<DeviceRequest RequestType='{0}' WorkstationID='{1}' RequestID='{2}' SequenceID='{3}' />",
                requestType,workstationID,requestID,sequenceID);
        
            doc_.LoadXml(devRequest);
        }

        public IFSFDeviceRequest(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFDeviceRequest(XmlDocument document)
            : base(document)
        {
        }

        public static IFSFDeviceRequest Parse(XmlDocument message)
        {
            IFSFDeviceRequest result = null;
            string requestType = message.DocumentElement.Attributes["RequestType"].Value;
            if (requestType == "Input")
            {
                result = new IFSFDeviceInputRequest(message);
            }
            else if (requestType == "Output")
            {
                // Only the first Output element decides the class: a POSFile target means a file
                // upload, any other target a plain output request.
                XmlNode outputNode = message.DocumentElement["Output"];
                string target = outputNode.Attributes["OutDeviceTarget"].Value;

                if (target == "POSFile")
                {
                    result = new IFSFFileUploadRequest(message);
                } 
                else
                {
                    // For all other types of output:
                    result = new IFSFDeviceOutputRequest(message);
                }
            }
            else if (requestType == "AbortInput")
            {
                result = new IFSFDeviceInputAbortRequest(message);
            }
            else if (requestType == "Event")
            {
                result = new IFSFDeviceEventRequest(message);
            }
            // An unknown RequestType leaves the result null, so callers must check for it.
            return result;
        }

        public override IFSFResponse GenerateResponse(string overallResult)
        {
            return new IFSFDeviceResponse(this, overallResult);
        }

        public override string ToString()
        {
            return string.Format("DeviceRequest({0},POS='{1}',ID='{2}')", RequestType, WorkstationID, SequenceID);
        }
    }
}
