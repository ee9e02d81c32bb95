/*
 * Turns a lane configuration into read-only text and shows it in a modal dialog. Execute builds
 * the form, whose constructor puts the Describe text into the display control, then shows it and
 * disposes it on return. On load the form brings itself to the front and stays on top. The X
 * button sets DialogResult to Cancel, which ends the modal loop.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Ixdara.Common;
using Ixdara.Common.Controls;

namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms
{
    /// <summary>
    /// Shows the lane configuration the adapter is running with (the tray's "Display
    /// Configuration"); nothing can be changed here.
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
            // Set after InitializeComponent, so it replaces the designer's "<Configuration>"
            // placeholder.
            textDisplayControl_.DisplayText = Describe(lane);
        }

        /// <summary>
        /// Shows the configuration until the operator closes the dialog; a null configuration is
        /// shown as not configured.
        /// </summary>
        public static void Execute(LaneConfiguration lane)
        {
            // ShowDialog hides the form rather than disposing it, so the using block releases it.
            using (ConfigForm form = new ConfigForm(lane))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The text both window sizes show, one setting a line; times are shown in seconds.
        /// </summary>
        internal static string Describe(LaneConfiguration lane)
        {
            if (lane == null)
            {
                return "The lane has not been configured.";
            }

            StringBuilder text = new StringBuilder();
            // A null channel or printer shows as "Not configured" rather than failing.
            text.AppendLine(String.Format("Terminal: {0}", lane.Channel != null ? lane.Channel.ToString() : "Not configured"));
            text.AppendLine(String.Format("Printer: {0}", lane.Printer != null ? lane.Printer.ToString() : "Not configured"));
            text.AppendLine(String.Format("Window: {0}, at {1}, {2}", lane.SmallWindow ? "Small" : "Standard",
                lane.TopLeftPosition.X, lane.TopLeftPosition.Y));
            if (lane.AcknowledgeSuccessResults)
            {
                // Delays are in milliseconds: 2500 gives "2.5 s", with a point as the separator
                // whatever the machine's culture.
                text.AppendLine(String.Format(CultureInfo.InvariantCulture, "Successful results: acknowledged, timeout {0:0.0} s", lane.SuccessResultDelay / 1000.0));
            }
            else
            {
                text.AppendLine(String.Format(CultureInfo.InvariantCulture, "Successful results: shown for {0:0.0} s", lane.SuccessResultDelay / 1000.0));
            }
            // Append, not AppendLine, so the text has no trailing line break.
            text.Append(String.Format(CultureInfo.InvariantCulture, "Failed results: acknowledged, timeout {0:0.0} s", lane.FailureResultTimeout / 1000.0));

            return text.ToString();
        }

        private void cancelBtn__Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, and ShowDialog then returns.
            DialogResult = DialogResult.Cancel;
        }

        private void ConfigForm_Load(object sender, EventArgs e)
        {
            // The handle exists by Load, so the dialog can be forced in front of the other
            // windows.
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.textDisplayControl_ = new TextDisplayControl();
            this.cancelBtn_ = new Glass.GlassButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.textDisplayControl_);
            this.panel1.Location = new Point(15, 77);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(568, 322);
            this.panel1.TabIndex = 30;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = Color.White;
            this.textDisplayControl_.DisplayText = "<Configuration>";
            this.textDisplayControl_.Location = new Point(14, 13);
            this.textDisplayControl_.MessageFont = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl_.MinimumSize = new Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new Size(538, 294);
            this.textDisplayControl_.TabIndex = 0;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = ContentAlignment.TopLeft;
            // 
            // cancelBtn_
            // 
            this.cancelBtn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.cancelBtn_.BackColor = Color.LightSteelBlue;
            this.cancelBtn_.FadeOnFocus = true;
            this.cancelBtn_.Font = new Font("Tahoma", 23F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.cancelBtn_.ForeColor = Color.Black;
            this.cancelBtn_.GlowColor = Color.Orange;
            this.cancelBtn_.InnerBorderColor = Color.White;
            this.cancelBtn_.Location = new Point(528, 14);
            this.cancelBtn_.MinimumSize = new Size(48, 48);
            this.cancelBtn_.Name = "cancelBtn_";
            this.cancelBtn_.OuterBorderColor = Color.Black;
            this.cancelBtn_.ShineColor = Color.Transparent;
            this.cancelBtn_.Size = new Size(54, 48);
            this.cancelBtn_.TabIndex = 29;
            this.cancelBtn_.Text = "X";
            this.cancelBtn_.Click += new EventHandler(this.cancelBtn__Click);
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BackgroundImage = Ixdara.Vault.AdapterLibrary.Properties.Resources.Dialog_Background_Small;
            this.ClientSize = new Size(594, 412);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cancelBtn_);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = Ixdara.Vault.AdapterLibrary.Properties.Resources.Vault_Icon_Limited;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Vault Configuration";
            this.TopMost = true;
            this.Load += new EventHandler(this.ConfigForm_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
