using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using Ixdara.Common;

namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms
{

    /// <summary>
    /// Display about form
    /// </summary>
    internal class AboutBox : Form
    {
        private Label labelCompanyName;
        private Label labelProductName;
        private Label labelVersion;
        private Label labelCopyright;
        private Glass.GlassButton cancelBtn_;
        private Panel panel1;
        private Point position_ = new Point(20, 20);
        private System.ComponentModel.IContainer components = null;

        public AboutBox()
        {
            // This must run first because it creates the labels that the next lines write to.
            InitializeComponent();
            labelProductName.Text = AssemblyProduct;
            // For an informational version of "2.1.0" the label reads "Version 2.1.0", and with no
            // such attribute it reads "Version Unknown".
            labelVersion.Text = String.Format("Version {0}", AssemblyInformationalVersion);
            labelCopyright.Text = AssemblyCopyright;
            labelCompanyName.Text = AssemblyCompany;
        }

        /// <summary>
        /// Function to execute the dialog
        /// </summary>
        public static void Execute()
        {
            // The using block disposes the form once ShowDialog returns, because a modal form that
            // closes is only hidden, not disposed.
            using (AboutBox form = new AboutBox())
            {
                // This blocks until DialogResult is set, which in this form happens only in the
                // cancel button handler.
                form.ShowDialog();
            }
        }

        #region Assembly Attribute Accessors

        /// <summary>
        /// Gets the assembly title.
        /// </summary>
        /// <value>The assembly title.</value>
        public string AssemblyTitle
        {
            get
            {
                // Passing false skips inherited attributes, and only the first match is used.
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // A title that is present but empty is treated as missing and falls through to
                    // the file-name fallback.
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                // This fallback uses the executing assembly, not the entry assembly, so a CodeBase
                // ending in "Lib.dll" gives "Lib".
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Gets the assembly informational version.
        /// </summary>
        /// <value>The assembly informational version.</value>
        public string AssemblyInformationalVersion
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "Unknown";
                }

                return ((AssemblyInformationalVersionAttribute)attributes[0]).InformationalVersion;
            }
        }

        /// <summary>
        /// Gets the assembly description.
        /// </summary>
        /// <value>The assembly description.</value>
        public string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        /// <summary>
        /// Gets the assembly product.
        /// </summary>
        /// <value>The assembly product.</value>
        public string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// Gets the assembly copyright.
        /// </summary>
        /// <value>The assembly copyright.</value>
        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "None";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        /// <summary>
        /// Gets the assembly company.
        /// </summary>
        /// <value>The assembly company.</value>
        public string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "Unknown";
                }
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion

        /// <summary>
        /// Invoke cancel handler to cancel the dialog
        /// </summary>
        private void cancelBtn__Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, and because ControlBox is false,
            // this button is the form's only close control.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Method invoked when the dialog is loaded
        /// </summary>
        private void AboutBox_Load(object sender, EventArgs e)
        {
            StartPosition = FormStartPosition.CenterScreen;
            // Passes the form's window handle to WIN32.SetForegroundWindow, then makes the form
            // topmost so it stays above windows that are not topmost.
            WIN32.SetForegroundWindow(this.Handle);
            this.TopMost = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call always runs so the window handle and child controls are released.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Stacks the four labels inside a bordered panel, places the "X" button at the top right,
        /// and turns off the control box, minimize and maximize buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
            this.labelCompanyName = new Label();
            this.labelProductName = new Label();
            this.labelVersion = new Label();
            this.labelCopyright = new Label();
            this.panel1 = new Panel();
            this.cancelBtn_ = new Glass.GlassButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelCompanyName
            // 
            this.labelCompanyName.BackColor = Color.White;
            this.labelCompanyName.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelCompanyName.ForeColor = Color.DimGray;
            this.labelCompanyName.Location = new Point(39, 209);
            this.labelCompanyName.Margin = new Padding(6, 0, 3, 0);
            this.labelCompanyName.Name = "labelCompanyName";
            this.labelCompanyName.Size = new Size(483, 31);
            this.labelCompanyName.TabIndex = 23;
            this.labelCompanyName.Text = "Company Name";
            this.labelCompanyName.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labelProductName
            // 
            this.labelProductName.BackColor = Color.Transparent;
            this.labelProductName.Font = new Font("Tahoma", 18F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelProductName.Location = new Point(39, 91);
            this.labelProductName.Margin = new Padding(6, 0, 3, 0);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new Size(483, 39);
            this.labelProductName.TabIndex = 25;
            this.labelProductName.Text = "Product";
            this.labelProductName.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labelVersion
            // 
            this.labelVersion.BackColor = Color.White;
            this.labelVersion.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelVersion.ForeColor = Color.DimGray;
            this.labelVersion.Location = new Point(39, 141);
            this.labelVersion.Margin = new Padding(6, 0, 3, 0);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(483, 31);
            this.labelVersion.TabIndex = 24;
            this.labelVersion.Text = "Version";
            this.labelVersion.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labelCopyright
            // 
            this.labelCopyright.BackColor = Color.White;
            this.labelCopyright.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelCopyright.ForeColor = Color.DimGray;
            this.labelCopyright.Location = new Point(39, 175);
            this.labelCopyright.Margin = new Padding(6, 0, 3, 0);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new Size(483, 31);
            this.labelCopyright.TabIndex = 26;
            this.labelCopyright.Text = "Copyright";
            this.labelCopyright.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.labelProductName);
            this.panel1.Controls.Add(this.labelCompanyName);
            this.panel1.Controls.Add(this.labelVersion);
            this.panel1.Controls.Add(this.labelCopyright);
            this.panel1.Location = new Point(15, 77);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(568, 322);
            this.panel1.TabIndex = 30;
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
            // AboutBox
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
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Location = new Point(20, 20);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About Vault";
            this.TopMost = true;
            this.Load += new EventHandler(this.AboutBox_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
