using System.Xml;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// Base of the response messages: the request's header attributes echoed, plus OverallResult.
    /// </summary>
    public abstract class IFSFResponse : IFSFMessage
    {
        public IFSFResponse(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFResponse(XmlDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// Makes a root element named messageType that copies RequestType, WorkstationID,
        /// RequestID and (when the request has one) SequenceID from the request.
        /// </summary>
        public IFSFResponse(string messageType, IFSFRequest request, string overallResult)
        {
            XmlElement root = doc_.CreateElement(messageType);
            root.SetAttribute("RequestType", request.RequestType);
            root.SetAttribute("WorkstationID", request.WorkstationID);
            root.SetAttribute("RequestID", request.RequestID);
            if (request.SequenceID != null)
            {
                root.SetAttribute("SequenceID", request.SequenceID);
            }
            root.SetAttribute("OverallResult", overallResult);
            doc_.AppendChild(root);
        }

        public string OverallResult
        {
            get { return GetHeader("OverallResult"); }
        }

        /// <summary>
        /// True when RequestType, WorkstationID, RequestID and SequenceID all equal the request's
        /// (an absent SequenceID only equals an absent one).
        /// </summary>
        public virtual bool IsValidResponseTo(IFSFRequest request)
        {
            return request != null &&
                RequestType == request.RequestType &&
                WorkstationID == request.WorkstationID &&
                RequestID == request.RequestID &&
                SequenceID == request.SequenceID;
        }
    }
}
