/*
 * Models output for a device target as text lines, converting between IFSFTextLine values and
 * TextLine children of an Output element. OutputCommand owns the target, the lines and an optional
 * TransactionResult property; CreateElement writes them to XML, the element constructor reads them
 * back, and ToString joins the line texts with newlines. Prompts given as strings are split on
 * newline, and each line gets a MenuItem label so it can serve as a menu entry.
 */
using System;
using System.Xml;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Ixdara.Common.IFSF
{
    public struct IFSFTextLine
    {
        public IFSFTextAlignment Alignment;
        public string Text;
        public string MenuItem; // Used for creating menu output, contains numeric/string which identifies the menu entry.

        public IFSFTextLine(string line)
        {
            Alignment = IFSFTextAlignment.Center;
            Text = line;
            MenuItem = null;
        }

        public IFSFTextLine(string line, string menuItem)
        {
            Alignment = IFSFTextAlignment.Center;
            Text = line;
            MenuItem = menuItem;
        }

        public IFSFTextLine(XmlElement textLineElement)
        {
            // Center applies when the element has no Alignment attribute; a value that is not an
            // IFSFTextAlignment name makes Enum.Parse throw.
            Alignment = IFSFTextAlignment.Center; // default
            MenuItem = null;

            if (textLineElement.HasAttribute("Alignment"))
            {
                Alignment = (IFSFTextAlignment)Enum.Parse(typeof(IFSFTextAlignment), textLineElement.Attributes["Alignment"].Value);
            }
            if (textLineElement.HasAttribute("MenuItem"))
            {
                MenuItem = textLineElement.Attributes["MenuItem"].Value;
            }

            Text = textLineElement.InnerText;
        }

        public void AddToElement(XmlElement element, XmlDocument doc)
        {
            XmlElement textLineElement = doc.CreateElement("TextLine");
            textLineElement.InnerText = Text;
            // Alignment is written even when it is the default, while MenuItem is written only
            // when set.
            textLineElement.SetAttribute("Alignment", Alignment.ToString());
            if (MenuItem != null)
            {
                textLineElement.SetAttribute("MenuItem", MenuItem);
            }
            element.AppendChild(textLineElement);
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class OutputCommand
    {
        private string target_;

        private List<IFSFTextLine> lines_ = new List<IFSFTextLine>();

        private NameValueCollection properties_ = new NameValueCollection();


        public OutputCommand(string target, string prompt)
        {
            target_ = target;
            int lineIndex = 0;
            // Every line gets a label counting from #0, so "Yes\nNo" gives Yes labelled #0 and No
            // labelled #1.
            foreach (string line in prompt.Split('\n'))
            {
                lines_.Add(new IFSFTextLine(line, string.Format("#{0}",lineIndex++)));
            }
        }

        public OutputCommand(string target, string menuQuestion, string prompt)
        {
            target_ = target;
            // The question line has no MenuItem and numbering starts at #1, so question "Pay?"
            // with prompt "Card\nCash" gives Pay?, then Card labelled #1 and Cash labelled #2.
            lines_.Add(new IFSFTextLine(menuQuestion));
            int lineIndex = 1;
            foreach (string line in prompt.Split('\n'))
            {
                lines_.Add(new IFSFTextLine(line, string.Format("#{0}",lineIndex++)));
            }
        }

        public OutputCommand(XmlElement element)
        {
            target_ = element.Attributes["OutDeviceTarget"].Value;
            if (element.Attributes["TransactionResult"] != null)
            {
                // TransactionResult is the only extra attribute kept in Properties, and
                // CreateElement writes it back when present.
                properties_.Add("TransactionResult", element.Attributes["TransactionResult"].Value);
            }
            // Child elements other than TextLine are ignored.
            foreach (XmlElement textLineElement in element)
            {
                if (textLineElement.Name == "TextLine")
                {
                    lines_.Add(new IFSFTextLine(textLineElement));
                } 
            }
        }

        public string Target
        {
            get
            {
                return target_;
            }
        }

        public List<IFSFTextLine> Lines
        {
            get
            {
                // The live list is returned, so callers can add or replace lines before
                // CreateElement runs.
                return lines_;
            }
        }

        public NameValueCollection Properties
        {
            get
            {
                return properties_;
            }
        }

        public XmlElement CreateElement(XmlDocument doc)
        {
            XmlElement outputElement = doc.CreateElement("Output");
            outputElement.SetAttribute("OutDeviceTarget", target_);
            if (properties_["TransactionResult"] != null)
            {
                outputElement.SetAttribute("TransactionResult", properties_["TransactionResult"]);
            }
            foreach (IFSFTextLine line in lines_)
            {
                line.AddToElement(outputElement,doc);
            }
            return outputElement;
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder(300);
            foreach (IFSFTextLine line in lines_)
            {
                result.Append(line);
                result.Append('\n');
            }
            // The trailing newline after the last line is removed; with no lines the result is an
            // empty string.
            if (result.Length > 0)
            {
                result.Remove(result.Length - 1, 1);
            }
            return result.ToString();
        }
    }
}
