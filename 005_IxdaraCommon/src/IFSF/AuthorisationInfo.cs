/*
 * Converts four card and approval strings to and from attributes of an Authorisation XML element.
 * Reading maps each absent attribute to null, and writing skips null values, so a null survives a
 * round trip. An empty string is written and read back as empty.
 */
using System.Xml;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// The card and approval details of a card service response, as attributes of an
    /// Authorisation element; each is optional and null means absent.
    /// </summary>
    public class AuthorisationInfo
    {
        public string CardPAN;
        public string CardExpiry;
        public string TimeStamp;
        public string ApprovalCode;

        public AuthorisationInfo(string cardPAN, string cardExpiry, string timeStamp, string approvalCode)
        {
            CardPAN = cardPAN;
            CardExpiry = cardExpiry;
            TimeStamp = timeStamp;
            ApprovalCode = approvalCode;
        }

        public AuthorisationInfo(XmlElement authorisationElement)
        {
            CardPAN = ReadAttribute(authorisationElement, "CardPAN");
            CardExpiry = ReadAttribute(authorisationElement, "CardExpiry");
            TimeStamp = ReadAttribute(authorisationElement, "TimeStamp");
            ApprovalCode = ReadAttribute(authorisationElement, "ApprovalCode");
        }

        public XmlElement CreateElement(XmlDocument document)
        {
            // The element is created by the given document but not appended; the caller places it.
            XmlElement result = document.CreateElement("Authorisation");
            WriteAttribute(result, "CardPAN", CardPAN);
            WriteAttribute(result, "CardExpiry", CardExpiry);
            WriteAttribute(result, "TimeStamp", TimeStamp);
            WriteAttribute(result, "ApprovalCode", ApprovalCode);
            return result;
        }

        private static string ReadAttribute(XmlElement element, string name)
        {
            // HasAttribute is needed because GetAttribute returns an empty string for a missing
            // attribute, which could not be told apart from one present but empty.
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        private static void WriteAttribute(XmlElement element, string name, string value)
        {
            if (value != null)
            {
                element.SetAttribute(name, value);
            }
        }
    }
}
