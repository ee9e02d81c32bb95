/*
 * Wraps the DeviceResponse to an Event request, either parsed from XML or built from the request
 * and an overall result, and adds no elements of its own.
 */
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class IFSFDeviceEventResponse : IFSFDeviceResponse
    {
        public IFSFDeviceEventResponse(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFDeviceEventResponse(XmlDocument document)
            : base(document)
        {
        }

        public IFSFDeviceEventResponse(IFSFDeviceEventRequest request, string overallResult)
            : base(request, overallResult)
        {
        }
    }
}
