namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls
{
    partial class ReceiptSelectorControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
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
            this.okBtn_.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.okBtn_.ForeColor = System.Drawing.Color.Black;
            this.okBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.okBtn_.InnerBorderColor = System.Drawing.Color.White;
            this.okBtn_.Location = new System.Drawing.Point(408, 262);
            this.okBtn_.MinimumSize = new System.Drawing.Size(120, 40);
            this.okBtn_.Name = "okBtn_";
            this.okBtn_.OuterBorderColor = System.Drawing.Color.Black;
            this.okBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.okBtn_.Size = new System.Drawing.Size(140, 40);
            this.okBtn_.TabIndex = 4;
            this.okBtn_.Text = "Print";
            this.okBtn_.Click += new System.EventHandler(this.okBtn__Click);
            // 
            // olderBtn_
            // 
            this.olderBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.olderBtn_.BackColor = System.Drawing.Color.SteelBlue;
            this.olderBtn_.FadeOnFocus = true;
            this.olderBtn_.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.olderBtn_.ForeColor = System.Drawing.Color.Black;
            this.olderBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.olderBtn_.InnerBorderColor = System.Drawing.Color.White;
            this.olderBtn_.Location = new System.Drawing.Point(408, 52);
            this.olderBtn_.MinimumSize = new System.Drawing.Size(120, 40);
            this.olderBtn_.Name = "olderBtn_";
            this.olderBtn_.OuterBorderColor = System.Drawing.Color.Black;
            this.olderBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.olderBtn_.Size = new System.Drawing.Size(140, 40);
            this.olderBtn_.TabIndex = 5;
            this.olderBtn_.Text = "Older";
            this.olderBtn_.Click += new System.EventHandler(this.olderBtn__Click);
            // 
            // newerBtn_
            // 
            this.newerBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.newerBtn_.BackColor = System.Drawing.Color.SteelBlue;
            this.newerBtn_.FadeOnFocus = true;
            this.newerBtn_.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newerBtn_.ForeColor = System.Drawing.Color.Black;
            this.newerBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.newerBtn_.InnerBorderColor = System.Drawing.Color.White;
            this.newerBtn_.Location = new System.Drawing.Point(408, 98);
            this.newerBtn_.MinimumSize = new System.Drawing.Size(120, 40);
            this.newerBtn_.Name = "newerBtn_";
            this.newerBtn_.OuterBorderColor = System.Drawing.Color.Black;
            this.newerBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.newerBtn_.Size = new System.Drawing.Size(140, 40);
            this.newerBtn_.TabIndex = 6;
            this.newerBtn_.Text = "Newer";
            this.newerBtn_.Click += new System.EventHandler(this.newerBtn__Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.Controls.Add(this.textDisplayControl_);
            this.panel1.Location = new System.Drawing.Point(20, 52);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(366, 250);
            this.panel1.TabIndex = 10;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = System.Drawing.Color.Transparent;
            this.textDisplayControl_.DisplayText = "<Receipt>\r\n\r\n\r\n\r\n\r";
            this.textDisplayControl_.Location = new System.Drawing.Point(9, 9);
            this.textDisplayControl_.MessageFont = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl_.MinimumSize = new System.Drawing.Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new System.Drawing.Size(348, 232);
            this.textDisplayControl_.TabIndex = 9;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // textDisplayControl1
            // 
            this.textDisplayControl1.BackColor = System.Drawing.Color.Transparent;
            this.textDisplayControl1.DisplayText = "Select receipt to be printed:";
            this.textDisplayControl1.Location = new System.Drawing.Point(20, 14);
            this.textDisplayControl1.MessageFont = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl1.MinimumSize = new System.Drawing.Size(184, 32);
            this.textDisplayControl1.Name = "textDisplayControl1";
            this.textDisplayControl1.Size = new System.Drawing.Size(366, 32);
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
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.textDisplayControl1);
            this.Controls.Add(this.newerBtn_);
            this.Controls.Add(this.olderBtn_);
            this.Controls.Add(this.okBtn_);
            this.Controls.Add(this.panel1);
            this.Name = "ReceiptSelectorControl";
            this.Size = new System.Drawing.Size(567, 323);
            this.Load += new System.EventHandler(this.ReceiptSelectorControl_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


        private Glass.GlassButton okBtn_;
        private Glass.GlassButton olderBtn_;
        private Glass.GlassButton newerBtn_;
        private Ixdara.Common.Controls.TextDisplayControl textDisplayControl1;
        private Ixdara.Common.Controls.TextDisplayControl textDisplayControl_;
        private System.Windows.Forms.Panel panel1;
    }
}
