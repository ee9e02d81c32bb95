using System.Drawing;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls
{
	partial class DisplayControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.contentPanel_ = new System.Windows.Forms.Panel();
            this.textDisplayControl_ = new Ixdara.Common.Controls.TextDisplayControl();
            this.contentPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel_
            // 
            this.contentPanel_.BackColor = System.Drawing.Color.White;
            this.contentPanel_.Controls.Add(this.textDisplayControl_);
            this.contentPanel_.Location = new System.Drawing.Point(0, 0);
            this.contentPanel_.Margin = new System.Windows.Forms.Padding(0);
            this.contentPanel_.Name = "contentPanel_";
            this.contentPanel_.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.TabIndex = 4;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = System.Drawing.Color.White;
            this.textDisplayControl_.DisplayText = "<Message>";
            this.textDisplayControl_.Location = new System.Drawing.Point(21, 33);
            this.textDisplayControl_.MessageFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl_.MinimumSize = new System.Drawing.Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new System.Drawing.Size(350, 152);
            this.textDisplayControl_.TabIndex = 0;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DisplayControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.contentPanel_);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DisplayControl";
            this.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel contentPanel_;
        private Ixdara.Common.Controls.TextDisplayControl textDisplayControl_;
    }
}
