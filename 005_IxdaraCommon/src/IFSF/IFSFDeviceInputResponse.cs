/*
 * Builds and reads the DeviceResponse to an Input request, carrying the cashier's entry. Built
 * from a request, it appends an Input element whose InResult copies the overall result and whose
 * value element depends on the request's input command. GetTextValue and GetDecimalValue read that
 * value back from a received response.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class IFSFDeviceInputResponse : IFSFDeviceResponse
    {
        public IFSFDeviceInputResponse(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFDeviceInputResponse(XmlDocument document)
            : base(document)
        {
        }

        public IFSFDeviceInputResponse(IFSFDeviceInputRequest request, string overallResult)
            : this(request, overallResult, null)
        {
        }

        public IFSFDeviceInputResponse(IFSFDeviceInputRequest request, string overallResult, string data)
            : base(request, overallResult)
        {
            XmlElement inputResultElement = doc_.CreateElement("Input");
            inputResultElement.SetAttribute("InDeviceTarget", "CashierKeyboard");
            inputResultElement.SetAttribute("InResult", overallResult);
            // Numeric commands store the entry as InNumber, character and confirmation commands as
            // InString; GetAmount with data "12.50" yields InputValue/InNumber containing 12.50,
            // while GetAnyKey or an unknown command adds no value.
            switch (request.CashierInputCommand.Command)
            {
                case "GetDecimals":
                case "GetAmount":
                    AddInputValue(data, "InNumber", inputResultElement);
                    break;
                case "GetChar":
                case "GetConfirmation":
                    AddInputValue(data, "InString", inputResultElement);
                    break;
                case "GetMenu":
                    AddInputValue(data, "InNumber", inputResultElement);
                    break;
                case "GetAnyKey":
                default:
                    break;

            }

            doc_.DocumentElement.AppendChild(inputResultElement);
        }

        public string GetTextValue()
        {
            string result = null;
            // Text is returned only when OverallResult and the Input's InResult are both
            // "Success", otherwise null; any failure to navigate the XML is rethrown as
            // ApplicationException with the original as inner exception.
            try
            {
                if (OverallResult == "Success")
                {
                    if (doc_.DocumentElement["Input"].Attributes["InResult"].Value == "Success")
                    {
                        // FirstChild is the InputValue element, so InnerText gives the text of the
                        // number or string inside it.
                        result = doc_.DocumentElement["Input"].FirstChild.InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("XML message format incorrect",ex);
            }
            return result;
        }

        public decimal GetDecimalValue()
        {
            // A null text from GetTextValue makes decimal.Parse throw ArgumentNullException.
            return decimal.Parse(GetTextValue(), CultureInfo.InvariantCulture);
        }

        private void AddInputValue(string data, string type, XmlElement inputElement)
        {
            // Null data adds no InputValue element, which is how the two-argument constructor
            // builds a response without a value.
            if (data != null)
            {
                XmlElement inputValue = doc_.CreateElement("InputValue");
                XmlElement typeElement = doc_.CreateElement(type);
                typeElement.InnerText = data;
                inputValue.AppendChild(typeElement);
                inputElement.AppendChild(inputValue);
            }
        }
    }
}
