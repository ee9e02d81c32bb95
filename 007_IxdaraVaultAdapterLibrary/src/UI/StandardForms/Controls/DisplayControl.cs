/*
 * Shows a single message centered in a white bordered panel, with no input of any kind; callers
 * can only replace the text.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Ixdara.Common.Controls;

namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls
	{
	public class DisplayControl: UserControl
		{
		#region Constructors

		/// <summary>
		/// Opaque stops this control painting its own background; the white panel placed at 0,0 at
		/// the control's full size draws instead.
		/// </summary>
		public DisplayControl ()
			{
			InitializeComponent ();

			DoubleBuffered = true;
			SetStyle (ControlStyles.Opaque, true);
			}

		#endregion
		#region Properties

		/// <summary>
		/// The property is write-only: the text goes straight to the inner display and cannot be
		/// read back through this control.
		/// </summary>
		public string DisplayText {set {textDisplayControl_.DisplayText = value;}}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes the component container when one exists, then lets the base class release the
		/// child controls.
		/// </summary>
		protected override void Dispose (bool disposing)
			{
			if (disposing && (components != null))
				{
				components.Dispose ();
				}

			base.Dispose (disposing);
			}

		#endregion

		#region Private methods

		/// <summary>
		/// Creates the panel and text display, sizes the panel to the whole control at 567 by 323,
		/// and places the text at 17,60 inside it, with layout suspended until both are configured.
		/// </summary>
		private void InitializeComponent ()
			{
			#region Controls setup


			#region contentPanel_

			contentPanel_ = new Panel ();
			textDisplayControl_ = new TextDisplayControl ();

			contentPanel_.SuspendLayout ();
			SuspendLayout ();

			contentPanel_.BackColor = Color.White;
			contentPanel_.BorderStyle = BorderStyle.FixedSingle;
			contentPanel_.Controls.Add (textDisplayControl_);
			contentPanel_.Location = new Point (0, 0);
			contentPanel_.Margin = new Padding (0);
			contentPanel_.Name = "contentPanel_";
			contentPanel_.Size = new Size (567, 323);
			contentPanel_.TabIndex = 4;

			#endregion

			#region textDisplayControl_

			textDisplayControl_.BackColor = System.Drawing.Color.White;
			textDisplayControl_.DisplayText = "<Message>";
			textDisplayControl_.Location = new Point (17, 60);
			textDisplayControl_.MessageFont = new System.Drawing.Font ("Tahoma", 16F);
			textDisplayControl_.MinimumSize = new Size (184, 78);
			textDisplayControl_.Name = "textDisplayControl_";
			textDisplayControl_.Size = new Size (531, 186);
			textDisplayControl_.TabIndex = 0;
			textDisplayControl_.TabStop = false;
			// MiddleCenter centers the message in its 531 by 186 area, unlike the bottom-left
			// message in the entry control.
			textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			#endregion

			#region DisplayControl

			AutoScaleDimensions = new SizeF (6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			// AutoSize with GrowAndShrink lets the control fit itself to the panel rather than
			// keep the designer size.
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			BackColor = Color.Transparent;
			Controls.Add (contentPanel_);
			Margin = new Padding (0);
			Name = "DisplayControl";
			Size = new Size (567, 323);
			contentPanel_.ResumeLayout (false);
			ResumeLayout (false);

			#endregion

			#endregion
			}

		#endregion

		#region Private variables

		private IContainer components = null;
		private System.Windows.Forms.Panel contentPanel_;
		private Ixdara.Common.Controls.TextDisplayControl textDisplayControl_;

		#endregion
		}
	}
