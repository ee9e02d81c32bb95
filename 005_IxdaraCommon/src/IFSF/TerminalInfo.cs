using System.Xml;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// The terminal's reference for a card service response: a Terminal element with the STAN
    /// (system trace audit number) as an attribute; null means absent.
    /// </summary>
    public class TerminalInfo
    {
        public string STAN;

        public TerminalInfo(string stan)
        {
            STAN = stan;
        }

        public TerminalInfo(XmlElement terminalElement)
        {
            STAN = terminalElement.HasAttribute("STAN") ? terminalElement.GetAttribute("STAN") : null;
        }

        public XmlElement CreateElement(XmlDocument document)
        {
            XmlElement result = document.CreateElement("Terminal");
            if (STAN != null)
            {
                result.SetAttribute("STAN", STAN);
            }
            return result;
        }
    }
}
