/*
 * Asks a question with two buttons whose captions default to Yes and No and can be replaced. It
 * reports the operator's choice through OnOptionSelected as 1 for the left button or 2 for the
 * right one. Either press disables the whole control before the event is raised, so only one
 * answer is reported, and nothing here enables it again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdara.Common.Controls;
using Glass;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls
{
    /// <summary>
    /// Small twin of the standard BooleanControl: a question with two option buttons, reported
    /// as 1 for the first and 2 for the second.
    /// </summary>
    public class BooleanControl : UserControl
    {
        private Panel contentPanel_;
        private GlassButton choice2Btn_;
        private GlassButton choice1Btn_;
        private TextDisplayControl textDisplayControl_;
        private IContainer components = null;

        public event SelectHandler OnOptionSelected;

        public BooleanControl()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            SetStyle(ControlStyles.Opaque, true);
            choice1Btn_.Focus();
        }

        public string QuestionText
        {
            get { return textDisplayControl_.DisplayText; }
            set { textDisplayControl_.DisplayText = value; }
        }

        /// <summary>
        /// Changing a caption does not change the number reported. The left button still reports 1
        /// whatever its text says.
        /// </summary>
        public string FirstOptionText
        {
            get { return choice1Btn_.Text; }
            set { choice1Btn_.Text = value; }
        }

        public string SecondOptionText
        {
            get { return choice2Btn_.Text; }
            set { choice2Btn_.Text = value; }
        }

        private void choice1Btn__Click(object sender, EventArgs e)
        {
            // Disabling comes first, so a quick second press on either button is ignored, even
            // when no handler is attached.
            this.Enabled = false;
            if (OnOptionSelected != null)
            {
                OnOptionSelected(1);
            }
        }

        private void choice2Btn__Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            if (OnOptionSelected != null)
            {
                // Reported as 2 for the right-hand button, whose caption defaults to No.
                OnOptionSelected(2);
            }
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
            this.choice2Btn_ = new Glass.GlassButton();
            this.choice1Btn_ = new Glass.GlassButton();
            this.contentPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel_
            // 
            this.contentPanel_.BackColor = System.Drawing.Color.Transparent;
            this.contentPanel_.Controls.Add(this.textDisplayControl_);
            this.contentPanel_.Controls.Add(this.choice2Btn_);
            this.contentPanel_.Controls.Add(this.choice1Btn_);
            this.contentPanel_.Location = new System.Drawing.Point(0, 0);
            this.contentPanel_.Margin = new System.Windows.Forms.Padding(0);
            this.contentPanel_.Name = "contentPanel_";
            this.contentPanel_.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.TabIndex = 2;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = System.Drawing.Color.Transparent;
            this.textDisplayControl_.DisplayText = "<question>";
            this.textDisplayControl_.Location = new System.Drawing.Point(14, 13);
            this.textDisplayControl_.MessageFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl_.MinimumSize = new System.Drawing.Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new System.Drawing.Size(370, 155);
            this.textDisplayControl_.TabIndex = 5;
            this.textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // choice2Btn_
            // 
            this.choice2Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.choice2Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.choice2Btn_.FadeOnFocus = true;
            this.choice2Btn_.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.choice2Btn_.ForeColor = System.Drawing.Color.Black;
            this.choice2Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.choice2Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.choice2Btn_.Location = new System.Drawing.Point(203, 181);
            this.choice2Btn_.MinimumSize = new System.Drawing.Size(120, 30);
            this.choice2Btn_.Name = "choice2Btn_";
            this.choice2Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.choice2Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.choice2Btn_.Size = new System.Drawing.Size(120, 32);
            this.choice2Btn_.TabIndex = 4;
            this.choice2Btn_.Text = "No";
            this.choice2Btn_.Click += new System.EventHandler(this.choice2Btn__Click);
            // 
            // choice1Btn_
            // 
            this.choice1Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.choice1Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.choice1Btn_.FadeOnFocus = true;
            this.choice1Btn_.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.choice1Btn_.ForeColor = System.Drawing.Color.Black;
            this.choice1Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.choice1Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.choice1Btn_.Location = new System.Drawing.Point(75, 181);
            this.choice1Btn_.MinimumSize = new System.Drawing.Size(120, 30);
            this.choice1Btn_.Name = "choice1Btn_";
            this.choice1Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.choice1Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.choice1Btn_.Size = new System.Drawing.Size(120, 32);
            this.choice1Btn_.TabIndex = 3;
            this.choice1Btn_.Text = "Yes";
            this.choice1Btn_.Click += new System.EventHandler(this.choice1Btn__Click);
            // 
            // BooleanControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.contentPanel_);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BooleanControl";
            this.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
