/*
 * Shows one receipt string at a time from a list the caller supplies, lets the user step through
 * it with the Older and Newer buttons, and reports the shown receipt when Print is clicked.
 * Assigning Receipts resets the position and redraws. Every move goes through RefreshReceipt,
 * which updates the text and both button states together.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;

namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls
{
    public partial class ReceiptSelectorControl : UserControl
    {
        /// <summary>
        /// Index into receipts_ of the receipt on display. Older raises it and Newer lowers it,
        /// keeping it within 0..maxIndex_.
        /// </summary>
        private int currentIndex_ = 0;
        private int maxIndex_ = 0;
        private List<string> receipts_ = new List<string>();

        public ReceiptSelectorControl()
        {
            InitializeComponent();
        }

        private event ReceiptSelectCompleteHandler OnSelectedEvent;

        public List<string> Receipts
        {
            get { return receipts_; }
            set
            {
                if (value == null) throw new ArgumentNullException();
                if (value.Count < 1) throw new ArgumentOutOfRangeException("must be have 1 or more receipts");
                receipts_ = value;
                // maxIndex_ must track the list, because both the button states and the click
                // guards compare against it; a new list starts again at its newest receipt.
                maxIndex_ = receipts_.Count - 1;
                currentIndex_ = 0;
                RefreshReceipt();
            }
        }

        public event ReceiptSelectCompleteHandler OnSelected
        {
            add { OnSelectedEvent += value; }
            remove { OnSelectedEvent -= value; }
        }

        private void RefreshReceipt()
        {
            textDisplayControl_.DisplayText = receipts_[currentIndex_];
            // Enabled states mirror the click guards: with 3 receipts maxIndex_ is 2, so at index
            // 2 only Newer is enabled and at index 0 only Older is.
            olderBtn_.Enabled = (currentIndex_ < maxIndex_);
            newerBtn_.Enabled = (currentIndex_ > 0);
        }

        private void olderBtn__Click(object sender, EventArgs e)
        {
            if (currentIndex_ < maxIndex_)
            {
                currentIndex_ += 1;
                RefreshReceipt();
            }
        }

        private void newerBtn__Click(object sender, EventArgs e)
        {
            if (currentIndex_ > 0)
            {
                currentIndex_ -= 1;
                RefreshReceipt();
            }
        }

        private void okBtn__Click(object sender, EventArgs e)
        {
            // Passes the displayed receipt text to subscribers; with none attached, clicking Print
            // does nothing.
            if (OnSelectedEvent != null) OnSelectedEvent(receipts_[currentIndex_]);
        }

        private void ReceiptSelectorControl_Load(object sender, EventArgs e)
        {
            RefreshReceipt();
        }
    }
}
