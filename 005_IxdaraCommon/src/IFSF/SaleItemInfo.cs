/*
 * Describes one sale item and converts it to and from a SaleItem element with an ItemID attribute,
 * ProductCode and Amount children, and optional UnitMeasure, UnitPrice and Quantity children. Null
 * optional fields are left out when writing and stay null when reading, so an item without unit
 * data round-trips unchanged.
 */
using System.Globalization;
using System.Xml;

namespace Ixdara.Common.IFSF
{
    public class SaleItemInfo
    {
        public string ItemID;
        public string ProductCode;
        public decimal Amount;
        public string UnitMeasure;
        public decimal? UnitPrice;
        public decimal? Quantity;

        /// <summary>
        /// This constructor always sets UnitPrice and Quantity, so both are written; the
        /// three-argument one leaves all unit data null.
        /// </summary>
        public SaleItemInfo(string itemID, string productCode, decimal amount, string unitMeasure, decimal unitPrice, decimal quantity)
        {
            ItemID = itemID;
            ProductCode = productCode;
            Amount = amount;
            UnitMeasure = unitMeasure;
            UnitPrice = unitPrice;
            Quantity = quantity;
        }

        public SaleItemInfo(string itemID, string productCode, decimal amount)
        {
            ItemID = itemID;
            ProductCode = productCode;
            Amount = amount;
            UnitMeasure = null;
            UnitPrice = null;
            Quantity = null;
        }

        public SaleItemInfo(XmlElement saleItemElement)
        {
            // ItemID, ProductCode and Amount are required and a missing one makes the access
            // throw, while the three optional children are checked before being read.
            this.ItemID = saleItemElement.Attributes["ItemID"].Value;
            this.ProductCode = saleItemElement["ProductCode"].InnerText;
            // Amounts are read and written with the invariant culture, so the decimal separator is
            // a point whatever the culture of either side.
            this.Amount = decimal.Parse(saleItemElement["Amount"].InnerText, CultureInfo.InvariantCulture);
            if (saleItemElement["UnitMeasure"] != null)
            {
                this.UnitMeasure = saleItemElement["UnitMeasure"].InnerText;
            }
            if (saleItemElement["UnitPrice"] != null)
            {
                this.UnitPrice = decimal.Parse(saleItemElement["UnitPrice"].InnerText, CultureInfo.InvariantCulture);
            }
            if (saleItemElement["Quantity"] != null)
            {
                this.Quantity = decimal.Parse(saleItemElement["Quantity"].InnerText, CultureInfo.InvariantCulture);
            } 
        }

        public XmlElement CreateElement(XmlDocument document)
        {
            XmlElement result = document.CreateElement("SaleItem");
            result.SetAttribute("ItemID", ItemID);

            XmlElement productCodeElement = document.CreateElement("ProductCode");
            productCodeElement.InnerText = ProductCode;
            result.AppendChild(productCodeElement);

            XmlElement amountElement = document.CreateElement("Amount");
            // Amount is written with two decimals and UnitPrice with three, so 12.5 becomes 12.50
            // and 1.2346 becomes 1.235.
            amountElement.InnerText = Amount.ToString("f2", CultureInfo.InvariantCulture);
            result.AppendChild(amountElement);

            if (UnitMeasure != null)
            {
                XmlElement unitMeasureElement = document.CreateElement("UnitMeasure");
                unitMeasureElement.InnerText = UnitMeasure;
                result.AppendChild(unitMeasureElement);
            }

            if (UnitPrice != null)
            {
                XmlElement unitPriceElement = document.CreateElement("UnitPrice");
                unitPriceElement.InnerText = UnitPrice.Value.ToString("f3", CultureInfo.InvariantCulture);
                result.AppendChild(unitPriceElement);
            }

            if (Quantity != null)
            {
                XmlElement quantityElement = document.CreateElement("Quantity");
                // With no format string a decimal keeps its stored scale, so a quantity of 2.500
                // is written as 2.500.
                quantityElement.InnerText = Quantity.Value.ToString(CultureInfo.InvariantCulture);
                result.AppendChild(quantityElement);
            }

            return result;
        }
    }
}
