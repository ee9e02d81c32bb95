/*
 * A touch keypad dialog that builds a string in a read-only text box from on-screen button clicks,
 * limited by an entry type and a maximum length. Execute creates the form, seeds the text, shows
 * it modally and returns the edited text only when Enter closes it with OK. Character buttons all
 * route to Key_Click, while Del, Space, Caps, More and Enter have their own handlers. Key_Click
 * and the Space handler check FieldSize against the text box's MaxLength before adding anything.
 * In DecimalNumber mode every added or deleted digit is reformatted by Decimalise, so the point
 * stays decimalPlaces_ digits from the right.
 */
using System;
using Glass;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdara.Vault.AdapterLibrary.UI.CommonForms;

namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms
{
    public class KeypadForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Count of digits kept after the point in DecimalNumber mode, read by Decimalise on every
        /// keypress and delete.
        /// </summary>
        private int decimalPlaces_;
        private Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryType entryType_;
        /// <summary>
        /// Starts true to match the upper-case labels set in InitializeComponent. Key_Click types a
        /// button's first label character, so flipping this changes which case gets typed.
        /// </summary>
        private Boolean upperCase_ = true;
        /// <summary>
        /// ReadOnly in the designer, so its text changes only through the handlers here. Its
        /// MaxLength is compared against FieldSize rather than the raw text length.
        /// </summary>
        private System.Windows.Forms.TextBox entryTextBox_;
        /// <summary>
        /// Labelled "1" and wired to Key_Click, so it types a digit like the other number keys.
        /// </summary>
        private GlassButton cancelBtn_;
        private GlassButton glassButton1;
        private GlassButton glassButton2;
        private GlassButton glassButton3;
        private GlassButton glassButton4;
        private GlassButton glassButton5;
        private GlassButton glassButton6;
        private GlassButton glassButton7;
        private GlassButton glassButton8;
        private GlassButton glassButton9;
        private GlassButton delBtn_;
        private GlassButton glassButton11;
        private GlassButton glassButton12;
        private GlassButton glassButton13;
        private GlassButton glassButton14;
        private GlassButton glassButton15;
        private GlassButton glassButton16;
        private GlassButton glassButton17;
        private GlassButton eBtn_;
        private GlassButton glassButton19;
        private GlassButton glassButton20;
        private GlassButton glassButton22;
        private GlassButton glassButton23;
        private GlassButton glassButton24;
        private GlassButton glassButton25;
        private GlassButton glassButton26;
        private GlassButton fBtn_;
        private GlassButton dBtn_;
        private GlassButton glassButton29;
        private GlassButton aBtn_;
        private GlassButton enterBtn_;
        private GlassButton capsBtn_;
        private GlassButton glassButton45;
        private GlassButton glassButton21;
        private GlassButton glassButton34;
        private GlassButton glassButton35;
        private GlassButton glassButton36;
        private GlassButton bBtn_;
        private GlassButton glassButton38;
        private GlassButton cBtn_;
        private GlassButton glassButton40;
        private GlassButton glassButton43;
        private GlassButton glassButton47;
        /// <summary>
        /// Designer container, disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GlassButton moreBtn_;
        private GlassButton glassButton41;
        /// <summary>
        /// Symbol keys, hidden at start and placed at the same location and size as alphaPanel_, so
        /// only one of the two panels is visible at a time.
        /// </summary>
        private System.Windows.Forms.Panel morePanel_;
        private GlassButton glassButton10;
        private GlassButton glassButton32;
        private GlassButton glassButton42;
        private GlassButton glassButton49;
        private GlassButton glassButton55;
        private GlassButton glassButton56;
        private GlassButton glassButton57;
        private GlassButton glassButton78;
        private GlassButton glassButton79;
        private GlassButton glassButton80;
        private GlassButton glassButton81;
        private GlassButton glassButton82;
        private GlassButton glassButton83;
        private GlassButton glassButton84;
        private GlassButton glassButton85;
        private GlassButton glassButton86;
        private GlassButton glassButton87;
        private GlassButton glassButton89;
        private GlassButton glassButton90;
        private GlassButton glassButton91;
        private GlassButton glassButton92;
        private GlassButton glassButton93;
        private GlassButton glassButton94;
        private GlassButton glassButton95;
        private GlassButton glassButton96;
        private GlassButton glassButton98;
        private GlassButton glassButton99;
        private GlassButton glassButton102;
        private GlassButton glassButton108;
        private GlassButton glassButton109;
        private GlassButton glassButton110;
        private GlassButton glassButton46;
        private GlassButton glassButton33;
        private GlassButton glassButton97;
        private GlassButton glassButton88;
        /// <summary>
        /// Letter keys plus some punctuation. Caps relabels its children, and Hexadecimal mode
        /// filters them by first character.
        /// </summary>
        private System.Windows.Forms.Panel alphaPanel_;
        private GlassButton spaceBtn_;

        #region Constructor

        public KeypadForm(int maxLength, Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryType entryType, int decimalPlaces)
        {
            // Must run first, because every control field is null until the designer code creates
            // it.
            InitializeComponent();

            DoubleBuffered = true;
            
            this.entryTextBox_.MaxLength = maxLength;
            this.entryType_ = entryType;

            decimalPlaces_ = decimalPlaces;

            // Every non-General mode leaves only the digit row and Del/Enter active, so Key_Click
            // never sees letters or symbols unless a branch below re-enables them.
            if (entryType_ != Definitions.DataEntryType.General)
            {
                this.alphaPanel_.Enabled = false;
                this.morePanel_.Enabled = false;
                this.capsBtn_.Enabled = false;
                this.moreBtn_.Enabled = false;
                this.spaceBtn_.Enabled = false;
            }

            if (entryType_ == Definitions.DataEntryType.DecimalNumber)
            {
                entryTextBox_.TextAlign = HorizontalAlignment.Right;
            }
            // Hexadecimal re-enables the letter panel but disables each key whose first character
            // is outside A–F, including its punctuation keys. Caps and More stay disabled, so the
            // labels stay upper case.
            if (entryType_ == Definitions.DataEntryType.Hexadecimal)
            {
                alphaPanel_.Enabled = true;
                GlassButton btn;
                foreach(Control ctrl in alphaPanel_.Controls)
                {
                    btn = ctrl as GlassButton;
                    if(btn != null)
                    {
                        if(btn.Text[0]<'A' || btn.Text[0]>'F')
                        {
                            btn.Enabled = false;
                        }
                    }
                }
                spaceBtn_.Enabled = true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A plain pass-through to the text box. A value set here is not run through Decimalise,
        /// even in DecimalNumber mode.
        /// </summary>
        public string KeypadText
        {
            set
            {
                this.entryTextBox_.Text = value;
            }

            get
            {
                return this.entryTextBox_.Text;
            }
        }

        /// <summary>
        /// The form is disposed by the using block, so KeypadText is read before it closes. Any
        /// result other than OK, such as closing from the title bar, returns initialText unchanged.
        /// </summary>
        public static string Execute(string initialText, int maxLength, Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryType entryType, int decimalPlaces)
        {
            using (KeypadForm keypad = new KeypadForm(maxLength, entryType, decimalPlaces))
            {
                keypad.KeypadText = initialText;
                if (keypad.ShowDialog() == DialogResult.OK)
                {
                    return keypad.KeypadText;
                }
            }
            return initialText;
        }

        /// <summary>
        /// Measures how much of MaxLength is used, and the measure depends on the mode. In
        /// Hexadecimal, "AB CD" counts 4 because spaces are stripped. In DecimalNumber, "0.05"
        /// counts 1 through SignificantDigits. In General, every character counts, spaces included.
        /// </summary>
        protected virtual int FieldSize
        {
            get
            {
                int length;
                switch (entryType_)
                {

                    case Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryType.Hexadecimal:
                        length = this.entryTextBox_.Text.Replace(" ", "").Trim().Length;
                        break;
                    case Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryType.DecimalNumber:
                        length = SignificantDigits(this.entryTextBox_.Text);
                        break;
                    default:
                        length = this.entryTextBox_.Text.Length;
                        break;
                }
                return length;
            }
        }

        /// <summary>
        /// Ignores the click once FieldSize has reached MaxLength. Only the first character of the
        /// button label is ever used.
        /// </summary>
        private void Key_Click(object sender, System.EventArgs e)
        {
            if (sender is GlassButton)
            {
                GlassButton s = sender as GlassButton;
                char c = s.Text[0];
                if (this.FieldSize < entryTextBox_.MaxLength)
                {
                    // For the key labelled "&&" (doubled for WinForms mnemonic escaping), this
                    // yields a single '&'.
                    String tt = new string(s.Text[0], 1);

                    // Outside DecimalNumber mode, digits are always appended. Other characters are
                    // appended only in General mode, or in Hexadecimal mode when they fall within
                    // A–F.
                    if (entryType_ != Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryType.DecimalNumber)
                    {
                        if (Char.IsDigit(c))
                        {
                            this.entryTextBox_.AppendText(tt);
                        }
                        else if (entryType_ == Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryType.General)
                        {
                            this.entryTextBox_.AppendText(tt);
                        }
                        else if (entryType_ == Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryType.Hexadecimal)
                        {
                            // The range test uses an upper-cased copy of the character, while tt
                            // still holds the label character as shown.
                            c = Char.ToUpper(c);
                            if (c >= 'A' && c <= 'F') //hex only
                            {
                                this.entryTextBox_.AppendText(tt);
                            }
                        }
                    }
                    else
                    {
                        // Append first and then reformat the whole string. With decimalPlaces_ 2,
                        // "1.23" plus "4" becomes "1.234", whose digits "1234" give "12.34".
                        this.entryTextBox_.AppendText(tt);
                        entryTextBox_.Text = Decimalise(entryTextBox_.Text);
                    }
                    // Assigning Text moves the caret, so it is put back at the end before focus
                    // returns.
                    this.entryTextBox_.Select(this.entryTextBox_.Text.Length, 0);
                    entryTextBox_.Focus();
                }
            }
        }

        /// <summary>
        /// Toggles both panels together. Because they start in opposite states, exactly one of them
        /// stays visible.
        /// </summary>
        private void moreBtn__Click(object sender, EventArgs e)
        {
            this.morePanel_.Visible = !this.morePanel_.Visible;
            this.alphaPanel_.Visible = !this.alphaPanel_.Visible;
        }

        /// <summary>
        /// If the symbol panel is showing, it first switches back to letters so the case change is
        /// visible. It then relabels every control in alphaPanel_. Symbol labels are unaffected by
        /// ToLower and ToUpper.
        /// </summary>
        private void capsBtn__Click(object sender, EventArgs e)
        {
            if (!alphaPanel_.Visible)
            {
                moreBtn__Click(null, null);
            }
            upperCase_ = !upperCase_;

            foreach (Control c in this.alphaPanel_.Controls)
            {
                if (!upperCase_)
                {
                    c.Text = c.Text.ToLower();
                }
                else
                {
                    c.Text = c.Text.ToUpper();
                }
            }
        }

        /// <summary>
        /// Setting DialogResult on a modally shown form closes it, and Execute then returns the
        /// text.
        /// </summary>
        private void enterBtn__Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Does nothing on empty text. In DecimalNumber mode with 2 places, "12.34" loses its last
        /// character to "12.3", and Decimalise turns digits "123" into "1.23".
        /// </summary>
        private void delBtn__Click(object sender, EventArgs e)
        {
            if (entryTextBox_.Text.Length > 0)
            {
                entryTextBox_.Text = entryTextBox_.Text.Substring(0, entryTextBox_.Text.Length - 1);
                if (entryType_ == Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions.DataEntryType.DecimalNumber)
                {
                    entryTextBox_.Text = Decimalise(entryTextBox_.Text);
                }
                this.entryTextBox_.Select(this.entryTextBox_.Text.Length, 0);
                entryTextBox_.Focus();
            }
        }

        /// <summary>
        /// Removes points and leading zeros before counting. For example, "00.50" becomes "0050",
        /// then "50", giving 2.
        /// </summary>
        private int SignificantDigits(string text)
        {
            return text.Replace(".", "").TrimStart(new char[] { '0' }).Length;
        }

        /// <summary>
        /// Rebuilds the number from its digits alone, so any points already in the text are
        /// discarded.
        /// </summary>
        private string Decimalise(string text)
        {
            string decimalString = text;
            string digits = decimalString.Replace(".", "").TrimStart(new char[] { '0' });
            // Pads so there is always at least one digit before the point. With 2 places, "5"
            // becomes "005" and formats as "0.05". Empty input pads to "000" and formats as
            // "0.00".
            while (digits.Length < decimalPlaces_ + 1)
            {
                digits = "0" + digits;
            }
            if (decimalPlaces_ > 0)
            {
                decimalString = String.Format(
                    "{0}.{1}",
                    digits.Substring(0, digits.Length - decimalPlaces_),
                    digits.Substring(digits.Length - decimalPlaces_, decimalPlaces_));
            }
            else
            {
                // With zero places the trimmed, padded digits are returned. For example, "007"
                // becomes "7", and empty input becomes "0".
                decimalString = digits;
            }
            return decimalString;
        }

        /// <summary>
        /// Spaces are only added in General and Hexadecimal modes. In Hexadecimal mode they do not
        /// count toward FieldSize; in General mode none is added once FieldSize reaches MaxLength.
        /// </summary>
        private void spaceBtn__Click(object sender, EventArgs e)
        {
            // DecimalNumber and any other entry type fall through the switch without doing
            // anything, and focus is not restored.
            switch(entryType_)
            {
                case Definitions.DataEntryType.Hexadecimal:
                case Definitions.DataEntryType.General:
                    if (entryType_ == Definitions.DataEntryType.Hexadecimal || this.FieldSize < entryTextBox_.MaxLength)
                    {
                        entryTextBox_.AppendText(" ");
                    }
                    entryTextBox_.Focus();
                    break;                
            }
         }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose releases the designer components. The base class then
            // handles the controls themselves.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Every character key's Click is wired to Key_Click, and both panels sit
        /// at (22,101) with size 550×141. The panels are added to the form after the digit row and
        /// function keys.
        /// </summary>
        private void InitializeComponent()
        {
            this.entryTextBox_ = new System.Windows.Forms.TextBox();
            this.glassButton41 = new Glass.GlassButton();
            this.moreBtn_ = new Glass.GlassButton();
            this.glassButton21 = new Glass.GlassButton();
            this.glassButton34 = new Glass.GlassButton();
            this.glassButton35 = new Glass.GlassButton();
            this.glassButton36 = new Glass.GlassButton();
            this.bBtn_ = new Glass.GlassButton();
            this.glassButton38 = new Glass.GlassButton();
            this.cBtn_ = new Glass.GlassButton();
            this.glassButton40 = new Glass.GlassButton();
            this.glassButton43 = new Glass.GlassButton();
            this.glassButton47 = new Glass.GlassButton();
            this.glassButton45 = new Glass.GlassButton();
            this.capsBtn_ = new Glass.GlassButton();
            this.enterBtn_ = new Glass.GlassButton();
            this.glassButton22 = new Glass.GlassButton();
            this.glassButton23 = new Glass.GlassButton();
            this.glassButton24 = new Glass.GlassButton();
            this.glassButton25 = new Glass.GlassButton();
            this.glassButton26 = new Glass.GlassButton();
            this.fBtn_ = new Glass.GlassButton();
            this.dBtn_ = new Glass.GlassButton();
            this.glassButton29 = new Glass.GlassButton();
            this.aBtn_ = new Glass.GlassButton();
            this.glassButton11 = new Glass.GlassButton();
            this.glassButton12 = new Glass.GlassButton();
            this.glassButton13 = new Glass.GlassButton();
            this.glassButton14 = new Glass.GlassButton();
            this.glassButton15 = new Glass.GlassButton();
            this.glassButton16 = new Glass.GlassButton();
            this.glassButton17 = new Glass.GlassButton();
            this.eBtn_ = new Glass.GlassButton();
            this.glassButton19 = new Glass.GlassButton();
            this.glassButton20 = new Glass.GlassButton();
            this.delBtn_ = new Glass.GlassButton();
            this.glassButton9 = new Glass.GlassButton();
            this.glassButton8 = new Glass.GlassButton();
            this.glassButton7 = new Glass.GlassButton();
            this.glassButton6 = new Glass.GlassButton();
            this.glassButton5 = new Glass.GlassButton();
            this.glassButton4 = new Glass.GlassButton();
            this.glassButton3 = new Glass.GlassButton();
            this.glassButton2 = new Glass.GlassButton();
            this.glassButton1 = new Glass.GlassButton();
            this.cancelBtn_ = new Glass.GlassButton();
            this.morePanel_ = new System.Windows.Forms.Panel();
            this.glassButton97 = new Glass.GlassButton();
            this.glassButton98 = new Glass.GlassButton();
            this.glassButton99 = new Glass.GlassButton();
            this.glassButton102 = new Glass.GlassButton();
            this.glassButton108 = new Glass.GlassButton();
            this.glassButton109 = new Glass.GlassButton();
            this.glassButton110 = new Glass.GlassButton();
            this.glassButton88 = new Glass.GlassButton();
            this.glassButton89 = new Glass.GlassButton();
            this.glassButton96 = new Glass.GlassButton();
            this.glassButton95 = new Glass.GlassButton();
            this.glassButton94 = new Glass.GlassButton();
            this.glassButton93 = new Glass.GlassButton();
            this.glassButton92 = new Glass.GlassButton();
            this.glassButton91 = new Glass.GlassButton();
            this.glassButton90 = new Glass.GlassButton();
            this.glassButton78 = new Glass.GlassButton();
            this.glassButton79 = new Glass.GlassButton();
            this.glassButton80 = new Glass.GlassButton();
            this.glassButton81 = new Glass.GlassButton();
            this.glassButton83 = new Glass.GlassButton();
            this.glassButton84 = new Glass.GlassButton();
            this.glassButton85 = new Glass.GlassButton();
            this.glassButton86 = new Glass.GlassButton();
            this.glassButton82 = new Glass.GlassButton();
            this.glassButton10 = new Glass.GlassButton();
            this.glassButton32 = new Glass.GlassButton();
            this.glassButton42 = new Glass.GlassButton();
            this.glassButton49 = new Glass.GlassButton();
            this.glassButton55 = new Glass.GlassButton();
            this.glassButton56 = new Glass.GlassButton();
            this.glassButton57 = new Glass.GlassButton();
            this.glassButton87 = new Glass.GlassButton();
            this.glassButton46 = new Glass.GlassButton();
            this.glassButton33 = new Glass.GlassButton();
            this.alphaPanel_ = new System.Windows.Forms.Panel();
            this.spaceBtn_ = new Glass.GlassButton();
            this.morePanel_.SuspendLayout();
            this.alphaPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // entryTextBox_
            // 
            this.entryTextBox_.BackColor = System.Drawing.Color.LightSteelBlue;
            this.entryTextBox_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.entryTextBox_.Font = new System.Drawing.Font("Tahoma", 20F);
            this.entryTextBox_.Location = new System.Drawing.Point(12, 8);
            this.entryTextBox_.Name = "entryTextBox_";
            this.entryTextBox_.ReadOnly = true;
            this.entryTextBox_.Size = new System.Drawing.Size(560, 40);
            this.entryTextBox_.TabIndex = 2;
            this.entryTextBox_.TabStop = false;
            // 
            // glassButton41
            // 
            this.glassButton41.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton41.BackColor = System.Drawing.Color.DimGray;
            this.glassButton41.FadeOnFocus = true;
            this.glassButton41.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton41.ForeColor = System.Drawing.Color.Black;
            this.glassButton41.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton41.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton41.Location = new System.Drawing.Point(473, 0);
            this.glassButton41.Name = "glassButton41";
            this.glassButton41.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton41.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton41.Size = new System.Drawing.Size(46, 46);
            this.glassButton41.TabIndex = 65;
            this.glassButton41.TabStop = false;
            this.glassButton41.Text = "\\";
            this.glassButton41.Click += new System.EventHandler(this.Key_Click);
            // 
            // moreBtn_
            // 
            this.moreBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.moreBtn_.BackColor = System.Drawing.Color.WhiteSmoke;
            this.moreBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.moreBtn_.ForeColor = System.Drawing.Color.Black;
            this.moreBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.moreBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.moreBtn_.Location = new System.Drawing.Point(89, 242);
            this.moreBtn_.Name = "moreBtn_";
            this.moreBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.moreBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.moreBtn_.Size = new System.Drawing.Size(93, 46);
            this.moreBtn_.TabIndex = 64;
            this.moreBtn_.TabStop = false;
            this.moreBtn_.Text = "More";
            this.moreBtn_.Click += new System.EventHandler(this.moreBtn__Click);
            // 
            // glassButton21
            // 
            this.glassButton21.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton21.BackColor = System.Drawing.Color.DimGray;
            this.glassButton21.FadeOnFocus = true;
            this.glassButton21.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton21.ForeColor = System.Drawing.Color.Black;
            this.glassButton21.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton21.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton21.Location = new System.Drawing.Point(410, 94);
            this.glassButton21.Name = "glassButton21";
            this.glassButton21.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton21.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton21.Size = new System.Drawing.Size(46, 46);
            this.glassButton21.TabIndex = 63;
            this.glassButton21.TabStop = false;
            this.glassButton21.Text = ".";
            this.glassButton21.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton34
            // 
            this.glassButton34.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton34.BackColor = System.Drawing.Color.DimGray;
            this.glassButton34.FadeOnFocus = true;
            this.glassButton34.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton34.ForeColor = System.Drawing.Color.Black;
            this.glassButton34.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton34.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton34.Location = new System.Drawing.Point(316, 94);
            this.glassButton34.Name = "glassButton34";
            this.glassButton34.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton34.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton34.Size = new System.Drawing.Size(46, 46);
            this.glassButton34.TabIndex = 61;
            this.glassButton34.TabStop = false;
            this.glassButton34.Text = "M";
            this.glassButton34.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton35
            // 
            this.glassButton35.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton35.BackColor = System.Drawing.Color.DimGray;
            this.glassButton35.FadeOnFocus = true;
            this.glassButton35.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton35.ForeColor = System.Drawing.Color.Black;
            this.glassButton35.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton35.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton35.Location = new System.Drawing.Point(269, 94);
            this.glassButton35.Name = "glassButton35";
            this.glassButton35.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton35.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton35.Size = new System.Drawing.Size(46, 46);
            this.glassButton35.TabIndex = 60;
            this.glassButton35.TabStop = false;
            this.glassButton35.Text = "N";
            this.glassButton35.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton36
            // 
            this.glassButton36.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton36.BackColor = System.Drawing.Color.DimGray;
            this.glassButton36.FadeOnFocus = true;
            this.glassButton36.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton36.ForeColor = System.Drawing.Color.Black;
            this.glassButton36.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton36.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton36.Location = new System.Drawing.Point(504, 94);
            this.glassButton36.Name = "glassButton36";
            this.glassButton36.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton36.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton36.Size = new System.Drawing.Size(46, 46);
            this.glassButton36.TabIndex = 59;
            this.glassButton36.TabStop = false;
            this.glassButton36.Text = "?";
            this.glassButton36.Click += new System.EventHandler(this.Key_Click);
            // 
            // bBtn_
            // 
            this.bBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bBtn_.BackColor = System.Drawing.Color.DimGray;
            this.bBtn_.FadeOnFocus = true;
            this.bBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bBtn_.ForeColor = System.Drawing.Color.Black;
            this.bBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.bBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.bBtn_.Location = new System.Drawing.Point(222, 94);
            this.bBtn_.Name = "bBtn_";
            this.bBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.bBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.bBtn_.Size = new System.Drawing.Size(46, 46);
            this.bBtn_.TabIndex = 58;
            this.bBtn_.TabStop = false;
            this.bBtn_.Text = "B";
            this.bBtn_.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton38
            // 
            this.glassButton38.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton38.BackColor = System.Drawing.Color.DimGray;
            this.glassButton38.FadeOnFocus = true;
            this.glassButton38.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton38.ForeColor = System.Drawing.Color.Black;
            this.glassButton38.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton38.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton38.Location = new System.Drawing.Point(175, 94);
            this.glassButton38.Name = "glassButton38";
            this.glassButton38.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton38.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton38.Size = new System.Drawing.Size(46, 46);
            this.glassButton38.TabIndex = 57;
            this.glassButton38.TabStop = false;
            this.glassButton38.Text = "V";
            this.glassButton38.Click += new System.EventHandler(this.Key_Click);
            // 
            // cBtn_
            // 
            this.cBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.cBtn_.BackColor = System.Drawing.Color.DimGray;
            this.cBtn_.FadeOnFocus = true;
            this.cBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cBtn_.ForeColor = System.Drawing.Color.Black;
            this.cBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.cBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.cBtn_.Location = new System.Drawing.Point(128, 94);
            this.cBtn_.Name = "cBtn_";
            this.cBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.cBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.cBtn_.Size = new System.Drawing.Size(46, 46);
            this.cBtn_.TabIndex = 56;
            this.cBtn_.TabStop = false;
            this.cBtn_.Text = "C";
            this.cBtn_.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton40
            // 
            this.glassButton40.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton40.BackColor = System.Drawing.Color.DimGray;
            this.glassButton40.FadeOnFocus = true;
            this.glassButton40.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton40.ForeColor = System.Drawing.Color.Black;
            this.glassButton40.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton40.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton40.Location = new System.Drawing.Point(81, 94);
            this.glassButton40.Name = "glassButton40";
            this.glassButton40.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton40.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton40.Size = new System.Drawing.Size(46, 46);
            this.glassButton40.TabIndex = 55;
            this.glassButton40.TabStop = false;
            this.glassButton40.Text = "X";
            this.glassButton40.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton43
            // 
            this.glassButton43.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton43.BackColor = System.Drawing.Color.DimGray;
            this.glassButton43.FadeOnFocus = true;
            this.glassButton43.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton43.ForeColor = System.Drawing.Color.Black;
            this.glassButton43.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton43.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton43.Location = new System.Drawing.Point(34, 94);
            this.glassButton43.Name = "glassButton43";
            this.glassButton43.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton43.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton43.Size = new System.Drawing.Size(46, 46);
            this.glassButton43.TabIndex = 54;
            this.glassButton43.TabStop = false;
            this.glassButton43.Text = "Z";
            this.glassButton43.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton47
            // 
            this.glassButton47.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton47.BackColor = System.Drawing.Color.DimGray;
            this.glassButton47.FadeOnFocus = true;
            this.glassButton47.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton47.ForeColor = System.Drawing.Color.Black;
            this.glassButton47.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton47.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton47.Location = new System.Drawing.Point(457, 94);
            this.glassButton47.Name = "glassButton47";
            this.glassButton47.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton47.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton47.Size = new System.Drawing.Size(46, 46);
            this.glassButton47.TabIndex = 53;
            this.glassButton47.TabStop = false;
            this.glassButton47.Text = "/";
            this.glassButton47.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton45
            // 
            this.glassButton45.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton45.BackColor = System.Drawing.Color.DimGray;
            this.glassButton45.FadeOnFocus = true;
            this.glassButton45.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton45.ForeColor = System.Drawing.Color.Black;
            this.glassButton45.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton45.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton45.Location = new System.Drawing.Point(490, 47);
            this.glassButton45.Name = "glassButton45";
            this.glassButton45.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton45.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton45.Size = new System.Drawing.Size(46, 46);
            this.glassButton45.TabIndex = 52;
            this.glassButton45.TabStop = false;
            this.glassButton45.Text = ":";
            this.glassButton45.Click += new System.EventHandler(this.Key_Click);
            // 
            // capsBtn_
            // 
            this.capsBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.capsBtn_.BackColor = System.Drawing.Color.WhiteSmoke;
            this.capsBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.capsBtn_.ForeColor = System.Drawing.Color.Black;
            this.capsBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.capsBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.capsBtn_.Location = new System.Drawing.Point(12, 242);
            this.capsBtn_.Name = "capsBtn_";
            this.capsBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.capsBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.capsBtn_.Size = new System.Drawing.Size(76, 46);
            this.capsBtn_.TabIndex = 50;
            this.capsBtn_.TabStop = false;
            this.capsBtn_.Text = "Caps";
            this.capsBtn_.Click += new System.EventHandler(this.capsBtn__Click);
            // 
            // enterBtn_
            // 
            this.enterBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.enterBtn_.BackColor = System.Drawing.Color.WhiteSmoke;
            this.enterBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.enterBtn_.ForeColor = System.Drawing.Color.Black;
            this.enterBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.enterBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.enterBtn_.Location = new System.Drawing.Point(448, 242);
            this.enterBtn_.Name = "enterBtn_";
            this.enterBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.enterBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.enterBtn_.Size = new System.Drawing.Size(124, 46);
            this.enterBtn_.TabIndex = 46;
            this.enterBtn_.TabStop = false;
            this.enterBtn_.Text = "Enter";
            this.enterBtn_.Click += new System.EventHandler(this.enterBtn__Click);
            // 
            // glassButton22
            // 
            this.glassButton22.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton22.BackColor = System.Drawing.Color.DimGray;
            this.glassButton22.FadeOnFocus = true;
            this.glassButton22.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton22.ForeColor = System.Drawing.Color.Black;
            this.glassButton22.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton22.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton22.Location = new System.Drawing.Point(396, 47);
            this.glassButton22.Name = "glassButton22";
            this.glassButton22.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton22.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton22.Size = new System.Drawing.Size(46, 46);
            this.glassButton22.TabIndex = 34;
            this.glassButton22.TabStop = false;
            this.glassButton22.Text = "L";
            this.glassButton22.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton23
            // 
            this.glassButton23.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton23.BackColor = System.Drawing.Color.DimGray;
            this.glassButton23.FadeOnFocus = true;
            this.glassButton23.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton23.ForeColor = System.Drawing.Color.Black;
            this.glassButton23.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton23.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton23.Location = new System.Drawing.Point(349, 47);
            this.glassButton23.Name = "glassButton23";
            this.glassButton23.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton23.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton23.Size = new System.Drawing.Size(46, 46);
            this.glassButton23.TabIndex = 33;
            this.glassButton23.TabStop = false;
            this.glassButton23.Text = "K";
            this.glassButton23.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton24
            // 
            this.glassButton24.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton24.BackColor = System.Drawing.Color.DimGray;
            this.glassButton24.FadeOnFocus = true;
            this.glassButton24.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton24.ForeColor = System.Drawing.Color.Black;
            this.glassButton24.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton24.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton24.Location = new System.Drawing.Point(302, 47);
            this.glassButton24.Name = "glassButton24";
            this.glassButton24.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton24.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton24.Size = new System.Drawing.Size(46, 46);
            this.glassButton24.TabIndex = 32;
            this.glassButton24.TabStop = false;
            this.glassButton24.Text = "J";
            this.glassButton24.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton25
            // 
            this.glassButton25.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton25.BackColor = System.Drawing.Color.DimGray;
            this.glassButton25.FadeOnFocus = true;
            this.glassButton25.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton25.ForeColor = System.Drawing.Color.Black;
            this.glassButton25.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton25.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton25.Location = new System.Drawing.Point(255, 47);
            this.glassButton25.Name = "glassButton25";
            this.glassButton25.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton25.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton25.Size = new System.Drawing.Size(46, 46);
            this.glassButton25.TabIndex = 31;
            this.glassButton25.TabStop = false;
            this.glassButton25.Text = "H";
            this.glassButton25.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton26
            // 
            this.glassButton26.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton26.BackColor = System.Drawing.Color.DimGray;
            this.glassButton26.FadeOnFocus = true;
            this.glassButton26.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton26.ForeColor = System.Drawing.Color.Black;
            this.glassButton26.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton26.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton26.Location = new System.Drawing.Point(208, 47);
            this.glassButton26.Name = "glassButton26";
            this.glassButton26.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton26.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton26.Size = new System.Drawing.Size(46, 46);
            this.glassButton26.TabIndex = 30;
            this.glassButton26.TabStop = false;
            this.glassButton26.Text = "G";
            this.glassButton26.Click += new System.EventHandler(this.Key_Click);
            // 
            // fBtn_
            // 
            this.fBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fBtn_.BackColor = System.Drawing.Color.DimGray;
            this.fBtn_.FadeOnFocus = true;
            this.fBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fBtn_.ForeColor = System.Drawing.Color.Black;
            this.fBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.fBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.fBtn_.Location = new System.Drawing.Point(161, 47);
            this.fBtn_.Name = "fBtn_";
            this.fBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.fBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.fBtn_.Size = new System.Drawing.Size(46, 46);
            this.fBtn_.TabIndex = 29;
            this.fBtn_.TabStop = false;
            this.fBtn_.Text = "F";
            this.fBtn_.Click += new System.EventHandler(this.Key_Click);
            // 
            // dBtn_
            // 
            this.dBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dBtn_.BackColor = System.Drawing.Color.DimGray;
            this.dBtn_.FadeOnFocus = true;
            this.dBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dBtn_.ForeColor = System.Drawing.Color.Black;
            this.dBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.dBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.dBtn_.Location = new System.Drawing.Point(114, 47);
            this.dBtn_.Name = "dBtn_";
            this.dBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.dBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.dBtn_.Size = new System.Drawing.Size(46, 46);
            this.dBtn_.TabIndex = 28;
            this.dBtn_.TabStop = false;
            this.dBtn_.Text = "D";
            this.dBtn_.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton29
            // 
            this.glassButton29.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton29.BackColor = System.Drawing.Color.DimGray;
            this.glassButton29.FadeOnFocus = true;
            this.glassButton29.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton29.ForeColor = System.Drawing.Color.Black;
            this.glassButton29.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton29.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton29.Location = new System.Drawing.Point(67, 47);
            this.glassButton29.Name = "glassButton29";
            this.glassButton29.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton29.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton29.Size = new System.Drawing.Size(46, 46);
            this.glassButton29.TabIndex = 27;
            this.glassButton29.TabStop = false;
            this.glassButton29.Text = "S";
            this.glassButton29.Click += new System.EventHandler(this.Key_Click);
            // 
            // aBtn_
            // 
            this.aBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.aBtn_.BackColor = System.Drawing.Color.DimGray;
            this.aBtn_.FadeOnFocus = true;
            this.aBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.aBtn_.ForeColor = System.Drawing.Color.Black;
            this.aBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.aBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.aBtn_.Location = new System.Drawing.Point(20, 47);
            this.aBtn_.Name = "aBtn_";
            this.aBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.aBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.aBtn_.Size = new System.Drawing.Size(46, 46);
            this.aBtn_.TabIndex = 26;
            this.aBtn_.TabStop = false;
            this.aBtn_.Text = "A";
            this.aBtn_.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton11
            // 
            this.glassButton11.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton11.BackColor = System.Drawing.Color.DimGray;
            this.glassButton11.FadeOnFocus = true;
            this.glassButton11.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton11.ForeColor = System.Drawing.Color.Black;
            this.glassButton11.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton11.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton11.Location = new System.Drawing.Point(426, 0);
            this.glassButton11.Name = "glassButton11";
            this.glassButton11.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton11.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton11.Size = new System.Drawing.Size(46, 46);
            this.glassButton11.TabIndex = 25;
            this.glassButton11.TabStop = false;
            this.glassButton11.Text = "P";
            this.glassButton11.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton12
            // 
            this.glassButton12.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton12.BackColor = System.Drawing.Color.DimGray;
            this.glassButton12.FadeOnFocus = true;
            this.glassButton12.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton12.ForeColor = System.Drawing.Color.Black;
            this.glassButton12.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton12.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton12.Location = new System.Drawing.Point(379, 0);
            this.glassButton12.Name = "glassButton12";
            this.glassButton12.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton12.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton12.Size = new System.Drawing.Size(46, 46);
            this.glassButton12.TabIndex = 24;
            this.glassButton12.TabStop = false;
            this.glassButton12.Text = "O";
            this.glassButton12.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton13
            // 
            this.glassButton13.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton13.BackColor = System.Drawing.Color.DimGray;
            this.glassButton13.FadeOnFocus = true;
            this.glassButton13.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton13.ForeColor = System.Drawing.Color.Black;
            this.glassButton13.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton13.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton13.Location = new System.Drawing.Point(332, 0);
            this.glassButton13.Name = "glassButton13";
            this.glassButton13.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton13.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton13.Size = new System.Drawing.Size(46, 46);
            this.glassButton13.TabIndex = 23;
            this.glassButton13.TabStop = false;
            this.glassButton13.Text = "I";
            this.glassButton13.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton14
            // 
            this.glassButton14.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton14.BackColor = System.Drawing.Color.DimGray;
            this.glassButton14.FadeOnFocus = true;
            this.glassButton14.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton14.ForeColor = System.Drawing.Color.Black;
            this.glassButton14.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton14.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton14.Location = new System.Drawing.Point(285, 0);
            this.glassButton14.Name = "glassButton14";
            this.glassButton14.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton14.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton14.Size = new System.Drawing.Size(46, 46);
            this.glassButton14.TabIndex = 22;
            this.glassButton14.TabStop = false;
            this.glassButton14.Text = "U";
            this.glassButton14.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton15
            // 
            this.glassButton15.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton15.BackColor = System.Drawing.Color.DimGray;
            this.glassButton15.FadeOnFocus = true;
            this.glassButton15.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton15.ForeColor = System.Drawing.Color.Black;
            this.glassButton15.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton15.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton15.Location = new System.Drawing.Point(238, 0);
            this.glassButton15.Name = "glassButton15";
            this.glassButton15.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton15.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton15.Size = new System.Drawing.Size(46, 46);
            this.glassButton15.TabIndex = 21;
            this.glassButton15.TabStop = false;
            this.glassButton15.Text = "Y";
            this.glassButton15.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton16
            // 
            this.glassButton16.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton16.BackColor = System.Drawing.Color.DimGray;
            this.glassButton16.FadeOnFocus = true;
            this.glassButton16.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton16.ForeColor = System.Drawing.Color.Black;
            this.glassButton16.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton16.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton16.Location = new System.Drawing.Point(191, 0);
            this.glassButton16.Name = "glassButton16";
            this.glassButton16.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton16.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton16.Size = new System.Drawing.Size(46, 46);
            this.glassButton16.TabIndex = 20;
            this.glassButton16.TabStop = false;
            this.glassButton16.Text = "T";
            this.glassButton16.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton17
            // 
            this.glassButton17.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton17.BackColor = System.Drawing.Color.DimGray;
            this.glassButton17.FadeOnFocus = true;
            this.glassButton17.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton17.ForeColor = System.Drawing.Color.Black;
            this.glassButton17.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton17.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton17.Location = new System.Drawing.Point(144, 0);
            this.glassButton17.Name = "glassButton17";
            this.glassButton17.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton17.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton17.Size = new System.Drawing.Size(46, 46);
            this.glassButton17.TabIndex = 19;
            this.glassButton17.TabStop = false;
            this.glassButton17.Text = "R";
            this.glassButton17.Click += new System.EventHandler(this.Key_Click);
            // 
            // eBtn_
            // 
            this.eBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.eBtn_.BackColor = System.Drawing.Color.DimGray;
            this.eBtn_.FadeOnFocus = true;
            this.eBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.eBtn_.ForeColor = System.Drawing.Color.Black;
            this.eBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.eBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.eBtn_.Location = new System.Drawing.Point(97, 0);
            this.eBtn_.Name = "eBtn_";
            this.eBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.eBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.eBtn_.Size = new System.Drawing.Size(46, 46);
            this.eBtn_.TabIndex = 18;
            this.eBtn_.TabStop = false;
            this.eBtn_.Text = "E";
            this.eBtn_.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton19
            // 
            this.glassButton19.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton19.BackColor = System.Drawing.Color.DimGray;
            this.glassButton19.FadeOnFocus = true;
            this.glassButton19.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton19.ForeColor = System.Drawing.Color.Black;
            this.glassButton19.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton19.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton19.Location = new System.Drawing.Point(50, 0);
            this.glassButton19.Name = "glassButton19";
            this.glassButton19.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton19.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton19.Size = new System.Drawing.Size(46, 46);
            this.glassButton19.TabIndex = 17;
            this.glassButton19.TabStop = false;
            this.glassButton19.Text = "W";
            this.glassButton19.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton20
            // 
            this.glassButton20.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton20.BackColor = System.Drawing.Color.DimGray;
            this.glassButton20.FadeOnFocus = true;
            this.glassButton20.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton20.ForeColor = System.Drawing.Color.Black;
            this.glassButton20.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton20.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton20.Location = new System.Drawing.Point(3, 0);
            this.glassButton20.Name = "glassButton20";
            this.glassButton20.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton20.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton20.Size = new System.Drawing.Size(46, 46);
            this.glassButton20.TabIndex = 16;
            this.glassButton20.TabStop = false;
            this.glassButton20.Text = "Q";
            this.glassButton20.Click += new System.EventHandler(this.Key_Click);
            // 
            // delBtn_
            // 
            this.delBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.delBtn_.BackColor = System.Drawing.Color.WhiteSmoke;
            this.delBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.delBtn_.ForeColor = System.Drawing.Color.Black;
            this.delBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.delBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.delBtn_.Location = new System.Drawing.Point(482, 54);
            this.delBtn_.Name = "delBtn_";
            this.delBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.delBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.delBtn_.Size = new System.Drawing.Size(90, 46);
            this.delBtn_.TabIndex = 15;
            this.delBtn_.TabStop = false;
            this.delBtn_.Text = "Del";
            this.delBtn_.Click += new System.EventHandler(this.delBtn__Click);
            // 
            // glassButton9
            // 
            this.glassButton9.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton9.BackColor = System.Drawing.Color.DimGray;
            this.glassButton9.FadeOnFocus = true;
            this.glassButton9.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton9.ForeColor = System.Drawing.Color.Black;
            this.glassButton9.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton9.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton9.Location = new System.Drawing.Point(435, 54);
            this.glassButton9.MinimumSize = new System.Drawing.Size(44, 44);
            this.glassButton9.Name = "glassButton9";
            this.glassButton9.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton9.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton9.Size = new System.Drawing.Size(46, 46);
            this.glassButton9.TabIndex = 14;
            this.glassButton9.TabStop = false;
            this.glassButton9.Text = "0";
            this.glassButton9.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton8
            // 
            this.glassButton8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton8.BackColor = System.Drawing.Color.DimGray;
            this.glassButton8.FadeOnFocus = true;
            this.glassButton8.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton8.ForeColor = System.Drawing.Color.Black;
            this.glassButton8.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton8.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton8.Location = new System.Drawing.Point(388, 54);
            this.glassButton8.MinimumSize = new System.Drawing.Size(44, 44);
            this.glassButton8.Name = "glassButton8";
            this.glassButton8.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton8.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton8.Size = new System.Drawing.Size(46, 46);
            this.glassButton8.TabIndex = 13;
            this.glassButton8.TabStop = false;
            this.glassButton8.Text = "9";
            this.glassButton8.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton7
            // 
            this.glassButton7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton7.BackColor = System.Drawing.Color.DimGray;
            this.glassButton7.FadeOnFocus = true;
            this.glassButton7.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton7.ForeColor = System.Drawing.Color.Black;
            this.glassButton7.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton7.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton7.Location = new System.Drawing.Point(341, 54);
            this.glassButton7.MinimumSize = new System.Drawing.Size(44, 44);
            this.glassButton7.Name = "glassButton7";
            this.glassButton7.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton7.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton7.Size = new System.Drawing.Size(46, 46);
            this.glassButton7.TabIndex = 12;
            this.glassButton7.TabStop = false;
            this.glassButton7.Text = "8";
            this.glassButton7.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton6
            // 
            this.glassButton6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton6.BackColor = System.Drawing.Color.DimGray;
            this.glassButton6.FadeOnFocus = true;
            this.glassButton6.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton6.ForeColor = System.Drawing.Color.Black;
            this.glassButton6.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton6.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton6.Location = new System.Drawing.Point(294, 54);
            this.glassButton6.MinimumSize = new System.Drawing.Size(44, 44);
            this.glassButton6.Name = "glassButton6";
            this.glassButton6.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton6.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton6.Size = new System.Drawing.Size(46, 46);
            this.glassButton6.TabIndex = 11;
            this.glassButton6.TabStop = false;
            this.glassButton6.Text = "7";
            this.glassButton6.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton5
            // 
            this.glassButton5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton5.BackColor = System.Drawing.Color.DimGray;
            this.glassButton5.FadeOnFocus = true;
            this.glassButton5.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton5.ForeColor = System.Drawing.Color.Black;
            this.glassButton5.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton5.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton5.Location = new System.Drawing.Point(247, 54);
            this.glassButton5.MinimumSize = new System.Drawing.Size(44, 44);
            this.glassButton5.Name = "glassButton5";
            this.glassButton5.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton5.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton5.Size = new System.Drawing.Size(46, 46);
            this.glassButton5.TabIndex = 10;
            this.glassButton5.TabStop = false;
            this.glassButton5.Text = "6";
            this.glassButton5.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton4
            // 
            this.glassButton4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton4.BackColor = System.Drawing.Color.DimGray;
            this.glassButton4.FadeOnFocus = true;
            this.glassButton4.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton4.ForeColor = System.Drawing.Color.Black;
            this.glassButton4.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton4.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton4.Location = new System.Drawing.Point(200, 54);
            this.glassButton4.MinimumSize = new System.Drawing.Size(44, 44);
            this.glassButton4.Name = "glassButton4";
            this.glassButton4.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton4.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton4.Size = new System.Drawing.Size(46, 46);
            this.glassButton4.TabIndex = 9;
            this.glassButton4.TabStop = false;
            this.glassButton4.Text = "5";
            this.glassButton4.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton3
            // 
            this.glassButton3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton3.BackColor = System.Drawing.Color.DimGray;
            this.glassButton3.FadeOnFocus = true;
            this.glassButton3.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton3.ForeColor = System.Drawing.Color.Black;
            this.glassButton3.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton3.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton3.Location = new System.Drawing.Point(153, 54);
            this.glassButton3.MinimumSize = new System.Drawing.Size(44, 44);
            this.glassButton3.Name = "glassButton3";
            this.glassButton3.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton3.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton3.Size = new System.Drawing.Size(46, 46);
            this.glassButton3.TabIndex = 8;
            this.glassButton3.TabStop = false;
            this.glassButton3.Text = "4";
            this.glassButton3.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton2
            // 
            this.glassButton2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton2.BackColor = System.Drawing.Color.DimGray;
            this.glassButton2.FadeOnFocus = true;
            this.glassButton2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton2.ForeColor = System.Drawing.Color.Black;
            this.glassButton2.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton2.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton2.Location = new System.Drawing.Point(106, 54);
            this.glassButton2.MinimumSize = new System.Drawing.Size(44, 44);
            this.glassButton2.Name = "glassButton2";
            this.glassButton2.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton2.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton2.Size = new System.Drawing.Size(46, 46);
            this.glassButton2.TabIndex = 7;
            this.glassButton2.TabStop = false;
            this.glassButton2.Text = "3";
            this.glassButton2.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton1
            // 
            this.glassButton1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton1.BackColor = System.Drawing.Color.DimGray;
            this.glassButton1.FadeOnFocus = true;
            this.glassButton1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton1.ForeColor = System.Drawing.Color.Black;
            this.glassButton1.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton1.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton1.Location = new System.Drawing.Point(59, 54);
            this.glassButton1.MinimumSize = new System.Drawing.Size(44, 44);
            this.glassButton1.Name = "glassButton1";
            this.glassButton1.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton1.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton1.Size = new System.Drawing.Size(46, 46);
            this.glassButton1.TabIndex = 6;
            this.glassButton1.TabStop = false;
            this.glassButton1.Text = "2";
            this.glassButton1.Click += new System.EventHandler(this.Key_Click);
            // 
            // cancelBtn_
            // 
            this.cancelBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.cancelBtn_.BackColor = System.Drawing.Color.DimGray;
            this.cancelBtn_.FadeOnFocus = true;
            this.cancelBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cancelBtn_.ForeColor = System.Drawing.Color.Black;
            this.cancelBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.cancelBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.cancelBtn_.Location = new System.Drawing.Point(12, 54);
            this.cancelBtn_.MinimumSize = new System.Drawing.Size(44, 40);
            this.cancelBtn_.Name = "cancelBtn_";
            this.cancelBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.cancelBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.cancelBtn_.Size = new System.Drawing.Size(46, 46);
            this.cancelBtn_.TabIndex = 5;
            this.cancelBtn_.TabStop = false;
            this.cancelBtn_.Text = "1";
            this.cancelBtn_.Click += new System.EventHandler(this.Key_Click);
            // 
            // morePanel_
            // 
            this.morePanel_.BackColor = System.Drawing.Color.Transparent;
            this.morePanel_.Controls.Add(this.glassButton97);
            this.morePanel_.Controls.Add(this.glassButton98);
            this.morePanel_.Controls.Add(this.glassButton99);
            this.morePanel_.Controls.Add(this.glassButton102);
            this.morePanel_.Controls.Add(this.glassButton108);
            this.morePanel_.Controls.Add(this.glassButton109);
            this.morePanel_.Controls.Add(this.glassButton110);
            this.morePanel_.Controls.Add(this.glassButton88);
            this.morePanel_.Controls.Add(this.glassButton89);
            this.morePanel_.Controls.Add(this.glassButton96);
            this.morePanel_.Controls.Add(this.glassButton95);
            this.morePanel_.Controls.Add(this.glassButton94);
            this.morePanel_.Controls.Add(this.glassButton93);
            this.morePanel_.Controls.Add(this.glassButton92);
            this.morePanel_.Controls.Add(this.glassButton91);
            this.morePanel_.Controls.Add(this.glassButton90);
            this.morePanel_.Controls.Add(this.glassButton78);
            this.morePanel_.Controls.Add(this.glassButton79);
            this.morePanel_.Controls.Add(this.glassButton80);
            this.morePanel_.Controls.Add(this.glassButton81);
            this.morePanel_.Controls.Add(this.glassButton83);
            this.morePanel_.Controls.Add(this.glassButton84);
            this.morePanel_.Controls.Add(this.glassButton85);
            this.morePanel_.Controls.Add(this.glassButton86);
            this.morePanel_.Controls.Add(this.glassButton82);
            this.morePanel_.Controls.Add(this.glassButton10);
            this.morePanel_.Controls.Add(this.glassButton32);
            this.morePanel_.Controls.Add(this.glassButton42);
            this.morePanel_.Controls.Add(this.glassButton49);
            this.morePanel_.Controls.Add(this.glassButton55);
            this.morePanel_.Controls.Add(this.glassButton56);
            this.morePanel_.Controls.Add(this.glassButton57);
            this.morePanel_.Controls.Add(this.glassButton87);
            this.morePanel_.Location = new System.Drawing.Point(22, 101);
            this.morePanel_.Name = "morePanel_";
            this.morePanel_.Size = new System.Drawing.Size(550, 141);
            this.morePanel_.TabIndex = 107;
            this.morePanel_.Visible = false;
            // 
            // glassButton97
            // 
            this.glassButton97.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton97.BackColor = System.Drawing.Color.DimGray;
            this.glassButton97.FadeOnFocus = true;
            this.glassButton97.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton97.ForeColor = System.Drawing.Color.Black;
            this.glassButton97.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton97.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton97.Location = new System.Drawing.Point(473, 0);
            this.glassButton97.Name = "glassButton97";
            this.glassButton97.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton97.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton97.Size = new System.Drawing.Size(46, 46);
            this.glassButton97.TabIndex = 139;
            this.glassButton97.TabStop = false;
            this.glassButton97.Text = "\\";
            this.glassButton97.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton98
            // 
            this.glassButton98.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton98.BackColor = System.Drawing.Color.DimGray;
            this.glassButton98.FadeOnFocus = true;
            this.glassButton98.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton98.ForeColor = System.Drawing.Color.Black;
            this.glassButton98.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton98.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton98.Location = new System.Drawing.Point(410, 94);
            this.glassButton98.Name = "glassButton98";
            this.glassButton98.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton98.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton98.Size = new System.Drawing.Size(46, 46);
            this.glassButton98.TabIndex = 138;
            this.glassButton98.TabStop = false;
            this.glassButton98.Text = ".";
            this.glassButton98.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton99
            // 
            this.glassButton99.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton99.BackColor = System.Drawing.Color.DimGray;
            this.glassButton99.FadeOnFocus = true;
            this.glassButton99.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton99.ForeColor = System.Drawing.Color.Black;
            this.glassButton99.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton99.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton99.Location = new System.Drawing.Point(363, 94);
            this.glassButton99.Name = "glassButton99";
            this.glassButton99.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton99.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton99.Size = new System.Drawing.Size(46, 46);
            this.glassButton99.TabIndex = 137;
            this.glassButton99.TabStop = false;
            this.glassButton99.Text = ",";
            this.glassButton99.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton102
            // 
            this.glassButton102.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton102.BackColor = System.Drawing.Color.DimGray;
            this.glassButton102.FadeOnFocus = true;
            this.glassButton102.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton102.ForeColor = System.Drawing.Color.Black;
            this.glassButton102.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton102.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton102.Location = new System.Drawing.Point(504, 94);
            this.glassButton102.Name = "glassButton102";
            this.glassButton102.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton102.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton102.Size = new System.Drawing.Size(46, 46);
            this.glassButton102.TabIndex = 134;
            this.glassButton102.TabStop = false;
            this.glassButton102.Text = "?";
            this.glassButton102.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton108
            // 
            this.glassButton108.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton108.BackColor = System.Drawing.Color.DimGray;
            this.glassButton108.FadeOnFocus = true;
            this.glassButton108.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton108.ForeColor = System.Drawing.Color.Black;
            this.glassButton108.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton108.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton108.Location = new System.Drawing.Point(457, 94);
            this.glassButton108.Name = "glassButton108";
            this.glassButton108.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton108.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton108.Size = new System.Drawing.Size(46, 46);
            this.glassButton108.TabIndex = 128;
            this.glassButton108.TabStop = false;
            this.glassButton108.Text = "/";
            this.glassButton108.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton109
            // 
            this.glassButton109.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton109.BackColor = System.Drawing.Color.DimGray;
            this.glassButton109.FadeOnFocus = true;
            this.glassButton109.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton109.ForeColor = System.Drawing.Color.Black;
            this.glassButton109.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton109.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton109.Location = new System.Drawing.Point(490, 47);
            this.glassButton109.Name = "glassButton109";
            this.glassButton109.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton109.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton109.Size = new System.Drawing.Size(46, 46);
            this.glassButton109.TabIndex = 127;
            this.glassButton109.TabStop = false;
            this.glassButton109.Text = ":";
            this.glassButton109.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton110
            // 
            this.glassButton110.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton110.BackColor = System.Drawing.Color.DimGray;
            this.glassButton110.FadeOnFocus = true;
            this.glassButton110.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton110.ForeColor = System.Drawing.Color.Black;
            this.glassButton110.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton110.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton110.Location = new System.Drawing.Point(443, 47);
            this.glassButton110.Name = "glassButton110";
            this.glassButton110.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton110.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton110.Size = new System.Drawing.Size(46, 46);
            this.glassButton110.TabIndex = 126;
            this.glassButton110.TabStop = false;
            this.glassButton110.Text = ";";
            this.glassButton110.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton88
            // 
            this.glassButton88.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton88.BackColor = System.Drawing.Color.DimGray;
            this.glassButton88.FadeOnFocus = true;
            this.glassButton88.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton88.ForeColor = System.Drawing.Color.Black;
            this.glassButton88.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton88.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton88.Location = new System.Drawing.Point(3, 0);
            this.glassButton88.Name = "glassButton88";
            this.glassButton88.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton88.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton88.Size = new System.Drawing.Size(46, 46);
            this.glassButton88.TabIndex = 148;
            this.glassButton88.TabStop = false;
            this.glassButton88.Text = "`";
            this.glassButton88.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton89
            // 
            this.glassButton89.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton89.BackColor = System.Drawing.Color.DimGray;
            this.glassButton89.FadeOnFocus = true;
            this.glassButton89.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton89.ForeColor = System.Drawing.Color.Black;
            this.glassButton89.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton89.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton89.Location = new System.Drawing.Point(50, 0);
            this.glassButton89.Name = "glassButton89";
            this.glassButton89.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton89.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton89.Size = new System.Drawing.Size(46, 46);
            this.glassButton89.TabIndex = 147;
            this.glassButton89.TabStop = false;
            this.glassButton89.Text = "~";
            this.glassButton89.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton96
            // 
            this.glassButton96.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton96.BackColor = System.Drawing.Color.DimGray;
            this.glassButton96.FadeOnFocus = true;
            this.glassButton96.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton96.ForeColor = System.Drawing.Color.Black;
            this.glassButton96.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton96.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton96.Location = new System.Drawing.Point(97, 0);
            this.glassButton96.Name = "glassButton96";
            this.glassButton96.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton96.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton96.Size = new System.Drawing.Size(46, 46);
            this.glassButton96.TabIndex = 140;
            this.glassButton96.TabStop = false;
            this.glassButton96.Text = "!";
            this.glassButton96.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton95
            // 
            this.glassButton95.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton95.BackColor = System.Drawing.Color.DimGray;
            this.glassButton95.FadeOnFocus = true;
            this.glassButton95.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton95.ForeColor = System.Drawing.Color.Black;
            this.glassButton95.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton95.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton95.Location = new System.Drawing.Point(144, 0);
            this.glassButton95.Name = "glassButton95";
            this.glassButton95.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton95.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton95.Size = new System.Drawing.Size(46, 46);
            this.glassButton95.TabIndex = 141;
            this.glassButton95.TabStop = false;
            this.glassButton95.Text = "@";
            this.glassButton95.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton94
            // 
            this.glassButton94.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton94.BackColor = System.Drawing.Color.DimGray;
            this.glassButton94.FadeOnFocus = true;
            this.glassButton94.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton94.ForeColor = System.Drawing.Color.Black;
            this.glassButton94.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton94.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton94.Location = new System.Drawing.Point(191, 0);
            this.glassButton94.Name = "glassButton94";
            this.glassButton94.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton94.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton94.Size = new System.Drawing.Size(46, 46);
            this.glassButton94.TabIndex = 142;
            this.glassButton94.TabStop = false;
            this.glassButton94.Text = "#";
            this.glassButton94.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton93
            // 
            this.glassButton93.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton93.BackColor = System.Drawing.Color.DimGray;
            this.glassButton93.FadeOnFocus = true;
            this.glassButton93.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton93.ForeColor = System.Drawing.Color.Black;
            this.glassButton93.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton93.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton93.Location = new System.Drawing.Point(238, 0);
            this.glassButton93.Name = "glassButton93";
            this.glassButton93.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton93.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton93.Size = new System.Drawing.Size(46, 46);
            this.glassButton93.TabIndex = 143;
            this.glassButton93.TabStop = false;
            this.glassButton93.Text = "$";
            this.glassButton93.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton92
            // 
            this.glassButton92.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton92.BackColor = System.Drawing.Color.DimGray;
            this.glassButton92.FadeOnFocus = true;
            this.glassButton92.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton92.ForeColor = System.Drawing.Color.Black;
            this.glassButton92.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton92.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton92.Location = new System.Drawing.Point(285, 0);
            this.glassButton92.Name = "glassButton92";
            this.glassButton92.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton92.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton92.Size = new System.Drawing.Size(46, 46);
            this.glassButton92.TabIndex = 144;
            this.glassButton92.TabStop = false;
            this.glassButton92.Text = "%";
            this.glassButton92.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton91
            // 
            this.glassButton91.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton91.BackColor = System.Drawing.Color.DimGray;
            this.glassButton91.FadeOnFocus = true;
            this.glassButton91.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton91.ForeColor = System.Drawing.Color.Black;
            this.glassButton91.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton91.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton91.Location = new System.Drawing.Point(332, 0);
            this.glassButton91.Name = "glassButton91";
            this.glassButton91.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton91.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton91.Size = new System.Drawing.Size(46, 46);
            this.glassButton91.TabIndex = 145;
            this.glassButton91.TabStop = false;
            this.glassButton91.Text = "^";
            this.glassButton91.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton90
            // 
            this.glassButton90.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton90.BackColor = System.Drawing.Color.DimGray;
            this.glassButton90.FadeOnFocus = true;
            this.glassButton90.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton90.ForeColor = System.Drawing.Color.Black;
            this.glassButton90.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton90.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton90.Location = new System.Drawing.Point(379, 0);
            this.glassButton90.Name = "glassButton90";
            this.glassButton90.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton90.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton90.Size = new System.Drawing.Size(46, 46);
            this.glassButton90.TabIndex = 146;
            this.glassButton90.TabStop = false;
            this.glassButton90.Text = "&&";
            this.glassButton90.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton78
            // 
            this.glassButton78.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton78.BackColor = System.Drawing.Color.DimGray;
            this.glassButton78.FadeOnFocus = true;
            this.glassButton78.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton78.ForeColor = System.Drawing.Color.Black;
            this.glassButton78.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton78.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton78.Location = new System.Drawing.Point(396, 47);
            this.glassButton78.Name = "glassButton78";
            this.glassButton78.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton78.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton78.Size = new System.Drawing.Size(46, 46);
            this.glassButton78.TabIndex = 158;
            this.glassButton78.TabStop = false;
            this.glassButton78.Text = "\"";
            this.glassButton78.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton79
            // 
            this.glassButton79.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton79.BackColor = System.Drawing.Color.DimGray;
            this.glassButton79.FadeOnFocus = true;
            this.glassButton79.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton79.ForeColor = System.Drawing.Color.Black;
            this.glassButton79.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton79.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton79.Location = new System.Drawing.Point(349, 47);
            this.glassButton79.Name = "glassButton79";
            this.glassButton79.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton79.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton79.Size = new System.Drawing.Size(46, 46);
            this.glassButton79.TabIndex = 157;
            this.glassButton79.TabStop = false;
            this.glassButton79.Text = "\'";
            this.glassButton79.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton80
            // 
            this.glassButton80.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton80.BackColor = System.Drawing.Color.DimGray;
            this.glassButton80.FadeOnFocus = true;
            this.glassButton80.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton80.ForeColor = System.Drawing.Color.Black;
            this.glassButton80.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton80.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton80.Location = new System.Drawing.Point(302, 47);
            this.glassButton80.Name = "glassButton80";
            this.glassButton80.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton80.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton80.Size = new System.Drawing.Size(46, 46);
            this.glassButton80.TabIndex = 156;
            this.glassButton80.TabStop = false;
            this.glassButton80.Text = ")";
            this.glassButton80.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton81
            // 
            this.glassButton81.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton81.BackColor = System.Drawing.Color.DimGray;
            this.glassButton81.FadeOnFocus = true;
            this.glassButton81.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton81.ForeColor = System.Drawing.Color.Black;
            this.glassButton81.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton81.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton81.Location = new System.Drawing.Point(255, 47);
            this.glassButton81.Name = "glassButton81";
            this.glassButton81.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton81.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton81.Size = new System.Drawing.Size(46, 46);
            this.glassButton81.TabIndex = 155;
            this.glassButton81.TabStop = false;
            this.glassButton81.Text = "(";
            this.glassButton81.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton83
            // 
            this.glassButton83.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton83.BackColor = System.Drawing.Color.DimGray;
            this.glassButton83.FadeOnFocus = true;
            this.glassButton83.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton83.ForeColor = System.Drawing.Color.Black;
            this.glassButton83.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton83.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton83.Location = new System.Drawing.Point(161, 47);
            this.glassButton83.Name = "glassButton83";
            this.glassButton83.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton83.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton83.Size = new System.Drawing.Size(46, 46);
            this.glassButton83.TabIndex = 153;
            this.glassButton83.TabStop = false;
            this.glassButton83.Text = "/";
            this.glassButton83.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton84
            // 
            this.glassButton84.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton84.BackColor = System.Drawing.Color.DimGray;
            this.glassButton84.FadeOnFocus = true;
            this.glassButton84.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton84.ForeColor = System.Drawing.Color.Black;
            this.glassButton84.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton84.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton84.Location = new System.Drawing.Point(114, 47);
            this.glassButton84.Name = "glassButton84";
            this.glassButton84.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton84.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton84.Size = new System.Drawing.Size(46, 46);
            this.glassButton84.TabIndex = 152;
            this.glassButton84.TabStop = false;
            this.glassButton84.Text = "*";
            this.glassButton84.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton85
            // 
            this.glassButton85.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton85.BackColor = System.Drawing.Color.DimGray;
            this.glassButton85.FadeOnFocus = true;
            this.glassButton85.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton85.ForeColor = System.Drawing.Color.Black;
            this.glassButton85.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton85.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton85.Location = new System.Drawing.Point(67, 47);
            this.glassButton85.Name = "glassButton85";
            this.glassButton85.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton85.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton85.Size = new System.Drawing.Size(46, 46);
            this.glassButton85.TabIndex = 151;
            this.glassButton85.TabStop = false;
            this.glassButton85.Text = "-";
            this.glassButton85.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton86
            // 
            this.glassButton86.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton86.BackColor = System.Drawing.Color.DimGray;
            this.glassButton86.FadeOnFocus = true;
            this.glassButton86.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton86.ForeColor = System.Drawing.Color.Black;
            this.glassButton86.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton86.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton86.Location = new System.Drawing.Point(20, 47);
            this.glassButton86.Name = "glassButton86";
            this.glassButton86.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton86.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton86.Size = new System.Drawing.Size(46, 46);
            this.glassButton86.TabIndex = 150;
            this.glassButton86.TabStop = false;
            this.glassButton86.Text = "+";
            this.glassButton86.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton82
            // 
            this.glassButton82.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton82.BackColor = System.Drawing.Color.DimGray;
            this.glassButton82.FadeOnFocus = true;
            this.glassButton82.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton82.ForeColor = System.Drawing.Color.Black;
            this.glassButton82.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton82.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton82.Location = new System.Drawing.Point(208, 47);
            this.glassButton82.Name = "glassButton82";
            this.glassButton82.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton82.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton82.Size = new System.Drawing.Size(46, 46);
            this.glassButton82.TabIndex = 154;
            this.glassButton82.TabStop = false;
            this.glassButton82.Text = "=";
            this.glassButton82.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton10
            // 
            this.glassButton10.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton10.BackColor = System.Drawing.Color.DimGray;
            this.glassButton10.FadeOnFocus = true;
            this.glassButton10.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton10.ForeColor = System.Drawing.Color.Black;
            this.glassButton10.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton10.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton10.Location = new System.Drawing.Point(316, 94);
            this.glassButton10.Name = "glassButton10";
            this.glassButton10.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton10.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton10.Size = new System.Drawing.Size(46, 46);
            this.glassButton10.TabIndex = 165;
            this.glassButton10.TabStop = false;
            this.glassButton10.Text = ">";
            this.glassButton10.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton32
            // 
            this.glassButton32.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton32.BackColor = System.Drawing.Color.DimGray;
            this.glassButton32.FadeOnFocus = true;
            this.glassButton32.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton32.ForeColor = System.Drawing.Color.Black;
            this.glassButton32.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton32.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton32.Location = new System.Drawing.Point(269, 94);
            this.glassButton32.Name = "glassButton32";
            this.glassButton32.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton32.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton32.Size = new System.Drawing.Size(46, 46);
            this.glassButton32.TabIndex = 164;
            this.glassButton32.TabStop = false;
            this.glassButton32.Text = "<";
            this.glassButton32.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton42
            // 
            this.glassButton42.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton42.BackColor = System.Drawing.Color.DimGray;
            this.glassButton42.FadeOnFocus = true;
            this.glassButton42.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton42.ForeColor = System.Drawing.Color.Black;
            this.glassButton42.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton42.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton42.Location = new System.Drawing.Point(222, 94);
            this.glassButton42.Name = "glassButton42";
            this.glassButton42.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton42.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton42.Size = new System.Drawing.Size(46, 46);
            this.glassButton42.TabIndex = 163;
            this.glassButton42.TabStop = false;
            this.glassButton42.Text = "_";
            this.glassButton42.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton49
            // 
            this.glassButton49.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton49.BackColor = System.Drawing.Color.DimGray;
            this.glassButton49.FadeOnFocus = true;
            this.glassButton49.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton49.ForeColor = System.Drawing.Color.Black;
            this.glassButton49.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton49.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton49.Location = new System.Drawing.Point(175, 94);
            this.glassButton49.Name = "glassButton49";
            this.glassButton49.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton49.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton49.Size = new System.Drawing.Size(46, 46);
            this.glassButton49.TabIndex = 162;
            this.glassButton49.TabStop = false;
            this.glassButton49.Text = "}";
            this.glassButton49.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton55
            // 
            this.glassButton55.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton55.BackColor = System.Drawing.Color.DimGray;
            this.glassButton55.FadeOnFocus = true;
            this.glassButton55.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton55.ForeColor = System.Drawing.Color.Black;
            this.glassButton55.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton55.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton55.Location = new System.Drawing.Point(128, 94);
            this.glassButton55.Name = "glassButton55";
            this.glassButton55.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton55.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton55.Size = new System.Drawing.Size(46, 46);
            this.glassButton55.TabIndex = 161;
            this.glassButton55.TabStop = false;
            this.glassButton55.Text = "{";
            this.glassButton55.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton56
            // 
            this.glassButton56.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton56.BackColor = System.Drawing.Color.DimGray;
            this.glassButton56.FadeOnFocus = true;
            this.glassButton56.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton56.ForeColor = System.Drawing.Color.Black;
            this.glassButton56.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton56.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton56.Location = new System.Drawing.Point(81, 94);
            this.glassButton56.Name = "glassButton56";
            this.glassButton56.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton56.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton56.Size = new System.Drawing.Size(46, 46);
            this.glassButton56.TabIndex = 160;
            this.glassButton56.TabStop = false;
            this.glassButton56.Text = "]";
            this.glassButton56.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton57
            // 
            this.glassButton57.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton57.BackColor = System.Drawing.Color.DimGray;
            this.glassButton57.FadeOnFocus = true;
            this.glassButton57.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton57.ForeColor = System.Drawing.Color.Black;
            this.glassButton57.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton57.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton57.Location = new System.Drawing.Point(34, 94);
            this.glassButton57.Name = "glassButton57";
            this.glassButton57.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton57.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton57.Size = new System.Drawing.Size(46, 46);
            this.glassButton57.TabIndex = 159;
            this.glassButton57.TabStop = false;
            this.glassButton57.Text = "[";
            this.glassButton57.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton87
            // 
            this.glassButton87.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton87.BackColor = System.Drawing.Color.DimGray;
            this.glassButton87.FadeOnFocus = true;
            this.glassButton87.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton87.ForeColor = System.Drawing.Color.Black;
            this.glassButton87.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton87.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton87.Location = new System.Drawing.Point(426, 0);
            this.glassButton87.Name = "glassButton87";
            this.glassButton87.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton87.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton87.Size = new System.Drawing.Size(46, 46);
            this.glassButton87.TabIndex = 149;
            this.glassButton87.TabStop = false;
            this.glassButton87.Text = "|";
            this.glassButton87.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton46
            // 
            this.glassButton46.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton46.BackColor = System.Drawing.Color.DimGray;
            this.glassButton46.FadeOnFocus = true;
            this.glassButton46.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton46.ForeColor = System.Drawing.Color.Black;
            this.glassButton46.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton46.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton46.Location = new System.Drawing.Point(443, 47);
            this.glassButton46.Name = "glassButton46";
            this.glassButton46.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton46.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton46.Size = new System.Drawing.Size(46, 46);
            this.glassButton46.TabIndex = 51;
            this.glassButton46.TabStop = false;
            this.glassButton46.Text = ";";
            this.glassButton46.Click += new System.EventHandler(this.Key_Click);
            // 
            // glassButton33
            // 
            this.glassButton33.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.glassButton33.BackColor = System.Drawing.Color.DimGray;
            this.glassButton33.FadeOnFocus = true;
            this.glassButton33.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glassButton33.ForeColor = System.Drawing.Color.Black;
            this.glassButton33.GlowColor = System.Drawing.Color.GreenYellow;
            this.glassButton33.InnerBorderColor = System.Drawing.Color.DimGray;
            this.glassButton33.Location = new System.Drawing.Point(363, 94);
            this.glassButton33.Name = "glassButton33";
            this.glassButton33.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.glassButton33.ShineColor = System.Drawing.Color.Transparent;
            this.glassButton33.Size = new System.Drawing.Size(46, 46);
            this.glassButton33.TabIndex = 62;
            this.glassButton33.TabStop = false;
            this.glassButton33.Text = ",";
            this.glassButton33.Click += new System.EventHandler(this.Key_Click);
            // 
            // alphaPanel_
            // 
            this.alphaPanel_.BackColor = System.Drawing.Color.Transparent;
            this.alphaPanel_.Controls.Add(this.glassButton20);
            this.alphaPanel_.Controls.Add(this.glassButton19);
            this.alphaPanel_.Controls.Add(this.eBtn_);
            this.alphaPanel_.Controls.Add(this.glassButton41);
            this.alphaPanel_.Controls.Add(this.glassButton17);
            this.alphaPanel_.Controls.Add(this.glassButton16);
            this.alphaPanel_.Controls.Add(this.glassButton21);
            this.alphaPanel_.Controls.Add(this.glassButton15);
            this.alphaPanel_.Controls.Add(this.glassButton33);
            this.alphaPanel_.Controls.Add(this.glassButton14);
            this.alphaPanel_.Controls.Add(this.glassButton34);
            this.alphaPanel_.Controls.Add(this.glassButton13);
            this.alphaPanel_.Controls.Add(this.glassButton35);
            this.alphaPanel_.Controls.Add(this.glassButton12);
            this.alphaPanel_.Controls.Add(this.glassButton36);
            this.alphaPanel_.Controls.Add(this.glassButton11);
            this.alphaPanel_.Controls.Add(this.bBtn_);
            this.alphaPanel_.Controls.Add(this.aBtn_);
            this.alphaPanel_.Controls.Add(this.glassButton38);
            this.alphaPanel_.Controls.Add(this.glassButton29);
            this.alphaPanel_.Controls.Add(this.cBtn_);
            this.alphaPanel_.Controls.Add(this.dBtn_);
            this.alphaPanel_.Controls.Add(this.glassButton40);
            this.alphaPanel_.Controls.Add(this.fBtn_);
            this.alphaPanel_.Controls.Add(this.glassButton43);
            this.alphaPanel_.Controls.Add(this.glassButton26);
            this.alphaPanel_.Controls.Add(this.glassButton47);
            this.alphaPanel_.Controls.Add(this.glassButton25);
            this.alphaPanel_.Controls.Add(this.glassButton45);
            this.alphaPanel_.Controls.Add(this.glassButton24);
            this.alphaPanel_.Controls.Add(this.glassButton46);
            this.alphaPanel_.Controls.Add(this.glassButton23);
            this.alphaPanel_.Controls.Add(this.glassButton22);
            this.alphaPanel_.Location = new System.Drawing.Point(22, 101);
            this.alphaPanel_.Name = "alphaPanel_";
            this.alphaPanel_.Size = new System.Drawing.Size(550, 141);
            this.alphaPanel_.TabIndex = 108;
            // 
            // spaceBtn_
            // 
            this.spaceBtn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.spaceBtn_.BackColor = System.Drawing.Color.DimGray;
            this.spaceBtn_.FadeOnFocus = true;
            this.spaceBtn_.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spaceBtn_.ForeColor = System.Drawing.Color.Black;
            this.spaceBtn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.spaceBtn_.InnerBorderColor = System.Drawing.Color.DimGray;
            this.spaceBtn_.Location = new System.Drawing.Point(183, 242);
            this.spaceBtn_.Name = "spaceBtn_";
            this.spaceBtn_.OuterBorderColor = System.Drawing.Color.Gainsboro;
            this.spaceBtn_.ShineColor = System.Drawing.Color.Transparent;
            this.spaceBtn_.Size = new System.Drawing.Size(264, 46);
            this.spaceBtn_.TabIndex = 48;
            this.spaceBtn_.TabStop = false;
            this.spaceBtn_.Text = "Space";
            this.spaceBtn_.Click += new System.EventHandler(this.spaceBtn__Click);
            // 
            // KeypadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(584, 298);
            this.Controls.Add(this.moreBtn_);
            this.Controls.Add(this.capsBtn_);
            this.Controls.Add(this.spaceBtn_);
            this.Controls.Add(this.enterBtn_);
            this.Controls.Add(this.delBtn_);
            this.Controls.Add(this.glassButton9);
            this.Controls.Add(this.glassButton8);
            this.Controls.Add(this.glassButton7);
            this.Controls.Add(this.glassButton6);
            this.Controls.Add(this.glassButton5);
            this.Controls.Add(this.glassButton4);
            this.Controls.Add(this.glassButton3);
            this.Controls.Add(this.glassButton2);
            this.Controls.Add(this.glassButton1);
            this.Controls.Add(this.cancelBtn_);
            this.Controls.Add(this.entryTextBox_);
            this.Controls.Add(this.morePanel_);
            this.Controls.Add(this.alphaPanel_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KeypadForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Vault Keypad";
            this.TopMost = true;
            this.morePanel_.ResumeLayout(false);
            this.alphaPanel_.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
