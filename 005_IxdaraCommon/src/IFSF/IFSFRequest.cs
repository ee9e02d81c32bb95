using System.Xml;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// Base of the request messages; each kind of request knows the response that answers it.
    /// </summary>
    public abstract class IFSFRequest : IFSFMessage
    {
        public IFSFRequest()
        {
        }

        public IFSFRequest(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFRequest(XmlDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// A response of the matching kind that echoes this request's header, so that it is a
        /// valid response to this request.
        /// </summary>
        public abstract IFSFResponse GenerateResponse(string overallResult);
    }
}
