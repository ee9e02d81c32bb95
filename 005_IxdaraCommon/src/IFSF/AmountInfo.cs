using System.Globalization;
using System.Xml;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// The amounts of a card service message, as a TotalAmount element holding the total with the
    /// optional parts as attributes; null parts are not written.
    /// </summary>
    public class AmountInfo
    {
        public decimal TotalAmount;
        public decimal? PaymentAmount;
        public decimal? CashBackAmount;
        public decimal? TipAmount;

        public AmountInfo(decimal totalAmount)
        {
            TotalAmount = totalAmount;
        }

        /// <summary>
        /// The total is required; a missing or non-numeric one throws.
        /// </summary>
        public AmountInfo(XmlElement totalAmountElement)
        {
            TotalAmount = decimal.Parse(totalAmountElement.InnerText, CultureInfo.InvariantCulture);
            PaymentAmount = ReadAmount(totalAmountElement, "PaymentAmount");
            CashBackAmount = ReadAmount(totalAmountElement, "CashBackAmount");
            TipAmount = ReadAmount(totalAmountElement, "TipAmount");
        }

        /// <summary>
        /// Amounts are written with two decimals and a '.' separator, e.g. 75 becomes "75.00".
        /// </summary>
        public XmlElement CreateElement(XmlDocument document)
        {
            XmlElement result = document.CreateElement("TotalAmount");
            result.InnerText = TotalAmount.ToString("f2", CultureInfo.InvariantCulture);
            WriteAmount(result, "PaymentAmount", PaymentAmount);
            WriteAmount(result, "CashBackAmount", CashBackAmount);
            WriteAmount(result, "TipAmount", TipAmount);
            return result;
        }

        private static decimal? ReadAmount(XmlElement element, string name)
        {
            if (element.HasAttribute(name))
            {
                return decimal.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
            }
            return null;
        }

        private static void WriteAmount(XmlElement element, string name, decimal? amount)
        {
            if (amount != null)
            {
                element.SetAttribute(name, amount.Value.ToString("f2", CultureInfo.InvariantCulture));
            }
        }
    }
}
