using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;
using Ixdara.Vault.AdapterLibrary.UI.CommonForms;
using Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls
{
	partial class DataEntryControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataEntryControl));
            this.contentPanel_ = new System.Windows.Forms.Panel();
            this.textDisplayControl_ = new Ixdara.Common.Controls.TextDisplayControl();
            this.okBtn_ = new Glass.GlassButton();
            this.entryTextBox_ = new System.Windows.Forms.TextBox();
            this.activeKeyboard_ = new System.Windows.Forms.PictureBox();
            this.contentPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.activeKeyboard_)).BeginInit();
            this.SuspendLayout();
            // 
            // contentPanel_
            // 
            this.contentPanel_.BackColor = System.Drawing.Color.Transparent;
            this.contentPanel_.Controls.Add(this.textDisplayControl_);
            this.contentPanel_.Controls.Add(this.okBtn_);
            this.contentPanel_.Controls.Add(this.entryTextBox_);
            this.contentPanel_.Controls.Add(this.activeKeyboard_);
            this.contentPanel_.Location = new System.Drawing.Point(0, 0);
            this.contentPanel_.Margin = new System.Windows.Forms.Padding(0);
            this.contentPanel_.Name = "contentPanel_";
            this.contentPanel_.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.TabIndex = 1;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = System.Drawing.Color.Transparent;
            this.textDisplayControl_.DisplayText = "<Message>\r\n";
            this.textDisplayControl_.Location = new System.Drawing.Point(25, 15);
            this.textDisplayControl_.MessageFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl_.MinimumSize = new System.Drawing.Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new System.Drawing.Size(300, 117);
            this.textDisplayControl_.TabIndex = 5;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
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
            this.okBtn_.Location = new System.Drawing.Point(121, 181);
            this.okBtn_.MinimumSize = new System.Drawing.Size(120, 30);
            this.okBtn_.Name = "okBtn_";
            this.okBtn_.OuterBorderColor = System.Drawing.Color.Black;
            this.okBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.okBtn_.Size = new System.Drawing.Size(120, 32);
            this.okBtn_.TabIndex = 3;
            this.okBtn_.Text = "Done";
            this.okBtn_.Click += new System.EventHandler(this.okBtn__Click);
            // 
            // entryTextBox_
            // 
            this.entryTextBox_.BackColor = System.Drawing.Color.LightSteelBlue;
            this.entryTextBox_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.entryTextBox_.CausesValidation = false;
            this.entryTextBox_.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.entryTextBox_.Location = new System.Drawing.Point(25, 145);
            this.entryTextBox_.Name = "entryTextBox_";
            this.entryTextBox_.Size = new System.Drawing.Size(300, 27);
            this.entryTextBox_.TabIndex = 1;
            this.entryTextBox_.Text = "sdfsdfsdf";
            this.entryTextBox_.TextChanged += new System.EventHandler(this.entryTextBox__TextChanged);
            this.entryTextBox_.Enter += new System.EventHandler(this.entryTextBox__Enter);
            this.entryTextBox_.KeyDown += new System.Windows.Forms.KeyEventHandler(this.entryTextBox__KeyDown);
            this.entryTextBox_.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.entryTextBox__KeyPress);
            // 
            // activeKeyboard_
            // 
            this.activeKeyboard_.BackColor = System.Drawing.Color.Transparent;
            this.activeKeyboard_.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("activeKeyboard_.BackgroundImage")));
            this.activeKeyboard_.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.activeKeyboard_.Location = new System.Drawing.Point(327, 133);
            this.activeKeyboard_.Name = "activeKeyboard_";
            this.activeKeyboard_.Size = new System.Drawing.Size(48, 48);
            this.activeKeyboard_.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.activeKeyboard_.TabIndex = 6;
            this.activeKeyboard_.TabStop = false;
            this.activeKeyboard_.Click += new System.EventHandler(this.activeKeyboard__Click);
            // 
            // DataEntryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.contentPanel_);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DataEntryControl";
            this.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.ResumeLayout(false);
            this.contentPanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.activeKeyboard_)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Panel contentPanel_;
        private Glass.GlassButton okBtn_;
        private TextBox entryTextBox_;
        private Ixdara.Common.Controls.TextDisplayControl textDisplayControl_;
        private System.Windows.Forms.PictureBox activeKeyboard_;



    }
}
