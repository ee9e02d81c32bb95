/*
 * A question with up to ten numbered option buttons, where a click or a digit key reports the
 * chosen MenuOption through OnMenuSelect. The constructor gathers the designer's buttons and
 * labels into two parallel lists, tags each button with its list index and lays out the first page
 * with Configure(0). Clicks and key presses both go through SelectOption, which reads
 * firstOptionIndex_ and nextPageIndex_ as Configure last left them. The tenth slot either pages to
 * the next group or picks the tenth option.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdara.Vault.AdapterLibrary.UI.CommonForms;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls
{
    public class MenuControl : UserControl, IKeyPressHandler
    {
        /// <summary>
        /// Uses a placeholder question and an empty list, so Configure(0) hides all ten buttons and
        /// labels.
        /// </summary>
        public MenuControl() : this( "Uninitialised", new List<MenuOption>() )
        {
        }

        public MenuControl( string question, List<MenuOption> options )
        {
            // This must run first because it creates every button and label that the following
            // lines add to the lists.
            InitializeComponent();

            this.DoubleBuffered = true;
            // With Opaque set, Windows Forms skips painting this control's background.
            this.SetStyle(System.Windows.Forms.ControlStyles.Opaque, true);

            // Only the reference is kept, so changes the caller makes to the list show up the next
            // time Configure runs.
            this.options_ = options;

            textDisplayControl_.DisplayText = question;

            // The order of these adds matters: list index i is on-screen option i+1. Label i
            // belongs to button i, and the digit keys map onto the same indexes.
            this.buttons_.Add( option1Btn_ );
            this.buttons_.Add( option2Btn_ );
            this.buttons_.Add( option3Btn_ );
            this.buttons_.Add( option4Btn_ );
            this.buttons_.Add( option5Btn_ );

            this.buttons_.Add( option6Btn_ );
            this.buttons_.Add( option7Btn_ );
            this.buttons_.Add( option8Btn_ );
            this.buttons_.Add( option9Btn_ );
            this.buttons_.Add( option10Btn_ );

            this.labels_.Add( option1Label_ );
            this.labels_.Add( option2Label_ );
            this.labels_.Add( option3Label_ );
            this.labels_.Add( option4Label_ );
            this.labels_.Add( option5Label_ );

            this.labels_.Add( option6Label_ );
            this.labels_.Add( option7Label_ );
            this.labels_.Add( option8Label_ );
            this.labels_.Add( option9Label_ );
            this.labels_.Add( option10Label_ );

            // Tag each button with it's index
            for( int i = 0; i < buttons_.Count; i++ )
            {
                // Option_Click casts this Tag back to int, so it replaces the designer's
                // empty-string Tag on the first button.
                buttons_[ i ].Tag = i;
            }

            Configure( 0 );

            option10Btn_.Focus();
        }

        #region Public events

        /// <summary>
        /// Raised by SelectOption with the chosen MenuOption, after the control has disabled
        /// itself.
        /// </summary>
        public event MenuSelectHandler OnMenuSelect;

        #endregion

        /// <summary>
        /// Changes only the displayed question and does not re-run Configure.
        /// </summary>
        public string QuestionText
        {
            get
            {
                return textDisplayControl_.DisplayText;
            }

            set
            {
                textDisplayControl_.DisplayText = value;
            }
        }

        #region IKeyPressHandler Members

        public bool ProcessKeyUp( object sender, KeyEventArgs e )
        {
            bool handled = false;

            // Process numeric keys only
            if( e.KeyCode >= System.Windows.Forms.Keys.D0 && 
                e.KeyCode <= System.Windows.Forms.Keys.D9 )
            {
                // Onscreen buttons are equiv. to 1-10 not 0-9
                int optionNumber = (int) e.KeyCode - (int) System.Windows.Forms.Keys.D0;
                // For example, D3 gives 3 and selects buttons_[2], while D0 gives 0, becomes 10
                // and selects buttons_[9], the slot whose label reads "0".
                if( optionNumber == 0 )
                {
                    optionNumber = 10;
                }
                
                // Only buttons that are enabled can claim the keystroke,
                // other keys should be propagated beyond this point.

                if( Enabled && buttons_[ optionNumber - 1 ].Visible )
                {
                    // Only visible buttons claim a key, and none once a choice has disabled the
                    // control. Any other digit returns false, so the caller can pass the key on.
                    SelectOption( optionNumber - 1 );
                    handled = true;
                }
            }

            return handled;
        }

        #endregion

        /// <summary>
        /// Every option button's Click is wired here in InitializeComponent.
        /// </summary>
        private void Option_Click( object sender, EventArgs e )
        {
            Control button = sender as Control;

            if( button != null )
            {
                SelectOption( (int) button.Tag );
            }
        }

        /// <summary>
        /// The control can only present a fixed range of options, so for
        /// lists that are longer (like payment options) we need to 
        /// implement paging
        /// </summary>
        /// <param name="index">The options list index for the start of the items that will be shown</param>
        private void Configure( int index )
        {
            // Prevent flicking and flashing whilst we make all the changes
            this.SuspendLayout();
            
            try
            {
                // Show more than 10 then will need a 'more' option, so show a max of 9
                int maxOptions = 10;
                // Reset on every call, so paging is only active while the list holds more than ten
                // options.
                nextPageIndex_ = -1;

                this.firstOptionIndex_ = index;

                if( options_.Count > maxOptions )
                {
                    // We need 1 extra option button for 'more options' if there are more than 10 items
                    maxOptions = 9;
                    // An italic Font is built once, derived from the button's current font, and
                    // the font it replaces is disposed.
                    if( buttons_[ 9 ].Font.Style != FontStyle.Italic )
                    {
                        Font replaced = buttons_[ 9 ].Font;
                        buttons_[ 9 ].Font = new Font( replaced, FontStyle.Italic );
                        replaced.Dispose();
                    }

                    // With 20 options, start 0 gives 0+9 < 20, so the next page starts at 9. Start
                    // 9 gives 18 < 20, so the next starts at 18. Start 18 gives 27 >= 20, which is
                    // the last page and shows only two options.
                    if( this.firstOptionIndex_ + maxOptions >= options_.Count )
                    {
                        // We are on the last page
                        EnableOption( 9, "Back to Start..." );

                        // The next page wraps round to the first
                        this.nextPageIndex_ = 0;
                    }
                    else
                    {
                        // We need a more option button too
                        EnableOption( 9, "More Options..." );

                        // The next page starts after the options shown on this one
                        this.nextPageIndex_ = this.firstOptionIndex_ + maxOptions;
                    }
                }
            
                // When there are more than ten options, the loop stops before button 9, so the
                // paging label and italic font set above are left alone.
                for( int i = 0; i < maxOptions; i++ )
                {
                    int optionIndex = firstOptionIndex_ + i;
                    // When the loop reaches button 9, which happens with ten or fewer options,
                    // this returns it from italic to regular.
                    if( buttons_[ i ].Font.Style != FontStyle.Regular )
                    {
                        Font replaced = buttons_[ i ].Font;
                        buttons_[ i ].Font = new Font( replaced, FontStyle.Regular );
                        replaced.Dispose();
                    }

                    if( optionIndex < options_.Count )
                    {
                        EnableOption( i, options_[ optionIndex ].Name );                        
                    }
                    else
                    {
                        // Hides slots past the end of the list, such as buttons 2 to 8 on a last
                        // page holding two options.
                        DisableOption( i );
                    }
                }
            }
            finally
            {
                // Runs in finally so that an exception while configuring never leaves layout
                // suspended.
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// A button and its number label are always shown or hidden together.
        /// </summary>
        private void EnableOption( int index, string text )
        {
            buttons_[ index ].Text = text;
            buttons_[ index ].Visible = true;
            labels_[ index ].Visible = true;
        }

        private void DisableOption( int index )
        {
            buttons_[ index ].Visible = false;
            labels_[ index ].Visible = false;
        }

        private void SelectOption( int index )
        {
            // Index 9 is the tenth slot. It is a paging button whenever Configure set
            // nextPageIndex_ to 0 or more.
            if( index == 9 )
            {
                if( nextPageIndex_ >= 0 )
                {
                    // Paging leaves the control enabled and raises no event.
                    Configure( nextPageIndex_ );
                }
                else
                {
                    // Disable to prevent multiple clicks
                    this.Enabled = false;
                    // Reached only with ten or fewer options, where firstOptionIndex_ is 0, so
                    // this picks options_[9].
                    OnMenuSelect( this.options_[ firstOptionIndex_ + index ] );
                }
            }
            
            else
            {
                // Disable to prevent multiple clicks
                this.Enabled = false;
                // The index counts from the top of the current page. With firstOptionIndex_ 9,
                // button index 2 selects options_[11].
                OnMenuSelect( this.options_[ firstOptionIndex_ + index ] );
            }
        }

        /// <summary>
        /// The components container holds imageList_, so it is disposed here before the base class
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private List<MenuOption> options_;
        private System.Windows.Forms.Panel contentPanel_;
        private Label option5Label_;
        private Label option4Label_;
        private Label option3Label_;
        private Label option2Label_;
        private Glass.GlassButton option5Btn_;
        private Glass.GlassButton option4Btn_;
        private Glass.GlassButton option3Btn_;
        private Glass.GlassButton option2Btn_;
        private Glass.GlassButton option1Btn_;
        private Label option10Label_;
        private Label option9Label_;
        private Label option8Label_;
        private Label option7Label_;
        private Label option6Label_;
        private Glass.GlassButton option10Btn_;
        private Glass.GlassButton option9Btn_;
        private Glass.GlassButton option8Btn_;
        private Glass.GlassButton option7Btn_;
        private Glass.GlassButton option6Btn_;
        private Ixdara.Common.Controls.TextDisplayControl textDisplayControl_;
        private Label option1Label_;
        private ImageList imageList_;

        /// <summary>
        /// The options_ index shown on button 0, set by Configure.
        /// </summary>
        private int firstOptionIndex_ = 0;
        /// <summary>
        /// Where the tenth slot pages to: -1 means no paging, and 0 means wrap back to the first
        /// page.
        /// </summary>
        private int nextPageIndex_ = -1;

        /// <summary>
        /// Filled in the constructor with ten entries, and Configure and ProcessKeyUp index them 0
        /// to 9.
        /// </summary>
        private List<Glass.GlassButton> buttons_ = new List<Glass.GlassButton>();
        private List<System.Windows.Forms.Label> labels_ = new List<System.Windows.Forms.Label>();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lays out two columns of five: labels 1 to 5 and their buttons on the left, 6 to 10 on
        /// the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MenuControl));
            this.contentPanel_ = new System.Windows.Forms.Panel();
            this.textDisplayControl_ = new Ixdara.Common.Controls.TextDisplayControl();
            this.option10Label_ = new System.Windows.Forms.Label();
            this.option9Label_ = new System.Windows.Forms.Label();
            this.option8Label_ = new System.Windows.Forms.Label();
            this.option7Label_ = new System.Windows.Forms.Label();
            this.option6Label_ = new System.Windows.Forms.Label();
            this.option10Btn_ = new Glass.GlassButton();
            this.option9Btn_ = new Glass.GlassButton();
            this.option8Btn_ = new Glass.GlassButton();
            this.option7Btn_ = new Glass.GlassButton();
            this.option6Btn_ = new Glass.GlassButton();
            this.option5Label_ = new System.Windows.Forms.Label();
            this.option4Label_ = new System.Windows.Forms.Label();
            this.option3Label_ = new System.Windows.Forms.Label();
            this.option2Label_ = new System.Windows.Forms.Label();
            this.option1Label_ = new System.Windows.Forms.Label();
            this.option5Btn_ = new Glass.GlassButton();
            this.option4Btn_ = new Glass.GlassButton();
            this.option3Btn_ = new Glass.GlassButton();
            this.option2Btn_ = new Glass.GlassButton();
            this.option1Btn_ = new Glass.GlassButton();
            this.imageList_ = new System.Windows.Forms.ImageList(this.components);
            this.contentPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel_
            // 
            this.contentPanel_.BackColor = System.Drawing.Color.Transparent;
            this.contentPanel_.Controls.Add(this.textDisplayControl_);
            this.contentPanel_.Controls.Add(this.option10Label_);
            this.contentPanel_.Controls.Add(this.option9Label_);
            this.contentPanel_.Controls.Add(this.option8Label_);
            this.contentPanel_.Controls.Add(this.option7Label_);
            this.contentPanel_.Controls.Add(this.option6Label_);
            this.contentPanel_.Controls.Add(this.option10Btn_);
            this.contentPanel_.Controls.Add(this.option9Btn_);
            this.contentPanel_.Controls.Add(this.option8Btn_);
            this.contentPanel_.Controls.Add(this.option7Btn_);
            this.contentPanel_.Controls.Add(this.option6Btn_);
            this.contentPanel_.Controls.Add(this.option5Label_);
            this.contentPanel_.Controls.Add(this.option4Label_);
            this.contentPanel_.Controls.Add(this.option3Label_);
            this.contentPanel_.Controls.Add(this.option2Label_);
            this.contentPanel_.Controls.Add(this.option1Label_);
            this.contentPanel_.Controls.Add(this.option5Btn_);
            this.contentPanel_.Controls.Add(this.option4Btn_);
            this.contentPanel_.Controls.Add(this.option3Btn_);
            this.contentPanel_.Controls.Add(this.option2Btn_);
            this.contentPanel_.Controls.Add(this.option1Btn_);
            this.contentPanel_.Location = new System.Drawing.Point(0, 0);
            this.contentPanel_.Margin = new System.Windows.Forms.Padding(0);
            this.contentPanel_.Name = "contentPanel_";
            this.contentPanel_.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.TabIndex = 1;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = System.Drawing.Color.Transparent;
            this.textDisplayControl_.DisplayText = "Display question here:";
            this.textDisplayControl_.Location = new System.Drawing.Point(9, 3);
            this.textDisplayControl_.MessageFont = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplayControl_.MinimumSize = new System.Drawing.Size(184, 52);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new System.Drawing.Size(380, 52);
            this.textDisplayControl_.TabIndex = 35;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // option10Label_
            // 
            this.option10Label_.BackColor = System.Drawing.Color.Silver;
            this.option10Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option10Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option10Label_.ImageIndex = 0;
            this.option10Label_.Location = new System.Drawing.Point(202, 198);
            this.option10Label_.Name = "option10Label_";
            this.option10Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option10Label_.Size = new System.Drawing.Size(32, 28);
            this.option10Label_.TabIndex = 34;
            this.option10Label_.Text = "0";
            this.option10Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option9Label_
            // 
            this.option9Label_.BackColor = System.Drawing.Color.Silver;
            this.option9Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option9Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option9Label_.ImageIndex = 0;
            this.option9Label_.Location = new System.Drawing.Point(202, 163);
            this.option9Label_.Name = "option9Label_";
            this.option9Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option9Label_.Size = new System.Drawing.Size(32, 28);
            this.option9Label_.TabIndex = 33;
            this.option9Label_.Text = "9";
            this.option9Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option8Label_
            // 
            this.option8Label_.BackColor = System.Drawing.Color.Silver;
            this.option8Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option8Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option8Label_.ImageIndex = 0;
            this.option8Label_.Location = new System.Drawing.Point(202, 128);
            this.option8Label_.Name = "option8Label_";
            this.option8Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option8Label_.Size = new System.Drawing.Size(32, 28);
            this.option8Label_.TabIndex = 32;
            this.option8Label_.Text = "8";
            this.option8Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option7Label_
            // 
            this.option7Label_.BackColor = System.Drawing.Color.Silver;
            this.option7Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option7Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option7Label_.ImageIndex = 0;
            this.option7Label_.Location = new System.Drawing.Point(202, 94);
            this.option7Label_.Name = "option7Label_";
            this.option7Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option7Label_.Size = new System.Drawing.Size(32, 28);
            this.option7Label_.TabIndex = 31;
            this.option7Label_.Text = "7";
            this.option7Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option6Label_
            // 
            this.option6Label_.BackColor = System.Drawing.Color.Silver;
            this.option6Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option6Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option6Label_.ImageIndex = 0;
            this.option6Label_.Location = new System.Drawing.Point(202, 61);
            this.option6Label_.Name = "option6Label_";
            this.option6Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option6Label_.Size = new System.Drawing.Size(32, 28);
            this.option6Label_.TabIndex = 30;
            this.option6Label_.Text = "6";
            this.option6Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option10Btn_
            // 
            this.option10Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option10Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option10Btn_.FadeOnFocus = true;
            this.option10Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option10Btn_.ForeColor = System.Drawing.Color.Black;
            this.option10Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option10Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option10Btn_.Location = new System.Drawing.Point(239, 197);
            this.option10Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option10Btn_.Name = "option10Btn_";
            this.option10Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option10Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option10Btn_.Size = new System.Drawing.Size(150, 30);
            this.option10Btn_.TabIndex = 29;
            this.option10Btn_.Text = "More Choices...";
            this.option10Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option10Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // option9Btn_
            // 
            this.option9Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option9Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option9Btn_.FadeOnFocus = true;
            this.option9Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option9Btn_.ForeColor = System.Drawing.Color.Black;
            this.option9Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option9Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option9Btn_.Location = new System.Drawing.Point(239, 163);
            this.option9Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option9Btn_.Name = "option9Btn_";
            this.option9Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option9Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option9Btn_.Size = new System.Drawing.Size(150, 30);
            this.option9Btn_.TabIndex = 28;
            this.option9Btn_.Text = "Option 9";
            this.option9Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option9Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // option8Btn_
            // 
            this.option8Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option8Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option8Btn_.FadeOnFocus = true;
            this.option8Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option8Btn_.ForeColor = System.Drawing.Color.Black;
            this.option8Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option8Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option8Btn_.Location = new System.Drawing.Point(239, 128);
            this.option8Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option8Btn_.Name = "option8Btn_";
            this.option8Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option8Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option8Btn_.Size = new System.Drawing.Size(150, 30);
            this.option8Btn_.TabIndex = 27;
            this.option8Btn_.Text = "Option 8";
            this.option8Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option8Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // option7Btn_
            // 
            this.option7Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option7Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option7Btn_.FadeOnFocus = true;
            this.option7Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option7Btn_.ForeColor = System.Drawing.Color.Black;
            this.option7Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option7Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option7Btn_.Location = new System.Drawing.Point(239, 94);
            this.option7Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option7Btn_.Name = "option7Btn_";
            this.option7Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option7Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option7Btn_.Size = new System.Drawing.Size(150, 30);
            this.option7Btn_.TabIndex = 26;
            this.option7Btn_.Text = "Option 7";
            this.option7Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option7Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // option6Btn_
            // 
            this.option6Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option6Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option6Btn_.FadeOnFocus = true;
            this.option6Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option6Btn_.ForeColor = System.Drawing.Color.Black;
            this.option6Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option6Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option6Btn_.Location = new System.Drawing.Point(239, 60);
            this.option6Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option6Btn_.Name = "option6Btn_";
            this.option6Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option6Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option6Btn_.Size = new System.Drawing.Size(150, 30);
            this.option6Btn_.TabIndex = 25;
            this.option6Btn_.Text = "Option 6";
            this.option6Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option6Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // option5Label_
            // 
            this.option5Label_.BackColor = System.Drawing.Color.Silver;
            this.option5Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option5Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option5Label_.ImageIndex = 0;
            this.option5Label_.Location = new System.Drawing.Point(7, 198);
            this.option5Label_.Name = "option5Label_";
            this.option5Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option5Label_.Size = new System.Drawing.Size(32, 28);
            this.option5Label_.TabIndex = 24;
            this.option5Label_.Text = "5";
            this.option5Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option4Label_
            // 
            this.option4Label_.BackColor = System.Drawing.Color.Silver;
            this.option4Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option4Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option4Label_.ImageIndex = 0;
            this.option4Label_.Location = new System.Drawing.Point(7, 163);
            this.option4Label_.Name = "option4Label_";
            this.option4Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option4Label_.Size = new System.Drawing.Size(32, 28);
            this.option4Label_.TabIndex = 23;
            this.option4Label_.Text = "4";
            this.option4Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option3Label_
            // 
            this.option3Label_.BackColor = System.Drawing.Color.Silver;
            this.option3Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option3Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option3Label_.ImageIndex = 0;
            this.option3Label_.Location = new System.Drawing.Point(7, 129);
            this.option3Label_.Name = "option3Label_";
            this.option3Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option3Label_.Size = new System.Drawing.Size(32, 28);
            this.option3Label_.TabIndex = 22;
            this.option3Label_.Text = "3";
            this.option3Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option2Label_
            // 
            this.option2Label_.BackColor = System.Drawing.Color.Silver;
            this.option2Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option2Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option2Label_.ImageIndex = 0;
            this.option2Label_.Location = new System.Drawing.Point(7, 95);
            this.option2Label_.Name = "option2Label_";
            this.option2Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option2Label_.Size = new System.Drawing.Size(32, 28);
            this.option2Label_.TabIndex = 21;
            this.option2Label_.Text = "2";
            this.option2Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option1Label_
            // 
            this.option1Label_.BackColor = System.Drawing.Color.Silver;
            this.option1Label_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.option1Label_.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option1Label_.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.option1Label_.ImageList = this.imageList_;
            this.option1Label_.Location = new System.Drawing.Point(7, 61);
            this.option1Label_.Name = "option1Label_";
            this.option1Label_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.option1Label_.Size = new System.Drawing.Size(32, 28);
            this.option1Label_.TabIndex = 20;
            this.option1Label_.Text = "1";
            this.option1Label_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // option5Btn_
            // 
            this.option5Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option5Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option5Btn_.FadeOnFocus = true;
            this.option5Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option5Btn_.ForeColor = System.Drawing.Color.Black;
            this.option5Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option5Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option5Btn_.Location = new System.Drawing.Point(44, 197);
            this.option5Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option5Btn_.Name = "option5Btn_";
            this.option5Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option5Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option5Btn_.Size = new System.Drawing.Size(150, 30);
            this.option5Btn_.TabIndex = 19;
            this.option5Btn_.Text = "Option 5";
            this.option5Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option5Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // option4Btn_
            // 
            this.option4Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option4Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option4Btn_.FadeOnFocus = true;
            this.option4Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option4Btn_.ForeColor = System.Drawing.Color.Black;
            this.option4Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option4Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option4Btn_.Location = new System.Drawing.Point(44, 162);
            this.option4Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option4Btn_.Name = "option4Btn_";
            this.option4Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option4Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option4Btn_.Size = new System.Drawing.Size(150, 30);
            this.option4Btn_.TabIndex = 18;
            this.option4Btn_.Text = "Option 4";
            this.option4Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option4Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // option3Btn_
            // 
            this.option3Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option3Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option3Btn_.FadeOnFocus = true;
            this.option3Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option3Btn_.ForeColor = System.Drawing.Color.Black;
            this.option3Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option3Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option3Btn_.Location = new System.Drawing.Point(44, 128);
            this.option3Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option3Btn_.Name = "option3Btn_";
            this.option3Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option3Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option3Btn_.Size = new System.Drawing.Size(150, 30);
            this.option3Btn_.TabIndex = 17;
            this.option3Btn_.Text = "Option 3";
            this.option3Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option3Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // option2Btn_
            // 
            this.option2Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option2Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option2Btn_.FadeOnFocus = true;
            this.option2Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option2Btn_.ForeColor = System.Drawing.Color.Black;
            this.option2Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option2Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option2Btn_.Location = new System.Drawing.Point(44, 94);
            this.option2Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option2Btn_.Name = "option2Btn_";
            this.option2Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option2Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option2Btn_.Size = new System.Drawing.Size(150, 30);
            this.option2Btn_.TabIndex = 16;
            this.option2Btn_.Text = "Option 2";
            this.option2Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option2Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // option1Btn_
            // 
            this.option1Btn_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.option1Btn_.BackColor = System.Drawing.Color.SteelBlue;
            this.option1Btn_.FadeOnFocus = true;
            this.option1Btn_.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option1Btn_.ForeColor = System.Drawing.Color.Black;
            this.option1Btn_.GlowColor = System.Drawing.Color.GreenYellow;
            this.option1Btn_.InnerBorderColor = System.Drawing.Color.White;
            this.option1Btn_.Location = new System.Drawing.Point(44, 60);
            this.option1Btn_.MinimumSize = new System.Drawing.Size(80, 30);
            this.option1Btn_.Name = "option1Btn_";
            this.option1Btn_.OuterBorderColor = System.Drawing.Color.Black;
            this.option1Btn_.ShineColor = System.Drawing.Color.Transparent;
            this.option1Btn_.Size = new System.Drawing.Size(150, 30);
            this.option1Btn_.TabIndex = 15;
            this.option1Btn_.Tag = "";
            this.option1Btn_.Text = "Option 1";
            this.option1Btn_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.option1Btn_.Click += new System.EventHandler(this.Option_Click);
            // 
            // imageList_
            // 
            this.imageList_.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_.ImageStream")));
            this.imageList_.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_.Images.SetKeyName(0, "GreyButton.png");
            // 
            // MenuControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.contentPanel_);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MenuControl";
            this.Size = new System.Drawing.Size(398, 235);
            this.contentPanel_.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
