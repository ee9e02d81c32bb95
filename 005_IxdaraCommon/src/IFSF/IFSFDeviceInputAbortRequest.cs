/*
 * Represents a DeviceRequest of type AbortInput, built from header values or parsed from XML, with
 * no body beyond the root's header attributes.
 */
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class IFSFDeviceInputAbortRequest : IFSFDeviceRequest
    {
        public IFSFDeviceInputAbortRequest(string xmlText)
            : base (xmlText)
        {
        }

        public IFSFDeviceInputAbortRequest(XmlDocument document)
            : base(document)
        {
        }

        public IFSFDeviceInputAbortRequest(string workstationID, string requestID, string sequenceID)
            : base ("AbortInput", workstationID, requestID, sequenceID)
        {
        }
    }
}
