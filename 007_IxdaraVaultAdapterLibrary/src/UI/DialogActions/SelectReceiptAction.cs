using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixdara.Vault.AdapterLibrary.UI.DialogActions
{
    /**
     * @brief Dialog action for picking one of the stored receipts to print again.
     **/
    class SelectReceiptAction : DialogAction
    {
        private List<string> receipts_;
        private string receipt_ = null;

        /// <summary>
        /// The list is newest first and must hold at least one receipt.
        /// </summary>
        public SelectReceiptAction(List<string> receipts) {
            this.receipts_ = receipts;
        }

        /// <summary>
        /// The receipt the operator chose; null when the operator backed out.
        /// </summary>
        public string Receipt {
            get { return this.receipt_; }
        }

        /// <summary>
        /// The operator backs out with the form's cancel button, so this action takes the cancel
        /// itself.
        /// </summary>
        protected override bool DefaultCanCancelDirectly {
            get { return true; }
        }

        public override Control CreateControl(bool smallControl) {
            Control control = null;

            if (smallControl)
            {
                SmallForms.Controls.ReceiptSelectorControl smallSelector = new SmallForms.Controls.ReceiptSelectorControl();
                smallSelector.Receipts = this.receipts_;
                smallSelector.OnSelected += this.OnSelected;
                control = smallSelector;
            }
            else
            {
                StandardForms.Controls.ReceiptSelectorControl standardSelector = new StandardForms.Controls.ReceiptSelectorControl();
                standardSelector.Receipts = this.receipts_;
                standardSelector.OnSelected += this.OnSelected;
                control = standardSelector;
            }

            return control;
        }

        [Obsolete]
        public override Control CreateControl() {
            return this.CreateControl(false);
        }

        private void OnSelected(string receiptData) {
            this.receipt_ = receiptData;
            this.SignalCompletion(ActionResult.Completed);
        }
    }
}
