using System;
using System.Windows.Forms;
using GardaZo.POD;
using GardaZo.POD.Encoders;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;

namespace Ixdara.Vault.AdapterLibrary.UI.DialogActions
{
    /// <summary>
    /// Base of the dialogs that ask the operator to type a value. DataEntryText holds the initial
    /// text until the operator completes the entry, and then the text the control handed back.
    /// </summary>
    abstract class DataEntryAction : DialogAction
    {
        private string prompt_;
        private string dataEntryText_;
        private int minLength_;
        private int maxLength_;
        private int decimalPlaces_;
        private DataEntryType entryType_;

        protected DataEntryAction(string prompt, string initialText, int minLength, int maxLength,
            DataEntryType entryType, int decimalPlaces) {
            this.prompt_ = prompt;
            this.dataEntryText_ = initialText;
            this.minLength_ = minLength;
            this.maxLength_ = maxLength;
            this.entryType_ = entryType;
            this.decimalPlaces_ = decimalPlaces;
        }

        public string DataEntryText {
            get { return this.dataEntryText_; }
        }

        public override bool EnableKeyboard {
            get { return true; }
        }

        public override Control CreateControl(bool smallControl) {
            Control control = null;

            // The limits and decimal places are set before the text, so the initial text is
            // formatted with them.
            if (smallControl)
            {
                SmallForms.Controls.DataEntryControl smallEntryControl = new SmallForms.Controls.DataEntryControl(this.entryType_);
                smallEntryControl.Message = this.prompt_;
                smallEntryControl.MaxLength = this.maxLength_;
                smallEntryControl.MinLength = this.minLength_;
                smallEntryControl.DecimalPlaces = this.decimalPlaces_;
                smallEntryControl.DataEntry = this.dataEntryText_ ?? "";
                smallEntryControl.OnComplete += this.OnEntryComplete;
                control = smallEntryControl;
            }
            else
            {
                StandardForms.Controls.DataEntryControl standardEntryControl = new StandardForms.Controls.DataEntryControl(this.entryType_);
                standardEntryControl.Message = this.prompt_;
                standardEntryControl.MaxLength = this.maxLength_;
                standardEntryControl.MinLength = this.minLength_;
                standardEntryControl.DecimalPlaces = this.decimalPlaces_;
                standardEntryControl.DataEntry = this.dataEntryText_ ?? "";
                standardEntryControl.OnComplete += this.OnEntryComplete;
                control = standardEntryControl;
            }

            return control;
        }

        [Obsolete]
        public override Control CreateControl() {
            return this.CreateControl(false);
        }

        private void OnEntryComplete(string dataEntry) {
            this.dataEntryText_ = dataEntry;
            this.SignalCompletion(ActionResult.Completed);
        }
    }

    /**
     * @brief Entry of free text.
     **/
    class GeneralEntryAction : DataEntryAction
    {
        public GeneralEntryAction(string prompt, string initialText, int minLength, int maxLength)
            : base(prompt, initialText, minLength, maxLength, DataEntryType.General, 0) {
        }
    }

    /**
     * @brief Entry of digits only.
     **/
    class NumericEntryAction : DataEntryAction
    {
        public NumericEntryAction(string prompt, string initialText, int minLength, int maxLength)
            : base(prompt, initialText, minLength, maxLength, DataEntryType.Digits, 0) {
        }
    }

    /**
     * @brief Entry of a decimal number with a fixed number of decimal places ("3.0", "0.00").
     **/
    class DecimalEntryAction : DataEntryAction
    {
        public DecimalEntryAction(string prompt, string initialText, int minLength, int maxLength, int decimalPlaces)
            : base(prompt, initialText, minLength, maxLength, DataEntryType.DecimalNumber, decimalPlaces) {
        }
    }

    /**
     * @brief Entry of bytes as hexadecimal text, space separated as in "1B 40".
     **/
    class HexadecimalEntryAction : DataEntryAction
    {
        public HexadecimalEntryAction(string prompt, string initialText, int minLength, int maxLength)
            : base(prompt, initialText, minLength, maxLength, DataEntryType.Hexadecimal, 0) {
        }

        /// <summary>
        /// The entered bytes. Each space-separated group is read as hex on its own, so "1B 4"
        /// gives 1B 04 and "1B40" gives 1B 40; blank text gives no bytes.
        /// </summary>
        public ByteArray Binary {
            get {
                ByteArray binary = new ByteArray();

                foreach (string group in (this.DataEntryText ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    binary.Append(StringEncoder.Encode(group, PODEncoding.Hex));
                }

                return binary;
            }
        }
    }
}
