/*
 * Builds and reads a DeviceRequest of type Event whose payload is one Event element, with an
 * EventType attribute and a card PAN nested under EventData/CardIdent/CardPAN. The XML lives in
 * the inherited doc_ document: SetEventData writes the Event element and the two properties read
 * it back from the same place.
 */
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class IFSFDeviceEventRequest : IFSFDeviceRequest
    {

        public IFSFDeviceEventRequest(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFDeviceEventRequest(XmlDocument document)
            : base(document)
        {
        }

        public IFSFDeviceEventRequest(string workstationID, string requestID, string sequenceID)
            : base ("Event", workstationID, requestID, sequenceID)
        {

        }

        public void SetEventData(string type, string cardPAN)
        {
            // An earlier Event element is removed first, so a repeated call replaces it instead of
            // adding a second Event that the readers would not see.
            XmlNode existingEventNode = doc_.DocumentElement.SelectSingleNode("Event");
            if (existingEventNode != null)
            {
                doc_.DocumentElement.RemoveChild(existingEventNode);
            }
            XmlElement eventElement = doc_.CreateElement("Event");
            XmlElement eventDataElement = doc_.CreateElement("EventData");
            XmlElement cardIdentElement = doc_.CreateElement("CardIdent");
            XmlElement cardPANElement =doc_.CreateElement("CardPAN");

            eventElement.SetAttribute("EventType", type);
            cardPANElement.InnerText = cardPAN;
            cardIdentElement.AppendChild(cardPANElement);
            eventDataElement.AppendChild(cardIdentElement);
            eventElement.AppendChild(eventDataElement);
            doc_.DocumentElement.AppendChild(eventElement);
        }

        public string EventType
        {
            get
            {
                // Requires an Event element with an EventType attribute; without them the chained
                // access throws instead of returning null.
                return doc_.DocumentElement.SelectSingleNode("Event").Attributes["EventType"].Value;
            }
        }

        public string CardPAN
        {
            get
            {
                // Stays null when the CardPAN path is absent, for example on a request built
                // without calling SetEventData.
                string result = null;
                XmlNode panNode = doc_.DocumentElement.SelectSingleNode("Event/EventData/CardIdent/CardPAN");
                if (panNode != null)
                {
                    result = panNode.InnerText;
                }
                return result;
            }
        }
    }
}
