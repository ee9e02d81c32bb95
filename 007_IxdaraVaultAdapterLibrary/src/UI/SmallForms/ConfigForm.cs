/*
 * Displays, read only and modally, the text that the standard configuration form builds for a lane
 * configuration, in a small dialog that its X button closes. Execute creates, shows and disposes
 * the form in one call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdara.Common;
using Ixdara.Common.Controls;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms
{
    /// <summary>
    /// Small twin of the standard ConfigForm: shows the lane configuration, read only.
    /// </summary>
    internal class ConfigForm : Form
    {
        private Glass.GlassButton cancelBtn_;
        private Panel panel1;
        private TextDisplayControl textDisplayControl_;
        private System.ComponentModel.IContainer components = null;

        public ConfigForm(LaneConfiguration lane)
        {
            InitializeComponent();
            // Describe comes from the standard form, so both sizes show the same text. It replaces
            // the designer placeholder only after InitializeComponent has created the display
            // control.
            textDisplayControl_.DisplayText = StandardForms.ConfigForm.Describe(lane);
        }

        public static void Execute(LaneConfiguration lane)
        {
            using (ConfigForm form = new ConfigForm(lane))
            {
                form.ShowDialog();
            }
        }

        private void cancelBtn__Click(object sender, EventArgs e)
        {
            // Setting Cancel ends the modal ShowDialog that Execute is waiting on.
            DialogResult = DialogResult.Cancel;
        }

        private void ConfigForm_Load(object sender, EventArgs e)
        {
            WIN32.SetForegroundWindow(this.Handle);
            this.TopMost = true;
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.textDisplayControl_ = new Ixdara.Common.Controls.TextDisplayControl();
            this.cancelBtn_ = new Glass.GlassButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.textDisplayControl_);
            this.panel1.Location = new System.Drawing.Point(14, 60);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(398, 235);
            this.panel1.TabIndex = 30;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = System.Drawing.Color.White;
            this.textDisplayControl_.DisplayText = "<Configuration>";
            this.textDisplayControl_.Location = new System.Drawing.Point(10, 10);
            this.textDisplayControl_.MessageFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl_.MinimumSize = new System.Drawing.Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new System.Drawing.Size(378, 215);
            this.textDisplayControl_.TabIndex = 0;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // cancelBtn_
            // 
            this.cancelBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.cancelBtn_.BackColor = System.Drawing.Color.LightSteelBlue;
            this.cancelBtn_.FadeOnFocus = true;
            this.cancelBtn_.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cancelBtn_.ForeColor = System.Drawing.Color.Black;
            this.cancelBtn_.GlowColor = System.Drawing.Color.Orange;
            this.cancelBtn_.InnerBorderColor = System.Drawing.Color.White;
            this.cancelBtn_.Location = new System.Drawing.Point(372, 10);
            this.cancelBtn_.MinimumSize = new System.Drawing.Size(40, 40);
            this.cancelBtn_.Name = "cancelBtn_";
            this.cancelBtn_.OuterBorderColor = System.Drawing.Color.Black;
            this.cancelBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.cancelBtn_.Size = new System.Drawing.Size(40, 40);
            this.cancelBtn_.TabIndex = 29;
            this.cancelBtn_.Text = "X";
            this.cancelBtn_.Click += new System.EventHandler(this.cancelBtn__Click);
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = Ixdara.Vault.AdapterLibrary.Properties.Resources.Dialog_Background_Small;
            this.ClientSize = new System.Drawing.Size(426, 309);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cancelBtn_);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = Ixdara.Vault.AdapterLibrary.Properties.Resources.Vault_Icon_Limited;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Vault Configuration";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ConfigForm_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
