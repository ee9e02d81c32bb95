/*
 * Builds and reads a DeviceRequest of type Output holding one or more Output elements, each
 * written by an OutputCommand for its own device target. OutputCommands rebuilds command objects
 * from the XML on every call, and ToString lists each target with its text for logging.
 */
using System.Xml;
using System.Collections.Generic;
using System.Text;

namespace Ixdara.Common.IFSF
{
    public class IFSFDeviceOutputRequest : IFSFDeviceRequest
    {

        public IFSFDeviceOutputRequest(string workstationID, string requestID, string sequenceID, OutputCommand output)
            : base("Output", workstationID, requestID, sequenceID)
        {
            doc_.DocumentElement.AppendChild(output.CreateElement(doc_));
            
        }

        public IFSFDeviceOutputRequest(string workstationID, string requestID, string sequenceID, List<OutputCommand> outputs)
            : base("Output", workstationID, requestID, sequenceID)
        {
            foreach (OutputCommand output in outputs)
            {
                doc_.DocumentElement.AppendChild(output.CreateElement(doc_));
            }
        }

        public IFSFDeviceOutputRequest(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFDeviceOutputRequest(XmlDocument document)
            : base(document)
        {
        }

        public List<OutputCommand> OutputCommands
        {
            get
            {
                List<OutputCommand> result = new List<OutputCommand>();
                // Each call creates new OutputCommand objects that copy the XML values, so
                // changing the returned list or its commands does not alter the request.
                XmlNodeList outputList = doc_.DocumentElement.SelectNodes("Output");
                foreach (XmlNode outputNode in outputList)
                {
                    result.Add(new OutputCommand((XmlElement)outputNode));
                }
                return result;
            }
        }

        public override string ToString()
        {
            List<OutputCommand> prompts = OutputCommands;
            StringBuilder promptText = new StringBuilder("");
            foreach (OutputCommand prompt in prompts)
            {
                // A comma goes only between entries, so two outputs render as [A: x],[B: y] inside
                // the outer parentheses.
                if (promptText.Length > 0)
                {
                    promptText.Append(",");
                }
                promptText.AppendFormat("[{0}: {1}]", prompt.Target, prompt.ToString());
            }

            return string.Format("DeviceRequest({0},POS='{1}',ID='{2}',({3}))", RequestType, WorkstationID, SequenceID, promptText);
        }
    }
}
