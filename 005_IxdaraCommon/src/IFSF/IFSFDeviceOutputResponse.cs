/*
 * Builds the DeviceResponse to an Output request, echoing one Output element per command in the
 * request with the same OutDeviceTarget and an OutResult equal to the overall result; no text
 * lines are copied.
 */
using System.Xml;
using System.Collections.Generic;

namespace Ixdara.Common.IFSF
{
    public class IFSFDeviceOutputResponse : IFSFDeviceResponse
    {

        public IFSFDeviceOutputResponse(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFDeviceOutputResponse(XmlDocument document)
            : base(document)
        {
        }

        public IFSFDeviceOutputResponse(IFSFDeviceOutputRequest request, string overallResult)
            : base(request, overallResult)
        {
            // Every echoed target gets the same OutResult, so a single result covers all outputs
            // of the request.
            List<OutputCommand> outputs = request.OutputCommands;
            foreach (OutputCommand output in outputs)
            {
                XmlElement outputElement = doc_.CreateElement("Output");
                outputElement.SetAttribute("OutDeviceTarget", output.Target);
                outputElement.SetAttribute("OutResult", overallResult);
                doc_.DocumentElement.AppendChild(outputElement);
            }
        }
    }
}
