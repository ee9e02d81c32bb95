using System;
using System.Globalization;

using System.Xml;
using GardaZo.POD;

namespace Ixdara.Common.IFSF
{
	/// <summary>
	/// Allows Crind (and other IFSFDeviceController) classes to request
	/// input from a device, typically the card acceptor device.
	/// </summary>
	public class InputCommand
	{
		/// <summary>
		/// Creates an input command specifying the command with no constraints.
        /// Timeout defaults to its maximum value, cashier keyboard type.
		/// </summary>
		public InputCommand(string command) : this(command, 0, int.MaxValue, 0, TimeSpan.MaxValue)
		{}
        /// <summary>
        /// Creates an input command specifying the command with timeout constraint.
        /// Cashier keyboard type.
        /// </summary>
        public InputCommand(string command, TimeSpan timeout)
            : this(command, 0, int.MaxValue, 0, timeout) { }

        /// <summary>
        /// Creates an input command specifying the command with decimal constraint.
        /// Timeout defaults to its maximum value, cashier keypad type.
        /// </summary>
		public InputCommand(string command, int minLength, int maxLength, int decimalPlaces)
            : this(command, minLength, maxLength, decimalPlaces, TimeSpan.MaxValue)
        { }

        /// <summary>
        /// Creates an input command specifying the command with {min,max}length constraint.
        /// Timeout defaults to its maximum value, cashier keypad type.
        /// </summary>
        public InputCommand(string command, int minLength, int maxLength)
            : this(command, minLength, maxLength, 0, TimeSpan.MaxValue)
        { }

        /// <summary>
        /// Creates an input command specifying the command with {min,max}length and timeout constraints.
        /// Cashier keypad type.
        /// </summary>
        public InputCommand(string command, int minLength, int maxLength, TimeSpan timeout)
            : this(command, minLength, maxLength, 0, timeout)
        { }

        /// <summary>
        /// Full constructor that all shorter overloads chain into. Defaults mean "unconstrained":
        /// MinLength 0, MaxLength int.MaxValue, DecimalPlaces 0, Timeout TimeSpan.MaxValue;
        /// AddToElement omits any attribute still at these values.
        /// </summary>
        public InputCommand(string command, int minLength, int maxLength, int decimalPlaces, TimeSpan timeout)
        {
            Command = command;
            MinLength = minLength;
            MaxLength = maxLength;
            DecimalPlaces = decimalPlaces;
            Timeout = timeout;
        }

        /// <summary>
        /// Reads only an element whose InDeviceTarget is exactly "CashierKeyboard"; any other
        /// target, or no attribute, leaves Command null and every constraint at its field default.
        /// </summary>
        public InputCommand(XmlElement element)
        {
            /// <InputCommand InDeviceTarget = "CashierKeyboard">
            ///     <Command MinLength="4" MaxLength="6" Decimals="0" TimeOut="60">Enter Code?</Command>
            /// </InputCommand>

            if (element.HasAttribute("InDeviceTarget"))
            {
                if (element.Attributes["InDeviceTarget"].Value == "CashierKeyboard")
                {
                    // A missing Command child gives null here, and the next line then throws
                    // NullReferenceException.
                    XmlElement c_elem = element["Command"];

                    Command = c_elem.InnerText;

                    if (c_elem.HasAttribute("Decimals"))
                    {
                        // int.Parse throws FormatException on a non-numeric attribute, so one
                        // malformed value aborts the whole parse.
                        DecimalPlaces = int.Parse(c_elem.Attributes["Decimals"].Value);
                    }

                    if (c_elem.HasAttribute("MinLength"))
                    {
                        MinLength = int.Parse(c_elem.Attributes["MinLength"].Value);
                    }

                    if (c_elem.HasAttribute("MaxLength"))
                    {
                        MaxLength = int.Parse(c_elem.Attributes["MaxLength"].Value);
                    }

                    if (c_elem.HasAttribute("TimeOut"))
                    {
                        // TimeOut is read as seconds, e.g. "60" becomes one minute, and
                        // AddToElement writes TotalSeconds back, so the pair round-trips.
                        Timeout = TimeSpan.FromSeconds(double.Parse(c_elem.Attributes["TimeOut"].Value, CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        /// <summary>
        /// Appends a Command child carrying only the constraints that differ from their defaults;
        /// the InDeviceTarget attribute is not written here.
        /// </summary>
        public void AddToElement(XmlElement element, XmlDocument doc)
        {
            XmlElement c_elem = doc.CreateElement("Command");
            c_elem.InnerText = Command;

            // A negative DecimalPlaces is never written, and is then read back as 0.
            if (DecimalPlaces > 0)
            {
                c_elem.SetAttribute("Decimals", DecimalPlaces.ToString());
            }

            if (MinLength != 0)
            {
                c_elem.SetAttribute("MinLength", MinLength.ToString());
            }

            if (MaxLength != int.MaxValue)
            {
                c_elem.SetAttribute("MaxLength", MaxLength.ToString());
            }

            if (Timeout != TimeSpan.MaxValue)
            {
                c_elem.SetAttribute("TimeOut", Timeout.TotalSeconds.ToString(CultureInfo.InvariantCulture));
            }

            element.AppendChild(c_elem);
        }

        public string Command;
        public TimeSpan Timeout = TimeSpan.MaxValue;
        public int MinLength = 0;
        public int MaxLength = int.MaxValue;
        public int DecimalPlaces = 0;
	}
}
