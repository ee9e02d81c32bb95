using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdara.Common.Controls;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;
using Glass;
using Ixdara.Common;
using Ixdara.Vault.AdapterLibrary.Properties;

namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls
{
    /// <summary>
    /// User control to display an acknowledgement with ok button
    /// </summary>
    public class AcknowledgementControl : UserControl
    {
        private Panel contentPanel_;
        private GlassButton okBtn_;
        private TextDisplayControl textDisplayControl_;
        private IContainer components = null;

        #region Events
        /// <summary>
        /// Return the acknowledgement 
        /// </summary>
        public event AcknowledgementHandler OnAcknowledgement; 
        #endregion
       
        #region Constructor
        /// <summary>
        /// Constructor of the acknowledgement control
        /// </summary>
        public AcknowledgementControl()
        {
            InitializeComponent();
            DoubleBuffered = true;
            SetStyle(ControlStyles.Opaque, true);
            okBtn_.Focus();
        } 
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the acknowledgement message
        /// </summary>
        public string Message
        {
            get { return textDisplayControl_.DisplayText; }
            set
            {
                textDisplayControl_.DisplayText = value;
            }
        }
        public ContentAlignment Alignment
        {
            get { return textDisplayControl_.TextAlign; }
            set
            {
                textDisplayControl_.TextAlign = value;
            }
        }
        #endregion
        #region Event Handlers       
        /// <summary>
        /// be called when ok button is clicked
        /// </summary>
        private void okBtn__Click(object sender, EventArgs e)
        {
            Enabled = false;
            if (OnAcknowledgement != null) OnAcknowledgement();
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.contentPanel_ = new Panel();
            this.textDisplayControl_ = new TextDisplayControl();
            this.okBtn_ = new GlassButton();
            this.contentPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel_
            // 
            this.contentPanel_.BackColor = Color.Transparent;
            this.contentPanel_.BorderStyle = BorderStyle.FixedSingle;
            this.contentPanel_.Controls.Add(this.textDisplayControl_);
            this.contentPanel_.Controls.Add(this.okBtn_);
            this.contentPanel_.Location = new Point(0, 0);
            this.contentPanel_.Margin = new Padding(0);
            this.contentPanel_.Name = "contentPanel_";
            this.contentPanel_.Size = new Size(567, 323);
            this.contentPanel_.TabIndex = 3;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = Color.Transparent;
            this.textDisplayControl_.DisplayText = "<Message>\r\n";
            this.textDisplayControl_.Location = new Point(14, 13);
            this.textDisplayControl_.MessageFont = new Font("Tahoma", 16F);
            this.textDisplayControl_.MinimumSize = new Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new Size(537, 207);
            this.textDisplayControl_.TabIndex = 4;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // okBtn_
            // 
            this.okBtn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.okBtn_.BackColor = Color.SteelBlue;
            this.okBtn_.Font = new Font("Tahoma", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.okBtn_.ForeColor = Color.Black;
            this.okBtn_.GlowColor = Color.GreenYellow;
            this.okBtn_.InnerBorderColor = Color.White;
            this.okBtn_.Location = new Point(210, 232);
            this.okBtn_.MinimumSize = new Size(120, 40);
            this.okBtn_.Name = "okBtn_";
            this.okBtn_.OuterBorderColor = Color.Black;
            this.okBtn_.ShineColor = Color.Transparent;
            this.okBtn_.Size = new Size(140, 40);
            this.okBtn_.TabIndex = 3;
            this.okBtn_.Text = "OK";
            this.okBtn_.Click += new EventHandler(this.okBtn__Click);
            // 
            // AcknowledgementControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.contentPanel_);
            this.Margin = new Padding(0);
            this.Name = "AcknowledgementControl";
            this.Size = new Size(567, 323);
            this.contentPanel_.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
