using System;
using System.Xml;
using GardaZo.POD;
using GardaZo.POD.Logging;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// Service Response message.
    /// </summary>
	public class IFSFServiceResponse : IFSFResponse
    {
        #region Construction

        /// <summary>
        /// Construct from XML text.
        /// </summary>
        public IFSFServiceResponse(String xmlText)
            : base(xmlText) { }

        /// <summary>
        /// Construct from an XML document.
        /// </summary>
        public IFSFServiceResponse(XmlDocument document)
            : base(document) { }

        // <summary>
        // Construct from request.
        // </summary>
        public IFSFServiceResponse(IFSFServiceRequest request, string overallResult)
            : base("ServiceResponse", request, overallResult)
        {
            // Copies the sub-request type onto the response so it can be matched and logged
            // alongside its request.
            if( request.PrivateData.ContainsKey( "Param SubRequestType" ) )
            {
                AddPrivateData( "Param SubRequestType", request.PrivateData[ "Param SubRequestType" ] );
            }
        }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            if( PrivateData.ContainsKey( "Param SubRequestType" ) )
            {
                return string.Format("ServiceResponse({0}.{1},POS='{2}',ID='{3}',OverallResult='{4}')", RequestType, PrivateData["Param SubRequestType"], WorkstationID, RequestID, OverallResult);
            }
            else
            {
                // Keeps the same "Type.Sub" layout as the branch above, with "Unknown" standing in
                // for the sub-request type, so log lines share one shape.
                return string.Format("ServiceResponse({0}.{1},POS='{2}',ID='{3}',OverallResult='{4}')", RequestType, "Unknown", WorkstationID, RequestID, OverallResult);
            }
        }

        #endregion

        #region IFSFResponse Methods

        /// <summary>
        /// Determine if this object is a valid response to a specified IFSFRequest.
        /// </summary>
        /// <param name="request">IFSFRequest with which to check this response</param>
        /// <returns>true if this is a valid response to the specified request</returns>
        public override bool IsValidResponseTo(IFSFRequest request)
        {
            // A matching base check is not enough: the reply must also be a ServiceResponse rather
            // than another response type.
            return base.IsValidResponseTo(request) &&
                MessageType == "ServiceResponse";
        }
        #endregion
    }
}
