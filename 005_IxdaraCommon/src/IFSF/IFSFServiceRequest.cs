/*
 * Builds or wraps an XML ServiceRequest message. GenerateResponse pairs it with an
 * IFSFServiceResponse, which copies any sub-request type across. ToString adds that sub-request
 * type when present.
 */
using System;
using System.Xml;
using GardaZo.POD;
using GardaZo.POD.Logging;

namespace Ixdara.Common.IFSF
{
	/// <summary>
	/// Service Request message.
	/// </summary>
	public class IFSFServiceRequest : IFSFRequest
	{
        #region Construction

        public IFSFServiceRequest(string requestType, string workstationID, string requestID)
        {
            // For example, "Login", "POS1" and "7" produce <ServiceRequest RequestType='Login'
            // WorkstationID='POS1' RequestID='7' />. The arguments are inserted as given.
            String messageXml = String.Format("<ServiceRequest RequestType='{0}' WorkstationID='{1}' RequestID='{2}' />", requestType, workstationID, requestID);
            doc_.LoadXml(messageXml);
        }

        public IFSFServiceRequest(String xmlText)
		: base(xmlText)
		{}

		public IFSFServiceRequest(XmlDocument document)
		: base(document)
		{}

        #endregion

        #region IFSFRequest Abstract Members

        public override IFSFResponse GenerateResponse(string overallResult)
		{
            //
            // Generate a generic response.
            //
			return new IFSFServiceResponse(this, overallResult);
		}

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            // With a sub-request type of "B" on request type "A", the text reads
            // ServiceRequest(A.B,POS=...,ID=...).
            if (PrivateData.ContainsKey("Param SubRequestType"))
            {
                return string.Format("ServiceRequest({0}.{1},POS='{2}',ID='{3}')", RequestType, PrivateData["Param SubRequestType"], WorkstationID, RequestID);
            }
            else
            {
                return string.Format("ServiceRequest({0},POS='{1}',ID='{2}')", RequestType, WorkstationID, RequestID);
            }
        }
        #endregion
    }
}
