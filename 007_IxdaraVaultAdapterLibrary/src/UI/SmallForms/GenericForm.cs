/*
 * Supplies the small-screen details that GenericFormCore asks for: its cancel button, a fixed
 * location and a SmallWindow flag of true. The designer code builds a 426 by 309 form with one 40
 * by 40 "X" button at (372, 10). The form's closing and closed events are passed on to the core's
 * two-argument handlers.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Ixdara.Vault.AdapterLibrary.UI.CommonForms;
using Ixdara.Vault.AdapterLibrary.Properties;
using Glass;
#endregion

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms
{
    //==============================================================================
    /// <summary>
    /// The small console window (for pin pads and small screens); it hosts the small controls
    /// (398 by 235) that the dialog actions create when SmallWindow is true.
    /// </summary>
    internal class GenericForm : GenericFormCore
    {
        #region Constructors
        public GenericForm()
        {
            InitializeComponent();

            // Double buffering keeps the background image from flickering as the form repaints.
            DoubleBuffered = true;

            // Both flags start cleared, so a new form reports no cancelled action and no
            // foreground failure.
            LastActionCancelled = false;
            ForegroundWindowFailureDetected = false;
        }
        #endregion

        #region Implementation of Abstract Members of GenericFormCore
        protected override GlassButton CommonCancelButton
        {
            get { return cancelBtn_; }
        }

        protected override Point GetLocation()
        {
            // A fixed point, not derived from the form or screen size.
            return new Point(14, 60);
        }

        protected override bool SmallWindow
        {
            get { return true; }
        }

        /// <summary>
        /// The designer wires the X button's Click to this override, which adds nothing to the
        /// core's handling.
        /// </summary>
        protected override void Cancel_Click(object sender, EventArgs e)
        {
            base.Cancel_Click(sender, e);
        }

        #endregion
        #region Event Handlers

        private void GenericForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            OnFormClosing(sender, e);
        }

        private void GenericForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            OnFormClosed(sender, e);
        }

        #endregion

        #region Designer

        private GlassButton cancelBtn_;
        private IContainer components = null;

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
            this.cancelBtn_ = new Glass.GlassButton();
            this.SuspendLayout();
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
            this.cancelBtn_.TabIndex = 4;
            this.cancelBtn_.Text = "X";
            this.cancelBtn_.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // GenericForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::Ixdara.Vault.AdapterLibrary.Properties.Resources.Dialog_Background_Small;
            this.ClientSize = new System.Drawing.Size(426, 309);
            this.Controls.Add(this.cancelBtn_);
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GenericForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GenericForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.GenericForm_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion
    }
    //==============================================================================
}
