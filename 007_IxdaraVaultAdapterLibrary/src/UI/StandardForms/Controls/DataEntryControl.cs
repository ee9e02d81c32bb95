/*
 * Shows a message above a single-line text box and a Done button, and filters what is typed
 * according to the DataEntryType chosen at construction. KeyDown and KeyPress screen keystrokes
 * first. Every resulting text change then passes through one of the Format methods, which rewrites
 * the box and re-runs ValidateText so that Done is enabled once MinLength is met. Decimal entry
 * works like a till display: digits are appended only at the end, Backspace removes the last one,
 * and the text is reshaped with a fixed number of decimal places. Done and Enter hand the text on
 * through OnComplete, while the keypad image writes its result back into the box.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;

namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls
    {
	public class DataEntryControl: UserControl
		{
		#region Constructors

		/// <summary>
		/// Defaults to General, where text is not reformatted and only keystrokes beyond MaxLength
		/// are refused.
		/// </summary>
		public DataEntryControl ()
			: this (DataEntryType.General)
			{
			}

		public DataEntryControl (DataEntryType type)
			{
			entryType_ = type;

			InitializeComponent ();

			// With Opaque set, WinForms skips painting this control's background, so only the
			// child controls draw over it.
			DoubleBuffered = true;
			SetStyle (ControlStyles.Opaque, true);

			// Decimal text is centered; the other types keep the text box's default alignment.
			if (entryType_ == DataEntryType.DecimalNumber)
				entryTextBox_.TextAlign = HorizontalAlignment.Center;
			}

		#endregion
		#region Properties

		public string Message
			{
			get { return textDisplayControl_.DisplayText; }
			set { textDisplayControl_.DisplayText = value; ; }
			}

		public string DataEntry
			{
			set { entryTextBox_.Text = value; }
			get { return entryTextBox_.Text; }
			}

		/// <summary>
		/// Changing the limit re-runs ValidateText but does not trim text already in the box; the
		/// new limit applies from the next keystroke or text change.
		/// </summary>
		public int MaxLength
			{
			set
				{
				maxLength_ = value;
				ValidateText ();
				}

			get { return maxLength_; }
			}

		/// <summary>
		/// Setting the minimum re-evaluates the Done button at once: with MinLength 4 and three
		/// digits entered, it becomes disabled.
		/// </summary>
		public int MinLength
			{
			set
				{
				minLength_ = value;
				ValidateText ();
				}

			get { return minLength_; }
			}

		/// <summary>
		/// Decimalise reads this on each text change, so a new value reshapes decimal text only
		/// when the text next changes; the default is 2.
		/// </summary>
		public int DecimalPlaces
			{
			set { decimalPlaces_ = value; }
			get { return decimalPlaces_; }
			}


		/// <summary>
		/// Raised with the current text by the Done button and by Enter.
		/// </summary>
		public event Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryCompleteHandler OnComplete;

		#endregion

		#region Control event handlers

		private void okBtn__Click (object sender, EventArgs e)
			{
			OnComplete (entryTextBox_.Text);
			}

		/// <summary>
		/// Passes the current text, MaxLength, entry type and decimal places to KeypadForm and
		/// stores what it returns; that assignment raises TextChanged, so the result is reformatted
		/// like typed input.
		/// </summary>
		private void activeKeyboard__Click (object sender, EventArgs e)
			{
			entryTextBox_.Text = KeypadForm.Execute (entryTextBox_.Text, maxLength_, entryType_, decimalPlaces_);
			}

		/// <summary>
		/// Every change, whether typed, pasted or assigned, is normalised here. Writing Text inside
		/// this handler raises TextChanged again, so ignoreChanges_ turns that nested call into a
		/// no-op, and the finally clears the flag even if formatting throws.
		/// </summary>
		private void entryTextBox__TextChanged (object sender, EventArgs e)
			{
			if (!ignoreChanges_)
				{
				ignoreChanges_ = true;
				try
					{

					string contents;

					switch (entryType_)
						{
						case DataEntryType.Digits:        contents = FormatDigits (entryTextBox_.Text); break;
						case DataEntryType.Hexadecimal:   contents = FormatHex (entryTextBox_.Text); break;
						case DataEntryType.DecimalNumber: contents = FormatDecimal (entryTextBox_.Text); break;
						default:                          contents = FormatGeneral (entryTextBox_.Text); break;
						}

					// The box is rewritten only when formatting changed something, and the caret
					// then goes to the end, where decimal entry always types.
					if (entryTextBox_.Text != contents)
						{
						entryTextBox_.Text = contents;
						entryTextBox_.Select (entryTextBox_.Text.Length, 0);
						}

					ValidateText ();

					}
				finally
					{
					ignoreChanges_ = false;
					}
				}
			}


		/// <summary>
		/// Keeps digits only and stops after MaxLength of them: with MaxLength 4, "12a34567"
		/// becomes "1234".
		/// </summary>
		private string FormatDigits (string content)
			{
			string res = "";
			int dataLen = 0;
			foreach (char c in content)
				{
				if (dataLen < MaxLength)
					{
					if (char.IsDigit (c))
						{
						res += c; dataLen++;
						}
					}
				else
					break;
				}
			return res;
			}

		private string FormatDecimal (string content)
			{
			string res = "";
			// The point and leading zeros are dropped before the length count, so only significant
			// digits count toward MaxLength. Decimalise then adds back the zeros it needs for padding.
			string payload = content.Replace (".", "").TrimStart ('0');
			int dataLen = 0;

			foreach (char c in payload)
				{
				if (dataLen < MaxLength)
					{
					if (char.IsDigit (c))
						{
						res += c;
						dataLen++;
						}
					}
				else
					break;
				}

			// With two decimal places, "0.051" (a digit appended to "0.05") gives payload "51" and
			// comes back as "0.51".
			res = Decimalise (res);

			return res;
			}

		/// <summary>
		/// Keeps digits and A-F, upper-casing letters, and counts them against MaxLength; spaces
		/// are kept anywhere and never counted. With MaxLength 4, "ab 1g2c3" gives "AB 12".
		/// </summary>
		private string FormatHex (string content)
			{
			string res = "";
			int dataLen = 0;

			foreach (char c in content)
				{
				if (c == ' ')
					res += c;
				else
					{
					if (dataLen < MaxLength)
						{
						if (char.IsDigit (c))
							{
							res += c; dataLen++;
							}
						else if (char.IsLetter (c))
							{
							char upper = char.ToUpper (c);
							if ((upper >= 'A') && (upper <= 'F'))
								{
								res += upper; dataLen++;
								}
							}
						}
					}
				}

			return res;
			}


		private string FormatGeneral (string content)
			{
			return content;
			}

		/// <summary>
		/// Measures length the same way FieldSize does, ignoring the point and leading zeros for
		/// decimals and spaces for hex, and enables Done once that count reaches MinLength; with
		/// MinLength 0 an empty box already enables it. The returned state gates the Enter key.
		/// </summary>
		private bool ValidateText ()
			{
			if (entryType_ == DataEntryType.DecimalNumber)
				{
				string content = entryTextBox_.Text.Replace (".", "").TrimStart ('0');
				okBtn_.Enabled = (content.Length >= minLength_);
				}
			else if (entryType_ == DataEntryType.Hexadecimal)
				{
				String content = entryTextBox_.Text.Replace (" ", "").Trim ();
				okBtn_.Enabled = (content.Length >= minLength_);
				}
			else
				{
				okBtn_.Enabled = (entryTextBox_.Text.Length >= minLength_);
				}

			return okBtn_.Enabled;
			}


		/// <summary>
		/// This is the length KeyPress compares with MaxLength: "0.05" measures 1 and "AB 12"
		/// measures 4.
		/// </summary>
		protected virtual int FieldSize
			{
			get
				{
				int size;

				switch (entryType_)
					{
					case DataEntryType.Hexadecimal: size = entryTextBox_.Text.Replace (" ", "").Trim ().Length; break;
					case DataEntryType.DecimalNumber: size = SignificantDigits (entryTextBox_.Text); break;
					default: size = entryTextBox_.Text.Length; break;
					}

				return size;
				}
			}


		/// <summary>
		/// Screens printable keys before they reach the box, and setting Handled discards the key.
		/// Once FieldSize reaches MaxLength, only a space in hex entry still gets through.
		/// </summary>
		private void entryTextBox__KeyPress (object sender, KeyPressEventArgs e)
			{
			if (!char.IsControl (e.KeyChar))
				{
				if (FieldSize < maxLength_)
					{
					// Letters are upper-cased in place, so the box receives 'A' for 'a'; a space
					// passes, and anything outside A-F is dropped.
					if (entryType_ == DataEntryType.Hexadecimal)
						{
						if (!char.IsDigit (e.KeyChar))
							{
							e.KeyChar = char.ToUpper (e.KeyChar);
							if (e.KeyChar != ' ')
								{
								if ((e.KeyChar < 'A') || (e.KeyChar > 'F'))
									e.Handled = true;
								}
							}
						}
					else if (entryType_ != DataEntryType.General)
						{
						if (!char.IsDigit (e.KeyChar))
							e.Handled = true;
						else if (entryType_ == DataEntryType.DecimalNumber)
							{
							// Decimal digits are appended at the end whatever the caret position,
							// and the key is then swallowed so it is not also inserted at the
							// caret.
							entryTextBox_.AppendText (new string (e.KeyChar, 1));
							e.Handled = true;
							}
						}
					}
				else
					{
					if ((e.KeyChar != ' ') || (entryType_ != DataEntryType.Hexadecimal))
						e.Handled = true;
					}
				}
			else
				{
				// Control characters are discarded for decimal entry; Backspace and Delete are
				// handled in KeyDown instead.
				if (entryType_ == DataEntryType.DecimalNumber)
					e.Handled = true;
				}
			}

		private void entryTextBox__KeyDown (object sender, KeyEventArgs e)
			{
			switch (e.KeyCode)
				{
				case Keys.Return:
					// SuppressKeyPress keeps the Enter key from reaching KeyPress.
					e.Handled = true;
					e.SuppressKeyPress = true;
					// Enter completes entry only while the Done button would, once MinLength is met.
					if (ValidateText ())
						OnComplete (entryTextBox_.Text);
					break;


				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					// Arrow keys are blocked for decimal entry so the caret cannot leave the end
					// of the text.
					if (entryType_ == DataEntryType.DecimalNumber)
						{
						e.Handled = true;
						e.SuppressKeyPress = true;
						}
					break;

				case Keys.Back:
				case Keys.Delete:
					// Both keys drop the last character, and TextChanged then reshapes what is
					// left, so "0.51" becomes "0.5" and then "0.05".
					if (entryType_ == DataEntryType.DecimalNumber)
						{
						e.Handled = true;
						e.SuppressKeyPress = true;
						if (entryTextBox_.Text.Length > 0)
							entryTextBox_.Text = entryTextBox_.Text.Substring (0, entryTextBox_.Text.Length - 1);
						}

					break;

					default:
					break;
				}

			}

		private void entryTextBox__Enter (object sender, EventArgs e)
			{
			// Puts the caret at the end on focus, where decimal digits are appended.
			if (entryType_ == DataEntryType.DecimalNumber)
				{
				entryTextBox_.Select (entryTextBox_.Text.Length, 0);
				}
			}


		/// <summary>
		/// Counts digits after removing the point and leading zeros: "0.05" gives 1 and "10.00"
		/// gives 4.
		/// </summary>
		private int SignificantDigits (string text)
			{
			int res = text.Replace (".", "").TrimStart ('0').Length;
			return res;
			}

		/// <summary>
		/// Left-pads the digits with zeros to at least decimalPlaces_ + 1 so there is always an
		/// integer digit, then inserts the point decimalPlaces_ from the right. With two places,
		/// "5" becomes "005" and then "0.05", "12345" becomes "123.45", and an empty string becomes
		/// "0.00"; with zero places, empty becomes "0".
		/// </summary>
		private string Decimalise (string text)
			{
			string res = text;
			string payload = res.Replace (".", "").TrimStart ('0');

			while (payload.Length < (decimalPlaces_ + 1))
				payload = "0" + payload;

			if (decimalPlaces_ > 0)
				res = String.Format ("{0}.{1}", payload.Substring (0, payload.Length - decimalPlaces_), payload.Substring (payload.Length - decimalPlaces_, decimalPlaces_));
			else
				res = payload;

			return res;
			}

		#endregion

		#region Private fields

		/// <summary>
		/// Until the properties are set, minLength_ 0 and maxLength_ int.MaxValue impose no limits.
		/// </summary>
		private int minLength_ = 0;
		private int maxLength_ = int.MaxValue;
		private int decimalPlaces_ = 2;
		private DataEntryType entryType_ = DataEntryType.General;
		/// <summary>
		/// Set while TextChanged rewrites the box, so that its own assignment does not trigger
		/// formatting again.
		/// </summary>
		private bool ignoreChanges_ = false;

		#endregion

		#region Dispose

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
		/// Builds the child controls inside one bordered panel and wires the button, text box and
		/// keypad handlers. Layout stays suspended until every property is set, and the keypad
		/// image is read from this control's resources.
		/// </summary>
		private void InitializeComponent ()
			{
			ComponentResourceManager resources = new ComponentResourceManager (typeof (DataEntryControl));

			#region Controls setup

			contentPanel_ = new Panel ();
			textDisplayControl_ = new Ixdara.Common.Controls.TextDisplayControl ();
			okBtn_ = new Glass.GlassButton ();
			entryTextBox_ = new TextBox ();
			activeKeyboard_ = new PictureBox ();
			contentPanel_.SuspendLayout ();
			((ISupportInitialize) (activeKeyboard_)).BeginInit ();
			SuspendLayout ();


			#region contentPanel_

			contentPanel_.BackColor = Color.Transparent;
			contentPanel_.BorderStyle = BorderStyle.FixedSingle;
			contentPanel_.Controls.Add (textDisplayControl_);
			contentPanel_.Controls.Add (okBtn_);
			contentPanel_.Controls.Add (entryTextBox_);
			contentPanel_.Controls.Add (activeKeyboard_);
			contentPanel_.Location = new Point (0, 0);
			contentPanel_.Margin = new Padding (0);
			contentPanel_.Name = "contentPanel_";
			contentPanel_.Size = new Size (567, 323);
			contentPanel_.TabIndex = 1;

			#endregion


			#region textDisplayControl_

			textDisplayControl_.BackColor = System.Drawing.Color.Transparent;
			textDisplayControl_.DisplayText = "<Message>";
			textDisplayControl_.Location = new Point (27, 25);
			textDisplayControl_.MessageFont = new System.Drawing.Font ("Tahoma", 16F);
			textDisplayControl_.MinimumSize = new Size (184, 78);
			textDisplayControl_.Name = "textDisplayControl_";
			textDisplayControl_.Size = new Size (456, 134);
			textDisplayControl_.TabIndex = 5;
			textDisplayControl_.TabStop = false;
			textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

			#endregion


			#region okBtn_

			okBtn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			okBtn_.BackColor = System.Drawing.Color.SteelBlue;
			okBtn_.FadeOnFocus = true;
			okBtn_.Font = new System.Drawing.Font ("Tahoma", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
			okBtn_.ForeColor = System.Drawing.Color.Black;
			okBtn_.GlowColor = System.Drawing.Color.GreenYellow;
			okBtn_.InnerBorderColor = System.Drawing.Color.White;
			okBtn_.Location = new System.Drawing.Point (185, 232);
			okBtn_.MinimumSize = new System.Drawing.Size (120, 40);
			okBtn_.Name = "okBtn_";
			okBtn_.OuterBorderColor = System.Drawing.Color.Black;
			okBtn_.ShineColor = System.Drawing.Color.Transparent;
			okBtn_.Size = new System.Drawing.Size (140, 40);
			okBtn_.TabIndex = 3;
			okBtn_.Text = "Done";

			okBtn_.Click += new EventHandler (okBtn__Click);

			#endregion


			#region entryTextBox_

			entryTextBox_.BackColor = Color.LightSteelBlue;
			entryTextBox_.BorderStyle = BorderStyle.FixedSingle;
			entryTextBox_.CausesValidation = false;
			entryTextBox_.Font = new System.Drawing.Font ("Tahoma", 18F);
			entryTextBox_.Location = new Point (27, 165);
			entryTextBox_.Name = "entryTextBox_";
			entryTextBox_.Size = new Size (456, 36);
			entryTextBox_.TabIndex = 1;

			entryTextBox_.TextChanged += new EventHandler (entryTextBox__TextChanged);
			entryTextBox_.Enter += new EventHandler (entryTextBox__Enter);

			entryTextBox_.KeyDown += new KeyEventHandler (entryTextBox__KeyDown);
			entryTextBox_.KeyPress += new KeyPressEventHandler (entryTextBox__KeyPress);

			#endregion


			#region activeKeyboard_

			activeKeyboard_.BackColor = System.Drawing.Color.Transparent;
			activeKeyboard_.BackgroundImage = (Image) resources.GetObject ("activeKeyboard_.BackgroundImage");
			activeKeyboard_.BackgroundImageLayout = ImageLayout.Center;
			activeKeyboard_.Location = new System.Drawing.Point (489, 148);
			activeKeyboard_.Name = "activeKeyboard_";
			activeKeyboard_.Size = new System.Drawing.Size (64, 64);
			activeKeyboard_.TabIndex = 6;
			activeKeyboard_.TabStop = false;

			activeKeyboard_.Click += new EventHandler (activeKeyboard__Click);

			#endregion


			#region DataEntryControl

			AutoScaleDimensions = new SizeF (6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			BackColor = Color.Transparent;
			Controls.Add (contentPanel_);
			Margin = new Padding (0);
			Name = "DataEntryControl";
			Size = new Size (567, 323);
			contentPanel_.ResumeLayout (false);
			contentPanel_.PerformLayout ();
			((ISupportInitialize) (activeKeyboard_)).EndInit ();
			ResumeLayout (false);

			#endregion

			#endregion
			}

		#endregion

		#region Private variables

		private IContainer components = null;
		private System.Windows.Forms.Panel contentPanel_;
		private Glass.GlassButton okBtn_;
		private System.Windows.Forms.TextBox entryTextBox_;
		private Ixdara.Common.Controls.TextDisplayControl textDisplayControl_;
		private System.Windows.Forms.PictureBox activeKeyboard_;

		#endregion
		}
	}
