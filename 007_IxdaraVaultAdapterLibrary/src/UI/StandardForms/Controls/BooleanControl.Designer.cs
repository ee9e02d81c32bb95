using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdara.Vault.AdapterLibrary.Properties;
using Glass;
using Ixdara.Common.Controls;
using Ixdara.Common;

namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls
{
    /// <summary>
    /// User control to display a boolean message with ok and cancel buttons
    /// </summary>
    public class BooleanControl : UserControl
    {
        private Panel contentPanel_;
        private GlassButton choice2Btn_;
        private GlassButton choice1Btn_;
        private TextDisplayControl textDisplayControl_;
        private IContainer components = null;

        #region Events
        /// <summary>
        /// Returns the boolean
        /// </summary>
        public event SelectHandler OnOptionSelected; 
        #endregion
     
        #region Constructor
        /// <summary>
        /// Constructor for boolean control
        /// </summary>
        public BooleanControl()
        {
            InitializeComponent();
            DoubleBuffered = true;
            SetStyle(ControlStyles.Opaque, true);
            choice1Btn_.Focus();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the question to be displayed
        /// </summary>
        public string QuestionText
        {
            get { return textDisplayControl_.DisplayText; }
            set
            {
                textDisplayControl_.DisplayText = value;
            }
        }

        /// <summary>
        /// Gets or sets the first option to be displayed
        /// </summary>
        public string FirstOptionText
        {
            get { return choice1Btn_.Text; }
            set
            {
                choice1Btn_.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the second option to be displayed
        /// </summary>
        public string SecondOptionText
        {
            get { return choice2Btn_.Text; }
            set
            {
                choice2Btn_.Text = value;
            }
        }
        #endregion

        #region Event Handlers     
        /// <summary>
        ///To be invoked when choice 1 is clicked
        /// </summary>
        private void choice1Btn__Click(object sender, EventArgs e)
        {
            Enabled = false;
            if(OnOptionSelected != null)
            {
                OnOptionSelected(1);
            }
        }

        /// <summary>
        /// To be invoked when choice 2 is clicked
        /// </summary>
        private void choice2Btn__Click(object sender, EventArgs e)
        {
            Enabled = false;
            if (OnOptionSelected != null)
            {
                OnOptionSelected(2);
            }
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
            this.choice2Btn_ = new GlassButton();
            this.choice1Btn_ = new GlassButton();
            this.contentPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel_
            // 
            this.contentPanel_.BackColor = Color.Transparent;
            this.contentPanel_.BorderStyle = BorderStyle.FixedSingle;
            this.contentPanel_.Controls.Add(this.textDisplayControl_);
            this.contentPanel_.Controls.Add(this.choice2Btn_);
            this.contentPanel_.Controls.Add(this.choice1Btn_);
            this.contentPanel_.Location = new Point(0, 0);
            this.contentPanel_.Margin = new Padding(0);
            this.contentPanel_.Name = "contentPanel_";
            this.contentPanel_.Size = new Size(567, 323);
            this.contentPanel_.TabIndex = 2;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = Color.Transparent;
            this.textDisplayControl_.DisplayText = "<question>";
            this.textDisplayControl_.Location = new Point(17, 16);
            this.textDisplayControl_.MinimumSize = new Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new Size(532, 201);
            this.textDisplayControl_.TabIndex = 5;
            this.textDisplayControl_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // choice2Btn_
            // 
            this.choice2Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.choice2Btn_.BackColor = Color.SteelBlue;
            this.choice2Btn_.FadeOnFocus = true;
            this.choice2Btn_.Font = new Font("Tahoma", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.choice2Btn_.ForeColor = Color.Black;
            this.choice2Btn_.GlowColor = Color.GreenYellow;
            this.choice2Btn_.InnerBorderColor = Color.White;
            this.choice2Btn_.Location = new Point(286, 232);
            this.choice2Btn_.MinimumSize = new Size(120, 40);
            this.choice2Btn_.Name = "choice2Btn_";
            this.choice2Btn_.OuterBorderColor = Color.Black;
            this.choice2Btn_.ShineColor = Color.Transparent;
            this.choice2Btn_.Size = new Size(149, 40);
            this.choice2Btn_.TabIndex = 4;
            this.choice2Btn_.Text = "No";
            this.choice2Btn_.Click += new EventHandler(this.choice2Btn__Click);
            // 
            // choice1Btn_
            // 
            this.choice1Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.choice1Btn_.BackColor = Color.SteelBlue;
            this.choice1Btn_.FadeOnFocus = true;
            this.choice1Btn_.Font = new Font("Tahoma", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.choice1Btn_.ForeColor = Color.Black;
            this.choice1Btn_.GlowColor = Color.GreenYellow;
            this.choice1Btn_.InnerBorderColor = Color.White;
            this.choice1Btn_.Location = new Point(131, 232);
            this.choice1Btn_.MinimumSize = new Size(120, 40);
            this.choice1Btn_.Name = "choice1Btn_";
            this.choice1Btn_.OuterBorderColor = Color.Black;
            this.choice1Btn_.ShineColor = Color.Transparent;
            this.choice1Btn_.Size = new Size(149, 40);
            this.choice1Btn_.TabIndex = 3;
            this.choice1Btn_.Text = "Yes";
            this.choice1Btn_.Click += new EventHandler(this.choice1Btn__Click);
            // 
            // BooleanControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.contentPanel_);
            this.Name = "BooleanControl";
            this.Size = new Size(567, 323);
            this.contentPanel_.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
