using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// Base of every IFSF message: an XML document whose root element names the message type and
    /// carries the header attributes (RequestType, WorkstationID, RequestID, and SequenceID for
    /// device messages).
    /// </summary>
    public abstract class IFSFMessage
    {
        protected XmlDocument doc_ = new XmlDocument();

        protected IFSFMessage()
        {
        }

        protected IFSFMessage(string xmlText)
        {
            doc_.LoadXml(xmlText);
        }

        protected IFSFMessage(XmlDocument document)
        {
            doc_ = document;
        }

        /// <summary>
        /// Builds the message class named by the root element (and, for device and card service
        /// messages, by the RequestType). Throws XmlException on bad XML, ApplicationException on
        /// an unknown root element and InvalidCastException when the message is not a T.
        /// </summary>
        public static T Parse<T>(string xmlText) where T : IFSFMessage
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xmlText);

            IFSFMessage result;
            switch (document.DocumentElement.Name)
            {
                case "ServiceRequest":
                    result = new IFSFServiceRequest(document);
                    break;
                case "ServiceResponse":
                    result = new IFSFServiceResponse(document);
                    break;
                case "CardServiceRequest":
                    if (document.DocumentElement.GetAttribute("RequestType") == IFSFCardServiceAbortRequest.AbortRequestType)
                    {
                        result = new IFSFCardServiceAbortRequest(document);
                    }
                    else
                    {
                        result = new IFSFCardServiceRequest(document);
                    }
                    break;
                case "CardServiceResponse":
                    result = new IFSFCardServiceResponse(document);
                    break;
                case "DeviceRequest":
                    // A request type without its own class stays a plain device request, so it can
                    // still be answered.
                    result = IFSFDeviceRequest.Parse(document) ?? new IFSFDeviceRequest(document);
                    break;
                case "DeviceResponse":
                    result = IFSFDeviceResponse.Parse(document) ?? new IFSFDeviceResponse(document);
                    break;
                default:
                    throw new ApplicationException(string.Format("Unknown IFSF message '{0}'", document.DocumentElement.Name));
            }
            return (T)result;
        }

        /// <summary>
        /// The root element name, e.g. "ServiceResponse".
        /// </summary>
        public string MessageType
        {
            get { return doc_.DocumentElement.Name; }
        }

        public string RequestType
        {
            get { return GetHeader("RequestType"); }
        }

        public string WorkstationID
        {
            get { return GetHeader("WorkstationID"); }
        }

        public string RequestID
        {
            get { return GetHeader("RequestID"); }
        }

        /// <summary>
        /// Null for messages without a SequenceID, that is all but device messages.
        /// </summary>
        public string SequenceID
        {
            get { return GetHeader("SequenceID"); }
        }

        /// <summary>
        /// A fresh copy of the PrivateData items, keyed "element name" or "element name" + " " +
        /// its Name attribute, e.g. &lt;Param Name="SubRequestType"&gt; gives "Param SubRequestType";
        /// a repeated key keeps the last value.
        /// </summary>
        public Dictionary<string, string> PrivateData
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                XmlElement privateData = doc_.DocumentElement["PrivateData"];
                if (privateData != null)
                {
                    foreach (XmlNode node in privateData.ChildNodes)
                    {
                        XmlElement item = node as XmlElement;
                        if (item != null)
                        {
                            string key = item.HasAttribute("Name") ? item.Name + " " + item.GetAttribute("Name") : item.Name;
                            result[key] = item.InnerText;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Appends an item to the PrivateData element (made on first use); the key's first word is
        /// the element name and the rest, if any, its Name attribute.
        /// </summary>
        public void AddPrivateData(string key, string value)
        {
            XmlElement privateData = doc_.DocumentElement["PrivateData"];
            if (privateData == null)
            {
                privateData = doc_.CreateElement("PrivateData");
                doc_.DocumentElement.AppendChild(privateData);
            }

            int space = key.IndexOf(' ');
            XmlElement item = doc_.CreateElement(space < 0 ? key : key.Substring(0, space));
            if (space >= 0)
            {
                item.SetAttribute("Name", key.Substring(space + 1));
            }
            item.InnerText = value;
            privateData.AppendChild(item);
        }

        public string GetXmlString()
        {
            return doc_.OuterXml;
        }

        protected string GetHeader(string name)
        {
            XmlAttribute attribute = doc_.DocumentElement.Attributes[name];
            return (attribute != null) ? attribute.Value : null;
        }
    }
}
