/*
 * Builds a small fixed dialog in code. It shows the transaction's reference, card type, payment
 * amount and provider reference, and offers four buttons stacked 36 pixels apart. Each button is
 * added by AddChoice, whose click handler stores its receipt type in ReceiptType and sets
 * DialogResult, which closes a modally shown form. Callers read ReceiptType after ShowDialog
 * returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelraRix.Eftpos.Base;

namespace WelraRix.Eftpos.WindcaveHIT.UI
{
    /// <summary>
    /// Asks which copy of the last transaction's receipt to reprint. ReceiptType stays NotSet when
    /// the cashier cancels or closes the form.
    /// </summary>
    public class ReprintReceiptForm : Form
    {
        public ReprintReceiptForm(EftposAction eftposAction)
        {
            Text = "Reprint EFTPOS receipt";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 230);
            // {1} is reused as the line break, giving three lines: the reference, then the card
            // type and the amount with two decimals (12.5 shows as 12.50), then the provider
            // reference.
            var details = new Label
            {
                Location = new Point(12, 10),
                Size = new Size(336, 60),
                Text = string.Format("Transaction {0}{1}{2} {3:0.00}{1}{4}", eftposAction.IbisTxnRef, Environment.NewLine, eftposAction.CardType, eftposAction.AmountPayment, eftposAction.ProviderTxnRef)
            };
            Controls.Add(details);
            AddChoice("customerCopyButton", "Customer copy", 76, WindcaveHITApi.eReceiptType.CustomerCopy);
            AddChoice("merchantCopyButton", "Merchant copy", 112, WindcaveHITApi.eReceiptType.MerchantCopy);
            AddChoice("merchantCopyWithSigButton", "Merchant copy with signature", 148, WindcaveHITApi.eReceiptType.MerchantCopyWithSig);
            AddChoice("cancelButton", "Cancel", 184, WindcaveHITApi.eReceiptType.NotSet);
        }

        public WindcaveHITApi.eReceiptType ReceiptType { get; private set; } = WindcaveHITApi.eReceiptType.NotSet;

        private void AddChoice(string name, string text, int y, WindcaveHITApi.eReceiptType receiptType)
        {
            var button = new Button { Name = name, Text = text, Location = new Point(12, y), Size = new Size(336, 30) };
            button.Click += (s, e) =>
            {
                ReceiptType = receiptType;
                // The Cancel button is told apart only by its NotSet value, so it yields
                // DialogResult.Cancel just as closing the window does, leaving ReceiptType at
                // NotSet.
                DialogResult = receiptType == WindcaveHITApi.eReceiptType.NotSet ? DialogResult.Cancel : DialogResult.OK;
            };
            Controls.Add(button);
        }
    }
}
