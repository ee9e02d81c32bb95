/*
 * Holds shared types for the common forms: the kinds of data entry, callback delegates for
 * acknowledgement, menu choice, receipt selection and finished entry, and the menu option record.
 */
using System;

namespace Ixdara.Vault.AdapterLibrary.UI.CommonForms
{
    public static class Definitions
    {
        public enum DataEntryType
        {
            General,
            Digits,
            DecimalNumber,
            Hexadecimal
        }
        
        public delegate void AcknowledgementHandler();

        public delegate void MenuSelectHandler(MenuOption option);
        public class MenuOption
        {
            public MenuOption(string name, object tag) {
                Name = name;
                Tag = tag;
            }
            public string Name { get; private set; }
            public Object Tag { get; private set; }
        }

        public delegate void ReceiptSelectCompleteHandler(string receiptData);

        public delegate void DataEntryCompleteHandler(string dataEntry);
    }
}
