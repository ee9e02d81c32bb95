using System.Collections.Generic;
using System.Xml;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// Card service request (payment, refund, preauthorisation, advice, reprint, repeat of the
    /// last message...): the header, then an optional TotalAmount, SaleItem elements and an
    /// OriginalTransaction naming the STAN of an earlier transaction.
    /// </summary>
    public class IFSFCardServiceRequest : IFSFRequest
    {
        /// <summary>
        /// Amounts and sale items may each be null, and are then left out.
        /// </summary>
        public IFSFCardServiceRequest(string requestType, string workstationID, string requestID, AmountInfo amounts, List<SaleItemInfo> saleItems)
        {
            XmlElement root = doc_.CreateElement("CardServiceRequest");
            root.SetAttribute("RequestType", requestType);
            root.SetAttribute("WorkstationID", workstationID);
            root.SetAttribute("RequestID", requestID);
            doc_.AppendChild(root);

            if (amounts != null)
            {
                root.AppendChild(amounts.CreateElement(doc_));
            }
            if (saleItems != null)
            {
                foreach (SaleItemInfo item in saleItems)
                {
                    root.AppendChild(item.CreateElement(doc_));
                }
            }
        }

        /// <summary>
        /// A null originalSTAN writes no OriginalTransaction element.
        /// </summary>
        public IFSFCardServiceRequest(string requestType, string workstationID, string requestID, AmountInfo amounts, List<SaleItemInfo> saleItems, string originalSTAN)
            : this(requestType, workstationID, requestID, amounts, saleItems)
        {
            if (originalSTAN != null)
            {
                XmlElement original = doc_.CreateElement("OriginalTransaction");
                original.SetAttribute("STAN", originalSTAN);
                doc_.DocumentElement.AppendChild(original);
            }
        }

        public IFSFCardServiceRequest(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFCardServiceRequest(XmlDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// Null when the request has no TotalAmount.
        /// </summary>
        public AmountInfo AmountInfo
        {
            get
            {
                XmlElement element = doc_.DocumentElement["TotalAmount"];
                return (element != null) ? new AmountInfo(element) : null;
            }
        }

        /// <summary>
        /// The SaleItem children in document order; empty when there are none.
        /// </summary>
        public List<SaleItemInfo> SaleItems
        {
            get
            {
                List<SaleItemInfo> result = new List<SaleItemInfo>();
                foreach (XmlNode node in doc_.DocumentElement.SelectNodes("SaleItem"))
                {
                    result.Add(new SaleItemInfo((XmlElement)node));
                }
                return result;
            }
        }

        /// <summary>
        /// The STAN of OriginalTransaction, or null when there is none.
        /// </summary>
        public string OriginalSTAN
        {
            get
            {
                XmlElement element = doc_.DocumentElement["OriginalTransaction"];
                return (element != null && element.HasAttribute("STAN")) ? element.GetAttribute("STAN") : null;
            }
        }

        public override IFSFResponse GenerateResponse(string overallResult)
        {
            return new IFSFCardServiceResponse(this, overallResult);
        }

        public override string ToString()
        {
            return string.Format("CardServiceRequest({0},POS='{1}',ID='{2}')", RequestType, WorkstationID, RequestID);
        }
    }
}
