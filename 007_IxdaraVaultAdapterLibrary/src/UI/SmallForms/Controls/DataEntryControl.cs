/*
 * A user control that takes one line of typed input and hands it to OnComplete subscribers when
 * Done is clicked or Enter is pressed. The DataEntryType given at construction drives each step:
 * KeyPress filters keys, TextChanged rewrites the text through a per-type formatter, and
 * ValidateText enables Done once the entry reaches MinLength. The keyboard picture opens a keypad
 * with the same limits and writes its result back through DataEntry, so that text is formatted the
 * same way. In DecimalNumber mode the caret stays at the end and digits shift in from the right,
 * so with two places typing 1, 2, 3 shows 0.01, 0.12, then 1.23.
 */
using System;
using System.Windows.Forms;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;
using Ixdara.Vault.AdapterLibrary.UI.CommonForms;
using Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls;
using Ixdara.Vault.AdapterLibrary.UI.StandardForms;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls
{
	public partial class DataEntryControl : UserControl
    {
        /// <summary>
        /// Backing delegate for OnComplete; both the Done button and the Enter key invoke it with
        /// the current text.
        /// </summary>
        private DataEntryCompleteHandler onComplete_;

        public DataEntryControl()
            : this(DataEntryType.General)
        {
        }

        public DataEntryControl(DataEntryType type)
        {
            entryType_ = type;
            InitializeComponent();

            // Opaque stops the control painting its own background, and double buffering draws the
            // control off-screen before showing it.
            this.DoubleBuffered = true;
            SetStyle( ControlStyles.Opaque, true );

            // This comes after InitializeComponent because the text box is created there.
            if ( entryType_ == DataEntryType.DecimalNumber )
            {
                entryTextBox_.TextAlign = HorizontalAlignment.Center;
            }
		}

        public string Message
        {
            get { return textDisplayControl_.DisplayText; }
            set { textDisplayControl_.DisplayText = value; }
        }

        /// <summary>
        /// Setting a different value raises TextChanged, so assigned text is reformatted and
        /// revalidated just like typed text.
        /// </summary>
        public string DataEntry
        {
            get { return entryTextBox_.Text; }
            set { entryTextBox_.Text = value; }
        }

        public int MaxLength
        {
            get 
            { 
                return maxLength_; 
            }
            set 
            { 
                // Only MinLength is rechecked here; text already longer than the new limit stays
                // until a formatter trims it on a later change, and FormatGeneral never trims.
                maxLength_ = value;
                ValidateText();
            }
        }

        public int MinLength
        {
            get 
            { 
                return minLength_; 
            }
            set 
            { 
                minLength_ = value; 
                ValidateText();
            }
        }

        /// <summary>
        /// Read by the decimal formatter and the keypad; a new value takes effect at the next text
        /// change, and zero gives whole numbers with no point.
        /// </summary>
        public int DecimalPlaces
        {
            get { return decimalPlaces_; }
            set { decimalPlaces_ = value; }
        }

        public event DataEntryCompleteHandler OnComplete
        {
            add 
            {
                onComplete_ += value;
            }
            remove 
            { 
                onComplete_ -= value; 
            }
        }

        private int minLength_ = 0;
        /// <summary>
        /// Int32.MaxValue means there is no length limit until MaxLength is set.
        /// </summary>
        private int maxLength_ = Int32.MaxValue;
        private int decimalPlaces_ = 2;
        private DataEntryType entryType_ = DataEntryType.General;

        private void okBtn__Click( object sender, EventArgs e )
        {
            // Passes the text as shown, including any point or spaces the formatters put in.
            onComplete_( this.entryTextBox_.Text );
        }

        private void activeKeyboard__Click( object sender, EventArgs e )
        {
            // The keypad gets the current text and the same limits; assigning its result to
            // DataEntry sends it through the TextChanged formatting.
            DataEntry = KeypadForm.Execute( this.DataEntry, maxLength_, entryType_, decimalPlaces_ );
        }

        /// <summary>
        /// Set while TextChanged rewrites the text, because that write raises TextChanged again and
        /// would otherwise be formatted a second time from inside itself.
        /// </summary>
        private bool ignoreChanges_ = false;

        private void entryTextBox__TextChanged( object sender, EventArgs e )
        {
            if ( !ignoreChanges_ )
            {
                ignoreChanges_ = true;

                try
                {
                    string formattedText;

                    switch ( entryType_ )
                    {
                        case DataEntryType.Digits:
                            {
                                formattedText = FormatDigits( this.DataEntry );
                                break;
                            }
                        case DataEntryType.Hexadecimal:
                            {
                                formattedText = FormatHex( this.DataEntry );
                                break;
                            }

                        case DataEntryType.DecimalNumber:
                            {
                                formattedText = FormatDecimal( this.DataEntry );
                                break;
                            }
                        default:
                            {
                                formattedText = FormatGeneral( this.DataEntry );
                                break;
                            }
                    }

                    // The text is rewritten only when formatting changed it, and the caret is then
                    // moved to the end because replacing the text does not keep its position.
                    if ( this.DataEntry != formattedText )
                    {
                        this.DataEntry = formattedText;
                        entryTextBox_.Select( this.DataEntry.Length, 0 );
                    }

                    ValidateText();
                }
                finally
                {
                    // Cleared in finally so that later edits are still formatted even if a
                    // formatter throws.
                    ignoreChanges_ = false;
                }
            }
        }

        /// <summary>
        /// Keeps the first MaxLength digits and drops everything else; with MaxLength 3, "12a34"
        /// gives "123".
        /// </summary>
        private string FormatDigits( string content )
        {
            string formatted = "";
            int count = 0;

            foreach ( char c in content )
            {
                if ( count < MaxLength )
                {
                    if ( Char.IsDigit( c ) )
                    {
                        formatted += c;
                        count++;
                    }
                }
            }

            return formatted;
        }

        /// <summary>
        /// The point and leading zeros are stripped first so they do not count toward MaxLength.
        /// With two places, "000123" gives "123", shown as "1.23".
        /// </summary>
        private string FormatDecimal( string content )
        {
            string formatted = "";
            string temp = content.Replace( ".", "" ).TrimStart( new char[] { '0' } );
            int count = 0;

            foreach ( char c in temp )
            {
                if ( count < MaxLength )
                {
                    if ( Char.IsDigit( c ) )
                    {
                        formatted += c;
                        count++;
                    }
                }
            }

            formatted = Decimalise( formatted );

            return formatted;
        }

        /// <summary>
        /// Spaces are kept and not counted, letters are uppercased, and only 0-9 and A-F are kept
        /// up to MaxLength; with MaxLength 3, "ab 1g2" gives "AB 1".
        /// </summary>
        private string FormatHex( string content )
        {
            string formatted = "";
            int count = 0;

            foreach ( char c in content )
            {
                if ( c == ' ' )
                {
                    formatted += c;
                }
                else if ( count < MaxLength )
                {
                    if ( Char.IsDigit( c ) )
                    {
                        formatted += c;
                        count++;
                    }
                    else if ( Char.IsLetter( c ) )
                    {
                        char newC = Char.ToUpper( c );

                        if ( (newC >= 'A') && (newC <= 'F') )
                        {
                            formatted += newC;
                            count++;
                        }
                    }
                }
            }

            return formatted;
        }

        /// <summary>
        /// General input is returned unchanged.
        /// </summary>
        private string FormatGeneral( string content ) 
        {
            return content;
        }

        /// <summary>
        /// Counts the same units as FieldSize: significant digits for decimals ("0.05" counts 1),
        /// hex characters without spaces, otherwise every character. The Enter handler uses the
        /// result to decide whether to complete.
        /// </summary>
        private bool ValidateText()
        {
            if ( entryType_ == DataEntryType.DecimalNumber )
            {
                string text = entryTextBox_.Text.Replace( ".", "" ).TrimStart( new char[] { '0' } );
                okBtn_.Enabled = text.Length >= minLength_;
            }
            else if ( entryType_ == DataEntryType.Hexadecimal )
            {
                string text = this.entryTextBox_.Text.Replace( " ", "" ).Trim();
                okBtn_.Enabled = text.Length >= minLength_;
            }
            else
            {
                okBtn_.Enabled = this.entryTextBox_.Text.Length >= minLength_;
            }

            return okBtn_.Enabled;
        }

        /// <summary>
        /// KeyPress compares this with MaxLength before it accepts a printable key; hex spaces and
        /// the decimal point and leading zeros are left out, so they never use up the limit.
        /// </summary>
        protected virtual int FieldSize
        {
            get
            {
                int fieldSize;

                if ( entryType_ == DataEntryType.Hexadecimal )
                {
                    fieldSize = entryTextBox_.Text.Replace( " ", "" ).Trim().Length;
                }
                else if ( entryType_ == DataEntryType.DecimalNumber )
                {
                    fieldSize = SignificantDigits( entryTextBox_.Text );
                }
                else
                {
                    fieldSize = entryTextBox_.Text.Length;
                }

                return fieldSize;
            }
        }

        private void entryTextBox__KeyPress( object sender, KeyPressEventArgs e )
        {
            // Printable keys are filtered here; control characters go to the else branch at the
            // end.
            if ( !Char.IsControl( e.KeyChar ) )
            {
                if ( FieldSize < maxLength_ )
                {
                    if ( entryType_ == DataEntryType.Hexadecimal )
                    {
                        if ( !Char.IsDigit( e.KeyChar ) )
                        {
                            // Assigning KeyChar makes the box insert the uppercase letter; spaces
                            // pass as separators and letters beyond F are refused.
                            e.KeyChar = Char.ToUpper( e.KeyChar );

                            if ( e.KeyChar != ' ' )
                            {
                                if ( (e.KeyChar < 'A') || (e.KeyChar > 'F') )
                                {
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                    else if ( entryType_ != DataEntryType.General )
                    {
                        if ( !Char.IsDigit( e.KeyChar ) )
                        {
                            e.Handled = true;
                        }
                        else if ( entryType_ == DataEntryType.DecimalNumber )
                        {
                            // A decimal digit is appended at the end rather than at the caret, and
                            // the default insert is cancelled; the append raises TextChanged,
                            // which moves the point, so "1.23" followed by 4 becomes "12.34".
                            entryTextBox_.AppendText( new string( e.KeyChar, 1 ) );
                            e.Handled = true;
                        }

                        // else allow key
                    }
                    // else allow key
                }
                else
                {
                    // At the limit every printable key is refused except a space in hex mode,
                    // which adds no counted character.
                    if ( e.KeyChar != ' ' || entryType_ != DataEntryType.Hexadecimal )
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                // Allow backspace, but not cut / paste
                if ( entryType_ == DataEntryType.DecimalNumber )
                {
                    // In decimal mode every control character that reaches KeyPress is swallowed;
                    // backspace does not arrive here because KeyDown has already set
                    // SuppressKeyPress for it.
                    e.Handled = true;
                }
            }
        }

        private void entryTextBox__KeyDown( object sender, KeyEventArgs e )
        {
            switch ( e.KeyCode )
            {
                case Keys.Enter:
                    {
                        // Suppressing the key stops it from acting on the text box itself.
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        // Completes only while Done would, i.e. once the entry meets MinLength.
                        if ( ValidateText() )
                        {
                            onComplete_( this.entryTextBox_.Text );
                        }
                        break;
                    }
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    {
                        // Arrow keys are blocked in decimal mode so the caret stays at the end,
                        // where digits are appended.
                        if ( entryType_ == DataEntryType.DecimalNumber )
                        {
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                        break;
                    }
                case Keys.Back:
                case Keys.Delete:
                    {
                        if ( entryType_ == DataEntryType.DecimalNumber )
                        {
                            e.Handled = true;
                            e.SuppressKeyPress = true;

                            // Backspace and Delete both drop the last character wherever the caret
                            // is, and TextChanged then reformats: "12.34" becomes "12.3", shown as
                            // "1.23".
                            if ( this.entryTextBox_.Text.Length > 0 )
                            {
                                this.entryTextBox_.Text = this.entryTextBox_.Text.Substring( 0, this.entryTextBox_.Text.Length - 1 );
                            }
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void entryTextBox__Enter( object sender, EventArgs e )
        {
            if ( entryType_ == DataEntryType.DecimalNumber )
            {
                // Entering the box puts the caret at the end, which is where decimal digits are
                // added.
                entryTextBox_.Select( entryTextBox_.Text.Length, 0 );
            }
        }

        /// <summary>
        /// For example "0.05" gives 1, "10.00" gives 4 and "0.00" gives 0.
        /// </summary>
        private int SignificantDigits( string text )
        {
            return text.Replace( ".", "" ).TrimStart( new char[] { '0' } ).Length;
        }

        /// <summary>
        /// Pads with leading zeros to at least DecimalPlaces + 1 digits, so there is always a digit
        /// before the point, and then splits off the last DecimalPlaces digits; with two places "5"
        /// becomes "005" and then "0.05", and "" becomes "0.00".
        /// </summary>
        private string Decimalise( string text )
        {
            string formatted = text;
            string digits = formatted.Replace( ".", "" ).TrimStart( new char[] { '0' } );

            while ( digits.Length < (decimalPlaces_ + 1) )
            {
                digits = "0" + digits;
            }

            if ( decimalPlaces_ > 0 )
            {
                formatted = String.Format( "{0}.{1}", digits.Substring( 0, digits.Length - decimalPlaces_ ), digits.Substring( digits.Length - decimalPlaces_, decimalPlaces_ ) );
            }
            else
            {
                // With zero places the padding still leaves at least "0", so empty input shows as
                // 0.
                formatted = digits;
            }

            return formatted;
        }
	}
}
