/*
 * Shows a message above a single OK button and raises OnAcknowledgement when OK is pressed. It
 * disables itself first, so the message can be acknowledged only once. Message and Alignment read
 * and write the inner text display directly, so a change shows at once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdara.Common.Controls;
using Glass;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls
{
    /// <summary>
    /// Small twin of the standard AcknowledgementControl: a message with an OK button.
    /// </summary>
    public class AcknowledgementControl : UserControl
    {
        private Panel contentPanel_;
        private GlassButton okBtn_;
        private TextDisplayControl textDisplayControl_;
        private IContainer components = null;

        /// <summary>
        /// Raised when OK is pressed, if a handler is attached.
        /// </summary>
        public event AcknowledgementHandler OnAcknowledgement;

        public AcknowledgementControl()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            // With the Opaque style the control skips painting its own background, and the double
            // buffering set just before applies to its drawing.
            SetStyle(ControlStyles.Opaque, true);
            okBtn_.Focus();
        }

        public string Message
        {
            get { return textDisplayControl_.DisplayText; }
            set { textDisplayControl_.DisplayText = value; }
        }

        public ContentAlignment Alignment
        {
            get { return textDisplayControl_.TextAlign; }
            set { textDisplayControl_.TextAlign = value; }
        }

        private void okBtn__Click(object sender, EventArgs e)
        {
            // Disabled first so a second press cannot acknowledge twice.
            this.Enabled = false;
            // The control stays disabled after the event, so a host that wants to show it again
            // must enable it again.
            if (OnAcknowledgement != null) OnAcknowledgement();
        }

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
            this.contentPanel_ = new System.Windows.Forms.Panel();
            this.textDisplayControl_ = new Ixdara.Common.Controls.TextDisplayControl();
            this.okBtn_ = new Glass.GlassButton();
            this.contentPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel_
            // 
            this.contentPanel_.BackColor = System.Drawing.Color.Transparent;
            this.contentPanel_.Controls.Add(this.textDisplayControl_);
            this.contentPanel_.Controls.Add(this.okBtn_);
            this.contentPanel_.Location = new System.Drawing.Point(0, 0);
            this.contentPanel_.Margin = new System.Windows.Forms.Padding(0);
            this.contentPanel_.Name = "contentPanel_";
            this.contentPanel_.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.TabIndex = 3;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = System.Drawing.Color.Transparent;
            this.textDisplayControl_.DisplayText = "<Message>\r\n";
            this.textDisplayControl_.Location = new System.Drawing.Point(14, 13);
            this.textDisplayControl_.MessageFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl_.MinimumSize = new System.Drawing.Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new System.Drawing.Size(370, 155);
            this.textDisplayControl_.TabIndex = 4;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            this.okBtn_.Location = new System.Drawing.Point(139, 181);
            this.okBtn_.MinimumSize = new System.Drawing.Size(120, 30);
            this.okBtn_.Name = "okBtn_";
            this.okBtn_.OuterBorderColor = System.Drawing.Color.Black;
            this.okBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.okBtn_.Size = new System.Drawing.Size(120, 32);
            this.okBtn_.TabIndex = 3;
            this.okBtn_.Text = "OK";
            this.okBtn_.Click += new System.EventHandler(this.okBtn__Click);
            // 
            // AcknowledgementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.contentPanel_);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AcknowledgementControl";
            this.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
