using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ixdara.Common;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms
{
    /// <summary>
    /// Small twin of the standard AboutBox: product, version, copyright and company of the entry
    /// assembly (the adapter executable).
    /// </summary>
    internal class AboutBox : Form
    {
        private Label labelCompanyName;
        private Label labelProductName;
        private Label labelVersion;
        private Label labelCopyright;
        private Glass.GlassButton cancelBtn_;
        private Panel panel1;
        private System.ComponentModel.IContainer components = null;

        public AboutBox()
        {
            InitializeComponent();
            // Each lookup goes through EntryAttribute, so a missing attribute arrives here as null
            // instead of throwing.
            AssemblyProductAttribute product = EntryAttribute<AssemblyProductAttribute>();
            AssemblyInformationalVersionAttribute version = EntryAttribute<AssemblyInformationalVersionAttribute>();
            AssemblyCopyrightAttribute copyright = EntryAttribute<AssemblyCopyrightAttribute>();
            AssemblyCompanyAttribute company = EntryAttribute<AssemblyCompanyAttribute>();

            // The same fallbacks as the standard about box.
            labelProductName.Text = product != null ? product.Product : "";
            // For example, an entry assembly without an informational version shows "Version
            // Unknown", and a missing product attribute leaves the title empty.
            labelVersion.Text = String.Format("Version {0}", version != null ? version.InformationalVersion : "Unknown");
            labelCopyright.Text = copyright != null ? copyright.Copyright : "None";
            labelCompanyName.Text = company != null ? company.Company : "Unknown";
        }

        public static void Execute()
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // disposes it once ShowDialog returns.
            using (AboutBox form = new AboutBox())
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The first attribute of the type on the entry assembly, or null when there is none.
        /// </summary>
        private static T EntryAttribute<T>() where T : Attribute
        {
            Assembly entry = Assembly.GetEntryAssembly();
            // GetEntryAssembly can return null, for instance when the process was started from
            // unmanaged code. The empty array then makes the lookup return null.
            object[] attributes = entry != null ? entry.GetCustomAttributes(typeof(T), false) : new object[0];
            // Only the first matching attribute is used.
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        private void cancelBtn__Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form hides it and ends ShowDialog in Execute.
            DialogResult = DialogResult.Cancel;
        }

        private void AboutBox_Load(object sender, EventArgs e)
        {
            StartPosition = FormStartPosition.CenterScreen;
            // The window handle exists by the time Load runs, so it can be passed on here, and the
            // form is then kept above other windows.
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
            this.labelCompanyName = new System.Windows.Forms.Label();
            this.labelProductName = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelBtn_ = new Glass.GlassButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelProductName
            // 
            this.labelProductName.BackColor = System.Drawing.Color.Transparent;
            this.labelProductName.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelProductName.Location = new System.Drawing.Point(14, 40);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new System.Drawing.Size(370, 32);
            this.labelProductName.TabIndex = 25;
            this.labelProductName.Text = "Product";
            this.labelProductName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelVersion
            // 
            this.labelVersion.BackColor = System.Drawing.Color.White;
            this.labelVersion.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersion.ForeColor = System.Drawing.Color.DimGray;
            this.labelVersion.Location = new System.Drawing.Point(14, 84);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(370, 26);
            this.labelVersion.TabIndex = 24;
            this.labelVersion.Text = "Version";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelCopyright
            // 
            this.labelCopyright.BackColor = System.Drawing.Color.White;
            this.labelCopyright.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCopyright.ForeColor = System.Drawing.Color.DimGray;
            this.labelCopyright.Location = new System.Drawing.Point(14, 112);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(370, 26);
            this.labelCopyright.TabIndex = 26;
            this.labelCopyright.Text = "Copyright";
            this.labelCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelCompanyName
            // 
            this.labelCompanyName.BackColor = System.Drawing.Color.White;
            this.labelCompanyName.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCompanyName.ForeColor = System.Drawing.Color.DimGray;
            this.labelCompanyName.Location = new System.Drawing.Point(14, 140);
            this.labelCompanyName.Name = "labelCompanyName";
            this.labelCompanyName.Size = new System.Drawing.Size(370, 26);
            this.labelCompanyName.TabIndex = 23;
            this.labelCompanyName.Text = "Company Name";
            this.labelCompanyName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelProductName);
            this.panel1.Controls.Add(this.labelCompanyName);
            this.panel1.Controls.Add(this.labelVersion);
            this.panel1.Controls.Add(this.labelCopyright);
            this.panel1.Location = new System.Drawing.Point(14, 60);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(398, 235);
            this.panel1.TabIndex = 30;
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
            // AboutBox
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
            this.Name = "AboutBox";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About Vault";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.AboutBox_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
