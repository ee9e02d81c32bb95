/*
 * Builds and reads a DeviceRequest of type Input, which pairs a prompt for the cashier display
 * with an input command for the cashier keyboard. The prompt is an Output element targeting
 * CashierDisplay and the command is an Input element targeting CashierKeyboard, both direct
 * children of the root in the shared doc_ document. Each setter finds and replaces its own
 * element, so setting twice overwrites instead of appending. IFSFDeviceInputResponse reads
 * CashierInputCommand to choose how the entered value is encoded.
 */
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class IFSFDeviceInputRequest : IFSFDeviceRequest
    {
        public IFSFDeviceInputRequest(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFDeviceInputRequest(XmlDocument document)
            : base(document)
        {
        }

        public IFSFDeviceInputRequest(string workstationID, string requestID, string sequenceID)
            : base("Input", workstationID, requestID, sequenceID)
        {
        }

        public OutputCommand CashierDisplayPrompt
        {
            get
            {
                OutputCommand result = null;
                // The loop does not stop at a match, so if several CashierDisplay outputs exist
                // the last one wins; null means there is none.
                foreach (XmlElement element in doc_.DocumentElement)
                {
                    if (element.Name == "Output")
                    {
                        if (element.Attributes["OutDeviceTarget"] != null)
                        {
                            if (element.Attributes["OutDeviceTarget"].Value == "CashierDisplay")
                            {
                                result = new OutputCommand(element);
                            }
                        }
                    }
                }
                return result;
            }
            set
            {
                XmlElement targetOutputElement = null;
                foreach (XmlElement element in doc_.DocumentElement)
                {
                    if (element.Name == "Output")
                    {
                        if (element.Attributes["OutDeviceTarget"] != null)
                        {
                            if (element.Attributes["OutDeviceTarget"].Value == "CashierDisplay")
                            {
                                targetOutputElement = element;
                            }
                        }
                    }
                }

                // Removing the old CashierDisplay output first keeps a single prompt; the new one
                // is appended after all other children of the root.
                if (targetOutputElement != null)
                {
                    doc_.DocumentElement.RemoveChild(targetOutputElement);
                }
                       
                doc_.DocumentElement.AppendChild(value.CreateElement(doc_));
            }
        }

        public InputCommand CashierInputCommand
        {
            get
            {
                // The getter takes the first Input child whatever its InDeviceTarget, while the
                // setter looks only for an Input targeting CashierKeyboard.
                return new InputCommand(doc_.DocumentElement["Input"]);
            }
            set
            {
                XmlElement cashierInput = null;
                foreach (XmlElement element in doc_.DocumentElement)
                {
                    if ((element.Name == "Input")&&(element.HasAttribute("InDeviceTarget")))
                    {
                        if (element.Attributes["InDeviceTarget"].Value == "CashierKeyboard")
                        {
                            cashierInput = element;
                        }
                    }
                }

                // With no matching Input a new one is appended; otherwise RemoveAll clears both
                // its attributes and children, which is why InDeviceTarget is set again before the
                // command writes its content.
                if (cashierInput == null)
                {
                    cashierInput = doc_.CreateElement("Input");
                    doc_.DocumentElement.AppendChild(cashierInput);
                } 
                else
                {
                    cashierInput.RemoveAll();
                }
                cashierInput.SetAttribute("InDeviceTarget", "CashierKeyboard");
                value.AddToElement(cashierInput, doc_);
            }
        }

        public override string ToString()
        {
            // The Prompt part is added only when a CashierDisplay prompt exists; its text comes
            // from OutputCommand.ToString, which joins the lines with newlines.
            OutputCommand prompt = CashierDisplayPrompt;

            if (prompt == null)
            {
                return string.Format("DeviceRequest({0},POS='{1}',ID='{2}')", RequestType, WorkstationID, SequenceID);
            }
            else
            {
                return string.Format("DeviceRequest({0},POS='{1}',ID='{2}',Prompt='{3}')", RequestType, WorkstationID, SequenceID, prompt);
            }
        } 
    }
}
