/*
 * Builds the DeviceResponse to a file-upload request, adding one Output element for the POSFile
 * target whose OutResult repeats the overall result, so IFSFDeviceResponse.Parse recognises it as
 * a file-upload response.
 */
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class IFSFFileUploadResponse : IFSFDeviceResponse
    {
        public IFSFFileUploadResponse(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFFileUploadResponse(XmlDocument document)
            : base(document)
        {
        }

        public IFSFFileUploadResponse(IFSFFileUploadRequest request, string overallResult)
            : base(request, overallResult)
        {
            XmlElement outputElement = doc_.CreateElement("Output");
            outputElement.SetAttribute("OutDeviceTarget", "POSFile");
            outputElement.SetAttribute("OutResult", overallResult);
            doc_.DocumentElement.AppendChild(outputElement);
        }
    }
}
