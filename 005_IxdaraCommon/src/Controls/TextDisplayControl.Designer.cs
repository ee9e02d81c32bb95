namespace Ixdara.Common.Controls
{
    partial class TextDisplayControl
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextDisplayControl));
            this.scrollPanel_ = new System.Windows.Forms.Panel();
            this.downLabel_ = new System.Windows.Forms.Label();
            this.upLabel_ = new System.Windows.Forms.Label();
            this.scrollPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // scrollPanel_
            // 
            this.scrollPanel_.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollPanel_.BackColor = System.Drawing.Color.WhiteSmoke;
            this.scrollPanel_.Controls.Add(this.downLabel_);
            this.scrollPanel_.Controls.Add(this.upLabel_);
            this.scrollPanel_.Location = new System.Drawing.Point(495, 2);
            this.scrollPanel_.Name = "scrollPanel_";
            this.scrollPanel_.Size = new System.Drawing.Size(40, 206);
            this.scrollPanel_.TabIndex = 0;
            this.scrollPanel_.Visible = false;
            // 
            // downLabel_
            // 
            this.downLabel_.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.downLabel_.BackColor = System.Drawing.Color.Transparent;
            this.downLabel_.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.downLabel_.Image = ((System.Drawing.Image)(resources.GetObject("downLabel_.Image")));
            this.downLabel_.Location = new System.Drawing.Point(0, 166);
            this.downLabel_.Name = "downLabel_";
            this.downLabel_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.downLabel_.Size = new System.Drawing.Size(40, 40);
            this.downLabel_.TabIndex = 22;
            this.downLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.downLabel_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.downLabel__MouseDown);
            // 
            // upLabel_
            // 
            this.upLabel_.BackColor = System.Drawing.Color.Transparent;
            this.upLabel_.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.upLabel_.Image = ((System.Drawing.Image)(resources.GetObject("upLabel_.Image")));
            this.upLabel_.Location = new System.Drawing.Point(0, 0);
            this.upLabel_.Name = "upLabel_";
            this.upLabel_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.upLabel_.Size = new System.Drawing.Size(40, 40);
            this.upLabel_.TabIndex = 21;
            this.upLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.upLabel_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.upLabel__MouseDown);
            // 
            // TextDisplayControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.scrollPanel_);
            this.MinimumSize = new System.Drawing.Size(184, 78);
            this.Name = "TextDisplayControl";
            this.Size = new System.Drawing.Size(537, 210);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.TextDisplayControl_Paint);
            this.Enter += new System.EventHandler(this.TextDisplayControl_FocusChange);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextDisplayControl_KeyDown);
            this.Leave += new System.EventHandler(this.TextDisplayControl_FocusChange);
            this.scrollPanel_.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel scrollPanel_;
        private System.Windows.Forms.Label downLabel_;
        private System.Windows.Forms.Label upLabel_;
    }
}
