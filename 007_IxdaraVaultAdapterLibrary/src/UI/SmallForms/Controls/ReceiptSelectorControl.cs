/*
 * Lets the operator step through receipt texts with Older and Newer buttons, where index 0 is the
 * newest, and reports the receipt on screen through OnSelected when Print is pressed. Assigning
 * Receipts resets the view to the newest entry. RefreshReceipt keeps the shown text and the
 * enabled state of both buttons in step with currentIndex_. Unlike the other small controls, Print
 * does not disable the control, so each press raises the event again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls
{
    /// <summary>
    /// Small twin of the standard ReceiptSelectorControl: steps through the receipts (index 0 is
    /// the newest) and reports the one shown when Print is pressed.
    /// </summary>
    public class ReceiptSelectorControl : UserControl
    {
        private int currentIndex_ = 0;
        /// <summary>
        /// Set only when Receipts is assigned, to Count minus one.
        /// </summary>
        private int maxIndex_ = 0;
        private List<string> receipts_ = new List<string>();

        public ReceiptSelectorControl()
        {
            InitializeComponent();
        }

        public event ReceiptSelectCompleteHandler OnSelected;

        public List<string> Receipts
        {
            get { return receipts_; }
            set
            {
                if (value == null) throw new ArgumentNullException();
                // These checks keep receipts_[currentIndex_] in range for RefreshReceipt.
                if (value.Count < 1) throw new ArgumentOutOfRangeException("must be have 1 or more receipts");
                receipts_ = value;
                maxIndex_ = receipts_.Count - 1;
                currentIndex_ = 0;
                RefreshReceipt();
            }
        }

        private void RefreshReceipt()
        {
            textDisplayControl_.DisplayText = receipts_[currentIndex_];
            // Example: with three receipts maxIndex_ is 2. Index 0 enables only Older, index 1
            // enables both buttons, and index 2 enables only Newer. With one receipt both buttons
            // stay disabled.
            olderBtn_.Enabled = (currentIndex_ < maxIndex_);
            newerBtn_.Enabled = (currentIndex_ > 0);
        }

        private void olderBtn__Click(object sender, EventArgs e)
        {
            // The bound is checked here as well, so a click never moves the index past the last
            // receipt, whatever the button's state.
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
            // The handler gets the receipt text currently shown, not its index.
            if (OnSelected != null) OnSelected(receipts_[currentIndex_]);
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.okBtn_ = new Glass.GlassButton();
            this.olderBtn_ = new Glass.GlassButton();
            this.newerBtn_ = new Glass.GlassButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textDisplayControl_ = new Ixdara.Common.Controls.TextDisplayControl();
            this.textDisplayControl1 = new Ixdara.Common.Controls.TextDisplayControl();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okBtn_
            // 
            this.okBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.okBtn_.BackColor = System.Drawing.Color.SteelBlue;
            this.okBtn_.FadeOnFocus = true;
            this.okBtn_.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.okBtn_.ForeColor = System.Drawing.Color.Black;
            this.okBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.okBtn_.InnerBorderColor = System.Drawing.Color.White;
            this.okBtn_.Location = new System.Drawing.Point(274, 191);
            this.okBtn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.okBtn_.Name = "okBtn_";
            this.okBtn_.OuterBorderColor = System.Drawing.Color.Black;
            this.okBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.okBtn_.Size = new System.Drawing.Size(110, 32);
            this.okBtn_.TabIndex = 4;
            this.okBtn_.Text = "Print";
            this.okBtn_.Click += new System.EventHandler(this.okBtn__Click);
            // 
            // olderBtn_
            // 
            this.olderBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.olderBtn_.BackColor = System.Drawing.Color.SteelBlue;
            this.olderBtn_.FadeOnFocus = true;
            this.olderBtn_.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.olderBtn_.ForeColor = System.Drawing.Color.Black;
            this.olderBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.olderBtn_.InnerBorderColor = System.Drawing.Color.White;
            this.olderBtn_.Location = new System.Drawing.Point(274, 40);
            this.olderBtn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.olderBtn_.Name = "olderBtn_";
            this.olderBtn_.OuterBorderColor = System.Drawing.Color.Black;
            this.olderBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.olderBtn_.Size = new System.Drawing.Size(110, 32);
            this.olderBtn_.TabIndex = 5;
            this.olderBtn_.Text = "Older";
            this.olderBtn_.Click += new System.EventHandler(this.olderBtn__Click);
            // 
            // newerBtn_
            // 
            this.newerBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.newerBtn_.BackColor = System.Drawing.Color.SteelBlue;
            this.newerBtn_.FadeOnFocus = true;
            this.newerBtn_.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newerBtn_.ForeColor = System.Drawing.Color.Black;
            this.newerBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.newerBtn_.InnerBorderColor = System.Drawing.Color.White;
            this.newerBtn_.Location = new System.Drawing.Point(274, 78);
            this.newerBtn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.newerBtn_.Name = "newerBtn_";
            this.newerBtn_.OuterBorderColor = System.Drawing.Color.Black;
            this.newerBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.newerBtn_.Size = new System.Drawing.Size(110, 32);
            this.newerBtn_.TabIndex = 6;
            this.newerBtn_.Text = "Newer";
            this.newerBtn_.Click += new System.EventHandler(this.newerBtn__Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.Controls.Add(this.textDisplayControl_);
            this.panel1.Location = new System.Drawing.Point(14, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(250, 183);
            this.panel1.TabIndex = 10;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = System.Drawing.Color.Transparent;
            this.textDisplayControl_.DisplayText = "<Receipt>";
            this.textDisplayControl_.Location = new System.Drawing.Point(5, 5);
            this.textDisplayControl_.MessageFont = new System.Drawing.Font("Lucida Console", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl_.MinimumSize = new System.Drawing.Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new System.Drawing.Size(240, 173);
            this.textDisplayControl_.TabIndex = 9;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // textDisplayControl1
            // 
            this.textDisplayControl1.BackColor = System.Drawing.Color.Transparent;
            this.textDisplayControl1.DisplayText = "Select receipt to be printed:";
            this.textDisplayControl1.Location = new System.Drawing.Point(14, 8);
            this.textDisplayControl1.MessageFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl1.MinimumSize = new System.Drawing.Size(184, 26);
            this.textDisplayControl1.Name = "textDisplayControl1";
            this.textDisplayControl1.Size = new System.Drawing.Size(370, 26);
            this.textDisplayControl1.TabIndex = 8;
            this.textDisplayControl1.TabStop = false;
            this.textDisplayControl1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // ReceiptSelectorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.textDisplayControl1);
            this.Controls.Add(this.newerBtn_);
            this.Controls.Add(this.olderBtn_);
            this.Controls.Add(this.okBtn_);
            this.Controls.Add(this.panel1);
            this.Name = "ReceiptSelectorControl";
            this.Size = new System.Drawing.Size(398, 235);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Glass.GlassButton okBtn_;
        private Glass.GlassButton olderBtn_;
        private Glass.GlassButton newerBtn_;
        private Ixdara.Common.Controls.TextDisplayControl textDisplayControl1;
        private Ixdara.Common.Controls.TextDisplayControl textDisplayControl_;
        private System.Windows.Forms.Panel panel1;
    }
}
